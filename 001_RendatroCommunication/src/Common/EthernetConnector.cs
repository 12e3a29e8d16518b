/*
 * Wraps a TCP socket as a connector that opens a link within a time limit, sends bytes, and
 * receives them through a chain of asynchronous reads whose callback hands each block to the
 * receiver and to a SyncReceived slot. Connect builds and configures a fresh socket, waits up to
 * CONNECTION_TIMEOUT in ConnectAsync, and on success starts the timer and the first BeginRead,
 * then reports Connected. The listener-side constructor does the same for a socket that is already
 * connected. Send with a wait time resets the shared SyncReceived, sends, and blocks until
 * ReceivingAsync sets it, so the two meet only through that object. Failures in send, receive or
 * connect clear _isConnected and report Disconnected to the receiver, either directly or through
 * DisconnectInternal.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Timers;

namespace Rendatro.Communication.Common
{
    #pragma warning disable
    /// <summary>
    /// Each instance owns one socket at a time. Most members read the cached _isConnected flag,
    /// while IsConnectedInternal probes the socket itself and updates that flag.
    /// </summary>
    public class EthernetConnector : ConnectorBase
    {
        #region Fields (11) 

        /// <summary>
        /// Size in bytes of the receive buffer and of the socket's send and receive buffers. A
        /// single EndReceive therefore hands on at most this many bytes.
        /// </summary>
        protected internal const int IO_BUFFER_SIZE = 8192;
        /// <summary>
        /// Milliseconds applied as the socket's send and receive timeout by ConfigureSocket.
        /// </summary>
        protected internal const int IO_TIMEOUT = 64;
        /// <summary>
        /// Milliseconds Connect lets the connect attempt run before treating it as failed.
        /// </summary>
        protected internal const int CONNECTION_TIMEOUT = 5000;

        /// <summary>
        /// Replaced by a new socket on each Connect and set to null after a failed one.
        /// ReceivingAsync compares its callback state against this field to tell which socket a
        /// result belongs to.
        /// </summary>
        private Socket _socket;
        private string _hostName;
        private int _port;
        /// <summary>
        /// Reused by every BeginRead. ReceivingAsync copies the filled part out before posting the
        /// next read, which overwrites it.
        /// </summary>
        private byte[] _bufferReceived;
        /// <summary>
        /// Set by Disconnect so that the callback of the read still pending reports Disconnected
        /// instead of handling data. It is cleared by that callback and by Connect.
        /// </summary>
        private bool _disconnectPending;
        /// <summary>
        /// Shared with Send(bytes, timeout). ReceivingAsync fills it with each received block, or
        /// with an empty result when the link drops, and either one wakes a waiting sender.
        /// </summary>
        private SyncReceived _syncReceive;
        private bool _isConnected;
        /// <summary>
        /// True only for connectors built from a socket handed over by a listener.
        /// </summary>
        private bool _isCreatedByListener;

        [AccessedThroughProperty("timerCheckConnected")]
        private System.Timers.Timer _timerCheckConnected;

        /// <summary>
        /// Serializes every send. A send that waits for a reply holds this lock until the reply
        /// arrives or the wait ends, so other senders queue behind it.
        /// </summary>
        protected object lockSend;
        /// <summary>
        /// Guards Connect and the probe in IsConnectedInternal so the two never work on the socket
        /// at the same time.
        /// </summary>
        private object lockConnection;
        /// <summary>
        /// Lets only one receive callback run at a time.
        /// </summary>
        private object lockReceiving;
        private object lockConnAsync;
        /// <summary>
        /// This field, TimeoutObject and socketexception carry the result of ConnectAsync2 from its
        /// callback ConnectAsyncRespond back to the waiting thread.
        /// </summary>
        private bool IsConnectionSuccessful;
        private ManualResetEvent TimeoutObject;
        private SocketException socketexception;
        /// <summary>
        /// True while Connect is running, so that a second caller returns at once instead of
        /// waiting on the lock.
        /// </summary>
        private bool _pendingConnection;
        #pragma warning restore

        #endregion Fields 

        #region Constructors (3) 

        /// <summary>
        /// Constructor used by EthernetClient class
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="host"></param>
        /// <param name="port"></param>
        protected internal EthernetConnector(IReceiver receiver, string host, int port)
        : base(receiver)
        {
            // These defaults are overwritten by the host and port arguments further down.
            _socket = null;
            _hostName = "localhost";
            _port = 4001;

            _bufferReceived = new byte[IO_BUFFER_SIZE];

            _disconnectPending = false;
            _syncReceive = new SyncReceived();
            _isConnected = false;
            _isCreatedByListener = false;
            // An interval of 10e3 ms is 10 seconds. Assigning through the property attaches the
            // Elapsed handler, and the timer stays disabled until a connection succeeds.
            timerCheckConnected = new System.Timers.Timer(10e3); 
            lockSend = new object();
            lockConnection = new object();
            lockReceiving = new object();
            lockConnAsync = new object();
            IsConnectionSuccessful = false;
            // Starts non-signalled. ConnectAsync2 resets it before each attempt and
            // ConnectAsyncRespond sets it.
            TimeoutObject = new ManualResetEvent(false);
  
            _hostName = host;
            _port = port;
            _isConnected = false;
        }

        static EthernetConnector()
        {
            // The handler only logs availability and never changes the link state. It is static
            // and attached once, so the static event holds no connector.
            NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChanged;
        }

        private static void NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            Debug.Print("Sieć jest dostepna = {0}", e.IsAvailable.ToString());
            if (e.IsAvailable) return;
        }

        /// <summary>
        /// Constructor used by EthernetListener class
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="socket">Already connected socket</param>
        protected internal EthernetConnector(IReceiver receiver, Socket socket)
            : this(receiver, ((IPEndPoint)(socket.RemoteEndPoint)).Address.ToString(), ((IPEndPoint)(socket.RemoteEndPoint)).Port)
        {
            // The chained constructor has already stored the peer's IP address text and port,
            // taken from RemoteEndPoint, as host and port.
            if (socket == null) return;
            _socket = socket;
            // Gives the accepted socket the same buffers, timeouts, linger, no-delay and blocking
            // settings that Connect uses for its own sockets.
            this.ConfigureSocket(ref this._socket);

            this._isCreatedByListener = true;
            if (true)
            {
                // An accepted socket needs no connect step, so the receive chain starts here and
                // the connector counts as connected straight away.
                this.BeginRead();
                this._isConnected = true;
                this.timerCheckConnected.Enabled = true;
            }
        }

        #endregion Constructors 

        #region Methods (16) 

        // Protected Methods (13) 

        protected override bool Connect()
        {
            // Checked without the lock first, so an open link returns quickly.
            if (_isConnected)
                return true;
           
            // Another caller is in the middle of connecting. This one returns the current flag
            // without waiting, which is false unless that attempt has just finished.
            if (_pendingConnection) 
                return _isConnected;

            lock(lockConnection)
            {
                // A caller that waited here while another one connected keeps that link.
                if (_isConnected)
                    return true;

                this._pendingConnection = true;

                // Every attempt starts from a fresh socket, and any earlier one is closed first.
                if (this._socket != null)
                    this._socket.Close();

                this._socket = null;
                this._socket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this._isConnected = false;
                this._disconnectPending = false;
                // Configured before connecting, so the timeouts and no-delay are in force from the
                // first byte.
                this.ConfigureSocket(ref this._socket);

                // ConnectAsync returns a SocketException in every case. Only the code IsConnected
                // means success.
                var socketException = this.ConnectAsync(ref _socket, this._hostName, this._port, CONNECTION_TIMEOUT);// timeout in mS
                
                // Any other code, such as one from a refused, failed or timed-out attempt, leads
                // to the branch that drops the socket and reports Disconnected.
                if (socketException.SocketErrorCode == System.Net.Sockets.SocketError.IsConnected)
                {
                    this._isConnected = true;
                    this.timerCheckConnected.Enabled = true;
                    // The first read is posted before the receiver is told Connected.
                    this.BeginRead();
                    this._receiver.SetConnectionState(ConnectionState.Connected);
                }
                else
                { 
                    try
                    {
                        // Disconnect may throw on a socket that never connected. That is ignored,
                        // and the socket is closed and dropped either way.
                        _socket.Disconnect(false);
                    }
                    catch (Exception ex)
                    {

                        
                    }
                    this._socket.Close();
                    this._socket = null;
                    this._isConnected = false;
                    this._receiver.SetConnectionState(ConnectionState.Disconnected);
                }

                // Cleared while the lock is still held, before returning.
                this._pendingConnection = false;

                // Reads the IsConnected property, which returns the _isConnected flag just set
                // above.
                return IsConnected;
            }
        }

        protected override void Disconnect()
        {
            // Does nothing when the link is already down, so the socket is not closed twice
            // through this path.
            if (!this._isConnected)
                return;

            // Marks the close as requested. The callback of the pending read sees this flag and
            // reports Disconnected.
            this._disconnectPending = true;
            this._isConnected = false;
            
            // Errors while closing are swallowed, and the socket is closed either way. The receiver
            // is notified by the receive callback or by DisconnectInternal, not here.
            try
            {
                this._socket.Disconnect(false);
                this._socket.Close();
            }
            catch (Exception ex)
            {
                // Disconnect may have thrown before Close ran, so Close is called again here.
                this._socket.Close();
            }
            
        }

        /// <summary>
        /// Internal method for disconnection when an exception occured in socket operation.
        /// This method calls Connector.Disconnect() and then invokes Receiver.SetConnectionState.
        /// </summary>
        private void DisconnectInternal()
        {
            // Disconnect returns early when _isConnected is already false, yet the receiver is
            // still told Disconnected here.
            Disconnect();
            _receiver.SetConnectionState(ConnectionState.Disconnected);
        }

        protected override bool IsConnectedInternal
        {
            get
            {
                if (this._socket == null)
                    return false;

                lock(lockConnection)
                {

                    // Stores the current mode so the finally block can put it back. Sockets from
                    // ConfigureSocket are blocking.
                    var SocketInBlockingMode = this._socket.Blocking;
                    try
                    {

                        // A send with size 0 moves no data from this one-byte array. It only
                        // brings a socket error to the surface.
                        var probe = new byte[1]; 
                        // Switched to non-blocking so the probe returns at once instead of waiting
                        // out the send timeout.
                        this._socket.Blocking = false;
                        this._socket.Send(probe, 0, SocketFlags.None);
                        this._isConnected = true;
                        return true;

                    }
                    catch (SocketException ex)
                    {
                        var errorCode = ex.NativeErrorCode;
                        // WouldBlock from the non-blocking send is taken as still connected.
                        // Any other socket error marks the link lost.
                        if (errorCode.Equals((int)SocketError.WouldBlock))
                        {
                            this._isConnected = true;
                            return true;
                        }
                        else
                        {
                            this._isConnected = false;
                            return false;
                        }

                    }
                    catch (Exception ex)
                    {
                        this._isConnected = false;
                        return false;
                    }
                    finally
                    {
                        try
                        {
                            // Restoring the mode can throw on a socket that was closed meanwhile,
                            // and that error is ignored.
                            this._socket.Blocking = SocketInBlockingMode;
                        }
                        catch (Exception ex)
                        {                          
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Returns the cached flag without touching the socket. Use IsConnectedInternal for a live
        /// check.
        /// </summary>
        protected override bool IsConnected
        {
            get
            {
                return _isConnected;
            }
        }

        protected override MediumType MediumType
        {
            get
            {
                return MediumType.Ethernet;
            }
        }

        /// <summary>
        /// Returns true once Socket.Send returns without an error. No reply or acknowledgement from
        /// the peer is awaited.
        /// </summary>
        protected override bool SendConfirmed(byte[] bytes)
        {
            // Null or empty input returns false without taking the lock.
            if (bytes == null || bytes.Length < 1) 
                return false;
            
            lock(lockSend)
            {
                if (_isConnected)
                    try
                    {
                        this._socket.Send(bytes);

                        return true;
                    }
                    catch (SocketException socketException)
                    {
                        Debug.Print("Err_Send: {0}", socketException.Message);
                        // The receiver gets the exception first, and then the link is closed and
                        // reported Disconnected.
                        Receiver.OnException(socketException);
                        DisconnectInternal();
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Debug.Print("Err_Send: {0}", ex.Message);
                        Receiver.OnException(ex);
                        DisconnectInternal();
                        return false;
                    }

                // Reached when the link is not connected at the time the lock is taken.
                return false;
            }
        }

        /// <summary>
        /// Failures are reported through the receiver and a disconnect instead of being thrown to
        /// the caller.
        /// </summary>
        protected override void Send(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 1)
                return;

            lock(lockSend)
            {
                if (this._isConnected)
                {
                    try
                    {

                        this._socket.Send(bytes);
                        
                    }
                    catch (SocketException socketException)
                    {
                        Debug.Print("Err_Send: {0}", socketException.Message);
                        Receiver.OnException(socketException);
                        DisconnectInternal();
                    }
                    catch (Exception ex)
                    {
                        
                        // Unlike the socket-error case, a general exception here only disconnects
                        // and is not passed to OnException.
                        Debug.Print("Err_Send: {0}", ex.Message);
                        DisconnectInternal();
                    }

                }

            }

        }

        protected override byte[] Send(byte[] bytes, int millisecondsWaitTimeout)
        {
            if (!_isConnected)
                return null;

            if (bytes == null || bytes.Length < 1)
                return null;

            lock(lockSend)
            {

                // Drops any earlier block so that only a later signal releases the wait. Reset
                // before sending, so a reply that comes back at once is kept.
                _syncReceive.Reset();

                // Calls the one-argument Send, which takes lockSend again. Monitor locks are
                // re-entrant, so the same thread passes through.
                Send(bytes);

                // With a wait time of zero or less, the bytes are sent and no reply is awaited.
                if (millisecondsWaitTimeout < 1) 
                    return null;

                // For example, with 1000 the call returns when ReceivingAsync calls Set within one
                // second. Otherwise it returns null without calling RespondTimeout.
                if (_syncReceive.WaitHandle.WaitOne(millisecondsWaitTimeout, false))
                {
                    // Count is 0 when the signal came from a dropped link or an empty read. That
                    // case is reported to the receiver as a respond timeout.
                    if (_syncReceive.Count > 0)
                    {
                        // Returns whatever block ReceivingAsync stored last, which is at most
                        // IO_BUFFER_SIZE bytes.
                        return _syncReceive.bytes;
                    }
                    else
                    {
                        _receiver.RespondTimeout();
                        return null;
                    }
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Begin read request.
        /// </summary>
        private void BeginRead()
        {
            try
            {
                // The socket is passed as the state object so the callback can tell which socket
                // the result belongs to.
                this._socket.BeginReceive(this._bufferReceived, 0, this._bufferReceived.Length, SocketFlags.None, new AsyncCallback(ReceivingAsync), this._socket);

            }
            catch (Exception ex)
            {
                Debug.Print("Err_BeginRead: {0}", ex.Message);
                // If the read cannot be posted, the link is closed and reported Disconnected.
                DisconnectInternal();
            }
        }
  
        /// <summary>
        /// Callback method for socket BeginRead
        /// </summary>
        /// <param name="ar"></param>
        private void ReceivingAsync(IAsyncResult ar)
        {
            var bytesCount = default(int);
            lock(lockReceiving)
            {
                // A callback of a socket that a later Connect replaced is dropped.
                if (ar.AsyncState != this._socket)
                    return;

                // A read that ends after Disconnect releases any waiter with an empty result and
                // reports the state without calling EndReceive.
                if (this._disconnectPending)
                {
                    this._disconnectPending = false;
                    _syncReceive.Set(0, null);
                    this._isConnected = false;
                    this._receiver.SetConnectionState(ConnectionState.Disconnected);
                    return;
                }

                try
                {
                    bytesCount = this._socket.EndReceive(ar);
                }
                catch (SocketException exSocket1) when (exSocket1.SocketErrorCode == SocketError.OperationAborted)
                {
                    // When the read was aborted, a new read is posted on the same socket and
                    // nothing is reported.
                    this.BeginRead();
                    return;
                }
                catch (SocketException exSocket) when (exSocket.SocketErrorCode == SocketError.ConnectionReset)
                {
                    // On a reset by the peer, the empty Set releases a waiting Send, which then
                    // reports a respond timeout.
                    this._syncReceive.Set(0, null);
                    this._isConnected = false;
                    this._receiver.OnException(exSocket);
                    this._receiver.SetConnectionState(ConnectionState.Disconnected);
                    Debug.Print("Err_ReceivingAsync: {0}", exSocket.Message);
                    return;
                }
                catch (Exception ex)
                {
                    // Other errors report Disconnected and the exception here. bytesCount stays 0,
                    // so control falls into the block below, which releases waiters and tries
                    // Disconnect.
                    Debug.Print("Err_ReceivingAsync: {0}", ex.Message);
                    this._isConnected = false;
                    this._receiver.SetConnectionState(ConnectionState.Disconnected);
                    this._receiver.OnException(ex);
                }

                // A count of 0 from EndReceive on a TCP socket means the peer closed its side.
                if (bytesCount < 1)
                {
                    this._syncReceive.Set(0, null);

                    try
                    {
                        this._socket.Disconnect(false);
                    }
                    catch (Exception ex)
                    {
                        
                    }

                    this._isConnected = false;
                    this._receiver.SetConnectionState(ConnectionState.Disconnected);

                    return;
                }

                // Copies only the filled part. For example, a read of 12 bytes gives a 12-byte
                // array, while the 8192-byte buffer is reused.
                var bytes = new byte[bytesCount];

                Array.Copy(this._bufferReceived, bytes, bytesCount);

                // Set runs before Received, so a waiting sender can wake while the receiver is
                // still handling the same block.
                this._syncReceive.Set(bytes.Length, bytes);
                this._receiver.Received(bytes);
                // The next read is posted last. Blocks are therefore handed on in order, one
                // callback at a time.
                this.BeginRead(); 
            }
        }
     
        /// <summary>
        /// Creates new socket and trys to connect to remote host.
        /// </summary>
        /// <param name="socket">Socket instance to create</param>
        /// <param name="hostname">Hostname address. Also may be IP address.</param>
        /// <param name="port">Port to connect</param>
        /// <param name="timeout">Connection timeout in mS. (defoult 5000)</param>
        /// <returns></returns>
        private SocketException ConnectAsync(ref Socket socket, string hostname, int port, int timeout = CONNECTION_TIMEOUT)
        {
            IAsyncResult ar = null;

            // BeginConnect is given the host name directly, and the socket resolves it.
            ar = socket.BeginConnect(hostname, port, null, null);
            // The outcome is decided by EndConnect, which rethrows a failed connect as a
            // SocketException. On timeout the socket is closed, so the pending connect ends and
            // EndConnect does not block.
            if (!ar.AsyncWaitHandle.WaitOne(timeout, false))
                socket.Close();

            try
            {
                socket.EndConnect(ar);
                ar.AsyncWaitHandle.Close();
                

            }
            catch (SocketException exSocket)
            {
                return exSocket;
            }
            catch (Exception ex)
            {
                // Exceptions that are not socket errors become a SocketException with code -1,
                // which Connect treats as failure.
                return new SocketException(-1);
            }

            // Checked only after EndConnect returned without throwing.
            if (socket.Connected)
                return new SocketException((int)SocketError.IsConnected);
            else
            {
                return new SocketException((int)SocketError.TimedOut);
            }

        }

        /// <summary>
        /// Creates new socket and trys to connect to remote host.
        /// </summary>
        /// <param name="socket">Socket instance to create</param>
        /// <param name="hostname">Hostname address. Also may be IP address.</param>
        /// <param name="port">Port to connect</param>
        /// <param name="timeout">Connection timeout in mS. (defoult 5000)</param>
        /// <returns></returns>
        private SocketException ConnectAsync2(ref Socket socket, string hostname, int port, int timeout = CONNECTION_TIMEOUT)
        {
            // Clears the shared result fields and the event before the attempt. The callback fills
            // them and then sets the event.
            this.socketexception = null;
            TimeoutObject.Reset();
            IAsyncResult ar = null;

            ar = socket.BeginConnect(hostname, port, new AsyncCallback(this.ConnectAsyncRespond), socket);

            // If the callback ran in time, its fields decide the code. Otherwise the socket is
            // closed and TimedOut is returned.
            if (TimeoutObject.WaitOne(timeout, false))
            {
                if (IsConnectionSuccessful)
                    return new SocketException((int)SocketError.IsConnected);
                else if (!(socketexception == null))
                    return this.socketexception;
                else
                {
                    return new SocketException((int)SocketError.TimedOut);
                }
            }
            else
            {
                socket.Close();
                return new SocketException((int)SocketError.TimedOut);
            }
        }

        /// <summary>
        /// Asynchronous callback method used in method ConnectAsync2
        /// </summary>
        /// <param name="asyncresult"></param>
        private void ConnectAsyncRespond(IAsyncResult asyncresult)
        {
            try
            {
                this.IsConnectionSuccessful = false;
                this.socketexception = null;
                // Success is read from Connected on the socket passed as the state of
                // BeginConnect.
                var socket = (Socket)asyncresult.AsyncState;
                if (!(socket == null))
                    this.IsConnectionSuccessful = socket.Connected;
            }
            catch (SocketException ex) 
            {
                this.IsConnectionSuccessful = false;
                socketexception = ex;
                
            }
            catch (ObjectDisposedException ex2)
            {
                this.IsConnectionSuccessful = false;
                // A disposed socket is reported as HostUnreachable.
                this.socketexception = new SocketException((int)SocketError.HostUnreachable);
            }
            finally
            {
                // Runs in finally, so the waiter in ConnectAsync2 is released on every path.
                TimeoutObject.Set();
            }

        }

        /// <param name="socket">Socket to configure</param>
        private void ConfigureSocket(ref Socket socket)
        {
         
            Socket target = socket;
            target.ReceiveBufferSize = IO_BUFFER_SIZE;
            target.ReceiveTimeout = IO_TIMEOUT;
            target.SendBufferSize = IO_BUFFER_SIZE;
            target.SendTimeout = IO_TIMEOUT;
            // With lingering off, Close returns at once.
            target.LingerState = new LingerOption(false, 0);
            // Turns off Nagle coalescing, so short frames go out without waiting for more data.
            target.NoDelay = true;
            target.Blocking = true;

        }

        /// <summary>
        /// Built from the stored host and port, so a connector made by a listener reports the
        /// peer's address.
        /// </summary>
        protected override string GetConnectionString()
        {
            var builder = new ConnectionStringBuilder();
            builder.MediumType = MediumType.Ethernet;
            builder.EthernetHost = _hostName;
            builder.EthernetPort = _port;

            return builder.ConnectionString;
        }

        // Public Methods (2) 

        /// <summary>
        /// Indicates if connector is created by EthernetListener.
        /// </summary>
        public override bool IsCreatedByListener
        {
            get
            {
                return _isCreatedByListener;
            }
        }

        #region timerCheckConnected 

        /// <summary>
        /// Timer used for periodic check connection.
        /// </summary>
        private System.Timers.Timer timerCheckConnected
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get
            {
                return _timerCheckConnected;
            }
            // Synchronized locks on this instance. The setter moves the Elapsed handler from the
            // old timer to the new one, so only the current timer calls it.
            [MethodImpl(MethodImplOptions.Synchronized)]
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {

                ElapsedEventHandler eventHandler = timerCheckConnected_Elapsed;
                if (_timerCheckConnected != null)
                    _timerCheckConnected.Elapsed -= eventHandler;
                _timerCheckConnected = value;
                if (_timerCheckConnected != null)
                    _timerCheckConnected.Elapsed += eventHandler;

            }
        }

        #endregion timerCheckConnected 

        // Events (1) 

        /// <summary>
        /// Handles the Elapsed event of the timerCheckConnected control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void timerCheckConnected_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stops once the link is down, so the running timer no longer holds the connector.
            // Connect starts it again.
            if (!_isConnected)
                timerCheckConnected.Enabled = false;
        }

        #endregion Methods 
    }
}
