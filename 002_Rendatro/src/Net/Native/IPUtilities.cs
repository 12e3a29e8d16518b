using System;
using System.Net;
using System.Net.Sockets;
using Rendatro;

namespace Rendatro.Net.Native
{
    public sealed class IPUtilities
    {
        #region Declarations

        private const string PATTERN_ = "abcdefghijklmnopqrstuvw";

        #endregion

        private IPUtilities()
        {
        }

        #region Internal

        private static int AddressBytesToInt32(byte[] netb)
        {
            return netb[0] << 24 | netb[1] << 16 | netb[2] << 8 | netb[3];
        }

        /// <summary>
        /// Writes into the caller's array and returns that same array, so GetNetAddresses can reuse
        /// one 4-byte buffer.
        /// </summary>
        private static byte[] Int32ToAddressBytes(int addr, byte[] netb)
        {
            netb[0] = (byte) (addr >> 24);
            netb[1] = (byte) (addr >> 16);
            netb[2] = (byte) (addr >> 8);
            netb[3] = (byte) addr;

            return netb;
        }

        /// <summary>
        /// Produces label, decimal value, then hex. For example, 4660 gives "label4660 (0x1234)".
        /// </summary>
        internal static void FormatInt16(System.Text.StringBuilder sb, string label, int val)
        {
            sb.Append(label);
            sb.Append(val);
            sb.Append(" (0x");
            sb.Append(val.ToString("x4"));
            sb.Append(')');
        }

        internal static void FormatInt32(System.Text.StringBuilder sb, string label, long val)
        {
            // Only the low 32 bits are shown, and they are printed as unsigned.
            var uval = (uint) val;

            sb.Append(label);
            sb.Append(uval);
            sb.Append(" (0x");
            sb.Append(uval.ToString("x8"));
            sb.Append(')');
        }

        /// <summary>
        /// Hex dump with 8 bytes per row. A short last row is padded with three spaces per missing
        /// byte so the character column lines up. Control characters print as '.'.
        /// </summary>
        internal static void FormatBuffer(System.Text.StringBuilder sb, byte[] buf, int offset, int len)
        {
            var i = offset;
            len += offset;

            int j;
            while (i < len)
            {
                j = i + 8;
                if (j > len)
                    j = len;

                var k = i;
                for (; k < j; k++)
                {
                    sb.Append(buf[k].ToString("x2"));
                    sb.Append(' ');
                }

                for (k = j; k < i + 8; k++)
                {
                    sb.Append("   ");
                }

                sb.Append("    ");

                for (k = i; k < j; k++)
                {
                    var c = (char) buf[k];
                    sb.Append(char.IsControl(c) ? '.' : c);
                }

                sb.Append('\n');

                i = j;
            }
        }

        #endregion

        #region Number conversion functions

        internal static int GetInt16(byte[] buf, int offset)
        {
            // Big-endian read. For example, {0x12, 0x34} gives 0x1234 = 4660.
            return buf[offset] << 8 | buf[offset + 1];
        }

        internal static void SetInt16(int val, byte[] buf, int offset)
        {
            // Rejects anything that does not fit in 16 unsigned bits, so the two written bytes
            // always hold the whole value.
            if (val < 0 || val > 0xFFFF)
            {
                throw new ArgumentException("ValueShouldBeBetween 0 to 65535");
            }
            buf[offset++] = (byte) (val >> 8);
            buf[offset] = (byte) val;
        }

        internal static long GetInt32(byte[] buf, int offset)
        {
            // The int expression is negative when the first byte is 0x80 or more. The 0xFFFFFFFF
            // mask undoes the sign extension to long, so {0xFF,0,0,1} gives 4278190081.
            return (buf[offset] << 24 |
                    buf[offset + 1] << 16 |
                    buf[offset + 2] << 8 |
                    buf[offset + 3]) & 0xFFFFFFFFL;
        }

        internal static void SetInt32(long val, byte[] buf, int offset)
        {
            // Only the low 32 bits of val are written, most significant byte first.
            var uval = (uint) val;
            buf[offset++] = (byte) (uval >> 24);
            buf[offset++] = (byte) (uval >> 16);
            buf[offset++] = (byte) (uval >> 8);
            buf[offset] = (byte) uval;
        }

        //============================================
        //		Application helpful utilities
        //============================================

        /// <summary>
        /// Returns the number of bits in the NetMask that represent the network.
        /// For example, returns 24 for a standard class C network (eg 200.120.7.0/24);
        /// </summary>
        /// <param name="net"></param>
        /// <returns></returns>
        public static int GetDefaultNetMaskBits(IPAddress net)
        {
            // Counts the leading one bits of the first octet, up to three. A leading 0 gives 8, 10
            // gives 16 and 110 gives 24. An octet starting 111 also falls through to 24.
            var bytes = net.GetAddressBytes();
            var val = bytes[0];

            for (var i = 0; i < 3; i++)
            {
                if ((val & 128 >> i) == 0)
                {
                    return i + 1 << 3;
                }
            }

            return 24;
        }

        /// <summary>
        /// Returns an array of hosts addresses within the specified network and within
        /// the specified min or max host number (inclusive boundaries).
        /// minHost and maxHost are values of the host part of the address that are 1 or more.
        /// </summary>
        public static IPAddress[] GetNetAddresses(IPAddress net, int netMaskBits, int minHost, int maxHost)
        {
            // Only prefixes from /8 to /30 are accepted.
            if (netMaskBits < 8 || netMaskBits > 30)
            {
                throw new ArgumentException("InvalidNetMaskLength", "netMaskBits");
            }

            if (minHost < 1)
                minHost = 1;

            // Highest host number, excluding the broadcast address. For /24 this is 2^8 - 1 - 1 =
            // 254.
            var ipTopHost = (1 << 32 - netMaskBits) - 1 - 1;

            if (maxHost > ipTopHost)
                maxHost = ipTopHost;

            if (minHost > ipTopHost)
                minHost = ipTopHost;

            // A range that ends below minHost collapses to that single host, so the result is
            // never empty.
            if (maxHost < minHost)
                maxHost = minHost;

            var items = maxHost - minHost + 1;

            var result = new IPAddress[items];
            // Network mask as an int. For /24, uint.MaxValue >> 24 is 0xFF, and its complement is
            // 0xFFFFFF00. Host bits set in net are therefore cleared before hosts are added.
            var nmaskAnd = ~(int)(uint.MaxValue >> netMaskBits);

            var addr = net.GetAddressBytes();

            var netAddr = AddressBytesToInt32(addr) & nmaskAnd;

            for (var i = 0; minHost <= maxHost; i++)
            {
                // GetIPAddress builds a new IPAddress from the bytes, so the same addr buffer can
                // be overwritten on every pass.
                Int32ToAddressBytes(netAddr | minHost++, addr);
                result[i] = GetIPAddress(addr, 0);
            }

            return result;
        }

        /// <summary>
        /// Returns an array of hosts addresses within the specified network.
        /// This is equivalent to:
        /// GetNetAddresses( net, netMaskBits, 1, Int32.MaxValue );
        /// </summary>
        public static IPAddress[] GetNetAddresses(IPAddress net, int netMaskBits)
        {
            return GetNetAddresses(net, netMaskBits, 1, int.MaxValue);
        }

        /// <summary>
        /// Returns an array of hosts addresses within the specified network.
        /// This is equivalent to:
        /// GetNetAddresses( net, GetDefaultNetMaskBits( net ), 1, Int32.MaxValue );
        /// </summary>
        public static IPAddress[] GetNetAddresses(IPAddress net)
        {
            return GetNetAddresses(net, GetDefaultNetMaskBits(net), 1, int.MaxValue);
        }

        /// <summary>
        /// Returns an array of hosts addresses within the specified network and within
        /// the specified min or max host number (inclusive boundaries).
        /// minHost and maxHost are values of the host part of the address that are 1 or more.
        /// netWithMask string is in the form "200.120.7.0/24" where the part after the '/' sign
        /// specifies the number of bits used for the network part.
        /// </summary>
        public static IPAddress[] GetNetAddresses(string netWithMask, int minHost, int maxHost)
        {
            var n = netWithMask.IndexOf('/');

            if (n < 0)
            {
                throw new ArgumentException("NetMaskNotSupplied", "netWithMask");
            }

            var net = IPAddress.Parse(netWithMask.Substring(0, n));
            var mask = int.Parse(netWithMask.Substring(n + 1));

            return GetNetAddresses(net, mask, minHost, maxHost);
        }

        /// <summary>
        /// Returns an array of hosts addresses within the specified network.
        /// This is equivalent to:
        /// GetNetAddresses( netWithMask, 1, Int32.MaxValue );
        /// </summary>
        public static IPAddress[] GetNetAddresses(string netWithMask)
        {
            return GetNetAddresses(netWithMask, 1, int.MaxValue);
        }

        /// <summary>
        /// Create a new IP address from the given bytes without any validation,
        /// assuming the bytes are in network order.
        /// </summary>
        public static IPAddress GetIPAddress(byte[] buf, int offset)
        {
            long addr = 0;
            for (var i = 0; i < 4; i++)
            {
                addr |= (long) buf[offset++] << (i << 3);
            }
            return new IPAddress(addr);
        }

        /// <summary>
        /// Sets the given address into the buffer at the specified
        /// offset without any validation.
        /// </summary>
        public static void SetIPAddress(IPAddress ip, byte[] buf, int offset)
        {
            var addr = ip.GetAddressBytes();
            for (var i = 0; i < 4; i++)
            {
                buf[offset++] = addr[i];
            }
        }

        /// <summary>
        /// Returns the IPAddress object that represents the address with the
        /// standard dot notation format, or the host name resolved to it,
        /// if the string argument is not an IP address.
        /// Asynchronous name to IP address resolution is NOT performed.
        /// </summary>
        public static IPAddress GetIPAddress(string ip)
        {
            // Any parse failure falls back to DNS, and the first address returned is used.
            // Resolution errors propagate.
            try
            {
                return IPAddress.Parse(ip);
            }
            catch
            {
                return Dns.Resolve(ip).AddressList[0];
            }
        }

        /// <summary>
        /// Returns a string representing the address passed as argument.
        /// if the resolve argument is true, then the string representing
        /// the address will be a machine name for that address, if such
        /// a name could be found, otherwise the standard dot notation
        /// format is used, and if resolve is false, the standard format.
        /// Asynchronous IP address to name resolution is NOT performed.
        /// </summary>
        public static string PrintIPAddress(IPAddress ip, bool resolve)
        {
            // Only SocketException falls back to dotted form. A resolved name is shown as "name
            // [a.b.c.d]".
            if (resolve)
            {
                try
                {
                    return Dns.GetHostByAddress(ip).HostName + " [" + ip.ToString() + "]";
                }
                catch (SocketException)
                {
                    return ip.ToString();
                }
            }
            return ip.ToString();
        }

        /// <summary>
        /// Compute an Internet Checksum
        /// </summary>
        /// <param name="buf">byte array</param>
        /// <param name="offset">offset in buffer</param>
        /// <param name="length">length in bytes</param>
        /// <returns>16 bit checksum value</returns>
        public static int ComputeChecksum(byte[] buf, int offset, int length)
        {
            // One's complement sum of 16-bit words. Bytes are paired low byte first; the sum is
            // independent of byte order, and SetChecksum stores it low byte first, so the wire
            // bytes stay in network order. The uint accumulator cannot overflow before about 65536
            // words.
            var checksum = 0U;

            var i = offset + (length & ~1);

            while (offset < i)
            {
                checksum +=
                    (uint) (buf[offset] | buf[offset + 1] << 8);

                offset += 2;
            }

            // An odd trailing byte is added as if followed by a zero byte.
            if ((length & 1) != 0)
            {
                checksum += buf[offset];
            }

            // Folds the carries back in twice, because the first fold can carry once more. For
            // example, 0x2FFFE gives 0x10000, then 0x10001, and the complement truncated to 16
            // bits is 0xFFFE.
            checksum = (checksum >> 16) + (checksum & 0xFFFF);
            checksum += checksum >> 16;

            return (ushort) ~checksum;
        }

        /// <summary>
        /// Data buffer of specified length filled in predefined manner.
        /// </summary>
        public static byte[] GetDataBytes(int dataLen)
        {
            // Repeats PATTERN_ and cuts the last copy short. For example, 30 bytes gives the full
            // 23-character pattern followed by its first 7 characters. A length of zero or less
            // gives an empty array.
            var builder = new System.Text.StringBuilder(Math.Max(dataLen, 0));

            while (dataLen > 0)
            {
                var length = PATTERN_.Length;
                if (length > dataLen)
                    length = dataLen;

                builder.Append(PATTERN_.Substring(0, length));
                dataLen -= length;
            }

            return System.Text.Encoding.ASCII.GetBytes(builder.ToString());
        }

        #endregion
    }
}
