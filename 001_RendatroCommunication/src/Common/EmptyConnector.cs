/*
 * A connector that does nothing: it never connects, reports MediumType.None, discards sent bytes,
 * and returns false or null wherever a result is expected. ConnectorBase keeps one instance as its
 * Empty value.
 */
namespace Rendatro.Communication.Common
{
    public sealed class EmptyConnector : ConnectorBase
    {
        public EmptyConnector() : base(new EmptyReceiver())
        {
        }

        protected override bool Connect()
        {
            return false;
        }

        protected override void Disconnect()
        {
        }

        protected override bool IsConnected
        {
            get
            {
                return false;
            }
        }

        protected override MediumType MediumType
        {
            get
            {
                return MediumType.None;
            }
        }

        protected override void Send(byte[] bytes)
        {
        }

        /// <summary>
        /// Returns null at once and never waits for a reply, whatever timeout is passed.
        /// </summary>
        protected override byte[] Send(byte[] bytes, int millisecondsWaitTimeout)
        {
            return null;
        }

        /// <summary>
        /// Always false, so callers see the send as unconfirmed.
        /// </summary>
        protected override bool SendConfirmed(byte[] bytes)
        {
            return false;
        }

        /// <summary>
        /// Only MediumType is set on the builder, so the resulting string names no medium.
        /// </summary>
        protected override string GetConnectionString()
        {
            ConnectionStringBuilder builder = new ConnectionStringBuilder();
            builder.MediumType = MediumType.None;
            return builder.ConnectionString;
        }

        protected override bool IsConnectedInternal
        {
            get
            {
                return false;
            }
        }
    }
}
