/*
 * Represents the fixed 12-byte IP Traceroute option: type, length, a 16-bit ID at byte 2, outbound
 * and return hop counts at bytes 4 and 6, and the originator address at byte 8. Every property
 * reads or writes these positions in the owned array directly.
 */
using System;
using System.Net;
using System.Text;

namespace Rendatro.Net.Native
{
	// RFC 1393, IP Traceroute Option
	public sealed class IPTracerouteOption : IPHeaderOption
	{
		public IPTracerouteOption(int idNumber, IPAddress originatorIPAddress)
		{
			// Length is the constant 12 rather than a value read from buf_, so it can be used
			// before buf_ exists.
			buf_ = new byte[Length];
			buf_[0] = (byte)IPOption.IPTraceroute;
			buf_[1] = (byte)Length;
			IDNumber = idNumber;

			// The return hop count starts at 0xffff, and the outbound count is left at zero.
			ReturnHopCount = 0xffff;
			OriginatorIPAddress = originatorIPAddress;
		}

		public IPTracerouteOption(byte[] buf, int offset, int length)
		{
			buf_ = new byte[length];
			Array.Copy(buf, offset, buf_, 0, length);
			// Validation runs on the copy: the type byte, a length byte of 12 and a copied length
			// of exactly 12 must all hold.
			if (!IsOption(buf_))
			{
				throw new ArgumentException("InvalidTracerouteOption", "buf");
			}
		}

		public int IDNumber
		{
			get
			{
				return IPUtilities.GetInt16(buf_, 2);
			}

			set
			{
				IPUtilities.SetInt16(value, buf_, 2);
			}
		}

		public int OutboundHopCount
		{
			get
			{
				return IPUtilities.GetInt16(buf_, 4);
			}

			set
			{
				IPUtilities.SetInt16(value, buf_, 4);
			}
		}

		public int ReturnHopCount
		{
			get
			{
				return IPUtilities.GetInt16(buf_, 6);
			}

			set
			{
				IPUtilities.SetInt16(value, buf_, 6);
			}
		}

		public IPAddress OriginatorIPAddress
		{
			get
			{
				return IPUtilities.GetIPAddress(buf_, 8);
			}

			set
			{
				IPUtilities.SetIPAddress(value, buf_, 8);
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(128);
			ToString(sb);
			return sb.ToString();
		}

		public static bool IsOption(byte[] buf, int offset, int length)
		{
			// The slice length is checked along with the length byte, so a slice of any other size
			// is rejected even when the bytes match.
			return buf[offset] == (byte)IPOption.IPTraceroute &&
				buf[offset + 1] == 12 && length == 12;
		}

		public static bool IsOption(byte[] buf)
		{
			return IsOption(buf, 0, buf.Length);
		}

		//
		// IPHeaderOption
		//
		public IPOption Option
		{
			get
			{
				return IPOption.IPTraceroute;
			}
		}

		public int Length
		{
			get
			{
				return 12;
			}
		}

		public byte[] GetInternalBuffer()
		{
			return buf_;
		}

		public byte[] GetBytes()
		{
			return (byte[])buf_.Clone();
		}

		public void ToString(StringBuilder sb)
		{
			sb.Append(Option.ToString());
			IPUtilities.FormatInt16(sb, "\nIDNumber: ", IDNumber);
			IPUtilities.FormatInt16(sb, "\nOutboundHopCount: ", OutboundHopCount);
			IPUtilities.FormatInt16(sb, "\nReturnHopCount: ", ReturnHopCount);
			sb.Append("\nOriginatorIPAddress: ");
			sb.Append(OriginatorIPAddress.ToString());
		}

		byte[] buf_;
	}
}
