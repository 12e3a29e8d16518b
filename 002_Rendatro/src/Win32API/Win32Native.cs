using System.Runtime.InteropServices;

namespace Rendatro.Win32API
{
    /// <summary>
    /// Windows functions called by the library. iphlpapi exists only on Windows: elsewhere a call
    /// throws DllNotFoundException.
    /// </summary>
    public static class Win32Native
    {
        /// <summary>
        /// Sends an ARP request for destIp (network byte order) and writes the hardware address
        /// into mac; macLen is its size on entry and the address length on return.
        /// </summary>
        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern ARPResult SendARP(int destIp, int srcIp, byte[] mac, ref uint macLen);
    }
}
