using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Rendatro;

namespace Rendatro.Net.Native
{
    public sealed class IPHeader
    {
        #region Constants

        public const int MinLength = 20;
        public const int MaxLength = 60;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Create and initialize new instance of
        /// the IPHeader structure from the raw
        /// byte array of the specified length.
        /// </summary>
        public IPHeader(byte[] buf, int length, bool copy, bool verifyChecksum)
        {
            // The header length field counts 32-bit words, so only multiples of 4 from 20 to 60
            // can be expressed.
            if (length < MinLength || length > MaxLength || length % 4 != 0)
            {
                throw new ArgumentException(StringExtensionsEx.FormatEx("InvalidIPHeaderLength, supported from {0} to {1}", MinLength, MaxLength), "length");
            }
            // The low nibble of byte 0 must agree with length, and the high nibble must be version
            // 4.
            if ((buf[0] & 0x0F) != length / 4)
            {
                throw new ArgumentException("IPHeaderLengthMismatch", "buf");
            }
            if ((buf[0] & 0xF0) != 0x40)
            {
                throw new ArgumentException("IPVersionMismatch", "buf");
            }
            // The copy is always MaxLength bytes, so options can later be added through the
            // indexer without reallocating. Without a copy, the caller's array is used directly,
            // and every later change writes through to it.
            if (copy)
            {
                var nbuf = new byte[MaxLength];
                Array.Copy(buf, 0, nbuf, 0, length);
                buf = nbuf;
            }
            buf_ = buf;

            if (verifyChecksum)
            {
                // The stored value must be read first because SetChecksum zeroes and rewrites that
                // field. For a valid header the recomputed value equals the stored one, and the
                // buffer ends up unchanged.
                var checksum = Checksum;
                SetChecksum(buf_, 0, Length);
                if (checksum != Checksum)
                {
                    throw new ArgumentException("InvalidIPChecksum", "buf");
                }
            }
        }

        /// <summary>
        /// Create and initialize new instance of
        /// the IPHeader structure from the raw
        /// byte array of the specified length.
        /// </summary>
        public IPHeader(byte[] buf, int length) : this(buf, length, true, true)
        {
        }

        /// <summary>
        /// Create and initialize new instance of
        /// the IPHeader structure from the raw
        /// byte array.
        /// </summary>
        public IPHeader(byte[] buf) : this(buf, buf.Length, true, true)
        {
        }

        /// <summary>
        /// Create and initialize new instance of
        /// the IPHeader structure.
        /// </summary>
        public IPHeader(int timeToLive, IPTypeOfService typeOfService, IPAddress sourceAddress,
                        IPAddress destinationAddress) : this(timeToLive, typeOfService)
        {
            SourceAddress = sourceAddress;
            DestinationAddress = destinationAddress;
        }

        /// <summary>
        /// Create and initialize new instance of
        /// the IPHeader structure.
        /// </summary>
        public IPHeader(int timeToLive, IPTypeOfService typeOfService) : this()
        {
            TimeToLive = timeToLive;
            TypeOfService = typeOfService;
        }

        /// <summary>
        /// Create new empty IPHeader structure.
        /// </summary>
        public IPHeader(int length)
        {
            // At least MaxLength bytes are required so that options can always be added up to the
            // 60-byte limit.
            if (length < MaxLength)
            {
                throw new ArgumentException(StringExtensionsEx.FormatEx("LengthTooSmall: {0}", MaxLength), "length");
            }
            buf_ = new byte[length];
            // 0x45 means version 4 with a header length of 5 words (20 bytes).
            buf_[0] = 0x45; // version 4
        }

        /// <summary>
        /// Create new empty IPHeader structure.
        /// </summary>
        public IPHeader() : this(MaxLength)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Returns the IP Version field value.
        /// </summary>
        public int Version
        {
            // The constructors reject any other version, so the field is not read.
            get { return 4; }
        }

        /// <summary>
        /// Returns the IP Header Length field value.
        /// </summary>
        public int Length
        {
            // Word count times 4. For example, 0x45 gives 20 and 0x4F gives 60.
            get { return (buf_[0] & 0x0F) << 2; }
        }

        /// <summary>
        /// Returns or sets the IP TypeOfService field value.
        /// </summary>
        public IPTypeOfService TypeOfService
        {
            get { return (IPTypeOfService)buf_[1]; }
            set { buf_[1] = (byte)value; }
        }

        /// <summary>
        /// Returns or sets the IP TotalLength field value.
        /// </summary>
        public int PacketLength
        {
            get { return IPUtilities.GetInt16(buf_, 2); }
            set { IPUtilities.SetInt16(value, buf_, 2); }
        }

        /// <summary>
        /// Returns or sets the IP Identification field value.
        /// </summary>
        public int Identification
        {
            get { return IPUtilities.GetInt16(buf_, 4); }
            set { IPUtilities.SetInt16(value, buf_, 4); }
        }

        /// <summary>
        /// Returns or sets the IP Don't Fragment flag of the
        /// Header Flags field value.
        /// </summary>
        public bool DontFragment
        {
            // The flags are the top three bits of byte 6: 0x40 is tested here and 0x20 by
            // LastFragment.
            get { return (buf_[6] & 0x40) != 0; }
            set { buf_[6] = value ? (byte)(buf_[6] | 0x40) : (byte)(buf_[6] & ~0x40); }
        }

        /// <summary>
        /// Returns or sets the IP Last Fragment flag of the
        /// Header Flags field value.
        /// </summary>
        public bool LastFragment
        {
            get { return (buf_[6] & 0x20) != 0; }
            set { buf_[6] = value ? (byte)(buf_[6] | 0x20) : (byte)(buf_[6] & ~0x20); }
        }

        /// <summary>
        /// Returns or sets the IP FragmentOffset field value.
        /// </summary>
        public int FragmentOffset
        {
            // The 13-bit field spans the low five bits of byte 6 and all of byte 7. The setter
            // keeps the flag bits (0xE0) of byte 6 intact.
            get { return ((buf_[6] & 0x1F) << 8) | buf_[7]; }
            set
            {
                if (value < 0 || value > 0x1FFF)
                {
                    throw new ArgumentException("InvalidFragmentOffset");
                }
                buf_[6] = (byte)((buf_[6] & 0xE0) | (value >> 8));
                buf_[7] = (byte)(value);
            }
        }

        /// <summary>
        /// Returns or sets the IP TimeToLive field value.
        /// </summary>
        public int TimeToLive
        {
            get { return buf_[8]; }
            set
            {
                if (value < 0 || value > 0xFF)
                {
                    throw new ArgumentException("InvalidTimeToLive");
                }
                buf_[8] = (byte)value;
            }
        }

        /// <summary>
        /// Returns or sets the IP ProtocolType field value.
        /// </summary>
        public ProtocolType ProtocolType
        {
            get { return (ProtocolType)buf_[9]; }
            set { buf_[9] = (byte)value; }
        }

        /// <summary>
        /// Returns the IP Header Checksum field value.
        /// </summary>
        public int Checksum
        {
            // The field is read in network order, high byte first at offset 10.
            get { return ((buf_[10] << 8) | buf_[11]); }
        }

        /// <summary>
        /// Returns or sets the IP Source Address field value.
        /// </summary>
        public IPAddress SourceAddress
        {
            get { return IPUtilities.GetIPAddress(buf_, 12); }
            set { IPUtilities.SetIPAddress(value, buf_, 12); }
        }

        /// <summary>
        /// Returns or sets the IP Destination Address field value.
        /// </summary>
        public IPAddress DestinationAddress
        {
            get { return IPUtilities.GetIPAddress(buf_, 16); }
            set { IPUtilities.SetIPAddress(value, buf_, 16); }
        }

        /// <summary>
        /// Returns the list of IP header options if any.
        /// </summary>
        public IPOption[] Options
        {
            get
            {
                // The first pass only counts options to size the array. Both passes must step by
                // the same lengths.
                var pos = MinLength;
                var max = Length;
                var index = 0;
                while (pos < max)
                {
                    pos += IPOptionSupport.GetLength(buf_, pos, true);
                    index++;
                }
                var opts = new IPOption[index];
                pos = MinLength;
                index = 0;
                while (pos < max)
                {
                    opts[index++] = (IPOption)buf_[pos];
                    pos += IPOptionSupport.GetLength(buf_, pos, true);
                }
                return opts;
            }
        }

        /// <summary>
        /// Returns an object that represents selected IP option
        /// or null if option is not defined in the header.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Option")]
        public IPHeaderOption this[IPOption optionCode]
        {
            get
            {
                var pos = MinLength;
                var max = Length;
                while (pos < max)
                {
                    var len = IPOptionSupport.GetLength(buf_, pos, false);
                    if (buf_[pos] == (byte)optionCode)
                    {
                        return IPOptionSupport.GetOption(buf_, pos, len);
                    }
                    // Rounds the option length up to a multiple of 4. For example, 3 becomes 4 and
                    // 5 becomes 8.
                    pos += (len + 3) & 0xFC; // align pos on 4-bytes boundary
                }
                return null;
            }

            set
            {
                // The assigned option must carry the same code it is stored under.
                if (value.Option != optionCode)
                {
                    throw new ArgumentException("IPOptionCodeMismatch");
                }
                var pos = MinLength;
                var max = Length;
                int len;
                while (pos < max)
                {
                    // An existing option with this code is removed first, so assigning replaces it
                    // instead of adding a duplicate.
                    len = IPOptionSupport.GetLength(buf_, pos, true);
                    if (buf_[pos] == (byte)optionCode)
                    {
                        // found - remove that option from header
                        var rest = max - pos - len;
                        Array.Copy(buf_, pos + len, buf_, pos, rest);
                        max -= len;
                        // Rewrites version 4 together with the new word count. For example, 24
                        // bytes gives 0x46.
                        buf_[0] = (byte)(0x40 + max / 4);
                        break;
                    }
                    pos += len;
                }
                // add new option
                var opt = value.GetBytes();
                // Options are padded to 4 bytes. For example, a 3-byte option takes 4 bytes of
                // header.
                len = (opt.Length + 3) & 0xFC; // align pos on 4-bytes boundary
                // The header cannot exceed 60 bytes, which leaves at most 40 bytes for options.
                if (max + len > MaxLength)
                {
                    throw new InvalidOperationException("IPOptionTooLong");
                }
                Array.Copy(opt, 0, buf_, max, opt.Length);
                // The padding is 0 (end of options), not what the removed option left there.
                Array.Clear(buf_, max + opt.Length, len - opt.Length);
                max += len;
                buf_[0] = (byte)(0x40 + max / 4);
            }
        }

        #endregion

        private readonly byte[] buf_;

        #region Public functions

        /// <summary>
        /// Copy header's octets into a buffer starting
        /// at a specified position.
        /// </summary>
        public int Copy(byte[] buf, int index)
        {
            // The checksum is refreshed before every export, so edits made through the setters are
            // covered.
            var length = Length;
            SetChecksum(buf_, 0, length);

            Buffer.BlockCopy(buf_, 0, buf, index, length);

            return length;
        }

        /// <summary>
        /// Returns a reference to an internal buffer where
        /// IPHeader octets are actually stored.
        /// </summary>
        public byte[] GetInternalBuffer()
        {
            // This is the live buffer. Later property changes alter it without updating the
            // checksum until the next export call.
            SetChecksum(buf_, 0, Length);

            return buf_;
        }

        /// <summary>
        /// Returns header's octets in a new array.
        /// </summary>
        public byte[] GetBytes()
        {
            var length = Length;
            SetChecksum(buf_, 0, length);

            var data = new byte[length];
            Array.Copy(buf_, 0, data, 0, length);

            return data;
        }

        /// <summary>
        /// Returns a new IPHeader instance that contains
        /// the same header octets.
        /// </summary>
        public IPHeader Clone(int length)
        {
            // The length must be at least MaxLength. Only the current header bytes are copied.
            var header = new IPHeader(length);
            Array.Copy(buf_, 0, header.buf_, 0, Length);
            return header;
        }

        /// <summary>
        /// Returns a new IPHeader instance that contains
        /// the same header octets.
        /// </summary>
        public IPHeader Clone()
        {
            return Clone(Math.Max(buf_.Length, MaxLength));
        }

        #endregion

        public override string ToString()
        {
            var sb = new StringBuilder(256);

            sb.Append("Version : ");
            sb.Append(Version);

            sb.Append("\nLength  : ");
            sb.Append(Length);

            sb.Append("\nToS     : ");
            sb.Append((byte)TypeOfService);

            sb.Append("\nTotalLen: ");
            sb.Append(PacketLength);

            IPUtilities.FormatInt16(sb, "\nIdentif : ", Identification);

            sb.Append("\nFlags   :");
            if (DontFragment)
            {
                sb.Append(" DF");
            }
            if (LastFragment)
            {
                sb.Append(" LF");
            }

            sb.Append("\nFragment: ");
            sb.Append(FragmentOffset);
            sb.Append("\nTTL     : ");
            sb.Append(TimeToLive);
            sb.Append("\nProtocol: ");
            sb.Append(ProtocolType);

            IPUtilities.FormatInt16(sb, "\nChecksum: ", Checksum);

            sb.Append("\nSrcAddr : ");
            sb.Append(SourceAddress);
            sb.Append("\nDestAddr: ");
            sb.Append(DestinationAddress);

            var opts = Options;
            if (opts.Length > 0)
            {
                sb.Append("\nHeader Options:");
                foreach (var oc in opts)
                {
                    sb.Append('\n');
                    // Each listed code is looked up again through the indexer to get its object.
                    this[oc].ToString(sb);
                }
            }

            return sb.ToString();
        }

        #region Public static methods

        /// <summary>
        /// Returns IP header length from IP Version and Header Length field.
        /// </summary>
        public static int GetLength(byte[] buf, int offset)
        {
            // Same rule as Length, applied to a raw buffer: (0x45 & 0x0F) << 2 = 20.
            return (buf[offset] & 0x0F) << 2;
        }

        /// <summary>
        /// Computes and stores Internet checksum.
        /// </summary>
        public static int SetChecksum(byte[] buf, int offset, int length)
        {
            // Keeps offset + 11 from overflowing int.
            if (offset > int.MaxValue - 11)
            {
                throw new ArgumentException("InvalidOffsetValue", "offset");
            }
            // The checksum field must be zero while summing, otherwise the old value would be
            // included.
            buf[offset + 10] = buf[offset + 11] = 0;
            var checksum = IPUtilities.ComputeChecksum(buf, offset, length);
            buf[offset + 10] = (byte) checksum;
            buf[offset + 11] = (byte) (checksum >> 8);
            return checksum;
        }
        #endregion
    }
}
