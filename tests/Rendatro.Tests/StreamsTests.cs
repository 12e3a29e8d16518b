/*
 * Checks stream settings strings and a live TCP link. ManagedStreamBuilder parses a string such as
 * "TCP//host:port" into typed settings and formats it back. CreateManagedStream then opens a
 * TcpStream to a loopback listener on a free port, where a line is written one way and a reply
 * read the other.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Rendatro.Streams;
using Xunit;

namespace Rendatro.Tests
{
    public class StreamsTests
    {
        // A settings string is parsed into its settings and formatted back unchanged.
        [Fact]
        public void SettingsStrings_RoundTripThroughBuilder()
        {
            var tcp = new ManagedStreamBuilder("TCP//127.0.0.1:4001");
            Assert.Equal(ManagedStreamProvider.TCP, tcp.Provider);
            var tcpSettings = Assert.IsType<TcpSettings>(tcp.Current);
            Assert.Equal("127.0.0.1", tcpSettings.Host);
            Assert.Equal(4001, tcpSettings.Port);
            // Formatting the parsed settings gives back the exact input string.
            Assert.Equal("TCP//127.0.0.1:4001", tcp.GetSettings());

            var serial = Assert.IsType<SerialSettings>(ManagedStreamBuilder.Parse("RS232//COM3:19200,Parity=Even,StopBits=Two,DataBits=7"));
            Assert.Equal("COM3", serial.PortName);
            Assert.Equal(19200, serial.BaudRate);
            Assert.Equal(Parity.Even, serial.Parity);
            Assert.Equal(StopBits.Two, serial.StopBits);
            Assert.Equal(7, serial.DataBits);
            // The string from GetString must parse back to settings whose text is the same as the
            // original's.
            Assert.Equal(serial.ToString(), ManagedStreamBuilder.Parse(ManagedStreamBuilder.GetString(serial, true)).ToString());
        }

        // A TcpStream opened to a loopback listener writes a line and reads the reply.
        [Fact]
        public void TcpStream_WritesLineAndReadsReply()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // Port 0 in the listener makes the system choose a free port, which is read back
                // from LocalEndpoint.
                var stream = (TcpStream)ManagedStreamBuilder.CreateManagedStream("TCP//127.0.0.1:" + port);
                stream.Open();
                using (var peer = listener.AcceptTcpClient())
                {
                    stream.Write(Encoding.ASCII.GetBytes("SI\r\n"));
                    var buffer = new byte[4];
                    int read = 0;
                    while (read < 4) read += peer.GetStream().Read(buffer, read, 4 - read);
                    Assert.Equal("SI\r\n", Encoding.ASCII.GetString(buffer));

                    peer.GetStream().Write(Encoding.ASCII.GetBytes("SI 1.0 g\r\n"), 0, 10);
                    // ReadToCrLf returns the whole line, CRLF included.
                    Assert.Equal("SI 1.0 g\r\n", stream.ReadToCrLf(5000, Encoding.ASCII));
                }
                stream.KeepOpen = false;
                stream.Close();
                // With KeepOpen turned off first, Close leaves the stream in the Closed state.
                Assert.Equal(CommunicationState.Closed, stream.State);
            }
            finally { listener.Stop(); }
        }
    }
}
