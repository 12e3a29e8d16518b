/*
 * Static helpers that read an IP option's length from raw header bytes and build the matching
 * typed option, for the five codes that have classes.
 */
using System;

namespace Rendatro.Net.Native
{
	// RFC 791
	public sealed class IPOptionSupport
	{
		IPOptionSupport()
		{
		}

		// throws ArgumentException for not supported option codes
		// buf is the raw IP header bytes
		public static int GetLength(byte[] buf, int offset, bool align)
		{
			IPOption option = (IPOption)buf[offset];

			// Any other code throws before its length byte is read.
			switch (option)
			{
				case IPOption.RecordRoute:
				case IPOption.Timestamp:
				case IPOption.IPTraceroute:
				case IPOption.LooseSourceRoute:
				case IPOption.StrictSourceRoute:
				break;

				default:
				throw new ArgumentException("UnsupportedIPOption: {0}".FormatEx(option), "buf");
			}

			int length = buf[offset + 1];

			if (align)
			{
				// Rounds up to a multiple of four: 11 gives (14 & 0xfc) = 12, while 12 stays 12.
				length = ((length + 3) & 0xfc);
			}

			return length;
		}

		public static IPHeaderOption GetOption(byte[] buf, int offset, int length)
		{
			// Each constructor copies length bytes and validates them itself.
			switch ((IPOption)buf[offset])
			{
				case IPOption.RecordRoute:
				return new RecordRouteOption(buf, offset, length);

				case IPOption.Timestamp:
				return new TimestampOption(buf, offset, length);

				case IPOption.IPTraceroute:
				return new IPTracerouteOption(buf, offset, length);

				case IPOption.LooseSourceRoute:
				return new LooseSourceRouteOption(buf, offset, length);

				case IPOption.StrictSourceRoute:
				return new StrictSourceRouteOption(buf, offset, length);

				default:
				throw new ArgumentException("UnsupportedIPOption {0}".FormatEx(buf[offset])
					, "buf");
			}
		}
	}
}
