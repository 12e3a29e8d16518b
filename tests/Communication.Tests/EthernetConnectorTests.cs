/*
 * Exercises EthernetConnector over loopback TCP, with a client connector talking to a second
 * connector wrapped around the accepted socket, which answers with an "R:" prefix. The tests cover
 * sends whose replies arrive only through IReceiver, blocking sends that return the reply or null
 * on timeout, confirmed sends, disconnects seen at both ends, tight reconnect loops, refused and
 * unanswered connects, two racing Connect calls, and collection of a dropped connector. Receiver
 * queues data and state changes, and Next waits up to 3 s for each, so the assertions follow
 * events in arrival order.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Rendatro.Communication.Common;
using Xunit;

namespace Communication.Tests
{
    public class EthernetConnectorTests
    {
        // Opens the protected internal ctors (meant for EthernetClient / EthernetListener, which
        // exist nowhere). SlowSend widens the gap between a send and the wait for its reply.
        class Tcp : EthernetConnector
        {
            public bool SlowSend;
            public Tcp(IReceiver r, string host, int port) : base(r, host, port) { }
            public Tcp(IReceiver r, Socket s) : base(r, s) { }
            /// <summary>
            /// The base send completes first and only then the pause runs, so the peer's reply
            /// lands while Send is still inside this override.
            /// </summary>
            protected override void Send(byte[] bytes) { base.Send(bytes); if (SlowSend) Thread.Sleep(300); }
        }

        class Receiver : IReceiver
        {
            /// <summary>
            /// One ASCII-decoded item per Received call; tests take items one at a time.
            /// </summary>
            public readonly BlockingCollection<string> Data = new BlockingCollection<string>();
            public readonly BlockingCollection<ConnectionState> States = new BlockingCollection<ConnectionState>();
            /// <summary>
            /// Runs after queuing; Pair sets it on the server side so that side answers.
            /// </summary>
            public Action<byte[]> OnData = b => { };
            public void Received(byte[] bytes) { Data.Add(Encoding.ASCII.GetString(bytes)); OnData(bytes); }
            public void SetConnectionState(ConnectionState e) { States.Add(e); }
            public void OnException(Exception ex) { }
            public void RespondTimeout() { }
        }

        /// <summary>
        /// A missed event fails the test with "nothing arrived" after 3000 ms instead of hanging.
        /// </summary>
        static T Next<T>(BlockingCollection<T> c)
        {
            Assert.True(c.TryTake(out T item, 3000), "nothing arrived");
            return item;
        }

        static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

        // A client connector and, on the listener side, a connector around the accepted socket
        // that answers "R:" + data, except to data starting with '?'.
        static Tcp Pair(Receiver cr, Receiver sr, out Tcp server)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new Tcp(cr, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            // Accept is started before Connect and its Result read afterwards, giving the socket
            // for the server-side connector.
            var accepted = listener.AcceptSocketAsync();
            Assert.True(((IStreamProvider)client).Connect());
            var s = server = new Tcp(sr, accepted.Result);
            listener.Stop();
            // Data starting with '?' gets no answer, which lets a test run a blocking send into
            // its timeout.
            sr.OnData = b => { if (b[0] != '?') ((IStreamProvider)s).Send(Ascii("R:" + Encoding.ASCII.GetString(b))); };
            return client;
        }

        [Fact]
        public void ConnectSendWaitForReplyAndDisconnect()
        {
            Receiver cr = new Receiver(), sr = new Receiver();
            var tcp = Pair(cr, sr, out var server);
            IStreamProvider client = tcp;
            Assert.Equal(ConnectionState.Connected, Next(cr.States));
            Assert.True(client.IsConnected);
            // Built from a socket, the server connector reports IsCreatedByListener; the one built
            // from host and port does not.
            Assert.True(server.IsCreatedByListener);
            Assert.False(tcp.IsCreatedByListener);
            Assert.StartsWith("Ethernet;127.0.0.1;", client.GetConnectionString());

            client.Send(Ascii("a"));
            Assert.Equal("a", Next(sr.Data));
            // A plain send returns nothing; the reply shows up only through the client receiver.
            Assert.Equal("R:a", Next(cr.Data));
            // The blocking Send returns the reply bytes and still hands them to the receiver.
            Assert.Equal("R:b", Encoding.ASCII.GetString(client.Send(Ascii("b"), 2000)));
            Assert.Equal("R:b", Next(cr.Data));
            Assert.True(client.SendConfirmed(Ascii("c")));
            Assert.Equal("R:c", Next(cr.Data));

            var sw = Stopwatch.StartNew();
            // With no answer, Send returns null once its 300 ms timeout passes; the range leaves
            // room for scheduling.
            Assert.Null(client.Send(Ascii("?silent"), 300));
            Assert.InRange(sw.ElapsedMilliseconds, 250, 2000);

            client.Disconnect();
            Assert.False(client.IsConnected);
            // Disconnect raises Disconnected on the client and, once the peer sees the close, on
            // the server receiver.
            Assert.Equal(ConnectionState.Disconnected, Next(cr.States));
            Assert.Equal(ConnectionState.Disconnected, Next(sr.States));

            // Connect at once after Disconnect: a late receive callback of the old socket leaves
            // the new link up.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            IStreamProvider again = new Tcp(cr, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            for (int i = 0; i < 100; i++)
            {
                again.Disconnect();
                Assert.True(again.Connect());
                // The 5 ms pause gives a late callback from the previous socket time to run before
                // IsConnected is read.
                Thread.Sleep(5);
                Assert.True(again.IsConnected, "link down after reconnect " + i);
            }
            again.Disconnect();
            listener.Stop();
        }

        [Fact]
        public void ReplyArrivingDuringTheSendIsKept()
        {
            var client = Pair(new Receiver(), new Receiver(), out _);
            client.SlowSend = true;
            var sw = Stopwatch.StartNew();
            Assert.Equal("R:x", Encoding.ASCII.GetString(((IStreamProvider)client).Send(Ascii("x"), 2000)));
            Assert.True(sw.ElapsedMilliseconds < 1500);
            ((IStreamProvider)client).Disconnect();
        }

        [Fact]
        public void ConnectFailsWhenRefusedAndWithinTheTimeoutWhenUnanswered()
        {
            var r = new Receiver();
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            // The port was free a moment ago and nothing listens on it now, so Connect is refused.
            free.Stop();
            Assert.False(((IStreamProvider)new Tcp(r, "127.0.0.1", port)).Connect());
            // A failed Connect still reports Disconnected to the receiver.
            Assert.Equal(ConnectionState.Disconnected, Next(r.States));

            // A listener whose backlog is full never answers the handshake.
            var full = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            full.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            // Backlog 0 plus four pending connects, with nothing accepting, fill the queue; the
            // 300 ms sleep lets them settle.
            full.Listen(0);
            var fillers = Enumerable.Range(0, 4).Select(i => new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)).ToList();
            fillers.ForEach(f => f.BeginConnect(full.LocalEndPoint, null, null));
            Thread.Sleep(300);
            try
            {
                var sw = Stopwatch.StartNew();
                Assert.False(((IStreamProvider)new Tcp(r, "127.0.0.1", ((IPEndPoint)full.LocalEndPoint).Port)).Connect());
                // The unanswered connect must give up on its own timeout, neither at once nor
                // after 8 s.
                Assert.InRange(sw.ElapsedMilliseconds, 4500, 8000);
                Assert.Equal(ConnectionState.Disconnected, Next(r.States));
            }
            finally
            {
                fillers.ForEach(f => f.Close());
                full.Close();
            }
        }

        [Fact]
        public void TwoConnectsAtOnceKeepOneLink()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            IStreamProvider client = new Tcp(new Receiver(), "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            // Both callers pass the unlocked checks and wait on the lock, as when they come together.
            var gate = typeof(EthernetConnector).GetField("lockConnection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            var callers = Enumerable.Range(0, 2).Select(i => new Thread(() => client.Connect())).ToList();
            lock (gate)
            {
                callers.ForEach(t => t.Start());
                Thread.Sleep(200);
            }
            callers.ForEach(t => t.Join());
            // One accepted socket and none pending shows the second Connect found the first link
            // and opened no other.
            var first = listener.AcceptSocket();
            Assert.False(listener.Pending(), "a second link was opened");
            Assert.True(client.IsConnected);
            client.Disconnect();
            first.Close();
            listener.Stop();
        }

        [Fact]
        public void ADroppedConnectorIsFreed()
        {
            // The network-change event holds no connector.
            WeakReference weak = null;
            // Created on another thread so no local on this stack keeps it alive; a null receiver
            // is enough, as it is never connected here.
            var th = new Thread(() => weak = new WeakReference(new Tcp(null, "127.0.0.1", 4001)));
            th.Start();
            th.Join();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            // If anything static, such as a network-change handler, still referenced the
            // connector, IsAlive would stay true.
            Assert.False(weak.IsAlive);
        }
    }
}
