/*
 * Base for one framed transport packet. It holds the raw byte array and three Segment ranges into
 * it for header, message and trailer, which derived packets set through the protected internal
 * setters. Protocol exposes the derived class's OwnProtocol, the attributes shape how a property
 * grid shows the packet, and PacketView gives a per-byte labelled view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Resources;
using Rendatro.Design;
using Rendatro.Localization;
using Rendatro.Messaging2.Core;
using Rendatro.Utility;

namespace Rendatro.Messaging2.Core
{
    [LocalizedCategory("Transport Layer")]
    [LocalizedDisplayName("Packet")]
    [TypeConverter(typeof(UnsortedConverter))]
    public abstract class TransportPacket
    {
        private byte[] m_buffer;
        private Segment m_header;
        private Segment m_payload;
        private Segment m_trailer;

        [TypeConverter(typeof(ExpandableObjectConverter))]
        [LocalizedCategory("Transport Layer")]
        public TransportProtocol Protocol
        {
            get { return OwnProtocol; }
        }

        [Browsable(false)]
        [LocalizedCategory("Transport Layer")]
        public byte[] Buffer
        {
            get { return m_buffer; }
            protected internal set { m_buffer = value; }
        }

        [LocalizedCategory("Transport Layer")]
        public string[] PacketView
        {
            get
            {
                // One entry per buffer byte, tagged H, M or T by the segment it falls in. Bytes
                // outside all three segments stay null, and a zero-length segment is skipped.
                string[] view = new string[m_buffer.Length];
                List<string> names = new List<string>();

                if (this.m_header.Length > 0)
                {
                    for (int xh = this.m_header.Offset; xh < this.m_header.Length + this.m_header.Offset; xh++)
                        view[xh] = "H {0}".FormatEx(ASCIITable.Get(m_buffer[xh]));
                }

                if (this.m_payload.Length > 0)
                {
                    for (int xm = this.m_payload.Offset; xm < this.m_payload.Length + this.m_payload.Offset; xm++)
                        view[xm] = "M {0}".FormatEx(ASCIITable.Get(m_buffer[xm]));
                }

                if (this.m_trailer.Length > 0)
                {
                    for (int xt = this.m_trailer.Offset; xt < this.m_trailer.Length + this.m_trailer.Offset; xt++)
                        view[xt] = "T {0}".FormatEx(ASCIITable.Get(m_buffer[xt]));
                }
          
                return view;
            }
        }

        [LocalizedCategory("Transport Layer")]
        public Segment Header
        {
            get { return m_header; }
            protected internal set { m_header = value; }
        }

        [LocalizedCategory("Transport Layer")]
        public Segment Message
        {
            get { return m_payload; }
            protected internal set { m_payload = value; }
        }

        [LocalizedCategory("Transport Layer")]
        public Segment Trailer
        {
            get { return m_trailer; }
            protected internal set { m_trailer = value; }
        }

        public override string ToString()
        {
            // Throws if Buffer has not been set.
            return "bytes {0}".FormatEx(Buffer.Length);
        }

        protected abstract TransportProtocol OwnProtocol { get; }

        /// <summary>
        /// Offset and Length of a range within a packet's buffer. default(Segment) is the empty
        /// range at 0, which is what an unset segment holds.
        /// </summary>
        [DebuggerDisplay("Offset = {Offset}, Length = {Length}")]
        public struct Segment
        {
            public readonly int Offset;
            public readonly int Length;

            internal Segment(int offset, int length)
            {
                this.Offset = offset;
                this.Length = length;
            }

            public ArraySegment<byte> AsSegmentOf(TransportPacket packet)
            {
                // The ArraySegment refers to the packet's buffer without copying it, and its
                // constructor throws if the range falls outside the array.
                return new ArraySegment<byte>(packet.m_buffer, this.Offset, this.Length);
            }

            public override bool Equals(object obj)
            {
                // Any object that is not a boxed Segment, including null, is unequal.
                if (obj == null || !(obj is Segment))
                    return false;

                return Equals((Segment)obj);
            }

            public bool Equals(Segment segment)
            {
                return this.Offset == segment.Offset && this.Length == segment.Length;
            }

            public override int GetHashCode()
            {
                // Joins both numbers and their digit counts into one string and hashes it, so
                // equal segments hash alike; Offset 12, Length 3 gives the string 12321.
                return string.Concat(Offset, Length, Offset.ToString().Length, Length.ToString().Length)
                    .GetHashCode();
            }

            public override string ToString()
            {
                return "Offset = {0}, Length = {1}".FormatEx(Offset, Length);
            }
        }
    }
}
