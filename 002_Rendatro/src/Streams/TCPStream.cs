/*
 * Wraps a TCP Socket as a ManagedStream. Open (spin-waited, cancellable, with a timeout) and
 * OpenCore (blocking) each close the previous socket, build a new one, connect to Host and Port,
 * apply the keep-alive settings and move the state through Opening to Opened or Faulted. Read,
 * Write and the Begin calls go straight to the current socket, and a failing call sets the stream
 * Faulted before rethrowing. CloseCore cancels _cancel so that an Open still spinning on another
 * thread stops, then disconnects or closes the socket depending on _doDisconnect, which Read
 * clears after a WouldBlock error.
 */
namespace Rendatro.Streams
{
    using Rendatro.Utility;
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Klasa umożliwiająca łączenie po TCP/IP.
    /// </summary>
    public class TcpStream : ManagedStream
    {
        /// <summary>
        /// Opcje utrzymywania aktywności połączenia (keep-alive).
        /// </summary>
        private KeepAliveOption _KeepAliveOption;

        /// <summary>
        /// Zainicjalizuj nowy obiekt TcpStream 
        /// za pomocą właściwości TcpSettings.
        /// </summary>
        /// <param name="settings">Właściwości połączenia.</param>
        public TcpStream(TcpSettings settings) : this(settings.Host, settings.Port, settings.KeepAlive, settings.KeepConnected)
        {
        }

        /// <summary>
        /// Connection target. These values are read only when a connection is opened, so a change
        /// takes effect on the next Open or OpenCore.
        /// </summary>
        private string host;
        private int port;

        /// <summary>
        /// Gniazdo TCP używane do połączenia.
        /// </summary>
        private Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // flag used to determine how to close the stream

        /// <summary>
        /// Używane przez zamknięty partner connection to know to not bother looking for a graceful close
        /// </summary>
        private bool _doDisconnect = true;

        /// <summary>
        /// Źródło anulowania operacji otwierania połączenia.
        /// </summary>
        private CancellationTokenSource _cancel = new CancellationTokenSource();

        /// <summary>
        /// Opiera się na właściwościach klasy <c>TcpSettings</c>.
        /// </summary>
        /// <param name="host">Nazwa zdalnego hosta TCP.</param>
        /// <param name="port">Port połączenia TCP z hostem.</param>
        /// <param name="keepAlive">
        /// Pole boolowskie aktywności połączenia. 
        /// <b>Domyślna wartość pola to <c>true</c></b>
        /// </param>
        /// <param name="keepOpen">
        /// Pole boolowskie by pozostać połączonym po odłączeniu.
        /// <b>Domyślna wartość pola to <c>true</c></b>
        /// </param>
        public TcpStream(string host, int port, bool keepAlive = true, bool keepOpen = true)
        {
            this.Host = host;
            this.Port = port;
            // Must exist before KeepAlive is assigned on the next line, because the KeepAlive
            // setter reads and changes this object.
            this._KeepAliveOption = new KeepAliveOption(0, 0);
            this.KeepAlive = keepAlive;
            this.KeepOpen = keepOpen;
        }

        /// <summary>
        /// Pobierz lub ustaw nazwę hosta zdefiniowanego etykietą.
        /// </summary>
        /// <value>The host.</value>
        public string Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        /// <summary>
        /// Pobierz lub ustaw określone pole portu aktywności.
        /// </summary>
        /// <value>The port.</value>
        public int Port
        {
            get { return this.port; }
            set { this.port = value; }
        }

        /// <summary>
        /// Enabled means both the keep-alive time and the interval are nonzero. Setting true gives
        /// 5000 ms before the first probe and 500 ms between probes, and false sets both to zero.
        /// An open stream gets the change at once; otherwise the next open applies it.
        /// </summary>
        public bool KeepAlive
        {
            get { return this._KeepAliveOption.IsEnabled; }
            set
            {
                if (value)
                    SetupKeepAliveTimeInterval();
                else
                    this._KeepAliveOption.SetDisabled();

                if (this.IsOpen)
                    this.UpdateKeepAlive();
            }
        }
        private void SetupKeepAliveTimeInterval()
        {
            this._KeepAliveOption.SetActive(5000, 500);
        }
        /// <summary>
        /// Builds the 12-byte input for IOControlCode.KeepAliveValues as three little-endian 32-bit
        /// fields: the on/off flag, the time and the interval. It then sets SO_KEEPALIVE to the
        /// same flag. When keep-alive is disabled, only byte 0 matters, and it and the rest stay
        /// zero. Exceptions from either call are swallowed, so a socket that rejects these options
        /// still opens.
        /// </summary>
        internal void UpdateKeepAlive()
        {
            uint timeout = this._KeepAliveOption.Time;
            uint interval = this._KeepAliveOption.Interval;
            byte[] inArray = new byte[12];
            inArray[0] = (byte)(this._KeepAliveOption.IsEnabled ? 1 : 0);
            try
            {
                if (inArray[0] == 1)
                {
                    // Example: a time of 5000 (0x1388) gives bytes 4..7 = 0x88, 0x13, 0, 0, and an
                    // interval of 500 (0x1F4) gives bytes 8..11 = 0xF4, 0x01, 0, 0.
                    inArray[4] = (byte)(timeout & 255);
                    inArray[5] = (byte)(timeout >> 8 & 255);
                    inArray[6] = (byte)(timeout >> 16 & 255);
                    inArray[7] = (byte)(timeout >> 24 & 255);
                    inArray[8] = (byte)(interval & 255);
                    inArray[9] = (byte)(interval >> 8 & 255);
                    inArray[10] = (byte)(interval >> 16 & 255);
                    inArray[11] = (byte)(interval >> 24 & 255);
                }
                this.socket.IOControl(IOControlCode.KeepAliveValues, inArray, null);
                this.socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, (int)inArray[0]);
            }
            catch { }
        }

        /// <summary>
        /// Completes a BeginRead on the current socket. Unlike the Begin calls, errors raised here
        /// pass to the caller without changing the state.
        /// </summary>
        public override int EndRead(IAsyncResult asyncResult)
        {
            return this.socket.EndReceive(asyncResult);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            this.socket.EndSend(asyncResult);
        }
        /// <summary>
        /// Runs TryOpen on a task started with Task.Factory.StartNew. The task's result is false on
        /// any failure, including a timeout or a cancellation.
        /// </summary>
        public Task<bool> TryOpenAsync(int millisecondsTimeout)
        {
            return Task.Factory.StartNew(() => TryOpen(millisecondsTimeout));
        }
        /// <summary>
        /// Reports every exception from Open as false. Failures after the connect has started have
        /// already set the state to Faulted inside Open.
        /// </summary>
        public bool TryOpen(int millisecondsTimeout)
        {
            try
            {
                this.Open(millisecondsTimeout);
                return true;
            }
            catch (Exception) { return false; }
        }
        /// <summary>
        /// Non-blocking connect: BeginConnect starts the attempt, and this thread spins with
        /// SpinWait until the attempt completes, the timeout elapses or _cancel is cancelled. A
        /// timeout of 0 skips the loop, so the connect must already be complete after the single
        /// SpinOnce, or it is treated as timed out.
        /// </summary>
        public void Open(int millisecondsTimeout)
        {
            TimeoutHelper.ValidateTimeout(millisecondsTimeout);
            // Each open uses a fresh socket, and keep-alive is applied to the new socket before it
            // connects.
            if (this.socket != null)
                this.socket.Close();

            this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            this.UpdateKeepAlive();

            // CloseCore leaves _cancel cancelled. A fresh source is needed here, or the wait loop
            // below would abort on its first pass.
            if (_cancel.IsCancellationRequested)
                _cancel = new CancellationTokenSource();

            IAsyncResult async;
            async = this.socket.BeginConnect(this.Host, this.Port, null, null);
            this.UpdateState(CommunicationState.Opening, null, false);
            SpinWait spinner = new SpinWait();
            spinner.SpinOnce();

            if (millisecondsTimeout != 0)
            {
                TimeoutWatch watch = new TimeoutWatch(millisecondsTimeout);
                while (!async.IsCompleted && !watch.Elapsed)
                {
                    spinner.SpinOnce();
                    if (_cancel.IsCancellationRequested)
                    {
                        // Thrown and caught locally so that the socket is closed and the state set
                        // to Faulted with this exception before it reaches the caller.
                        try { throw new OperationCanceledException("Opening Operation Canceled", _cancel.Token); }
                        catch (OperationCanceledException e)
                        {
                            this.socket.Close();
                            this.UpdateState(CommunicationState.Faulted, e, false);
                            throw;
                        }
                    }


                }
            }

            // Completed means the attempt either connected or failed. EndConnect rethrows a
            // connection error, which closes the socket and faults the stream.
            if (async.IsCompleted)
            {
                try
                {
                    this.socket.EndConnect(async);
                    // After Opened is reported, the method keeps spinning for another 100 ms
                    // before it returns.
                    UpdateState(CommunicationState.Opened, null, false);
                    {TimeoutWatch watch = new TimeoutWatch(100);
                        while (!watch.Elapsed)
                        {
                            spinner.SpinOnce();
                        }
                    }

                }
                catch (Exception e)
                {
                    this.socket.Close();
                    this.UpdateState(CommunicationState.Faulted, e, false);
                    throw;
                }
            }
            else
            {
                // The connect did not finish within the timeout. The socket is closed, and a
                // SocketException is recorded as the cause of the Faulted state and rethrown.
                this.socket.Close();
                try { throw new SocketException(10060); }
                catch (Exception e)
                {
                    this.UpdateState(CommunicationState.Faulted, e, false);
                    throw;
                }
            }
        }
        /// <summary>
        /// Otwiera połączenie TCP z wagą. Zamyka istniejące połączenia i otwiera nowe
        /// w konstruktorze wagi istnieje tak wiele połączeń 
        /// </summary>
        protected override void OpenCore()
        {
            // Blocking counterpart of Open. Connect has no timeout of its own here, and keep-alive
            // is applied only after the connection exists. Opening is reported before the old
            // socket is replaced, and any failure sets Faulted and is rethrown.
            if (this.State == CommunicationState.Opened)
                throw new InvalidOperationException("Port already open");
            this.UpdateState(CommunicationState.Opening, null, false);
            try
            {
                if (this.socket != null)
                    this.socket.Close();

                this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                if (_cancel.IsCancellationRequested)
                    _cancel = new CancellationTokenSource();

                this.socket.Connect(this.Host, this.Port);
                UpdateKeepAlive();
                this.UpdateState(CommunicationState.Opened, null, false);
            }
            catch (Exception ex)
            {
                this.UpdateState(CommunicationState.Faulted, ex, false);
                throw;
            }
        }

        protected override void CloseCore()
        {
            // Closing a stream that is already Closed or Faulted does nothing, so a faulted stream
            // keeps its Faulted state and its socket is left alone here.
            lock (this.syncLock)
            {
                if (this.State == CommunicationState.Closed ||
                    this.State == CommunicationState.Faulted)
                    return;
            }

            // Wakes an Open spinning on another thread: its loop sees the request, closes the
            // socket and throws OperationCanceledException.
            if (!_cancel.IsCancellationRequested)
                _cancel.Cancel();

            try
            {
                this.UpdateState(CommunicationState.Closing, null, false);
                // Disconnect(false) shuts the connection down without allowing the socket to be
                // reused. After a WouldBlock read error, _doDisconnect is false and the socket is
                // closed directly instead. Errors from either call are ignored, so the stream
                // always ends Closed.
                if (this._doDisconnect)
                    this.socket.Disconnect(false);
                else
                    this.socket.Close();
            }
            catch { }
            this.UpdateState(CommunicationState.Closed, null, false);
        }

        public override int Available
        {
            get { return this.socket.Available; }
        }

        /// <summary>
        /// Synchronous read that needs a connected socket. It returns the number of bytes received.
        /// A result of 0 means the peer closed the connection, which also closes this stream.
        /// Received bytes go to OnDataRead before the method returns.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            Exception exception = null;
            if (!this.socket.Connected)
            {
                throw new ObjectDisposedException("Socket not open");
            }

            int bytes = 0;
            try
            {
                // With a ReadTimeout set, the socket is polled first: a reply that does not come
                // in time throws TimeoutException and leaves the link Opened.
                int timeout = this.socket.ReceiveTimeout;
                // ReceiveTimeout is in milliseconds and Poll takes microseconds, so 250 ms becomes
                // 250000. A timeout of 0 skips the poll and goes straight to Receive.
                if (timeout > 0 && !this.socket.Poll(timeout * 1000, SelectMode.SelectRead))
                    throw new TimeoutException("No data within ReadTimeout = " + timeout + " ms");
                bytes = this.socket.Receive(buffer, offset, count, SocketFlags.None);
                if (bytes > 0) this.OnDataRead(buffer, offset, bytes);
                if (bytes == 0)
                {
                    // stream was closed
                    this.CloseCore();
                }
            }
            catch (TimeoutException)
            {
                // A timeout is no fault: the stream keeps its state.
                throw;
            }
            catch (SocketException sExp)
            {
                exception = sExp;
                // Remembers a WouldBlock error so that a later CloseCore closes the socket instead
                // of calling Disconnect. The error still faults the stream below.
                if (sExp.SocketErrorCode == SocketError.WouldBlock)
                {
                    this._doDisconnect = false;
                }
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                // Every exception except TimeoutException ends up here: the stream is set Faulted
                // and the exception is rethrown from the finally block.
                if (exception != null)
                {
                    UpdateState(CommunicationState.Faulted, exception, false);
                    throw exception;
                }
            }

            return bytes;
        }

        /// <summary>
        /// Only a synchronous failure of BeginReceive faults the stream; errors that surface later
        /// in EndRead do not.
        /// </summary>
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            if (!this.socket.Connected)
            {
                throw new ObjectDisposedException("Socket not open");
            }
            try
            {
                return this.socket.BeginReceive(buffer, offset, count, SocketFlags.None, callback, state);
            }
            catch (Exception e)
            {
                this.UpdateState(CommunicationState.Faulted, e, false);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as BeginRead, for sending; EndWrite completes it without touching the
        /// state.
        /// </summary>
        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            if (!this.socket.Connected)
            {
                throw new ObjectDisposedException("Socket not open");
            }
            try
            {
                return this.socket.BeginSend(buffer, offset, count, SocketFlags.None, callback, state);
            }
            catch (Exception e)
            {
                this.UpdateState(CommunicationState.Faulted, e, false);
                throw;
            }
        }

        ///<summary>
        /// Write the buffer to the remote host through the socket
        ///</summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // No Connected check is made first. A failure in Send faults the stream and is
            // rethrown, and OnDataWrite runs only after Send has returned.
            try
            {
                this.socket.Send(buffer, offset, count, SocketFlags.None);
                this.OnDataWrite(buffer, offset, count);
            }
            catch (Exception e)
            {
                this.UpdateState(CommunicationState.Faulted, e, false);
                throw;
            }
        }

        /// <summary>
        /// The timeouts are always on for TCP as they are supported by the .NET Framework
        /// </summary>
        public override bool CanTimeout
        {
            get { return true; }
        }

        /// <summary>
        /// Both timeouts are stored on the current socket, in milliseconds. Open and OpenCore build
        /// a new socket, so values set before an open are not carried over to it.
        /// </summary>
        public override int WriteTimeout
        {
            get { return this.socket.SendTimeout; }
            set { this.socket.SendTimeout = value; }
        }

        public override int ReadTimeout
        {
            get { return this.socket.ReceiveTimeout; }
            set { this.socket.ReceiveTimeout = value; }
        }

        /// <summary>
        /// Write hands data directly to the socket, so nothing is buffered here to flush.
        /// </summary>
        public override void Flush()
        {
            return;
        }

        /// <summary>
        /// Returns the current socket under syncLock. Every open replaces this instance, so a held
        /// reference can become stale.
        /// </summary>
        public Socket Socket
        {
            get
            {
                lock (this.syncLock)
                {
                    return this.socket;
                }
            }
        }

        public override ManagedStreamSettings GetSettings()
        {
            return this.GetTcpSettings();
        }

        public TcpSettings GetTcpSettings()
        {
            // Snapshot of the current values. KeepOpen comes from the base class and maps to the
            // settings' KeepConnected.
            return new TcpSettings(this.Host, this.Port, this.KeepAlive, this.KeepOpen);
        }

        /// <summary>
        /// Exposes the same current socket instance, read without taking syncLock.
        /// </summary>
        public override object Provider
        {
            get { return this.socket; }
        }

        public override Type ProviderType
        {
            get { return typeof(Socket); }
        }

        public override bool CanReopen
        {
            get { return true; }
        }



        /// <summary>
        /// Keep-alive timing in milliseconds: the time before the first probe and the interval
        /// between probes. A zero in either field means keep-alive is disabled.
        /// </summary>
        public class KeepAliveOption
        {
            #region Private Members

            private uint time;
            private uint interval;

            #endregion

            #region Initialization

            public KeepAliveOption(uint time, uint interval)
            {
                this.time = time;
                this.interval = interval;
            }
            public void SetActive(uint time, uint interval)
            {
                this.time = time;
                this.interval = interval;
            }
            #endregion

            #region Public Properties

            public uint Time
            {
                get { return time; }
                set { this.time = value; }
            }

            public uint Interval
            {
                get { return interval; }
                set { this.interval = value; }
            }

            public bool IsEnabled
            {
                get
                {
                    // Example: (5000, 500) gives a minimum of 500, so keep-alive is enabled;
                    // (5000, 0) gives 0, so it is disabled even though the time is set.
                    return Math.Min(time, interval) != 0;
                }
            }

            /// <summary>
            /// Unconfigured state
            /// </summary>
            public void SetDisabled()
            {
                this.time = 0;
                this.interval = 0;
            }

            #endregion
        }

    }


    class UDP
    {
        public const int SIO_UDP_CONNRESET = -1744830452;
        private System.Net.Sockets.Socket serverSocket = null;

        void info()
        {
            byte[] inValue = new byte[4];
            inValue[inValue.Length - 1] = 1;

            serverSocket.IOControl(SIO_UDP_CONNRESET, inValue, null);
        }
    }
}
