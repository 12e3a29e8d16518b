using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rendatro.Threading;
using Rendatro.Utility;

namespace Rendatro.Streams
{
    public abstract class ManagedStream : Stream
    {
        #region private fields

        /// <summary>
        /// The states are distinct powers of two so they can be combined into masks such as
        /// COMM_MASK_ClosedFauled. A new state must take a free bit. The values are cast directly
        /// to CommunicationState in State.
        /// </summary>
        internal const int COMM_STATE_Created = 1;
        internal const int COMM_STATE_Opening = 2;
        internal const int COMM_STATE_Opened = 4;
        internal const int COMM_STATE_Closing = 8;
        internal const int COMM_STATE_Closed = 16;
        internal const int COMM_STATE_Faulted = 32;
        /// <summary>
        /// 16 | 32 = 48; a nonzero AND with this mask means Closed or Faulted.
        /// </summary>
        internal const int COMM_MASK_ClosedFauled = COMM_STATE_Closed | COMM_STATE_Faulted;

        private bool m_KeepOpen = true;

        private Exception m_exception;
        private Timer m_KeepOpenTimer;
        private bool m_isClosedPublic;

        /// <summary>Current state of stream: 1-Created, 2-Opening, 4-Opened, 8-Closing, 16-Closed, 32-Faulted</summary>
        private volatile int m_State = COMM_STATE_Created;

        /// <summary>Unique stream id, not 0</summary>
        private volatile int m_streamId;

        /// <summary>Seialization object for all management code</summary>
        protected internal readonly object syncLock = new object();
        /// <summary>Stream identifier counter, 0 - not assigned</summary>
        internal static volatile int s_streamIdCounter = 0;

        /// <summary>Seialization object for all stream reading code</summary>
        protected internal readonly object syncLockReading = new object();
        #endregion

        #region properties

        /// <summary>
        /// Underlaing stream provider, implementation specific
        /// </summary>
        public abstract object Provider { get; }
        /// <summary>
        /// Type of underlaing stream provider
        /// </summary>
        public abstract Type ProviderType { get; }

        /// <summary>
        /// Some streams are not compatible with reopening (listener underlaing connection on server side)
        /// </summary>
        public abstract bool CanReopen { get; }

        /// <summary>
        /// Current state of stream
        /// </summary>
        public CommunicationState State
        {
            get { return (CommunicationState)m_State; }
        }

        /// <summary>
        /// Last stream exception or <c>null</c>
        /// </summary>
        public Exception LastException { get { return m_exception; } }

        /// <summary>
        /// If true then stream is Opening. 
        /// If false KeepOpenTrigger will trigger opening retries. 
        /// This setting can be overriden in specific implementation.
        /// </summary>   
        public bool KeepOpen
        {
            get
            {
                // KeepOpen reads false whenever the provider cannot reopen, whatever was assigned.
                return m_KeepOpen && CanReopen;
            }
            set
            {
                m_KeepOpen = value;

                // Turning KeepOpen off cancels a pending retry at once. Turning it on does not arm
                // the timer; only the next fault does.
                if (!value)
                    UpdateKeepOpenTimer(false);
            }
        }

        /// <summary>
        /// Closes and reopen the stream
        /// </summary>
        public virtual void CloseAndReopen()
        {
            // Unlike Close, this does not set the public-close mark. An automatic reopen therefore
            // depends on CloseCore leaving the stream Faulted.
            CloseCore();
        }
        #endregion

        #region virtual methods

        /// <summary>
        /// True if <c>KeepOpenTrigger</c> can try to Open
        /// </summary>
        protected virtual bool KeepOpenPermit()
        {
            return true;
        }
        #endregion

        #region public events

        /// <summary>
        /// Event sent after state has changed
        /// </summary>
        EventHandler m_StateChanged;
        /// <summary>
        /// Subscribers are combined with a compare-and-swap loop instead of a lock. If another
        /// thread changes the delegate between the read and the exchange, the loop retries with the
        /// new value, so no subscription is lost.
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                EventHandler newHandler;
                EventHandler oldHandler;

                do
                {
                    oldHandler = m_StateChanged;
                    newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_StateChanged, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                EventHandler newHandler;
                EventHandler oldHandler;

                do
                {
                    oldHandler = m_StateChanged;
                    newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_StateChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        static StateChangedSinkDelegate m_StateChangedSink;
        /// <summary>
        /// This static event receives state changes from every ManagedStream instance.
        /// </summary>
        public static event StateChangedSinkDelegate StateChangedSink
        {
            add
            {
                StateChangedSinkDelegate newHandler;
                StateChangedSinkDelegate oldHandler;

                do
                {
                    oldHandler = m_StateChangedSink;
                    newHandler = (StateChangedSinkDelegate)Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_StateChangedSink, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                StateChangedSinkDelegate newHandler;
                StateChangedSinkDelegate oldHandler;

                do
                {
                    oldHandler = m_StateChangedSink;
                    newHandler = (StateChangedSinkDelegate)Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_StateChangedSink, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Event raised after data received from stream (external)
        /// </summary>
        DataTransferDelegate m_DataRead;
        public event DataTransferDelegate DataRead
        {
            add
            {
                DataTransferDelegate newHandler;
                DataTransferDelegate oldHandler;

                do
                {
                    oldHandler = m_DataRead;
                    newHandler = (DataTransferDelegate)Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_DataRead, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                DataTransferDelegate newHandler;
                DataTransferDelegate oldHandler;

                do
                {
                    oldHandler = m_DataRead;
                    newHandler = (DataTransferDelegate)Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_DataRead, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Event raised after data sent to stream (external)
        /// </summary>
        DataTransferDelegate m_DataWrite;
        public event DataTransferDelegate DataWrite
        {
            add
            {
                DataTransferDelegate newHandler;
                DataTransferDelegate oldHandler;

                do
                {
                    oldHandler = m_DataWrite;
                    newHandler = (DataTransferDelegate)Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_DataWrite, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                DataTransferDelegate newHandler;
                DataTransferDelegate oldHandler;

                do
                {
                    oldHandler = m_DataWrite;
                    newHandler = (DataTransferDelegate)Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_DataWrite, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Exception event that is raised whenever exceptions occur in underling Stream 
        /// </summary>
        StreamExceptionDelegate m_streamException;
        public event StreamExceptionDelegate StreamException
        {
            add
            {
                StreamExceptionDelegate newHandler;
                StreamExceptionDelegate oldHandler;

                do
                {
                    oldHandler = m_streamException;
                    newHandler = (StreamExceptionDelegate)Delegate.Combine(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_streamException, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                StreamExceptionDelegate newHandler;
                StreamExceptionDelegate oldHandler;

                do
                {
                    oldHandler = m_streamException;
                    newHandler = (StreamExceptionDelegate)Delegate.Remove(oldHandler, value);
                } while (Interlocked.CompareExchange(ref m_streamException, newHandler, oldHandler) != oldHandler);
            }
        }
        #endregion

        #region Static factories

        /// <summary>
        /// Factory method - creates TCP/IP client stream
        /// </summary>
        /// <param name="host">server host name or IP address</param>
        /// <param name="port">server port number</param>
        /// <param name="keepAlive">sets Socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, keepAlive).</param>
        /// <param name="keepOpen"><c>KeepOpen"</c> property value</param>
        public static ManagedStream CreateTcpStream(String host, int port, bool keepAlive = true, bool keepOpen = true)
        {
            return new TcpStream(host, port, keepAlive, keepOpen);
        }

        /// <summary>
        /// Factory method - creates serial port stream
        /// </summary>
        /// <param name="serial">SerialPort stream provider implementation</param>
        /// /// <param name="keepConnected"><c>KeepOpen"</c> property value</param>
        public static ManagedStream CreateSerialStream(System.IO.Ports.SerialPort serial, bool keepConnected = true)
        {
            return new SerialStream(serial, keepConnected);
        }


        #endregion

        public ManagedStream()
        {
            // This constructor overload creates the timer disarmed; it runs only after
            // UpdateKeepOpenTimer gives it a due time.
            m_KeepOpenTimer = new Timer(new TimerCallback(KeepOpenTrigger));
        }

        #region protected methods

        #region event handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnDataRead(byte[] buffer, int offset, int count)
        {
            RaiseDataTransfer(m_DataRead, buffer, offset, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnDataWrite(byte[] buffer, int offset, int count)
        {
            RaiseDataTransfer(m_DataWrite, buffer, offset, count);
        }

        private void RaiseDataTransfer(DataTransferDelegate handlers, byte[] buffer, Int32 offset, Int32 count)
        {
            // Handlers are invoked through a local copy, so a concurrent unsubscribe cannot turn
            // the delegate null between the check and the call.
            var ev = handlers;
            if (ev == null) return;

            ev(buffer, offset, count);
        }

        private void OnStreamException(Exception ex, bool rethrow)
        {
            // The last exception is overwritten even with null, so a successful state update
            // clears LastException.
            m_exception = ex;

            if (ex == null)
                return;

            var ev = m_streamException;
            if (ev != null)
                ev(this, ex);

            // Subscribers are notified before any rethrow, so they see the error even when it
            // propagates to the caller.
            if (!rethrow) return;

            ex.Rethrow();
        }

        protected void UpdateState(int newState, Exception exception = null, bool rethrow = false)
        {
            var oldState = m_State;
            // The previous state is read before the exchange so that StateChanged fires only on a
            // real transition. Writing Faulted over Faulted raises no event and does not re-arm
            // the reopen timer, but the exception is still stored and reported.
            Interlocked.Exchange(ref m_State, newState);
            // The state is stored before the exception is reported or rethrown. A rethrow
            // therefore leaves the new state in place and skips StateChanged for this transition.
            OnStreamException(exception, rethrow);

            if (oldState != newState)
                OnStateChanged();
        }

        protected void UpdateState(CommunicationState newState, Exception exception = null, bool rethrow = false)
        {
            UpdateState((int)newState, exception, rethrow);
        }

        private void OnStateChanged()
        {
            // Faulted is the only state that schedules an automatic reopen; a plain Closed state
            // never arms the timer. A fault after a Close call keeps the public-close mark and
            // arms nothing; only the next Open clears the mark.
            if (m_State == COMM_STATE_Faulted && !m_isClosedPublic)
            {
                UpdateKeepOpenTimer(true, false);
            }

            var ev = m_StateChanged;
            if (ev != null)
                ev(this, EventArgs.Empty);

            OnStateChangedSink();
        }

        private void OnStateChangedSink()
        {
            var ev = m_StateChangedSink;
            if (ev == null) return;

            ev(this);
        }
        #endregion

        #region KeepOpenTimer

        private void UpdateKeepOpenTimer(bool enabled, bool publicClosed = false)
        {
            // The mark is recorded before the enabled check, so a disable call can also mark the
            // stream as closed by the user.
            m_isClosedPublic = publicClosed;

            if (enabled)
            {
                // A stream that is already Opened needs no retry, and a stream that cannot reopen
                // must never schedule one.
                if (IsOpen) return;
                if (!m_KeepOpen || !CanReopen) return;

                m_isClosedPublic = false;
                // The timer fires once, 10000 ms after the fault, never periodically. If the retry
                // fails and OpenCore reports Faulted again, that new transition re-arms the timer.
                // A dead link is therefore retried about every 10 seconds until it opens, or until
                // KeepOpen or Close stops it.
                m_KeepOpenTimer.Change(10000, Timeout.Infinite);
                return;
            }

            m_KeepOpenTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void KeepOpenTrigger(Object obj)
        {
            // m_isClosedPublic is set only by Close. A timer callback already queued when Close
            // runs still sees the mark and does nothing.
            if (!KeepOpen || m_isClosedPublic)
                return;

            int state = m_State;

            // Closed and Faulted are both bits in the mask, so one AND test covers either state.
            // Opening, Opened and Closing are left alone.
            if ((state & COMM_MASK_ClosedFauled) != 0)
            {
                // Derived classes can veto a single attempt here; the attempt is then skipped
                // without re-arming.
                if (!KeepOpenPermit()) return;

                // TryOpen swallows the exception because this runs on a timer thread, where an
                // unhandled exception would end the process. The failure still reaches
                // StreamException through UpdateState.
                TryOpen();
            }
        }
        #endregion
        #endregion
        #region public methods

        /// <summary>
        /// Closes the stream
        /// </summary>
        public sealed override void Close()
        {
            // The timer is stopped and the stream marked as closed by the user before the provider
            // closes. Otherwise the Closed or Faulted state reached during CloseCore could trigger
            // a reopen.
            UpdateKeepOpenTimer(false, true);
            CloseCore();
        }

        /// <summary>
        /// Extra cleanup
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Dispose routes through Close, so disposing also stops automatic reopening.
            Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens strem.
        /// If stream is in either Open or Opening state, then InvalidOperationException exception is raised.
        /// If any exception occures during underlineing provider opening then StreamException is raised.
        /// </summary>
        public void Open()
        {
            var curState = m_State;

            switch (curState)
            {
                // Only Created, Closed and Faulted states may open.
                case COMM_STATE_Opened: throw new InvalidOperationException("Stream is in Opened state");
                case COMM_STATE_Opening: throw new InvalidOperationException("Stream is in Opening state");
                case COMM_STATE_Closing: throw new InvalidOperationException("Stream is in Closing state");
            }

            if (!CanReopen)
            {
                throw new InvalidOperationException("Stream can't by reopened");
            }

            // A pending retry is cancelled before this explicit open so the two cannot run
            // OpenCore concurrently.
            UpdateKeepOpenTimer(enabled: false);

            OpenCore();
        }

        /// <summary>
        /// Opens stream without raising exceptions
        /// </summary>
        public bool TryOpen()
        {
            Exception ex;
            return TryOpen(out ex);
        }

        /// <summary>
        /// Opens stream without raising exceptions and if fail - returnning connection exception
        /// </summary>
        public bool TryOpen(out Exception exception)
        {
            exception = null;

            try
            {
                // Exceptions from Open, including the InvalidOperationException for a stream that
                // is already open, are returned rather than thrown.
                Open();
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Open method in Task/Async style
        /// </summary>
        public TaskAction OpenAsync()
        {
            // The task is started before it is returned, so the caller must not start it again.
            var task = new TaskAction(new Action(Open), TaskCreationOptions.None);
            task.Start();

            return task;
        }
        #endregion

        #region Stream

        // Unicast stream. Default behaviours. Fully supported

        /// <summary>
        /// Reads the next available byte from the stream. 
        /// This method blocks until a single byte is available, stream is closed or exception occures. 
        /// </summary>
        /// <returns></returns>
        public sealed override int ReadByte()
        {
            lock (syncLockReading)
            {
                // The reading lock is re-entrant, so ReadTo and ReadToCrLf can call this while
                // already holding it.
                var buf = new Byte[1];

                // A zero-byte read means end of stream and maps to -1, as Stream.ReadByte
                // requires.
                if (Read(buf, 0, 1) == 0)
                {
                    return -1;
                }

                return buf[0];
            }
        }

        /// <summary>
        /// Reads maximum 10000 bytes of data 
        /// </summary>
        public Byte[] Read()
        {
            lock (syncLockReading)
            {
                // At most 10000 bytes are returned per call; larger messages need repeated calls.
                var bytes = new Byte[10000];
                var readBytes = Read(bytes, 0, bytes.Length);

                if (readBytes == 0)
                {
                    // No data yields an empty array, never null.
                    return new byte[0];
                }

                return bytes.CopyBytesInternal(0, readBytes);
            }
        }

        /// <summary>
        /// Reads data until <c>CrLf</c> is reached using ASCII encoding and no timeout. 
        /// This buffered read can be optimized in derived classes.
        /// </summary>
        /// <returns></returns>
        public String ReadToCrLf()
        {
            return ReadToCrLf(Timeout.Infinite, Encoding.ASCII);
        }

        /// <summary>
        /// Reads data until <c>CrLf</c> is reached using the given Encoding. 
        /// This buffered read can be optimized in derived classes.
        /// </summary>
        /// <returns></returns>
        public String ReadToCrLf(int millisecondsTimeout, Encoding encoding)
        {
            lock (syncLockReading)
            {
                StringBuilder sb = new StringBuilder();

                Byte[] buf = new Byte[1];
                Boolean foundCR = false;

                var timeoutChecker = new TimeoutWatch(millisecondsTimeout);

                // The provider's own timeout is set as well, so a blocking ReadByte can return
                // instead of waiting forever.
                ReadTimeout = millisecondsTimeout;
                for (; ; )
                {
                    var b = ReadByte();

                    // The elapsed time is checked only after each ReadByte returns. With a 500 ms
                    // timeout and a byte arriving at 700 ms, that byte is read and then the
                    // TimeoutException is thrown.
                    if (timeoutChecker.Elapsed)
                        throw new TimeoutException("Timeout elapsed of stream reading completion");

                    // -1 is the end of the stream, where no CR LF can come any more; NUL is data.
                    if (b >= 0)
                    {
                        buf[0] = (Byte)(b & 0xFF);
                        sb.Append(encoding.GetString(buf, 0, 1));

                        // The CR is kept in the result, and a CR that follows another CR keeps
                        // foundCR set. "A\r\r\n" therefore ends on the LF and returns "A\r\r\n"
                        // with the terminator included.
                        if (b == '\r') // 13, CR
                        {
                            foundCR = true;
                            continue;
                        }
                        if (foundCR && b == '\n') // 10, LF
                        {
                            break;
                        }
                        // Any other byte between CR and LF resets the match, so only an adjacent
                        // CR LF ends the line.
                        foundCR = false;
                    }
                    else
                        throw new EndOfStreamException("End of stream before CR LF");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Reads data until <paramref name="endsWithValue"/> is reached using ASCII encoding. 
        /// This buffered read can be optimized in derived classes.
        /// </summary>
        /// <returns></returns>
        public byte[] ReadTo(string endsWithValue, int millisecondsTimeout)
        {
            lock (syncLockReading)
            {
                StringBuilder sb = new StringBuilder();

                Byte[] buf = new Byte[1];
                Boolean foundCR = false;

                var timeoutChecker = new TimeoutWatch(millisecondsTimeout);

                ReadTimeout = millisecondsTimeout;
                for (; ; )
                {
                    var b = ReadByte();

                    if (timeoutChecker.Elapsed)
                        throw new TimeoutException(
                            "Timeout elapsed of stream reading completion; millisecondsTimeout = " +
                                millisecondsTimeout + " ms");

                    if (b >= 0)
                    {
                        buf[0] = (byte)(b & 0xFF);
                        // The byte just read is part of the text tested, so the read ends on the
                        // terminator's last byte.
                        sb.Append(Encoding.ASCII.GetString(buf, 0, 1));
                        string val = sb.ToString();

                        if (val.EndsWith(endsWithValue))
                        {
                            return System.Text.Encoding.ASCII.GetBytes(val);
                        }
                    }
                    else
                        throw new EndOfStreamException("End of stream before " + endsWithValue);
                }
            }
        }

        /// <summary>
        /// Writes a byte to the current position in the stream and advances the position within the stream by one byte.
        /// </summary>
        public sealed override void WriteByte(Byte value)
        {
            // The one-element array lets single bytes share the derived Write path and its
            // DataWrite notification.
            var b = new[] { value };
            Write(b, 0, 1);
        }

        /// <summary>
        /// Writes data to the stream
        /// </summary>
        public void Write(byte[] buffer)
        {
            // A null buffer throws NullReferenceException here, before Write is reached.
            Write(buffer, 0, buffer.Length);
        }
        #endregion

        #region protected virtual members

        /// <summary>
        /// Should close the underlining provider and report <c>Closed</c> state when completed.
        /// If exception occures it should be processed with <c>UpdateState(CommunicationState.Faulted, ex, false)</c>.
        /// </summary>
        protected abstract void CloseCore();
        /// <summary>
        /// Should open the underlining provider passing <c>Opening</c> state to the <c>UpdateState</c> method.
        /// If exception occures it should be processed with <c>UpdateState(CommunicationState.Faulted, ex, false)</c>.
        /// </summary>
        protected abstract void OpenCore();

        /// <summary>
        /// Returns underlaing provedr specific settings describing the stream
        /// </summary>
        public abstract ManagedStreamSettings GetSettings();
        #endregion

        #region pubic Stream properties

        /// <summary>
        /// True if stream is in <c>Opened</c> state
        /// </summary>
        public Boolean IsOpen
        {
            // Only the exact Opened value counts; Opening or Closing reads as not open.
            get { return m_State == COMM_STATE_Opened; }
        }

        /// <summary>
        /// Readable state only reflects the <c>Opened</c> state
        /// </summary>
        public override Boolean CanRead
        {
            get { return IsOpen; }
        }

        /// <summary>
        /// Writable state only reflects the <c>Opened</c> state 
        /// </summary>
        public override Boolean CanWrite
        {
            get { return IsOpen; }
        }

        /// <summary>
        /// Channel timeout state only reflects the <c>Opened</c> state 
        /// </summary>
        public override Boolean CanTimeout
        {
            get { return IsOpen; }
        }

        /// <summary>
        /// Returns positive unique stream id
        /// </summary>
        public Int32 Id
        {
            get
            {
                // Ids are assigned lazily on the first read; 0 means not assigned yet.
                if (m_streamId > 0) return m_streamId;

                var spinner = new SpinWait();
                int id = 0;
                do
                {
                    id = Interlocked.Increment(ref s_streamIdCounter);
                    // If the shared counter wraps around to 0, that value is skipped so a valid id
                    // is never 0.
                    if (id == 0) spinner.SpinOnce();
                } while (id == 0);

                // If two threads race, only the first id is stored and both return the stored
                // field. The id drawn by the losing thread is discarded.
                Interlocked.CompareExchange(ref m_streamId, id, 0);
                return m_streamId;
            }
        }
        #endregion

        #region seek not supported

        /// <summary>
        /// Seek is not supported (always false)
        /// </summary>
        public sealed override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public sealed override Int64 Length
        {
            get { throw new NotSupportedException("NotSupported_UnseekableStream"); }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public sealed override Int64 Position
        {
            get { throw new NotSupportedException("NotSupported_UnseekableStream"); }
            set { throw new NotSupportedException("NotSupported_UnseekableStream"); }
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public sealed override Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            throw new NotSupportedException("NotSupported_UnseekableStream");
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public sealed override void SetLength(Int64 length)
        {
            throw new NotSupportedException("NotSupported_UnseekableStream");
        }
        /// <summary>
        /// Available count of bytes undreading
        /// </summary>
        public abstract int Available { get; }
        #endregion
    }
}
