/*
 * Joins the connector, receiver, listening and connection contracts in one interface and adds
 * events for stream traffic in both directions.
 */
using Rendatro.Communication.Common;
namespace Rendatro.Communication
{
	public interface IConnectionManager : IConnector, IReceiver, IListening, IConnection
	{
		event StreamTrafficEventHandler ReceivedEvent;
		event StreamTrafficEventHandler SendEvent;
	}
}
