/*
 * Three route options that share the AddressOption layout and differ only in the type code they
 * write and require: Record Route, Loose Source Route and Strict Source Route. Each offers the
 * same three constructors: empty slots, given addresses, or parsing received bytes.
 */
using System;
using System.Net;

namespace Rendatro.Net.Native
{
	public sealed class RecordRouteOption : AddressOption
	{
		public RecordRouteOption(int count) : base (IPOption.RecordRoute, count)
		{
		}

		public RecordRouteOption(IPAddress[] addresses) : base(IPOption.RecordRoute, addresses)
		{
		}

		public RecordRouteOption(byte[] buf, int offset, int length) : base(buf, offset, length)
		{
			// The base constructor has already checked the length shape; this check adds the type
			// byte, so Loose or Strict Source Route bytes passed here throw.
			if (!IsOption(buf_))
			{
				throw new ArgumentException("InvalidRecordRouteOption", "buf");
			}
		}

		public static bool IsOption(byte[] buf, int offset, int length)
		{
			// The length byte must equal the whole slice length; the slot arithmetic is left to
			// AddressOption.
			return buf[offset] == (byte)IPOption.RecordRoute && buf[offset + 1] == length;
		}

		public static bool IsOption(byte[] buf)
		{
			return IsOption(buf, 0, buf.Length);
		}
	}

	public sealed class LooseSourceRouteOption : AddressOption
	{
		public LooseSourceRouteOption(int count) : base(IPOption.LooseSourceRoute, count)
		{
		}

		public LooseSourceRouteOption(IPAddress[] addresses) : base(IPOption.LooseSourceRoute, addresses)
		{
		}

		public LooseSourceRouteOption(byte[] buf, int offset, int length) : base(buf, offset, length)
		{
			// Same type check as Record Route, for code 131.
			if (!IsOption(buf_))
			{
				throw new ArgumentException("InvalidLooseSourceRouteOption", "buf");
			}
		}

		public static bool IsOption(byte[] buf, int offset, int length)
		{
			return buf[offset] == (byte)IPOption.LooseSourceRoute && buf[offset + 1] == length;
		}

		public static bool IsOption(byte[] buf)
		{
			return IsOption(buf, 0, buf.Length);
		}
	}

	public sealed class StrictSourceRouteOption : AddressOption
	{
		public StrictSourceRouteOption(int count) : base(IPOption.StrictSourceRoute, count)
		{
		}

		public StrictSourceRouteOption(IPAddress[] addresses) : base(IPOption.StrictSourceRoute, addresses)
		{
		}

		public StrictSourceRouteOption(byte[] buf, int offset, int length) : base(buf, offset, length)
		{
			// Same type check, for code 137.
			if (!IsOption(buf_))
			{
				throw new ArgumentException("InvalidStrictSourceRouteOption", "buf");
			}
		}

		public static bool IsOption(byte[] buf, int offset, int length)
		{
			return buf[offset] == (byte)IPOption.StrictSourceRoute && buf[offset + 1] == length;
		}

		public static bool IsOption(byte[] buf)
		{
			return IsOption(buf, 0, buf.Length);
		}
	}
}
