/*
 * Checks that ConnectionStringBuilder writes Ethernet and Serial settings as semicolon-separated
 * strings, reads them back into typed properties, and that IsValid turns down malformed strings.
 */
using System.ComponentModel;
using System.IO.Ports;
using Rendatro.Communication;
using Xunit;

namespace Communication.Tests
{
    public class ConnectionStringTests
    {
        // Build, format, parse back and validate both media.
        [Fact]
        public void EthernetAndSerialStringsRoundTrip()
        {
            var eth = ConnectionStringBuilder.Create("127.0.0.1", 4002);
            Assert.Equal("Ethernet;127.0.0.1;4002", eth.ToString());
            Assert.True(eth.IsValid());

            var ser = ConnectionStringBuilder.Create("COM3", SerialBaudRate.BR_9600, Parity.None, SerialDataBits.DB_8, StopBits.One);
            Assert.Equal("Serial;COM3;BR_9600;None;DB_8;One;None", ser.ConnectionString);

            var p = ConnectionStringBuilder.Parse("Serial;COM5;BR_115200;Even;DB_7;Two;RequestToSend");
            // Parse fills each property from its field in order: medium, port name, baud rate,
            // parity, data bits, stop bits, handshake.
            Assert.Equal(new object[] { MediumType.Serial, "COM5", SerialBaudRate.BR_115200, Parity.Even, SerialDataBits.DB_7, StopBits.Two, Handshake.RequestToSend },
                new object[] { p.MediumType, p.SerialPortName, p.SerialBaudRate, p.SerialParity, p.SerialDataBits, p.SerialStopBits, p.SerialHandshake });
            // The baud-rate enum value is the rate itself, so casting BR_115200 to int gives
            // 115200.
            Assert.Equal(115200, (int)p.SerialBaudRate);

            p = new ConnectionStringBuilder("Ethernet;device;4001");
            Assert.Equal(("device", 4001), (p.EthernetHost, p.EthernetPort));
            Assert.True(ConnectionStringBuilder.IsValid("None"));

            // The port-name converter offers a fixed list: entry 0 is COM1 and entry 253 is
            // COM254.
            var ports = TypeDescriptor.GetProperties(p)["SerialPortName"].Converter.GetStandardValues(null);
            Assert.Equal(new object[] { "COM1", "COM254" }, new[] { ports[0], ports[253] });
        }

        [Theory]
        [InlineData("")]
        [InlineData("garbage")]
        [InlineData("Ethernet;host")]
        [InlineData("Ethernet;host;port")]
        [InlineData("Serial;COM3;BR_9600;None;DB_8;One")]
        [InlineData("Serial;COM3;BR_1;None;DB_8;One;None")]
        [InlineData("7")]
        public void MalformedStringsAreRejected(string s)
        {
            // Each case has a missing field, a non-numeric port, an unknown baud-rate name or no
            // known medium; IsValid must return false without throwing.
            Assert.False(ConnectionStringBuilder.IsValid(s));
        }
    }
}
