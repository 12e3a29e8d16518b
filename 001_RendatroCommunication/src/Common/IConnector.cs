/*
 * Extends the stream-provider contract with a read-only flag, IsCreatedByListener.
 */
namespace Rendatro.Communication.Common
{
	public interface IConnector : IStreamProvider
	{
		bool IsCreatedByListener { get;}
	}
}
