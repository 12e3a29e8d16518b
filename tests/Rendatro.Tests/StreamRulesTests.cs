using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Rendatro.Streams;
using Xunit;

namespace Rendatro.Tests
{
    public class StreamRulesTests
    {
        // Options follow ',' or ';' in any case; a bad string throws from Parse, gives null
        // from TryParse and leaves a builder as it was; each provider keeps its own settings.
        [Fact]
        public void Builder_ParsesOptionsAndRejectsBadStrings()
        {
            Assert.Equal("TCP//10.0.0.1:23,KeepConnected=False,KeepAlive=False",
                ManagedStreamBuilder.Parse(@"TCP\\10.0.0.1:23;keepalive=False,KEEPCONNECTED=false").ToString());
            Assert.Null(ManagedStreamBuilder.Parse("None"));
            Assert.Throws<InvalidCastException>(() => ManagedStreamBuilder.Parse("UDP//127.0.0.1:1"));
            Assert.Throws<IndexOutOfRangeException>(() => ManagedStreamBuilder.Parse("TCP//127.0.0.1"));
            Assert.Null(ManagedStreamBuilder.TryParse("TCP//127.0.0.1:port"));

            var builder = new ManagedStreamBuilder("RS232//COM2:4800");
            Assert.False(builder.SetSettings("TCP//127.0.0.1"));
            builder.Provider = ManagedStreamProvider.TCP;
            ((TcpSettings)builder.Current).Port = 5000;
            builder.Provider = ManagedStreamProvider.RS232;
            Assert.Equal("RS232//COM2:4800", builder.GetSettings());
            builder.Provider = ManagedStreamProvider.TCP;
            Assert.IsType<TcpStream>(builder.CreateManagedStream());
            Assert.Equal("TCP//127.0.0.1:5000", (string)builder);
        }

        // A reply later than the read timeout throws TimeoutException and leaves the link
        // Opened; ReadTo and ReadToCrLf end on the terminator's last byte and keep NUL bytes;
        // DataRead reports the bytes; a peer closing mid-line ends the read with
        // EndOfStreamException and closes the stream, which Open connects again.
        [Fact]
        public void TcpStream_ReadsToTerminatorsTimesOutAndReopens()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var stream = new TcpStream("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, true, false);
                int read = 0;
                stream.DataRead += (b, o, c) => read += c;
                stream.Open();
                using (var peer = listener.AcceptTcpClient())
                {
                    Assert.Throws<TimeoutException>(() => stream.ReadToCrLf(300, Encoding.ASCII));
                    Assert.Equal(CommunicationState.Opened, stream.State);
                    var data = Encoding.ASCII.GetBytes("AB\r\nCD\r\n\0E\r\nXY");
                    peer.GetStream().Write(data, 0, data.Length);
                    Assert.Equal("AB\r\n", Encoding.ASCII.GetString(stream.ReadTo("\r\n", 5000)));
                    Assert.Equal("CD\r\n", Encoding.ASCII.GetString(stream.ReadTo("\r\n", 5000)));
                    Assert.Equal("\0E\r\n", stream.ReadToCrLf(5000, Encoding.ASCII));
                }
                Assert.Throws<EndOfStreamException>(() => stream.ReadToCrLf(5000, Encoding.ASCII));
                Assert.Equal(CommunicationState.Closed, stream.State);
                Assert.Equal(14, read);
                Assert.Throws<ObjectDisposedException>(() => stream.Read());

                stream.Open();
                using (var peer = listener.AcceptTcpClient())
                {
                    peer.GetStream().Write(new byte[] { 13, 10 }, 0, 2);
                    Assert.Equal("\r\n", stream.ReadToCrLf(5000, Encoding.ASCII));
                }
                stream.Close();
            }
            finally { listener.Stop(); }
        }

        // A stream the user closed stays closed when a later write faults it: the keep-open
        // timer (10 s) does not open it again.
        [Fact]
        public void TcpStream_ClosedByUserIsNotReopened()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var stream = new TcpStream("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                stream.Open();
                listener.AcceptTcpClient().Close();
                stream.Close();
                Assert.ThrowsAny<Exception>(() => stream.Write(new byte[1]));
                Assert.Equal(CommunicationState.Faulted, stream.State);
                Thread.Sleep(11000);
                Assert.Equal(CommunicationState.Faulted, stream.State);
            }
            finally { listener.Stop(); }
        }

        // A refused open faults the stream and reports the error.
        [Fact]
        public void TcpStream_RefusedOpenFaults()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var stream = new TcpStream("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, true, false);
            listener.Stop();
            Exception reported = null;
            stream.StreamException += (s, e) => reported = e;
            Assert.Throws<SocketException>(() => stream.Open());
            Assert.Equal(CommunicationState.Faulted, stream.State);
            Assert.Same(reported, stream.LastException);
        }

        // Without a port (Mono cannot open a pty): the stream keeps the parsed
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
