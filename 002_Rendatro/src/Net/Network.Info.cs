using System;
using System.Net;
using System.Threading;
using System.Management;

using Rendatro.Utility;

namespace Rendatro.Net
{
	public class SubNetInformation
	{
		public enum NetworkAddressesClass
		{
			Reserved = 0,
			A,
			B,
			C
		}

		private string m_address;
		public IPAddress Address { get; private set; }

		private string m_subnetMask;
		public IPAddress NetMask { get; private set; }

		public IPAddress Network { get; private set; }

		public IPAddress Broadcast { get; private set; }

		public IPAddress HostMin { get; private set; }

		public IPAddress HostMax { get; private set; }

		public int AddressRange { get; private set; }

		public NetworkAddressesClass NetClass { get; private set; }

		public int NetMaskBits { get; private set; }

		public SubNetInformation(string address, string subnetMask)
		{
			m_address	= address;
			m_subnetMask = subnetMask;
			DiscoverSubNetInformation();
		}

		private void DiscoverSubNetInformation()
		{
			Address = IPAddress.Parse( m_address );
			NetMask = IPAddress.Parse( m_subnetMask );

			// The mask is validated before any address is derived from it.
			NetworkHelper.ValidateSubnetMask( NetMask, false );

			Network = NetworkHelper.GetNetworkAddress( Address, NetMask );
			Broadcast = NetworkHelper.GetBroadcastAddress( Address, NetMask );
			HostMin = new IPAddress( ( Network.Address + 16777216 ) );
			HostMax = new IPAddress( ( Broadcast.Address - 16777216 ) );
			// The difference is taken in host order, so it counts addresses. For example, .1 to
			// .254 gives 254.
			AddressRange = ( ( int ) ( NetworkHelper.NetworkToHostOrder( HostMax ) - NetworkHelper.NetworkToHostOrder( HostMin ) ) + 1 );
			NetClass = GetClassOfIP( Address );
			NetMaskBits = Convert.ToString( NetMask.Address, 2 ).Replace( "0", "" ).Length;
		}

		private IPAddress[] m_hosts;
		public IPAddress[] Hosts
		{
			get
			{
				// The list is built on first access and cached. Under concurrent first access the
				// factory may run more than once, but only one array is kept.
				LazyInitializer.EnsureInitialized( ref m_hosts, () => CreateHostList( HostMin, HostMax ) );
				return m_hosts;
			}
		}

		public static IPAddress[] CreateHostList( IPAddress first, IPAddress last )
		{
			// The count is inclusive of both ends, so first == last gives one address.
			int count = ( ( int ) ( NetworkHelper.NetworkToHostOrder( last ) - NetworkHelper.NetworkToHostOrder( first ) ) + 1 ); //This is the number of total addresses for the network.
			// New array of ips ready to be filled.
			IPAddress[] ips = new IPAddress[ count ];

			// Convert the first network.
			long networkIP = NetworkHelper.NetworkToHostOrder( first );

			// Loop through all the ip addresses and add them to the ip array.
			for ( int i = 0 ; i < count ; i ++ )
			{
				ips[ i ] = new IPAddress( NetworkHelper.ReverseIP( networkIP ) );
				networkIP ++;
			}
			return ips;
		}

		public static NetworkAddressesClass GetClassOfIP( IPAddress address )
		{
			// How to determine the class (A, B, or C) of an IP address.
			// ---------------------------------------------------------
			// First convert the IP address to it's binary representation by accessing
			// the Byte[] of the IP address.  
			// The first 3 bits of the first byte is what we are looking for.  
			// If the first 3 bits are 000 to 011, it's a Class A (Used to represent large organization);  
			// If the first 3 bits are 100 to 101, it's a Class B (Used for medium sized organizations); 
			// If the first 3 bits are 110, it's a Class C (Used for small networks).
			// ---------------------------------------------------------
			// You only need to check the first byte, to make his determination.

			// Convert this ip address to bytes.
			Byte[] address_bytes = address.GetAddressBytes();
			byte b = address_bytes[ 0 ];

			// By first octet: below 128 is A, 128–191 is B, 192–223 is C, and 224 and above is
			// Reserved.
			if ( b < 128 ) //Class A
				return NetworkAddressesClass.A;
			else if ( b < 192 ) //Class B
				return NetworkAddressesClass.B;
			else if ( b < 224 ) //Class C
				return NetworkAddressesClass.C;
			else //Default
				return NetworkAddressesClass.Reserved;
		}
	}
}
