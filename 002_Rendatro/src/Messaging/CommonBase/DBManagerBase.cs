/*
 * Base for managers that move database tables to and from a scales device over a ManagedStream,
 * re-raising stream state and transfer progress as events. Setup parses a settings string into
 * Settings, builds Communication and hooks its StateChanged, which is translated into Connected or
 * Disconnected. Each event is fired by walking its invocation list and marshalling every handler
 * whose target is an ISynchronizeInvoke that requires it onto that target's thread. The generic
 * subclass hands Communication to a MessageExchange at construction, so the exchange gets whatever
 * stream exists at that moment.
 */
using Rendatro.Asynchrony;
using Rendatro.Streams;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Rendatro.Messaging.CommonBase
{
    public delegate void TransferCompletionDelegate(object sender, TransferCompletion completion);
    public delegate void TransferProgressDelegate(object sender, ProgressInfo info);
    public abstract class DBManagerBase
    {

        #region Properties
        /// <summary>
        /// Device address, set to 1 by the parameterless constructor, which every constructor here
        /// chains to.
        /// </summary>
        public byte ScalesAddress { get; set; }
        public ManagedStreamSettings Settings { get; private set; }
        public ManagedStream Communication { get; private set; }
        #endregion

        #region Fields
        /// <summary>
        /// Backing delegates for the explicit event accessors; the On* methods read them directly
        /// to get each invocation list.
        /// </summary>
        TransferCompletionDelegate m_TransferCompleted;
        Action m_Connected;
        Action m_Disconnected;
        TransferProgressDelegate m_ProgressChanged;

        private TaskHelper taskTransfer;

        #endregion

        #region Events
        public event TransferCompletionDelegate TransferCompleted
        {
            add { m_TransferCompleted += value; }
            remove { m_TransferCompleted -= value; }
        }
        public event Action Connected
        {
            add { m_Connected += value; }
            remove { m_Connected -= value; }
        }
        public event Action Disconnected
        {
            add { m_Disconnected += value; }
            remove { m_Disconnected -= value; }
        }
        public event TransferProgressDelegate ProgressChanged
        {
            add { m_ProgressChanged += value; }
            remove { m_ProgressChanged -= value; }
        }
        #endregion


        #region Device connection management
        /// <summary>
        /// Raises ProgressChanged with Communication, not this manager, as sender. The delegate is
        /// copied to a local first, so a handler removed on another thread between the null check
        /// and the loop cannot cause a null call. ISynchronizeInvoke.Invoke blocks until the
        /// handler has run on its owner's thread, so a busy UI thread holds up the caller.
        /// </summary>
        protected void OnProgressChanged(ProgressInfo info)
        {
            TransferProgressDelegate action = m_ProgressChanged;
            if (action != null)
            {
                TransferProgressDelegate actionSync;
                ISynchronizeInvoke syncInvoke;
                foreach (Delegate handler in action.GetInvocationList())
                {
                    actionSync = (TransferProgressDelegate)handler;
                    syncInvoke = (handler.Target as ISynchronizeInvoke);
                    if (syncInvoke != null && syncInvoke.InvokeRequired) syncInvoke.Invoke(actionSync, new object[] { Communication, info });
                    else actionSync(Communication, info);
                }
            }
        }
        /// <summary>
        /// Same per-handler marshalling as OnProgressChanged, passing the completion with
        /// Communication as sender.
        /// </summary>
        void OnTransferCompleted(TransferCompletion completion)
        {
            TransferCompletionDelegate action = m_TransferCompleted;
            if (action != null)
            {
                TransferCompletionDelegate actionSync;
                ISynchronizeInvoke syncInvoke;
                foreach (Delegate handler in action.GetInvocationList())
                {
                    actionSync = (TransferCompletionDelegate)handler;
                    syncInvoke = (handler.Target as ISynchronizeInvoke);
                    if (syncInvoke != null && syncInvoke.InvokeRequired) syncInvoke.Invoke(actionSync, new object[] { Communication, completion });
                    else actionSync(Communication, completion);
                }
            }
        }
        /// <summary>
        /// Raised from Communication_StateChanged when the stream opens; Invoke gets null arguments
        /// because Action takes none.
        /// </summary>
        void OnConnected()
        {
            Action action = m_Connected;
            if (action != null)
            {
                Action actionSync;
                ISynchronizeInvoke syncInvoke;
                foreach (Delegate handler in action.GetInvocationList())
                {
                    actionSync = (Action)handler;
                    syncInvoke = (handler.Target as ISynchronizeInvoke);
                    if (syncInvoke != null && syncInvoke.InvokeRequired) syncInvoke.Invoke(actionSync, null);
                    else actionSync();
                }
            }

        }
        /// <summary>
        /// Raised for both Closed and Faulted, so handlers cannot tell a normal close from a fault
        /// through this event.
        /// </summary>
        void OnDisconnected()
        {
            Action action = m_Disconnected;
            if (action != null)
            {
                Action actionSync;
                ISynchronizeInvoke syncInvoke;
                foreach (Delegate handler in action.GetInvocationList())
                {
                    actionSync = (Action)handler;
                    syncInvoke = (handler.Target as ISynchronizeInvoke);
                    if (syncInvoke != null && syncInvoke.InvokeRequired) syncInvoke.Invoke(actionSync, null);
                    else actionSync();
                }
            }
        }
        #endregion


        #region .ctor
        protected DBManagerBase()
        {
            ScalesAddress = 1;
        }
        /// <summary>
        /// Runs the parameterless constructor first, so ScalesAddress is 1 before Setup builds the
        /// stream.
        /// </summary>
        protected DBManagerBase(string communicationSettings) : this()
        {
            Setup(communicationSettings);
        }
        #endregion

        #region Commands with the device
        /// <summary>
        /// Can be called again; Settings and Communication are both replaced by the newly parsed
        /// and built ones.
        /// </summary>
        public virtual void Setup(string communicationSettings)
        {
            Settings = ManagedStreamBuilder.Parse(communicationSettings);
            // KeepConnected is forced to false whatever the settings string held.
            Settings.KeepConnected = false;

            // Detached from the stream of an earlier Setup: the handler reads only the current one.
            if (Communication != null) Communication.StateChanged -= Communication_StateChanged;
            Communication = ManagedStreamBuilder.CreateManagedStream(Settings);
            // Removing before adding keeps a single subscription even if the factory returns an
            // instance that is already hooked.
            Communication.StateChanged -= Communication_StateChanged;
            Communication.StateChanged += Communication_StateChanged;
        }
        /// <summary>
        /// Reads Communication.State rather than the sender, so only the current stream counts;
        /// states other than Opened, Faulted and Closed raise nothing.
        /// </summary>
        void Communication_StateChanged(object sender, EventArgs e)
        {
            switch (Communication.State)
            {
                case CommunicationState.Opened: OnConnected(); break;
                case CommunicationState.Faulted:
                case CommunicationState.Closed: OnDisconnected(); break;
            }
        }

        /// <param name="destination">Scales database access object.</param>
        public abstract void Download(IDatabaseAccess destination, int tableId,
            CancellationToken? cancelToken = null, int? lastRecordCount = null);

        /// <summary>
        /// Calls Cancel on the held transfer task's Cancellation; does nothing when no transfer
        /// task is held.
        /// </summary>
        public void CancelAsync()
        {
            if (taskTransfer != null) taskTransfer.Cancellation.Cancel();
        }
        #endregion
    }


    /// <summary>
    /// Adds a MessageExchange of message type T that is handed the manager's Communication stream.
    /// </summary>
    public abstract class DBManagerBase<T> : DBManagerBase where T : RendatroMessage, new()
    {

        #region Properties
        public Core.MessageExchange<T> Messaging { get; private set; }
        #endregion

        #region .ctor
        protected DBManagerBase(Core.MessageExchange<T> messaging)
        {
            Messaging = messaging;
            Messaging.Stream = Communication;
        }
        protected DBManagerBase(string communicationSettings, Core.MessageExchange<T> messaging)
            : base(communicationSettings)
        {
            Messaging = messaging;
            // The base constructor has already run Setup, so the exchange receives the stream just
            // built.
            Messaging.Stream = Communication;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Ensure that messaging service is started. Returns wheter it is already in order.
        /// </summary>
        protected bool EnsureMessagingStart()
        {
            // IsAlive is read before starting so the caller learns whether it was already running;
            // false means this call started it, with synchronized set to false.
            bool isAlive = Messaging.IsAlive;
            if (!isAlive) Messaging.Start(synchronized: false);
            return isAlive;
        }
        #endregion
    }
}
