/*
 * Runs a login-gated control protocol over one stream, with one class serving either the server or
 * the client end. Incoming bytes are turned into text, cut into frames between the BOF and EOF
 * markers, and sent by their destination byte either to the client-side handler (answers from a
 * server) or to the server-side handler (requests from a client). When the server side connects in
 * server mode, it announces that it is waiting for a login and disconnects after 5 seconds without
 * one. A successful login leads to StartServerListening: the server opens a port for each of its
 * managed connections and sends their descriptions, and the client rebuilds its local connections
 * from them and sends StopServerListening. The server then reports every device state and finishes
 * with ServerReady. The login flag, the receive buffer and the connection list are shared by both
 * roles and are reset when the stream disconnects.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Rendatro.Communication.Common;
using Rendatro.Communication.Plugins;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace Rendatro.Communication.Service.Manager
{
    /// <summary>
    /// Works as the stream encoder of the server's own link, so the base class hands it raw bytes
    /// through Received and it sends through _provider.
    /// </summary>
    public class ServerManager : StreamEncoder, IServerManager
    {
        #region Local Storage Utility

        static List<WeakReference> __ENCList; // Holds values for all live objects

        // This adds the given object to the local store.  The idea
        // is that you can call this instead of establishing your own
        // local storage members
        [DebuggerNonUserCode()]
        private static void __ENCAddToList(object value)
        {
            // We need to lock on something to protect against multiple threads.
            // __ENCList seems like a reasonable choice
            lock (__ENCList)
            {
                // If we've grown to the capacity, recreate the list to be
                // exactly the right size.        
                if (__ENCList.Count == __ENCList.Capacity)
                {
                    // Compacts in place: live references are moved down over dead ones, the tail
                    // is cut off and Capacity is shrunk to the survivors. On the first call Count
                    // and Capacity are both 0, so nothing moves and the Add below grows the list.
                    var writeIndex = 0;
                    for (var readIndex = 0; (readIndex) <= (__ENCList.Count - 1); readIndex++)
                    {
                        WeakReference re = __ENCList[readIndex];
                        if (re.IsAlive)
                        {
                            if (readIndex != writeIndex)
                                __ENCList[writeIndex] = __ENCList[readIndex];
                            writeIndex += 1;
                        }
                    }
                    __ENCList.RemoveRange(writeIndex, __ENCList.Count - writeIndex);
                    __ENCList.Capacity = __ENCList.Count;
                }

                // Add this object to the list as a weakreference. The weakreference prevents us from
                // keeping things alive that should be disposed. 
                __ENCList.Add(new WeakReference(value));
            }
        }


        #endregion
        #region Properties - Used
        /// <summary>
        /// Shared by both roles: set by a login answer on the client, by a credential check on the
        /// server, and cleared on disconnect or on a bad frame.
        /// </summary>
        private bool _IsLoggedIn;
        /// <summary>
        /// Connection descriptions last received from the server; reset to an empty array on
        /// disconnect, so the Length check in ClientSite_ReloadLocalConnectionAndConnect stops a
        /// rebuild.
        /// </summary>
        protected internal IConnectionsInfo[] _connectionsInfo;
        private Server __server;
        /// <summary>
        /// Holds decoded text between Received calls until a full frame has arrived; capped at
        /// 1,000,000 characters by the constructor.
        /// </summary>
        private StringBuilder buffer;
        private PluginService encodingPlugins;
        /// <summary>
        /// Lock object for Received, so that chunks arriving on different threads do not interleave
        /// in buffer.
        /// </summary>
        private object syncReceived;

        /// <summary>
        /// The setter moves the StateChanged subscription from the old server to the new one, so
        /// only one server at a time drives _server_StateChanged.
        /// </summary>
        private Server _server
        {
            [DebuggerNonUserCode()]
            get { return __server; }
            [DebuggerNonUserCode()]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { if (__server != null) __server.StateChanged -= _server_StateChanged; __server = value; if (__server != null) __server.StateChanged += _server_StateChanged; }
        }


        #endregion
        #region Public

        public ServerManager(Server server)
        {
            __ENCAddToList(this);

            // Starts empty with a maximum capacity of 1,000,000 characters; an Append past that
            // throws ArgumentOutOfRangeException, which Received catches.
            buffer = new StringBuilder(0, 1000000);
            syncReceived = new object();
            _IsLoggedIn = false;
            // Empty rather than null, so Length checks and the ConnectionsInfo getters work before
            // any info has arrived.
            _connectionsInfo = new IConnectionsInfo[0] { };

            _threadWaitForLogin = false;
            // Assigned through the property so that the StateChanged handler is attached.
            _server = server;
            // Set through base because the override of TextEncoding in this class has an empty
            // setter; later assignments to TextEncoding on this object change nothing.
            base.TextEncoding = System.Text.Encoding.Unicode;
            encodingPlugins = AvailableEncodersPlugin;
        }


        #endregion
        #region Private

        /// <summary>
        /// Set while a ThreadWaitForLogin timer is running, so a repeated connect does not start a
        /// second timer.
        /// </summary>
        private bool _threadWaitForLogin;


        #endregion
        #region Available plugins StreamEncoders

        // Statyczna lista dostępnych mechanizmów enkodujących
        private static PluginService _availableEncodersPlugin;

        /// <summary>
        /// Runs once before first use; every instance shares the plugin list found here.
        /// </summary>
        static ServerManager()
        {
            __ENCList = new List<WeakReference>();
            // Looks for types whose base class is the named StreamEncoder, within files matching
            // the pattern searched on the next line.
            _availableEncodersPlugin = new PluginService("Rendatro.Communication.StreamEncoder", ExamineType.HasBaseClass);
            _availableEncodersPlugin.Find("Rendatro.*.dll");
        }


        private void AsyncEncodingPluginsResult(int count)
        {
        }

        public static PluginService AvailableEncodersPlugin
        {
            get { return _availableEncodersPlugin; }
        }

        #endregion
        #region StreamEncoder

        /// <summary>
        /// Reassembles frames from chunks of any size. Each call appends the chunk, drops text
        /// before the first BOF and, once an EOF is present, cuts out one frame. A frame's first
        /// character is its destination, the second its command, and the rest is the payload. After
        /// dispatch, the method calls itself with null to process any further frame already
        /// buffered; the lock is re-entrant on the same thread.
        /// </summary>
        protected override void Received(byte[] bytes)
        {
            lock (syncReceived)
            {
                if (bytes != null && bytes.Length > 0)
                {
                    // A chunk whose byte count exceeds the buffer's character limit is ignored,
                    // and nothing already buffered is processed on this call.
                    if (bytes.Length > buffer.MaxCapacity)
                    {
                        return;
                    }
                    else
                    {
                        try
                        {
                            // If the append would exceed the 1,000,000-character limit, the catch
                            // reports the error, discards the partial text and starts again from
                            // this chunk alone.
                            buffer.Append(ServerCoding.BytesToASCII(bytes));
                        }
                        catch (ArgumentOutOfRangeException err)
                        {
                            _server.IConnectionManager.OnException(err);
                            buffer.Length = 0;
                            buffer.Append(ServerCoding.BytesToASCII(bytes));
                        }
                    }
                }

                // Text with no frame start at all is thrown away, so noise between frames never
                // builds up.
                if (!buffer.ToString().Contains(ServerCoding.BOF.ToString()))
                {
                    buffer.Length = 0;
                    return;
                }

                // Strings.InStr is 1-based: with BOF at index 3, loc is 3 and the two characters
                // before it are removed, leaving BOF at the front.
                int loc = Strings.InStr(buffer.ToString(), ServerCoding.BOF.ToString());
                if (loc > 1)
                    buffer.Remove(0, loc - 1);

                // The frame is not complete yet; it stays in the buffer until a later chunk brings
                // the EOF.
                if (!buffer.ToString().Contains(ServerCoding.EOF.ToString()))
                {
                    return;
                }

                // BOF is now at position 1, so the 1-based EOF position is also the frame's
                // length. With EOF at position 8, the first 8 characters, both markers included,
                // are taken out of the buffer.
                loc = Strings.InStr(buffer.ToString(), ServerCoding.EOF.ToString());
                var str = buffer.ToString(0, loc);
                buffer.Remove(0, loc);


                // Drops the first and last characters, the markers; for the 8-character frame this
                // leaves 6 characters.
                str = str.Substring(1, str.Length - 2);

                // The checked casts throw OverflowException if a character code does not fit in a
                // byte; the exception leaves Received without dispatching.
                var dst = (ServerCoding.DST)checked((byte)Strings.Asc(str));
                var command = (ServerCoding.CMD)checked((byte)Strings.Asc(str.Substring(1)));
                str = str.Substring(2);

                switch (dst)
                {
                    case ServerCoding.DST.Client:
                        {
                            RunServerAnswer(command, str);
                            break;
                        }
                    case ServerCoding.DST.Server:
                        {
                            RunClientRequest(command, str);
                            break;
                        }
                    // An unknown destination drops the link and all buffered text; since the
                    // buffer is then empty, no further frame is tried.
                    default:
                        {
                            _server.Disconnect();
                            buffer.Length = 0;
                            _IsLoggedIn = false;
                            break;
                        }
                }

                // A single chunk may carry several frames; null skips the append and goes straight
                // to the next one.
                if (buffer.Length > 0)
                    Received(null);
            }
        }

        protected override void RespondTimeout()
        {
        }

        protected override void PropertiesChanged()
        {
        }


        protected override short Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Always returns the encoding held by the base class, which the constructor set to
        /// Unicode.
        /// </summary>
        public override System.Text.Encoding TextEncoding
        {
            get { return _textEncoding; }
            set { }
        }

        #endregion
        #region ServerManager - Client site

        /// <summary>
        /// Client side: handles frames addressed to the client, which are the server's answers, and
        /// drives the next step of the handshake.
        /// </summary>
        protected virtual void RunServerAnswer(ServerCoding.CMD command, string dataBase64)
        {
            switch (command)
            {
                case ServerCoding.CMD.ServerWaitForLogin:
                    {
                        ServerWaitForLoginEventHandler e = ServerWaitForLoginEvent;
                        if (e != null)
                            e();
                        break;
                    }
                case ServerCoding.CMD.Login:
                    {
                        // Odpowiedź w postaci wyniku logowania
                        ClientSite_OnLoginResult(dataBase64);
                        if (_IsLoggedIn)
                        {
                            // Only a successful login moves on to asking the server to open ports
                            // for its connections.
                            ClientSite_SendStartServerListening();
                        }
                        break;
                    }
                case ServerCoding.CMD.RefreshConnectionsInfo:
                    {
                        ClientSite_OnConnectionsInfoReady(dataBase64);
                        break;
                    }
                case ServerCoding.CMD.StartServerListening:
                    {
                        // The StartServerListening answer carries the same connection info as a
                        // refresh. The client stores it, rebuilds its connections on the ports
                        // given, then lets the server stop listening and report device states.
                        ClientSite_OnConnectionsInfoReady(dataBase64);
                        ClientSite_ReloadLocalConnectionAndConnect();
                        ClientSite_SendStopServerListening();
                        break;
                    }
                case ServerCoding.CMD.DeviceStateChanged:
                    {
                        ClientSite_OnRemoteDeviceStateChanged(dataBase64);
                        break;
                    }
                case ServerCoding.CMD.ServerReady:
                    {
                        // odpytka i zdalne odpowiedzi wszystkich połączeń zostały wykonane i przesłane...?
                        ServerReadyEventHandler e = ServerReadyEvent;
                        if (e != null)
                            e(_server.ManagedConnections.Count);
                        break;
                    }


                case ServerCoding.CMD.StopServerListening:
                    {
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }


        #endregion
        #region ServerManager - Client site - OnEvent

        /// <summary>
        /// Any decoding failure is treated as a refused login: the link is dropped and LoginResult
        /// is not raised.
        /// </summary>
        private void ClientSite_OnLoginResult(string dataBase64)
        {
            try
            {
                _IsLoggedIn = ServerCoding.DecodeBoolean(dataBase64);
            }
            catch (Exception err)
            {
                _IsLoggedIn = false;
                _server.IConnectionManager.OnException(err);
                _server.Disconnect();
                return;
            }
            LoginResultEventHandler e = LoginResultEvent;
            if ((e != null))
                e(_IsLoggedIn);
        }

        /// <summary>
        /// Replaces the whole array at once; handlers receive the new array.
        /// </summary>
        private void ClientSite_OnConnectionsInfoReady(string dataBase64)
        {
            _connectionsInfo = ServerCoding.DecodeIConnectionsInfoArray(dataBase64);
            ConnectionsInfoReadyEventHandler e = ConnectionsInfoReadyEvent;
            if (e != null)
                e(_connectionsInfo);
        }

        private void ClientSite_SendStartServerListening()
        {
            byte[] bytes = ServerCoding.FrameEncode(ServerCoding.DST.Server, ServerCoding.CMD.StartServerListening, null);
            _provider.Send(bytes);
        }

        private void ClientSite_SendStopServerListening()
        {
            byte[] bytes = ServerCoding.FrameEncode(ServerCoding.DST.Server, ServerCoding.CMD.StopServerListening, null);
            _provider.Send(bytes);
        }

        private void ClientSite_OnRemoteDeviceStateChanged(string dataBase64)
        {
            // The payload names a connection ID and whether it is connected.
            var rsc = ServerCoding.DecodeRemoteStateChanged(dataBase64);
            OnRemoteDeviceStateChanged(rsc);
        }

        /// <summary>
        /// Subscribers are told first; the matching local connection is then updated only if
        /// _server has one with that ID.
        /// </summary>
        protected internal void OnRemoteDeviceStateChanged(ServerObjects.VirtualRemoteStateChanged rsc)
        {
            RemoteStateChangedEventHandler e = RemoteStateChangedEvent;
            if ((e != null))
                e(rsc);
            ServiceConnection conn = _server[rsc.ConnectionID];
            if (conn is null) { return; }
            conn.OnRemoteStateChanged(rsc);
        }

        /// <summary>
        /// Does nothing unless logged in and at least one connection description has arrived.
        /// Otherwise it tears down every managed connection, then creates one Ethernet connection
        /// per description, pointed at the listener port the server assigned, connects it and
        /// raises NewConnection for it.
        /// </summary>
        protected internal void ClientSite_ReloadLocalConnectionAndConnect()
        {
            if (!_IsLoggedIn)
            {
                return;
            }

            if (_connectionsInfo.Length < 1)
            {
                return;
            }

            DisposingLocalConnectionsEventHandler de = DisposingLocalConnectionsEvent;
            if ((de != null))
                de();

            // Each connection is shut down fully, covering device link, own link, listener and
            // encoder, before the dictionary is cleared.
            foreach (ServiceConnection mc in _server.ManagedConnections.Values)
            {
                mc.DeviceConnection.Disconnect();
                mc.Disconnect();
                mc.Listening.Stop();
                mc.RegisterEncoder(null);
            }

            _server.ManagedConnection_RemoveHandler();
            _server.ManagedConnections.Clear();


            // One builder is reused for all connections: the medium is forced to Ethernet and only
            // EthernetPort changes per description.
            var cs = new ConnectionStringBuilder(_server.ConnectionString);
            cs.MediumType = MediumType.Ethernet;

            StreamEncoder sec = null;

            foreach (IConnectionsInfo ci in _connectionsInfo)
            {
                string classname = ci.ServiceConnectionInfo.StreamEncoder.TypeFullName;

                // An encoder class that no plugin provides falls back to StreamEncoder.Empty.
                if (encodingPlugins.ContainsClassName(classname))
                    sec = (StreamEncoder)encodingPlugins.CreateInstance(classname);
                else
                {
                    sec = StreamEncoder.Empty;
                }

                // Encoding.GetEncoding throws if the given codepage is not available on this
                // machine.
                sec.IStreamEncoder.TextEncoding = System.Text.Encoding.GetEncoding(ci.ServiceConnectionInfo.StreamEncoder.CodepageOfTextEncoding);

                if (sec != null)
                    sec.Properties = new EncoderProperties(ci.ServiceConnectionInfo.StreamEncoder.Properties);


                ServiceConnection mc = new ServiceConnection(sec);
                mc.Listening.Port = 0;
                IDeviceInfo di = null;
                // The device identity is copied from the device-connection description when that
                // one is in use, otherwise from the service description.
                if (ci.UseDeviceConnection) di = ci.DeviceConnectionInfo.Device;
                else
                    di = ci.ServiceConnectionInfo.Device;
                mc.Device.SetDevice(di.ID, di.Name, di.Type, di.Version);
                di = null;

                cs.EthernetPort = ci.ListenerPort;
                mc.ConnectionString = cs.ConnectionString;

                // Registered under the device connection's ID, which is the ID later
                // DeviceStateChanged frames refer to.
                _server.AddConnection(ci.DeviceConnectionInfo.ConnectionID, mc);

                // Każde Service połączenie w Cliencie musi wystartować (nie ma mowy o dłuższym Listening)
                mc.Connect();

                NewConnectionEventHandler ne = NewConnectionEvent;
                if ((ne != null))
                    ne(mc, ci.DeviceConnectionInfo, (StreamEncoder)(object)mc.StreamEncoder);
            }


        }

        #endregion
        #region ServerManager - Server site - Received

        /// <summary>
        /// Server side: handles frames addressed to the server. Every command except Login is
        /// ignored until the client has logged in.
        /// </summary>
        protected virtual void RunClientRequest(ServerCoding.CMD command, string dataBase64)
        {
            switch (command)
            {
                case ServerCoding.CMD.Login:
                    {
                        ILogin login = null;
                        try
                        {
                            // A payload that cannot be decoded drops the link and clears the
                            // buffer; nothing is sent back.
                            login = ServerCoding.DecodeILogin(dataBase64);
                        }
                        catch (Exception)
                        {
                            _IsLoggedIn = false;
                            _server.Disconnect();
                            buffer.Length = 0;
                            break;
                        }
                        // Both comparisons are evaluated; a mismatch leaves _IsLoggedIn as it was,
                        // and that value is what is sent back.
                        if (_server.Login.Username == login.Username & _server.Login.Password == login.Password)
                            _IsLoggedIn = true;

                        Server_SendLoggingResult(_IsLoggedIn);

                        break;
                    }
                case ServerCoding.CMD.RefreshConnectionsInfo:
                    {
                        if (!_IsLoggedIn)
                            break;
                        Server_SendConnectionsInfo();
                        break;
                    }
                case ServerCoding.CMD.StartServerListening:
                    {
                        if (!_IsLoggedIn)
                            break;
                        Debug.Print("Prosba po logowaniu -czas: {0}", DateAndTime.Now.ToString("hh:mm:ss.fff"));

                        Server_StartServerListening();

                        Server_SendStartServerListening();
                        Debug.Print("Odesłanie informacji -czas: {0}", DateAndTime.Now.ToString("hh:mm:ss.fff"));
                        break;
                    }
                case ServerCoding.CMD.StopServerListening:
                    {
                        // dalsza odpowiedź do odpytki
                        // wymuszenie przesłania stanów fizycznych obiektów urządzeń
                        if (!_IsLoggedIn)
                            break;
                        // Listeners are stopped before reporting, because the client has already
                        // connected to the ports it was given.
                        _server.StopListeningManagedConnections();
                        Server_SendAllOnDeviceStateChanged();
                        Server_SendServerReady();
                        break;
                    }
                case ServerCoding.CMD.DeviceStateChanged:
                    {
                        break;
                    }


                case ServerCoding.CMD.ConnectionIDState:
                    {
                        break;
                    }
                case ServerCoding.CMD.SetConnectionState:
                    {
                        if (!_IsLoggedIn)
                            break;
                        Server_SetConnectionState(dataBase64);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }


        /// <summary>
        /// Connects or disconnects the device behind the connection named in the payload; an
        /// unknown ID is ignored.
        /// </summary>
        private void Server_SetConnectionState(string dataBase64)
        {
            var csc = ServerCoding.DecodeRemoteStateChanged(dataBase64);
            ServiceConnection conn = _server.GetConnectionByID(csc.ConnectionID);
            if (conn is null)
                return;
            if (csc.Connected)
                conn.DeviceConnection.Connect();
            else
            {
                conn.DeviceConnection.Disconnect();
            }
        }

        /// <summary>
        /// Same steps as the StartServerListening request; the object parameter fits the
        /// WaitCallback signature.
        /// </summary>
        private void X_StartServerListening(object state)
        {
            Debug.Print("Prosba po logowaniu -czas: {0}", DateAndTime.Now.ToString("hh:mm:ss.fff"));

            Server_StartServerListening();

            Server_SendStartServerListening();
            Debug.Print("Odesłanie informacji -czas: {0}", DateAndTime.Now.ToString("hh:mm:ss.fff"));
        }

        #endregion
        #region ServerManager - Server site - Send

        private void Server_SendServerWaitForLogin()
        {
            byte[] bytes = ServerCoding.FrameEncode(ServerCoding.DST.Client, ServerCoding.CMD.ServerWaitForLogin, null);
            _provider.Send(bytes);
        }

        private void Server_SendServerReady()
        {
            byte[] bytes = ServerCoding.FrameEncode(ServerCoding.DST.Client, ServerCoding.CMD.ServerReady, null);
            _provider.Send(bytes);
        }

        /// <summary>
        /// Sends a DeviceStateChanged frame for every managed connection, so the client learns
        /// current states without waiting for changes.
        /// </summary>
        protected internal void Server_SendAllOnDeviceStateChanged()
        {
            // wymuszenie odpowiedzi każdego połączenia
            foreach (ServiceConnection c in _server.ManagedConnections.Values)
            {
                // IIf returns an object, so the state is converted back to ConnectionState before
                // the call.
                var s = Interaction.IIf(c.DeviceConnection.IsConnected, ConnectionState.Connected, ConnectionState.Disconnected);
                OnDeviceStateChanged(c.DeviceConnection, (ConnectionState)Conversions.ToInteger(s));
            }
        }

        /// <summary>
        /// Hands out ports above the server's own listening port in order. With the server on 5000,
        /// the first idle connection tries 5001. If 5001 is taken, it gets 5002, and the next
        /// connection starts at 5003. Connections already listening keep their port and do not move
        /// the counter.
        /// </summary>
        protected internal void Server_StartServerListening()
        {
            if (!_IsLoggedIn)
            {
                return;
            }
            int port = _server.Listening.Port;

            // Nadanie połączeniom portów
            foreach (ServiceConnection sc in _server.ManagedConnections.Values)
            {
                if (sc.IsConnected)
                    sc.Disconnect();
                if (!sc.Listening.Active)
                    port = Server_TryListen(sc, port + 1);
            }
        }

        /// <summary>
        /// Sends the connection descriptions after Server_StartServerListening has assigned ports,
        /// so the client gets the ports to connect to.
        /// </summary>
        protected internal void Server_SendStartServerListening()
        {
            byte[] buffer;
            var arr = _server.GetServiceConnections;
            buffer = ServerCoding.FrameEncode(ServerCoding.DST.Client, ServerCoding.CMD.StartServerListening, ServerCoding.EncodeIConnectionsInfoArray(arr));
            _provider.Send(buffer);
        }

        protected internal void Server_SendConnectionsInfo()
        {
            byte[] buffer;
            var arr = _server.GetServiceConnections;
            buffer = ServerCoding.FrameEncode(ServerCoding.DST.Client, ServerCoding.CMD.RefreshConnectionsInfo, ServerCoding.EncodeIConnectionsInfoArray(arr));
            _provider.Send(buffer);
        }

        /// <summary>
        /// Tries port, port+1 and so on recursively until Start succeeds, and returns the port that
        /// worked.
        /// </summary>
        private int Server_TryListen(ServiceConnection c, int port)
        {
            int port_ = default(int);
            if (c.Listening.Start(port))
                port_ = port;
            else
            {
                port_ = Server_TryListen(c, port + 1);
            }
            return port_;
        }


        /// <summary>
        /// Raises LoginResult locally first, then stores the flag and sends the boolean to the
        /// client.
        /// </summary>
        protected internal void Server_SendLoggingResult(bool isLoggedIn)
        {
            byte[] buffer;
            LoginResultEventHandler e = LoginResultEvent;
            if ((e != null))
                e(isLoggedIn);
            _IsLoggedIn = isLoggedIn;
            buffer = ServerCoding.FrameEncode(ServerCoding.DST.Client, ServerCoding.CMD.Login, ServerCoding.EncodeBoolean(isLoggedIn));
            _provider.Send(buffer);
        }

        #endregion
        #region IServerManager For Client site

        private LoginResultEventHandler LoginResultEvent;

        public event LoginResultEventHandler LoginResult
        {
            add { LoginResultEvent += value; }
            remove { LoginResultEvent -= value; }
        }


        protected internal bool IsLoggedIn
        {
            get { return _IsLoggedIn; }
        }

        /// <summary>
        /// Does nothing when already logged in; the credentials come from _server.Login.
        /// </summary>
        protected internal void Client_SendLogin()
        {
            if (_IsLoggedIn) { return; }
            byte[] buffer;
            buffer = ServerCoding.FrameEncode(ServerCoding.DST.Server, ServerCoding.CMD.Login, ServerCoding.EncodeILogin(_server.Login));
            _provider.Send(buffer);
        }

        void IServerManager.SetLogin()
        {
            this.Client_SendLogin();
        }

        protected internal IConnectionsInfo[] ConnectionsInfo()
        {
            return _connectionsInfo;
        }

        IConnectionsInfo[] IServerManager.ConnectionsInfo()
        {
            return this.ConnectionsInfo();
        }

        // odpowiedź
        private ServerWaitForLoginEventHandler ServerWaitForLoginEvent;
        private ServerReadyEventHandler ServerReadyEvent;
        private RemoteStateChangedEventHandler RemoteStateChangedEvent;
        private ConnectionsInfoReadyEventHandler ConnectionsInfoReadyEvent;
        private ConnectionEventHandler NewConnectionEvent;
        private DisposingLocalConnectionsEventHandler DisposingLocalConnectionsEvent;

        public event ServerWaitForLoginEventHandler ServerWaitForLogin
        {
            add { ServerWaitForLoginEvent += value; }
            remove { ServerWaitForLoginEvent -= value; }
        }

        public event ServerReadyEventHandler ServerReady
        {
            add { ServerReadyEvent += value; }
            remove { ServerReadyEvent -= value; }
        }

        public event RemoteStateChangedEventHandler RemoteStateChanged
        {
            add { RemoteStateChangedEvent += value; }
            remove { RemoteStateChangedEvent -= value; }
        }

        public event ConnectionsInfoReadyEventHandler ConnectionsInfoReady
        {
            add { ConnectionsInfoReadyEvent += value; }
            remove { ConnectionsInfoReadyEvent -= value; }
        }

        public event ConnectionEventHandler NewConnection
        {
            add { NewConnectionEvent += value; }
            remove { NewConnectionEvent -= value; }
        }

        public event DisposingLocalConnectionsEventHandler DisposingLocalConnections
        {
            add { DisposingLocalConnectionsEvent += value; }
            remove { DisposingLocalConnectionsEvent -= value; }
        }


        protected internal void Client_SendRefreshConnectionsInfo()
        {
            if (!_IsLoggedIn)
            {
                return;
            }
            byte[] buffer;
            buffer = ServerCoding.FrameEncode(ServerCoding.DST.Server, ServerCoding.CMD.RefreshConnectionsInfo, null);
            _provider.Send(buffer);
        }

        void IServerManager.RefreshConnectionsInfo()
        {
            this.Client_SendRefreshConnectionsInfo();
        }

        /// <summary>
        /// No login check here; the server ignores SetConnectionState until the client has logged
        /// in.
        /// </summary>
        protected internal void Client_SetConnectionState(int connID, bool connect)
        {
            byte[] buffer;
            var rsc = new ServerObjects.VirtualRemoteStateChanged();
            rsc.SetValues(connID, connect);
            buffer = ServerCoding.FrameEncode(ServerCoding.DST.Server, ServerCoding.CMD.SetConnectionState, ServerCoding.EncodeRemoteStateChanged(rsc));
            _provider.Send(buffer);
        }

        void IServerManager.SetConnectionState(int connID, bool connect)
        {
            this.Client_SetConnectionState(connID, connect);
        }

        #endregion
        #region IServerManager For Server site

        /// <summary>
        /// Reports a device connection to the client, skipping the Connecting state and any time
        /// before login. The value sent is sender.IsConnected, not the state argument.
        /// </summary>
        protected internal void OnDeviceStateChanged(IConnectionManager sender, ConnectionState state)
        {
            if (!IsLoggedIn || state == ConnectionState.Connecting) { return; }

            byte[] buffer;
            var rsc = new ServerObjects.VirtualRemoteStateChanged();
            rsc.SetValues(sender.ConnectionID, sender.IsConnected);
            buffer = ServerCoding.FrameEncode(ServerCoding.DST.Client, ServerCoding.CMD.DeviceStateChanged, ServerCoding.EncodeRemoteStateChanged(rsc));
            _provider.Send(buffer);
        }

        #endregion
        #region Server events

        /// <summary>
        /// Connected in server mode starts the login procedure on a pool thread, off the thread
        /// raising the event. Disconnected clears all per-session state, so the next connection
        /// starts from login again.
        /// </summary>
        private void _server_StateChanged(IConnectionManager sender, ConnectionState state)
        {
            switch (state)
            {
                case ConnectionState.Connected:
                    {
                        if (_server.Mode.HasFlag(Common.ConnectionMode.Server)) ThreadPool.QueueUserWorkItem(new WaitCallback(o => ServerStartConnectingProcedure()));
                        break;
                    }
                case ConnectionState.Disconnected:
                    {
                        buffer.Length = 0;
                        _connectionsInfo = new IConnectionsInfo[0] { };
                        _IsLoggedIn = false;
                        _server.DisconnectManagedConnections(true);
                        break;
                    }
            }
        }


        /// <summary>
        /// Tells the client to log in and starts at most one timer thread that ends the session if
        /// no login follows.
        /// </summary>
        private void ServerStartConnectingProcedure()
        {
            if (!_IsLoggedIn)
            {
                Server_SendServerWaitForLogin();
                if (!_threadWaitForLogin)
                {
                    var t = new Thread(ThreadWaitForLogin);
                    t.IsBackground = true;
                    _threadWaitForLogin = true;
                    t.Start();
                }
            }
        }

        /// <summary>
        /// Waits 5 seconds, then frees the timer slot and disconnects if no login has arrived by
        /// then.
        /// </summary>
        private void ThreadWaitForLogin()
        {
            Thread.Sleep(5000);
            _threadWaitForLogin = false;
            if (!_IsLoggedIn)
            {
                _server.Disconnect();
            }
        }


        #endregion
    }

}
