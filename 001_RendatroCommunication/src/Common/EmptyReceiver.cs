/*
 * A receiver that ignores received bytes, state changes, exceptions and timeouts. ConnectorBase
 * uses it when it is given no receiver.
 */
using System;

namespace Rendatro.Communication.Common
{
    public sealed class EmptyReceiver : IReceiver
    {
        public EmptyReceiver()
        {
        }

        public void Received(byte[] bytes)
        {
        }

        public void SetConnectionState(ConnectionState e)
        {
        }

        public void OnException(Exception ex)
        {
        }

        public void RespondTimeout()
        {
        }
    }
}
