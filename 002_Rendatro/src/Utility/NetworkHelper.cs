using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Diagnostics;
using System.Text;
using System.Linq;
using Rendatro.Win32API;

namespace Rendatro.Utility
{
    public static class NetworkHelper
    {
        public static IPHostEntry LocalHostIPv4()
        {
            return Dns.GetHostEntry(string.Empty);
        }

        /// <summary>
        /// Only address literals are accepted, because IPAddress.Parse throws FormatException for a
        /// host name.
        /// </summary>
        public static IPHostEntry GetHostEntryEx(string hostNameOrAddress)
        {
            return GetHostEntryEx(IPAddress.Parse(hostNameOrAddress));
        }

        public static IPHostEntry GetHostEntryEx(this IPAddress address)
        {
            try
            {
                return Dns.GetHostEntry(address);
            }
            catch
            {
                return Dns.Resolve(address.ToString());
            }
        }

        public static bool ValidateSubnetMask(this IPAddress subnetMask, bool throwIfInvalid = false)
        {
            // Valid when, in host order, the ones are contiguous from the top: the inverted mask
            // plus one is then a power of two (0.0.0.0 and 255.255.255.255 included).
            var inverted = ~subnetMask.NetworkToHostOrder() & 0xffffffffL;
            if ((inverted & (inverted + 1)) == 0)
                return true;

            if (throwIfInvalid)
                throw new ArgumentOutOfRangeException("subnetMask");
            
            return false;
        }

        public static long NetworkToHostOrder(this IPAddress address)
        {
            return ReverseIP(address.Address);
        }

        public static long ReverseIP(long address)
        {
            var reverse = BitConverter.GetBytes(address);
            Array.Reverse(reverse);
            // Reversing all eight bytes moves the low four to the top in reverse order. The shift
            // brings them back down and the mask drops the sign extension. For example, 0x0A01A8C0
            // becomes 0xC0A8010A00000000 and then 0xC0A8010A.
            return (BitConverter.ToInt64(reverse, 0) >> 0x20) & 0xffffffffL;
        }

        public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress subnetMask)
        {
            ValidateSubnetMask(subnetMask, true);
            return new IPAddress(address.Address & subnetMask.Address);
        }

        public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress subnetMask)
        {
            ValidateSubnetMask(subnetMask, true);
            return new IPAddress(address.Address | (subnetMask.Address ^ 0xffffffffL));
        }

        public static bool IsInSameSubnet(this IPAddress address2, IPAddress address, IPAddress subnetMask)
        {
            ValidateSubnetMask(subnetMask, true);
            var network1 = GetNetworkAddress(address, subnetMask);
            var network2 = GetNetworkAddress(address2, subnetMask);

            return network1.Equals(network2);
        }


        public static NetworkInterface[] GetNetworkInterfacesIPv4()
        {
            var nics = NetworkInterface.GetAllNetworkInterfaces();

            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.Supports(NetworkInterfaceComponent.IPv4))
                .ToArray();
        }

        public static NetworkInterface GetNetworkInterfacesIPv4(IPAddress address)
        {
            var nics = GetNetworkInterfacesIPv4();
            
            foreach (var ni in nics)
            {
                var properties = ni.GetIPProperties();
                var gatewayAddr = properties.GatewayAddresses;
                var localAddr   = properties.UnicastAddresses;
                                
                // Interfaces that are down, or are neither Ethernet nor Wi-Fi, never match, so
                // loopback addresses fall through to the fallback.
                if (!(ni.OperationalStatus == OperationalStatus.Up &&
                     (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                        ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)))
                {
                    continue;
                }

                foreach (var ip in localAddr)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        Debug.Print("   IP: {0}; Mask: {1}", ip.Address, ip.IPv4Mask);
                    
                   if(ip.Address.Equals(address))
                       return ni;
                }
            }

            // With no match, the first IPv4-capable interface is returned whatever its state or
            // type. With none at all this throws IndexOutOfRangeException.
            return nics[0];
        }


        /// <summary>
        /// Gets local subnet mask, base on local address.
        /// </summary>
        /// <param name="localAddress">Local IP v4 address.</param>
        /// <returns>Subnet mask</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ObjectDisposedException"></exception>
        /// <exception cref="System.Net.NetworkInformation.NetworkInformationException"></exception>
        public static IPAddress GetLocalSubnetMask(IPAddress localAddress)
        {
            var properties = GetNetworkInterfacesIPv4(localAddress).GetIPProperties();
            var localAddr = properties.UnicastAddresses;

            foreach (var ip in localAddr)
            {
                if(ip.Address.Equals(localAddress))
                    return ip.IPv4Mask;
            }

            // Reached when the chosen interface has no unicast address equal to localAddress, e.g.
            // after the fallback above. IPAddress.None is 255.255.255.255.
            return IPAddress.None;
        }


        /// <summary>
        /// Sets up additional keep alive properties.
        /// </summary>
        /// <param name="time">Time in milliseconds.</param>
        /// <param name="interval">Interval in milliseconds</param>
        public static void SetKeepAlive(this Socket socket, UInt32 time, UInt32 interval)
        {
            // This is the layout of the Windows tcp_keepalive structure: three little-endian
            // 32-bit fields, with on/off at 0, idle time at 4 and probe interval at 8.
            var bytes = new byte[3 * sizeof(Int32)];
            
            // A zero in either argument turns keep-alive off and leaves both time fields zero.
            bytes[0] = (time == 0 || interval == 0) ?
                (byte)0 : (byte)1;

            // Every failure is swallowed, so the caller gets no sign that the socket kept its
            // previous settings.
            try
            {
                if (bytes[0] == 1)
                {
                    // The low byte is written first, so a time of 5000 (0x1388) becomes 88 13 00
                    // 00.
                    bytes[4] = (byte) ((time) & 0xff);
                    bytes[5] = (byte) ((time >> 8) & 0xff);
                    bytes[6] = (byte) ((time >> 16) & 0xff);
                    bytes[7] = (byte) ((time >> 24) & 0xff);
                    bytes[8] = (byte) ((interval) & 0xff);
                    bytes[9] = (byte) ((interval >> 8) & 0xff);
                    bytes[10] = (byte) ((interval >> 16) & 0xff);
                    bytes[11] = (byte) ((interval >> 24) & 0xff);
                }

                socket.IOControl(IOControlCode.KeepAliveValues, bytes, null);
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, bytes[0]);

            }
            catch
            {} 
            
        }

        
        /// <summary>
        /// Gets value indicating whether the <see cref="Socket"/> is in dual mode.
        /// </summary>
        /// <param name="socket"></param>
        /// <remarks><c>true</c> if the <see cref="Socket"/> is in dual mode; otherwise, <c>false</c>.</remarks>
        public static bool DualMode(this Socket socket)
        {
            if (socket.AddressFamily != AddressFamily.InterNetworkV6)
            {
                throw new NotSupportedException("net_invalidversion");
            }
            return ((int) socket.GetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only) == 0);
        }
        
        /// <summary>
        /// Sets value indicating whether the <see cref="Socket"/> is in dual mode.
        /// </summary>
        /// <param name="socket"></param>
        /// <remarks>Set to <c>true</c> to set the <see cref="Socket"/> to dual mode;</remarks>
        public static void DualMode(this Socket socket, Boolean enabled)
        {
            if (socket.AddressFamily != AddressFamily.InterNetworkV6)
            {
                throw new NotSupportedException("net_invalidversion");
            }
            // An IPv6Only value of 0 lets the IPv6 socket also carry IPv4-mapped traffic. Windows
            // applies this option only before the socket is bound.
            socket.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, enabled ? 0 : 1);
        }
        

        public static Boolean ValidateTcpPort(int port, bool throwIfInvalid = false)
        {
            if(port >= IPEndPoint.MinPort && port <= IPEndPoint.MaxPort) 
                return true;

            if (throwIfInvalid)
                throw new ArgumentOutOfRangeException("port");

            return false;
        }

        public static bool TryGetHostEntry(IPAddress ip, out IPHostEntry result)
        {
            result = null;

            try
            {
                result = Dns.GetHostEntry(ip);
                return true;
            }
            catch
            {
                return false;
            }
           
        }

        public static string GetMacUsingARP(IPAddress addressIPv4, out ARPResult result)
        {
            result = ARPResult.NO_ERROR;

            String macAddress = String.Empty;
            byte[] macBuffer = new byte[24];
            UInt32 macBufferSize = (uint)macBuffer.Length;

            // The destination is passed in network byte order, as Address holds it, and a source
            // of 0 leaves the interface choice to the system. On return macBufferSize holds the
            // hardware address length.
            result = Win32Native.SendARP((int)addressIPv4.Address, 0, macBuffer, ref macBufferSize);
            // On failure the empty string is returned and the error code is left in result.
            if (result != ARPResult.NO_ERROR) return macAddress;

            byte[] physicalAddressBytes = macBuffer
                .CopyBytesInternal(0,(int)macBufferSize);

            macAddress = BitConverter.ToString(physicalAddressBytes);

            return macAddress;
        }

        [DebuggerHidden]
        public static string GetMacUsingARP(IPAddress addressIPv4)
        {
            ARPResult r;
            // The status is discarded, so an empty string is the only sign of failure.
            return GetMacUsingARP(addressIPv4, out r);
        }


        /// <summary>
        /// Gets all local ip addresses avilable on local host.
        /// </summary>
        /// <returns>Array of addresses</returns>
        public static IPAddress[] GetLocalAddressesIPv4()
        {
            return LocalHostIPv4().AddressList;
        }

        /// <summary>
        /// Gets all local ip addresses avilable on local host.
        /// </summary>
        /// <returns>Array of addresses</returns>
        public static IPAddress[] GetLocalAddressesIPv4and6()
        {
            var hostname = Dns.GetHostName();
            IPHostEntry local = Dns.GetHostEntry(hostname);

            return local.AddressList;
        }


        /// <summary>
        /// Converts bytes to IPv4 address.
        /// </summary>
        /// <param name="bytes4">Four bytes; 0th byte is the last byte.</param>
        /// <returns></returns>
        public static IPAddress IpAddressToInt64(byte[] bytes4)
        {
            return IpAddressToInt64(bytes4[0],bytes4[1],bytes4[2],bytes4[3]);
        }

        /// <summary>
        /// Converts Integer value to IPv4 address.
        /// </summary>
        /// <param name="val4">0th int - last byte.</param>
        /// <param name="val3">1st byte.</param>
        /// <param name="val2">2nd byte.</param>
        /// <param name="val1">3th int - first byte.</param>
        /// <returns></returns>
        public static IPAddress IpAddressToInt64(byte val4, byte val3, byte val2, byte val1)
        {
            // val1 << 24 is negative for val1 ≥ 128; masking with 0xFFFFFFFF widens to long and
            // clears the sign. The long is read in memory order, so (192, 168, 1, 10) gives
            // 0x0A01A8C0, which is 192.168.1.10.
            return new IPAddress(((val1 << 24) | (val2 << 16) | (val3 << 8) | val4) & 0xFFFFFFFF);
        }

        /// <summary>
        /// Gets all local ip addresses avilable on local host, filtered out by 
        /// specified address family.
        /// </summary>
        /// <returns></returns>
        public static IPAddress[] GetLocalAddressesIPv4and6(AddressFamily filter)
        {
            return GetLocalAddressesIPv4and6()
                .Where(ip => ip.AddressFamily == filter)
                .ToArray();
        }

    }//EoC
}
