/*
 * Exercises the IPv4 header, type-of-service byte and subnet helpers; each test builds its own
 * values, so no state is shared between tests. The header tests go through GetBytes and the
 * byte-array constructor in turn, so a change to either the writer or the parser shows up in both
 * directions. The subnet tests check derived addresses against hand-computed ones for masks that
 * do not fall on an octet boundary.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Rendatro.Net;
using Rendatro.Net.Native;
using Rendatro.Utility;
using Xunit;

namespace Rendatro.Tests
{
    public class NetTests
    {
        /// <summary>
        /// IPAddress.Parse throws on a malformed literal, which would fail the test itself rather
        /// than the code under test.
        /// </summary>
        static IPAddress Ip(string s) { return IPAddress.Parse(s); }

        // A header built field by field gives the known wire bytes (checksum B861), takes an
        // option and parses back with its checksum verified.
        [Fact]
        public void IPHeader_BuildsWireBytesAndParsesThemBackWithOptions()
        {
            var h = new IPHeader(64, new IPTypeOfService(0), Ip("192.168.0.1"), Ip("192.168.0.199"));
            h.PacketLength = 0x73;
            h.DontFragment = true;
            h.ProtocolType = ProtocolType.Udp;
            var wire = h.GetBytes();
            // In the expected bytes, 45 is version 4 with a 5-word (20-byte) header, 00-73 is the
            // length set above, 40-00 is the Don't Fragment flag with offset 0, 40 is the TTL of
            // 64 and 11 is UDP (17), followed by the two addresses.
            Assert.Equal("45-00-00-73-00-00-40-00-40-11-B8-61-C0-A8-00-01-C0-A8-00-C7", BitConverter.ToString(wire));
            Assert.Equal(0xB861, new IPHeader(wire).Checksum);

            // The three-slot route is replaced rather than added to, so only one option is parsed
            // back; one address takes 7 option bytes (type, length, pointer, address) and padding
            // to a 4-byte boundary makes 8, giving 20 + 8 = 28.
            h[IPOption.RecordRoute] = new RecordRouteOption(3);
            h[IPOption.RecordRoute] = new RecordRouteOption(new[] { Ip("10.0.0.1") });
            var parsed = new IPHeader(h.GetBytes());
            Assert.Equal(28, parsed.Length);
            Assert.Equal(new[] { IPOption.RecordRoute }, parsed.Options);
            Assert.Equal(Ip("10.0.0.1"), ((RecordRouteOption)parsed[IPOption.RecordRoute])[0]);

            // A route replaced behind a timestamp that fills the options: its padding is 0.
            var full = new IPHeader();
            full[IPOption.RecordRoute] = new RecordRouteOption(new[] { Ip("10.0.0.1") });
            var stamps = new TimestampOption(TimestampOption.TimestampFlag.TimestampsOnly, 7);
            stamps[6] = new TimestampEntry { Timestamp = 0xFF };
            full[IPOption.Timestamp] = stamps;
            full[IPOption.RecordRoute] = new RecordRouteOption(new[] { Ip("3.3.3.3") });
            Assert.EndsWith("07-07-04-03-03-03-03-00", BitConverter.ToString(full.GetBytes()));
        }

        // Each ToS field is its own bit (enums 0/1 shifted into place); setting one keeps the rest.
        [Fact]
        public void IPTypeOfService_SetsEachFieldInItsOwnBits()
        {
            var tos = new IPTypeOfService(0x03);
            tos.Precedence = ToSPrecedence.Flash;
            tos.Delay = ToSDelayLevel.Low;
            tos.Throughput = ToSLevel.High;
            tos.Relibility = ToSLevel.High;
            // Starting from 0x03, Flash (011) in the top three bits adds 0x60, and low delay, high
            // throughput and high reliability add 0x10, 0x08 and 0x04, giving 0x7F; the low two
            // bits stay as given.
            Assert.Equal(0x7F, (byte)tos);
            Assert.Equal(ToSDelayLevel.Low, tos.Delay);
            Assert.Equal(ToSLevel.High, tos.Relibility);
            tos.Delay = ToSDelayLevel.Normal;
            tos.Precedence = ToSPrecedence.Routine;
            // Clearing delay (0x10) and precedence (0x60) leaves 0x7F - 0x70 = 0x0F, with
            // throughput untouched.
            Assert.Equal(0x0F, (byte)tos);
            Assert.Equal(ToSLevel.High, tos.Throughput);
        }

        [Fact]
        public void IPHeader_RejectsBadChecksumVersionLengthAndOptions()
        {
            var bytes = new IPHeader(64, new IPTypeOfService(0)).GetBytes();
            // Byte 8 is the TTL, so changing it after GetBytes leaves the stored checksum wrong.
            bytes[8] = 63;
            Assert.Throws<ArgumentException>(() => new IPHeader(bytes));
            // 0x55 makes the version field 5 instead of 4.
            bytes[0] = 0x55;
            Assert.Throws<ArgumentException>(() => new IPHeader(bytes, 20, true, false));
            Assert.Throws<ArgumentException>(() => new IPHeader(new byte[22]));

            var h = new IPHeader();
            // The fragment offset has 13 bits, so 0x1FFF is the largest value and 0x2000
            // overflows.
            Assert.Throws<ArgumentException>(() => h.FragmentOffset = 0x2000);
            h[IPOption.Timestamp] = new TimestampOption(TimestampOption.TimestampFlag.TimestampsOnly, 9);
            // Nine stamps take 4 + 9 * 4 = 40 bytes, the whole option space, so not even a
            // one-slot route fits.
            Assert.Throws<InvalidOperationException>(() => h[IPOption.RecordRoute] = new RecordRouteOption(1));
            var raw = h.GetInternalBuffer();
            // Byte 20 is the first option byte; the throw from Options shows that the write
            // reaches the header's own buffer.
            raw[20] = (byte)IPOption.SecurityOption;
            Assert.Throws<ArgumentException>(() => h.Options);
        }

        // Subnet facts for a /25, which the mask check used to reject.
        [Fact]
        public void SubNetInformation_DescribesANonOctetSubnet()
        {
            var net = new SubNetInformation("192.168.1.130", "255.255.255.128");
            Assert.Equal(Ip("192.168.1.128"), net.Network);
            Assert.Equal(Ip("192.168.1.255"), net.Broadcast);
            Assert.Equal(Ip("192.168.1.129"), net.HostMin);
            Assert.Equal(Ip("192.168.1.254"), net.HostMax);
            // A /25 leaves 7 host bits: 2^7 = 128 addresses less network and broadcast is 126,
            // running from .129 to .254. The leading 192 puts it in class C.
            Assert.Equal(126, net.AddressRange);
            Assert.Equal(25, net.NetMaskBits);
            Assert.Equal(SubNetInformation.NetworkAddressesClass.C, net.NetClass);
            Assert.Equal(Ip("192.168.1.254"), net.Hosts.Last());
        }

        [Fact]
        public void SubnetRules_MaskCheckSameSubnetAndHostLists()
        {
            Assert.True(Ip("255.254.0.0").ValidateSubnetMask());
            Assert.False(Ip("255.0.255.0").ValidateSubnetMask());
            Assert.Throws<ArgumentOutOfRangeException>(() => new SubNetInformation("10.0.0.1", "0.255.255.255"));

            Assert.True(Ip("10.0.1.200").IsInSameSubnet(Ip("10.0.0.7"), Ip("255.255.254.0")));
            Assert.False(Ip("10.0.2.1").IsInSameSubnet(Ip("10.0.0.7"), Ip("255.255.254.0")));
            Assert.Equal(new[] { Ip("10.1.2.1"), Ip("10.1.2.2") }, IPUtilities.GetNetAddresses("10.1.2.3/30"));
        }
    }
}
