/*
 * Exchanges ThbMessage requests and responses over a ManagedStream with checksum envelopment, and
 * turns incoming responses into typed events. OnMessageReceived drops requests, unknown IDs and
 * responses without a state. It raises ResponseStateSmallerZero for negative states and otherwise
 * hands the message to RaiseResponseOKMessages, which picks the event by message ID and parses the
 * payload only when the event has a subscriber.
 */
using System;

using Rendatro.Messaging.Core;
using Rendatro.Messaging.THBR;
using Rendatro.Streams;
using Rendatro.Threading;

using SysTasks = System.Threading.Tasks;

namespace Rendatro.Messaging.THB
{
    public class ThbExchange : MessageExchange<ThbMessage>
    {
        public event ThbReceivedMessageDelegate<int> ResponseStateSmallerZero;
		public event ThbReceivedMessageDelegate<THBModule> ResponseGetKalibracja;
		public event ThbReceivedMessageDelegate<Boolean> ResponseSetKalibracja;
		public event ThbReceivedMessageDelegate<CurrentSensorsResponse> ResponseGetWartosciCzujnikow;

        public ThbExchange() : this((ManagedStream)null, MessageEnvelopment.DefaultStringEncoding)
        {
        }
        public ThbExchange(ManagedStream stream = null, System.Text.Encoding encoding = null) : base(new ChecksumEnvelopment(encoding), stream)
        {
        }
        /// <summary>
        /// Pairs by message ID only, so the address and arguments of request and response are not
        /// compared.
        /// </summary>
        protected override bool IsMessagePair(ThbMessage request, ThbMessage response)
        {
            return request.MessageID == response.MessageID;
        }
        protected override void OnMessageReceived(ThbMessage message)
		{
			base.OnMessageReceived(message);
			if (message.Direction == RendatroMessage.MessageDirection.Request)
				return;
			if ((int)message.MessageID < 0)
				return;
			if (!message.ResponseState.HasValue)
				return;
			if (message.ResponseState.Value < 0)
			{
				if (ResponseStateSmallerZero != null)
				{
					// The handler runs inside a TaskAction rather than directly in this call.
					new TaskAction(() => ResponseStateSmallerZero.Invoke(message, message.ResponseState.Value), SysTasks.TaskCreationOptions.None).WaitForStart();
				}
			}
			else
			{
				RaiseResponseOKMessages(message);
			}
		}
		/// <summary>
		/// The payload factory is invoked inside the task action, so a response is parsed only when
		/// the event has a subscriber, and only when the action runs.
		/// </summary>
		private void RaiseResponseOKIfHandled<T>(ThbReceivedMessageDelegate<T> handler, ThbMessage m, Func<T> result)
		{
			if (handler == null)
				return;
			new TaskAction(() => handler.Invoke(m, result.Invoke()), SysTasks.TaskCreationOptions.None).WaitForStart();
		}
        protected virtual void RaiseResponseOKMessages(ThbMessage message)
		{
			switch (message.MessageID)
			{
				case ThbMessageID.GetKalibracja:
					RaiseResponseOKIfHandled<THBModule>(ResponseGetKalibracja, message, () => ThbResponseExtensions.CastAsGetKalibracja(message));
					break;
				// SetKalibracja has nothing to parse, so an OK state is reported as true.
				case ThbMessageID.SetKalibracja:
					RaiseResponseOKIfHandled<Boolean>(ResponseSetKalibracja, message, () => true);
					break;
				case ThbMessageID.GetWartosciCzujnikow:
					RaiseResponseOKIfHandled<CurrentSensorsResponse>(ResponseGetWartosciCzujnikow, message, () => ThbResponseExtensions.CastAsGetWartosciCzujnikow(message));
					break;
			}
		}
    }
}
