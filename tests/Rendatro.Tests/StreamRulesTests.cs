using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Rendatro.Streams;
using Xunit;

namespace Rendatro.Tests
{
    public class StreamRulesTests
    {
        static int PortOf(TcpListener listener) { return ((IPEndPoint)listener.LocalEndpoint).Port; }

        static byte[] Ascii(string text) { return Encoding.ASCII.GetBytes(text); }

        // L1: options follow ',' or ';' in any case; a bad string throws from Parse, gives null
        // from TryParse and leaves a builder as it was; each provider keeps its own settings.
        [Fact]
        public void Builder_ParsesOptionsAndRejectsBadStrings()
        {
            var tcp = Assert.IsType<TcpSettings>(ManagedStreamBuilder.Parse(@"TCP\\10.0.0.1:23;keepalive=False,KEEPCONNECTED=false"));
            Assert.Equal("TCP//10.0.0.1:23,KeepConnected=False,KeepAlive=False", tcp.ToString());
            Assert.Null(ManagedStreamBuilder.Parse("None"));
            Assert.Throws<InvalidCastException>(() => ManagedStreamBuilder.Parse("UDP//127.0.0.1:1"));
            Assert.Throws<IndexOutOfRangeException>(() => ManagedStreamBuilder.Parse("TCP//127.0.0.1"));
            Assert.Null(ManagedStreamBuilder.TryParse("TCP//127.0.0.1:port"));

            var builder = new ManagedStreamBuilder("RS232//COM2:4800");
            Assert.False(builder.SetSettings("TCP//127.0.0.1"));
            Assert.Equal(ManagedStreamProvider.RS232, builder.Provider);
            builder.Provider = ManagedStreamProvider.TCP;
            ((TcpSettings)builder.Current).Port = 5000;
            builder.Provider = ManagedStreamProvider.RS232;
            Assert.Equal("RS232//COM2:4800", builder.GetSettings());
            builder.Provider = ManagedStreamProvider.TCP;
            Assert.IsType<TcpStream>(builder.CreateManagedStream());
            Assert.Equal("TCP//127.0.0.1:5000", (string)builder);
        }

        // L2: ReadTo and ReadToCrLf end on the terminator's last byte and keep NUL bytes; a peer
        // that closes mid-line ends the read with EndOfStreamException and closes the stream.
        [Fact]
        public void TcpStream_ReadsToTerminatorsUntilEndOfStream()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var stream = new TcpStream("127.0.0.1", PortOf(listener), true, false);
                stream.Open();
                using (var peer = listener.AcceptTcpClient())
                {
                    var data = Ascii("AB\r\nCD\r\n\0E\r\nXY");
                    peer.GetStream().Write(data, 0, data.Length);
                    Assert.Equal("AB\r\n", Encoding.ASCII.GetString(stream.ReadTo("\r\n", 5000)));
                    Assert.Equal("CD\r\n", Encoding.ASCII.GetString(stream.ReadTo("\r\n", 5000)));
                    Assert.Equal("\0E\r\n", stream.ReadToCrLf(5000, Encoding.ASCII));
                }
                Assert.Throws<EndOfStreamException>(() => stream.ReadToCrLf(5000, Encoding.ASCII));
                Assert.Equal(CommunicationState.Closed, stream.State);
            }
            finally { listener.Stop(); }
        }

        // L2: a reply later than the read timeout throws TimeoutException and leaves the link
        // Opened for the next reply; DataWrite and DataRead report the bytes moved.
        [Fact]
        public void TcpStream_ReadTimeoutKeepsLinkOpened()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var stream = new TcpStream("127.0.0.1", PortOf(listener), true, false);
                stream.Open();
                using (var peer = listener.AcceptTcpClient())
                {
                    int read = 0, written = 0;
                    stream.DataRead += (b, o, c) => read += c;
                    stream.DataWrite += (b, o, c) => written += c;
                    Assert.Throws<TimeoutException>(() => stream.ReadToCrLf(300, Encoding.ASCII));
                    Assert.Equal(CommunicationState.Opened, stream.State);

                    stream.Write(Ascii("S\r\n"));
                    peer.GetStream().Write(Ascii("OK\r\n"), 0, 4);
                    Assert.Equal("OK\r\n", stream.ReadToCrLf(5000, Encoding.ASCII));
                    Assert.Equal(3, written);
                    Assert.Equal(4, read);
                }
                stream.Close();
            }
            finally { listener.Stop(); }
        }

        // L2: a refused open faults the stream and reports the error; a closed stream refuses
        // reads, and Open after Close connects again.
        [Fact]
        public void TcpStream_RefusedOpenFaultsAndClosedStreamReopens()
        {
            var refused = new TcpListener(IPAddress.Loopback, 0);
            refused.Start();
            int deadPort = PortOf(refused);
            refused.Stop();
            var dead = new TcpStream("127.0.0.1", deadPort, true, false);
            Exception reported = null;
            dead.StreamException += (s, e) => reported = e;
            Assert.Throws<SocketException>(() => dead.Open());
            Assert.Equal(CommunicationState.Faulted, dead.State);
            Assert.Same(reported, dead.LastException);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var stream = new TcpStream("127.0.0.1", PortOf(listener), true, false);
                stream.Open();
                listener.AcceptTcpClient().Close();
                stream.Close();
                Assert.Throws<ObjectDisposedException>(() => stream.Read());

                stream.Open();
                using (var peer = listener.AcceptTcpClient())
                {
                    peer.GetStream().Write(Ascii("R\r\n"), 0, 3);
                    Assert.Equal("R\r\n", stream.ReadToCrLf(5000, Encoding.ASCII));
                }
                stream.Close();
            }
            finally { listener.Stop(); }
        }

        // L3, followed without a port (Mono cannot open a pty): the stream keeps the parsed
        // settings, a port that cannot be opened faults it, and a closed port refuses I/O.
        [Fact]
        public void SerialStream_MissingPortFaultsAndClosedPortRefusesIo()
        {
            var stream = (SerialStream)ManagedStreamBuilder.CreateManagedStream("RS232//COM9:19200,Parity=Odd,KeepConnected=False");
            Assert.Equal("RS232//COM9:19200,Parity=Odd,KeepConnected=False", stream.GetSettings().ToString());
            Assert.ThrowsAny<Exception>(() => stream.Open());
            Assert.Equal(CommunicationState.Faulted, stream.State);
            Assert.NotNull(stream.LastException);
            Assert.Throws<ObjectDisposedException>(() => stream.Write(new byte[1]));
            Assert.Throws<ObjectDisposedException>(() => stream.Flush());
            Assert.Throws<ObjectDisposedException>(() => stream.ReadByte());
        }
    }
}
