using System.Text;

namespace Rendatro.Net.Native
{
	// RFC 791
	// IP options as specified by the IP standards
	public enum IPOption : byte
	{
		EndOfOptions = 0,
		/// <summary>
		/// These are full type bytes whose high bit is the copy flag, so 131 is 0x80 | 3.
		/// </summary>
		RecordRoute = 7,
		Timestamp = 68,
		LooseSourceRoute = 131,
		StrictSourceRoute = 137,
		SecurityOption = 130,
		StreamID = 136,
		IPTraceroute = 82,
		NotSupported = 255
	}

	// represents a decoded IP header option
	public interface IPHeaderOption
	{
		// option code
		IPOption Option
		{
			get;
		}

		// entire length of the option
		int Length
		{
			get;
		}

		// raw option bytes
		// IPHeaderOption implementations expose a direct
		// reference to their internal field
		byte[] GetInternalBuffer();
		/// <summary>
		/// Every implementation shown returns a copy, unlike GetInternalBuffer.
		/// </summary>
		byte[] GetBytes();
		void ToString(StringBuilder sb);
	}
}
