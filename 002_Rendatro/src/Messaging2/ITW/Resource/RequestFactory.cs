/*
 * Declares RequestFactory, a public class that has no members.
 */
namespace Rendatro.Messaging2.ITW.Resource
{
	using System.Windows.Forms;
	
	public class RequestFactory
	{
	}
}
