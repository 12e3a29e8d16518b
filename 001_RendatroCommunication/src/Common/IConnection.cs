/*
 * Declares a connection's contract: a settable connection string, encoder and keep-connected flag,
 * a read-only ID and mode, and events for state changes and exceptions.
 */
namespace Rendatro.Communication.Common
{
	public interface IConnection
	{
		event ConnectionStateEventHandler StateChanged;
		event ExceptionEventHandler Exception;
		string ConnectionString
		{
			get;
			set;
		}
		int ConnectionID
		{
			get;
		}
		IStreamEncoder StreamEncoder
		{
			get;
			set;
		}
		ConnectionMode Mode
		{
			get;
		}
		bool KeepConnected
		{
			get;
			set;
		}
	}
}
