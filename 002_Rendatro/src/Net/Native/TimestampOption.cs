/*
 * Models the IP Timestamp option as one owned byte array: type, length, a 1-based pointer, a byte
 * with overflow in the high nibble and flags in the low one, then the entries. The flags fix the
 * entry size, four bytes for bare timestamps and eight for an address plus a timestamp, and Count,
 * the indexer and ToString all derive positions from it. TimestampEntry is the value pair that the
 * indexer reads and writes.
 */
using System;
using System.Text;
using System.Net;

namespace Rendatro.Net.Native
{
    // RFC 791
	//
	// Internet Timestamp
	// The Pointer field points to the first empty timestamp entry; with an empty option, the pointer is 5.
	public struct TimestampEntry
	{
		public IPAddress IP
		{
			get
			{
				return ip_;
			}

			set
			{
				ip_ = value;
			}
		}

		public long Timestamp
		{
			get
			{
				return timestamp_;
			}

			set
			{
				timestamp_ = value;
			}
		}

		public override int GetHashCode()
		{
			int hashCode;

			// Combines the address hash with the low 32 bits of the timestamp by XOR; a null
			// address hashes as 0.
			hashCode = ip_ == null ? 0 : ip_.GetHashCode();

			return hashCode ^ (int)timestamp_;
		}

		public override bool Equals(object obj)
		{
			if (obj == null || obj.GetType() != GetType())
			{
				return false;
			}

			return this == (TimestampEntry)obj;
		}

		public static bool operator ==(TimestampEntry x, TimestampEntry y)
		{
			// Addresses match when the references are equal, which covers both being null, or when
			// Equals says so.
			return x.timestamp_ == y.timestamp_ && (x.ip_ == y.ip_ || x.ip_ != null && x.ip_.Equals(y.ip_));
		}

		public static bool operator !=(TimestampEntry x, TimestampEntry y)
		{
			return !(x == y);
		}

		IPAddress ip_;
		long timestamp_;
	}

	public sealed class TimestampOption : IPHeaderOption
	{
		static private int GetEntrySize(TimestampFlag flags)
		{
			// Every flag other than TimestampsOnly, including AddressesPrespecified and undefined
			// values, gets eight bytes.
			return flags == TimestampFlag.TimestampsOnly ? 4 : 8;
		}

		// constructs an empty Timestamp option with the specified parameters
		// count is the number of entries (either timestamps or timestamp-address pairs, as specified by flags) to reserve
		public TimestampOption(TimestampFlag flags, int count)
		{
			int entrySize = GetEntrySize(flags);
			int length = 4 + count * entrySize;

			// Capped at 40 bytes: with addresses, count 4 gives 36 and passes, while count 5 gives
			// 44 and throws; the message reports GetMaxCount.
			if (length > 40)
			{
				throw new ArgumentException("NumberOfEntries {0}".FormatEx(GetMaxCount(flags)), "count");
			}

			buf_ = new byte[length];
			buf_[0] = (byte)IPOption.Timestamp;
			buf_[1] = (byte)length;
			buf_[2] = 5;
			// For the defined flag values, the high nibble, which holds the overflow count, starts
			// at zero.
			buf_[3] = (byte)flags;
		}

		public TimestampOption(byte[] buf, int offset, int length)
		{
			buf_ = new byte[length];
			Array.Copy(buf, offset, buf_, 0, length);
			if (!IsOption(buf_))
			{
				throw new ArgumentException("InvalidTimestampOption", "buf");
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

		public TimestampFlag Flags
		{
			get
			{
				return (TimestampFlag)(buf_[3] & 0x0f);
			}
		}

		public int Overflow
		{
			get
			{
				return (buf_[3] >> 4) & 0x0f;
			}
		}

		public int Count
		{
			get
			{
				int entrySize = GetEntrySize(Flags);
				// Counts the reserved slots, filled or not; Pointer shows which are filled.
				return (buf_.Length - 4) / entrySize;
			}
		}

		public TimestampEntry this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
				{
					throw new IndexOutOfRangeException();
				}

				TimestampEntry entry = new TimestampEntry();
				// Bare timestamps leave IP null in the returned entry.
				if (Flags == TimestampFlag.TimestampsOnly)
				{
					int offset = 4 + index * 4;
					entry.Timestamp = IPUtilities.GetInt32(buf_, offset);
				}
				else
				{
					int offset = 4 + index * 8;
					entry.IP = IPUtilities.GetIPAddress(buf_, offset);
					entry.Timestamp = IPUtilities.GetInt32(buf_, offset + 4);
				}
				return entry;
			}

			set
			{
				if (index < 0 || index >= Count)
				{
					throw new IndexOutOfRangeException();
				}

				if (Flags == TimestampFlag.TimestampsOnly)
				{
					int offset = 4 + index * 4;
					IPUtilities.SetInt32(value.Timestamp, buf_, offset);
				}
				else
				{
					int offset = 4 + index * 8;
					IPUtilities.SetIPAddress(value.IP, buf_, offset);
					IPUtilities.SetInt32(value.Timestamp, buf_, offset + 4);
				}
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
			// Rejects lengths under 4 before byte offset + 3 is read.
			if (offset > int.MaxValue - 3 || length < 4)
			{
				return false;
			}
			TimestampFlag flags = (TimestampFlag)(buf[offset + 3] & 0x0f);
			int entrySize = GetEntrySize(flags);
			return buf[offset] == (byte)IPOption.Timestamp &&
				buf[offset + 1] == length && (length - 4) % entrySize == 0;
		}

		public static bool IsOption(byte[] buf)
		{
			return IsOption(buf, 0, buf.Length);
		}

		public static int GetMaxCount(TimestampFlag flags)
		{
			// 36 is the 40-byte limit minus the 4-byte head, which allows 9 bare timestamps or 4
			// pairs.
			return 36 / GetEntrySize(flags);
		}

		//
		// IPHeaderOption
		//
		public IPOption Option
		{
			get
			{
				return IPOption.Timestamp;
			}
		}

		public int Length
		{
			get
			{
				return buf_.Length;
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
			sb.Append('(');
			sb.Append(Flags);
			sb.Append("):");
			int size = GetEntrySize(Flags);
			// Offsets are 1-based like Pointer and start at 5, so only filled entries print: with
			// pairs and Pointer 13, offset 5 prints entry 0 and offset 13 stops the loop.
			for (int i = 0, offset = 5; offset < Pointer; offset += size, ++i)
			{
				TimestampEntry timestamp = this[i];
				sb.Append("\n    ");
				if (timestamp.IP != null)
				{
					sb.Append(timestamp.IP.ToString());
					sb.Append(" : ");
				}
				IPUtilities.FormatInt32(sb, "", timestamp.Timestamp);
			}
			if (Overflow > 0)
			{
				sb.Append("\nOverflow: ");
				sb.Append(Overflow);
			}
		}

		byte[] buf_;

		public enum TimestampFlag
		{
			TimestampsOnly = 0,
			TimestampsAndAddresses = 1,
			/// <summary>
			/// Value 2 is not defined here; a buffer carrying it is read with the eight-byte
			/// layout.
			/// </summary>
			AddressesPrespecified = 3
		}
	}
}
