using Rendatro.Messaging.Core;
using Rendatro.Streams;
using System;
using System.Text;
using Rendatro.Messaging.THB;
using Rendatro.Threading;
using System.Threading.Tasks;

namespace Rendatro.Messaging.THBR
{
    /// <summary>
    /// Class is responsible for exchange messages between host and THBr.
    ///
    /// Received messages are raised through events, thus to read incoming responses from
    /// THBr, external class must be subscribed with proper event.
    /// </summary>
    public class ThbrExchange : MessageExchange<ThbrMessage>
    {
        #region Delegates

        // Called when a message is received and the state of the command is less than 0.
        public event ThbrReceivedMessage<int> ResponseStateSmallerZero;

        // Called when a GetZegarRTC response command is received.
        public event ThbrReceivedMessage<DateTime> ResponseGetZegarRTC;
        // Called when a GetZegarStatus response command is received.
        public event ThbrReceivedMessage<bool> ResponseGetZegarStatus;
        // Called when a SetZegarRTC response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetZegarRTC;

        // Called when a GetPoziomBaterii response command is received.
        public event ThbrReceivedMessage<double> ResponseGetPoziomBaterii;
        // Called when a GetIdentyfikacja response command is received.
        public event ThbrReceivedMessage<string> ResponseGetIdentyfikacja;
        // Called when a GetWersjaProgramu response command is received.
        public event ThbrReceivedMessage<string> ResponseGetWersjaProgramu;

        // Called when a GetKalibracjaLoad response command is received.
        public event ThbrReceivedMessage<bool> ResponseGetKalibracjaLoad;
        // Called when a GetKalibracja response command is received.
        public event ThbrReceivedMessage<THBModule> ResponseGetKalibracja;
        // Called when a SetKalibracja response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetKalibracja;

        // Called when a GetWartosciCzujnikow response command is received.
        public event ThbrReceivedMessage<CurrentSensorsResponse> ResponseGetWartosciCzujnikow;

        // Called when a GetConfig response command is received.
        public event ThbrReceivedMessage<ThbrConfigValues> ResponseGetConfig;
        // Called when a SetConfig response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetConfig;
        // Called when a SetConfigDefault response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetConfigDefault;

        // Called when a GetPompkaStatus response command is received.
        public event ThbrReceivedMessage<int> ResponseGetPompkaStatus;
        // Called when a SetPompkaON response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetPompkaON;
        // Called when a SetPompkaOFF response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetPompkaOFF;

        // Called when a SetFlashWritableON response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetFlashWritableON;
        // Called when a SetFlashWritableOFF response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetFlashWritableOFF;
        // Called when a GetFlashCount response command is received.
        public event ThbrReceivedMessage<int> ResponseGetFlashCount;
        // Called when a GetFlashRecord response command is received.
        public event ThbrReceivedMessage<StoredSensorsResponse> ResponseGetFlashRecord;
        // Called when a SetFlashClearOlder response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetFlashClearOlder;
        // Called when a SetFlashFormat response command is received.
        public event ThbrReceivedMessage<bool> ResponseSetFlashFormat;

        // Called when a GetDeviceState response command is received.
        public event ThbrReceivedMessage<ThbrDeviceState> ResponseGetDeviceState;

        #endregion

        /// <summary>
        /// Initialize a new instance of <see cref="ThbrExchange"/>.
        /// </summary>
        public ThbrExchange()
            : this(null, MessageEnvelopment.DefaultStringEncoding)
        { }

        /// <summary>
        /// Initialize a new instance of <see cref="ThbrExchange"/> using specified
        /// managed stream and character encoding.
        /// </summary>
        public ThbrExchange(ManagedStream stream = null, Encoding encoding = null)
            : base(new ChecksumEnvelopment(encoding), stream)
        { }

        /// <summary>
        /// Test if specified request is paired with a response contained in a message.
        /// </summary>
        /// <param name="request">Request message.</param>
        /// <param name="response">Response message.</param>
        /// <returns>True if message contains paired response, otherwise false.</returns>
        protected override bool IsMessagePair(ThbrMessage request, ThbrMessage response)
        {
            // Pairing uses the message ID alone, so two outstanding requests with the same ID
            // cannot be told apart.
            return request.MessageID == response.MessageID;
        }

        /// <summary>
        /// Method raises events on inside information.
        /// </summary>
        /// <param name="message">ThbrMessage to be handled to raise proper events.</param>
        protected override void OnMessageReceived(ThbrMessage message)
        {
            // The base handler runs first, so request/response pairing and any base bookkeeping
            // happen even for messages that raise no event below.
            base.OnMessageReceived(message);

            // Only replies from the device raise events; requests seen on the stream are ignored
            // here.
            if (message.Direction == RendatroMessage.MessageDirection.Request)
                return;

            // A negative message ID raises no event, so it never reaches the state check or the
            // per-command switch.
            if (message.MessageID < 0)
                return;

            // A reply without a response state raises neither the error event nor a success event.
            if (message.ResponseState.HasValue == false)
                return;

            // A negative response state is reported only through ResponseStateSmallerZero, never
            // through the per-command event, so subscribers of a command event see only replies
            // whose state is zero or greater.
            if (message.ResponseState.Value < 0)
            {
                if (ResponseStateSmallerZero != null)
                {
                    // The handler runs on a separate task; WaitForStart blocks only until that
                    // task has started, not until the handler finishes, so handlers may run
                    // concurrently with later received messages.
                    new TaskAction(() => ResponseStateSmallerZero(message, message.ResponseState.Value), TaskCreationOptions.None).WaitForStart();
                }
            }
            else
            {
                // Non-negative states are dispatched by message ID; a derived class can override
                // this to add commands.
                RaiseResponseOKMessages(message);
            }
        }
        /// <summary>
        /// Checks if handler is not null, when not start task that calls established event handler.
        /// </summary>
        /// <typeparam name="T">Type of the response value.</typeparam>
        /// <param name="handler">Delegate received message type.</param>
        /// <param name="m">Received message.</param>
        /// <param name="result">Function returning the response value.</param>
        void RaiseResponseOKIfHandled<T>(ThbrReceivedMessage<T> handler, ThbrMessage m, Func<T> result)
        {
            // With no subscriber the result function is never called, so a reply that would fail
            // to cast costs nothing when nobody listens.
            if (handler == null)
                return;

            // result() runs inside the task, so the cast happens on the task thread and an
            // exception from it surfaces there, not in the receive path.
            new TaskAction(() => handler(m, result()), TaskCreationOptions.None).WaitForStart();
        }

        /// <summary>
        /// Used to raise valid result command messages. Overridden in class that requires new messages.
        /// </summary>
        /// <param name="message">ThbrMessage to be handled to raise proper events.</param>
        protected virtual void RaiseResponseOKMessages(ThbrMessage message)
        {
            // IDs not listed here raise no event.
            switch (message.MessageID)
            {
                case ThbrMessageID.GetPoziomBaterii: RaiseResponseOKIfHandled(ResponseGetPoziomBaterii, message, () => message.CastAsGetPoziomBaterii()); break;
                case ThbrMessageID.GetZegarStatus: RaiseResponseOKIfHandled(ResponseGetZegarStatus, message, () => message.CastAsGetZegarStatus()); break;
                case ThbrMessageID.GetZegarRTC: RaiseResponseOKIfHandled(ResponseGetZegarRTC, message, () => message.CastAsGetZegarRTC()); break;
                // Set commands carry no payload worth decoding; a non-negative state alone means
                // success, so the event value is always true.
                case ThbrMessageID.SetZegarRTC: RaiseResponseOKIfHandled(ResponseSetZegarRTC, message, () => true); break;
                case ThbrMessageID.GetIdentyfikacja: RaiseResponseOKIfHandled(ResponseGetIdentyfikacja, message, () => message.CastAsGetIdentyfikacja()); break;
                case ThbrMessageID.GetWersjaProgramu: RaiseResponseOKIfHandled(ResponseGetWersjaProgramu, message, () => message.CastAsGetWersjaProgramu()); break;
                // A restart reply is accepted but raises no event.
                case ThbrMessageID.SetRestartModulu: break;
                // GetKalibracjaLoad reports only success, like the set commands, even though its
                // name reads as a query.
                case ThbrMessageID.GetKalibracjaLoad: RaiseResponseOKIfHandled(ResponseGetKalibracjaLoad, message, () => true); break;
                case ThbrMessageID.GetKalibracja: RaiseResponseOKIfHandled(ResponseGetKalibracja, message, () => message.CastAsGetKalibracja()); break;
                case ThbrMessageID.SetKalibracja: RaiseResponseOKIfHandled(ResponseSetKalibracja, message, () => true); break;
                case ThbrMessageID.GetWartosciCzujnikow: RaiseResponseOKIfHandled(ResponseGetWartosciCzujnikow, message, () => message.CastAsGetWartosciCzujnikow()); break;
                case ThbrMessageID.GetConfig: RaiseResponseOKIfHandled(ResponseGetConfig, message, () => message.CastAsGetConfig()); break;
                case ThbrMessageID.SetConfig: RaiseResponseOKIfHandled(ResponseSetConfig, message, () => true); break;
                case ThbrMessageID.SetConfigDefault: RaiseResponseOKIfHandled(ResponseSetConfigDefault, message, () => true); break;
                case ThbrMessageID.GetPompkaStatus: RaiseResponseOKIfHandled(ResponseGetPompkaStatus, message, () => message.CastAsGetPompkaStatus()); break;
                case ThbrMessageID.SetPompkaON: RaiseResponseOKIfHandled(ResponseSetPompkaON, message, () => true); break;
                case ThbrMessageID.SetPompkaOFF: RaiseResponseOKIfHandled(ResponseSetPompkaOFF, message, () => true); break;
                case ThbrMessageID.SetFlashWritableOFF: RaiseResponseOKIfHandled(ResponseSetFlashWritableOFF, message, () => true); break;
                case ThbrMessageID.SetFlashWritableON: RaiseResponseOKIfHandled(ResponseSetFlashWritableON, message, () => true); break;
                case ThbrMessageID.GetFlashCount: RaiseResponseOKIfHandled(ResponseGetFlashCount, message, () => message.CastAsGetFlashCount()); break;
                // All record navigation commands share one event and one decoding, so a subscriber
                // cannot tell from the event value which command produced the record; the message
                // passed alongside carries the ID.
                case ThbrMessageID.GetFlashByID:
                case ThbrMessageID.GetFlashByDate:
                case ThbrMessageID.GetFlashNext:
                case ThbrMessageID.GetFlashPrevious:
                case ThbrMessageID.GetFlashOldest:
                case ThbrMessageID.GetFlashNewest: RaiseResponseOKIfHandled(ResponseGetFlashRecord, message, () => message.CastAsFlashRecord()); break;
                case ThbrMessageID.SetFlashClearOlder: RaiseResponseOKIfHandled(ResponseSetFlashClearOlder, message, () => true); break;
                case ThbrMessageID.SetFlashFormat: RaiseResponseOKIfHandled(ResponseSetFlashFormat, message, () => true); break;
                case ThbrMessageID.GetDeviceState: RaiseResponseOKIfHandled(ResponseGetDeviceState, message, () => message.CastAsGetDeviceState()); break;
            }
        }
    }
}
