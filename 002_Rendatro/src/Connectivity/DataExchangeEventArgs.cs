/*
 * Hands a byte payload to event handlers; only this assembly or subclasses construct it.
 */
namespace Rendatro.Connectivity
{
	public class DataExchangeEventArgs : System.EventArgs
	{
		public readonly byte[] Data;

		protected internal DataExchangeEventArgs(byte[] data)
		{
			Data = data;
		}
	}
}
