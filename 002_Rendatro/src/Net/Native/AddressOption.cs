/*
 * Keeps a whole route-type IP option in one byte array: type, total length, a 1-based pointer,
 * then count four-byte address slots. Instances are built empty, from an address array, or from a
 * copied slice of received bytes, and every property reads or writes that array in place.
 */
using System;
using System.Text;
using System.Net;

namespace Rendatro.Net.Native
{
	// RFC 791
	//
	// Common layout of the Record Route, Loose Source Route and Strict Source Route options:
	// one-byte type, one-byte length, one-byte pointer, followed by the addresses.
	public abstract class AddressOption : IPHeaderOption
	{
		protected AddressOption(IPOption optionCode, int count)
		{
			if (count < 0 || count > MaxCount)
			{
				throw new ArgumentException("NumberOfAddressesForIPOption", "count");
			}

			// count 0 to 9 gives 3 to 39 bytes, within the 40-byte option space; count 2 gives 11.
			// Pointer 4 marks the first slot as empty.
			buf_ = new byte[3 + count * 4];

			buf_[0] = (byte)optionCode;
			buf_[1] = (byte)buf_.Length;
			buf_[2] = 4;
		}

		protected AddressOption(IPOption optionCode, IPAddress[] addresses) : this(optionCode, addresses.Length)
		{
			int offset = 3;
			foreach (IPAddress address in addresses)
			{
				IPUtilities.SetIPAddress(address, buf_, offset);
				offset += 4;
			}
		}

		protected AddressOption(byte[] buf, int offset, int length)
		{
			// Accepts only lengths of 3 + 4n with n from 1 to 9: 11 passes, 10 fails, and 43 gives
			// 43/4 = 10 and fails. The copied length byte must then match as well.
			if (length < 7 || length % 4 != 3 || length / 4 > MaxCount)
			{
				throw new ArgumentException("InvalidOptionLength", "length");
			}

			buf_ = new byte[length];
			Array.Copy(buf, offset, buf_, 0, length);
			if (Length != length)
			{
				throw new ArgumentException("InvalidOptionLength", "length");
			}
		}

		public int Pointer
		{
			get
			{
				return buf_[2];
			}

			set
			{
				buf_[2] = (byte)value;
			}
		}

		public int Count
		{
			get
			{
				return (buf_.Length - 3) / 4;
			}
		}

		public IPAddress this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
				{
					throw new IndexOutOfRangeException();
				}

				return IPUtilities.GetIPAddress(buf_, 3 + index * 4);
			}

			set
			{
				if (index < 0 || index >= Count)
				{
					throw new IndexOutOfRangeException();
				}

				IPUtilities.SetIPAddress(value, buf_, 3 + index * 4);
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(256);
			ToString(sb);
			return sb.ToString();
		}

		//
		// IPHeaderOption
		//
		public IPOption Option
		{
			get
			{
				return (IPOption)buf_[0];
			}
		}

		public int Length
		{
			get
			{
				return buf_[1];
			}
		}

		public byte[] GetInternalBuffer()
		{
			// Returns the live array, so writes to it change this option; GetBytes returns a copy.
			return buf_;
		}

		public byte[] GetBytes()
		{
			return (byte[])buf_.Clone();
		}

		public void ToString(StringBuilder sb)
		{
			sb.Append(Option.ToString());
			sb.Append(':');
			// Pointer is 1-based, so offset - 1 is the array index, and only the filled slots
			// before Pointer are listed: Pointer 12 prints the addresses at bytes 3 and 7.
			for (int offset = 4; offset < Pointer; offset += 4)
			{
				sb.Append("\n    ");
				sb.Append(IPUtilities.GetIPAddress(buf_, offset - 1));
			}
		}

		protected byte[] buf_;

		public const int MaxCount = 9;
	}
}
