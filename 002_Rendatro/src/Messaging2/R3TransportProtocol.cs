/*
 * Frames bytes for the R3 transport. A packet is the message, then two ASCII hex characters of the
 * checksum from MiscUtil.ComputeXOR over the message, then CR LF, with no header. PackMessage
 * builds such packets, MakePacket validates received ones, and Buffer reassembles packets from
 * stream chunks of any size, splitting at each CR LF and posting every valid packet to an
 * asynchronous handler. Received packets must pass the TryMakePacketCore rules: size from 4 to
 * 65535 bytes, a matching checksum and no CR LF before the final terminator. Packet records the
 * message and the four trailing bytes as Segments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using Rendatro.Localization;
using Rendatro.Messaging2.Core;
using Rendatro.Utility;

namespace Rendatro.Messaging2
{
    public sealed class R3TransportProtocol : TransportProtocol
    {
        public override Version ProtocolVersion
        {
            get { return new Version(1, 0, 0, 1); }
        }

        public override Int32 MaxPacketSize
        {
            // 0xFFFF is 65535 bytes including the four trailer bytes, so a message holds at most
            // 65531 bytes.
            get { return 0x0FFFF; }
        }

        public override Int32 MinPacketSize
        {
            // 4 is the smallest packet: an empty message, its checksum 00 and CR LF.
            get { return 0x00004; }
        }

        public override Boolean ImplementsHeader
        {
            get { return false; }
        }

        public override Boolean ImplementsTrailer
        {
            get { return true; }
        }

        public override Boolean ImplementsChecksum
        {
            get { return true; }
        }

        public Buffer CreateBuffer() { return new Buffer(this); }

        public Buffer CreateBuffer(PacketCompletedAction packetCompleted) { return new Buffer(this, packetCompleted); }

        protected override TransportBuffer OwnCreateBuffer() { return new Buffer(this); }

        public Packet PackMessage(Byte[] message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            return PackMessageCore(message);
        }

        protected override TransportPacket OwnPackMessage(Byte[] message)
        {
            return PackMessageCore(message);
        }

        public Packet MakePacket(Byte[] packet)
        {
            if (packet == null)
                throw new ArgumentNullException("packet");

            return MakePacketCore(packet, 0, packet.Length);
        }

        public Packet MakePacket(Byte[] packet, Int32 index, Int32 count)
        {
            Utility.ExceptionHelper.Validate(packet, index, count, true);

            return MakePacketCore(packet, index, count);
        }

        protected override TransportPacket OwnMakePacket(Byte[] packet, Int32 index, Int32 count)
        {
            return MakePacketCore(packet, index, count);
        }

        /// <summary>
        /// CR LF. It ends every packet and may not appear in the message bytes.
        /// </summary>
        internal static readonly Byte[] PACKET_TERMINATOR = new Byte[] { 0x0D, 0x0A };

        internal Packet MakePacketCore(Byte[] packet, Int32 index, Int32 count)
        {
            PacketException pe;
            Packet result;
            // Throws the PacketException chosen by TryMakePacketCore when validation fails.
            if (TryMakePacketCore(packet, index, count, out result, out pe))
                return result;
            else throw pe;
        }

        internal Boolean TryMakePacketCore(Byte[] packet, Int32 index, Int32 count, out Packet result, out PacketException exception)
        {
            result = null;
            exception = null;

            // Size limits are checked before any byte is read, so a count under 4 never reaches
            // the count - 4 indexing below.
            if (count < MinPacketSize)
            {
                exception = new PacketException(PacketErrors.PacketSizeTooShort, "Zbyt mały rozmiaru pakietu. MinPacketSize is: " + MinPacketSize);
                return false;
            }

            if (count > MaxPacketSize)
            {
                exception = new PacketException(PacketErrors.PacketSizeTooLong, "Zbyt buży rozmiaru pakietu. MaxPacketSize is: " + MaxPacketSize);
                return false;
            }

            Byte[] bytes = packet.CopyBytesInternal(index, count);

            // check if message is terminated
            if (bytes[count - 2] != PACKET_TERMINATOR[0] || bytes[count - 1] != PACKET_TERMINATOR[1])
            {
                exception = new PacketException(PacketErrors.PacketTrailerError, "Niezgodność wartości terminatora pakietu");
                return false;
            }

            // The checksum text is the two bytes just before the terminator; for a 6-byte packet
            // these are bytes 2 and 3.
            String xorString = Encoding.ASCII.GetString(bytes, count - 4, 2);

            // check if checksum is hex safe
            if (!HexConvert.IsHexSafe(xorString))
            {
                exception = new PacketException(PacketErrors.PacketTrailerError, "Niezgodność formatu HEX sumy kontrolnej pakietu");
                return false;
            }

            // An empty message has no bytes to compute over, so only the text 00 is accepted and
            // the Packet gets a zero-length message.
            if (count == 4)
            {
                if (xorString != "00")
                {
                    exception = new PacketException(PacketErrors.PacketChecksumError, "Niezgodność warości sumy kontrolnej pakietu");
                    return false;
                }

                result = new Packet(this, bytes, 0);
                return true;
            }

            // compare specified checksum against calculated
            // message is without terminator and checksum
            if (HexConvert.ToByte(xorString) != MiscUtil.ComputeXOR(bytes, 0, count - 4))
            {
                // Reached when the parsed hex value differs from ComputeXOR over the first count -
                // 4 bytes; for a 6-byte packet those are bytes 0 and 1.
                exception = new PacketException(PacketErrors.PacketChecksumError, "Niezgodność warości sumy kontrolnej pakietu");
                return false;
            }

            // ensure no CRLF
            if (-1 < bytes.IndexOfInternal(0, bytes.Length - 2, PACKET_TERMINATOR))
            {
                // Reached when CR LF occurs before the final two bytes, even though the checksum
                // matched.
                exception = new PacketException(PacketErrors.PacketContentRestriction, "Binaria pakietu nie mogą zawierać znaków zastrzeżonych: CRLF (0x0D0A)");
                return false;
            }

            // Message length is count - 4, for example 2 for a 6-byte packet.
            result = new Packet(this, bytes, bytes.Length - 4);
            return true;
        }

        internal Packet PackMessageCore(Byte[] message)
        {
            // The 4 trailer bytes count toward MaxPacketSize, so a 65532-byte message is refused.
            if (message.Length + 4 > MaxPacketSize)
            {
                throw new PacketException(PacketErrors.PacketSizeTooLong, "Zbyt buży rozmiaru pakietu. MaxPacketSize is: " + MaxPacketSize);
            }

            // An empty message gets the fixed packet of ASCII 00 followed by CR LF, matching the
            // special case in TryMakePacketCore.
            if (message.Length == 0)
                return new Packet(this, new Byte[] { 48, 48, 0x0D, 0x0A, }, 0);

            // ensure no CRLF
            if (-1 < message.IndexOfInternal(0, message.Length, PACKET_TERMINATOR))
            {
                throw new PacketException(PacketErrors.PacketContentRestriction, "Binaria message nie mogą zawierać znaków zastrzeżonych: CRLF (0x0D0A)");
            }

            Byte[] packet = new Byte[message.Length + 4];

            System.Buffer.BlockCopy(message, 0, packet, 0, message.Length);

            // The checksum byte becomes hex text, and its first two ASCII bytes are placed after
            // the message.
            Byte[] xorValue = Encoding.ASCII.GetBytes(HexConvert.ToHex(MiscUtil.ComputeXOR(message)));

            packet[message.Length + 0] = xorValue[0];
            packet[message.Length + 1] = xorValue[1];
            packet[message.Length + 2] = PACKET_TERMINATOR[0];
            packet[message.Length + 3] = PACKET_TERMINATOR[1];

            // Example: a 2-byte message gives a 6-byte packet with Message (0, 2) and Trailer (2,
            // 4).
            return new Packet(this, packet, message.Length);
        }

        #region class Packet Definition

        [LocalizedDescription("Pakiet danych w warstwie transportowej/stream.")]
        [LocalizedDisplayName("Packet")]
        [LocalizedCategory("Transport Layer")]
        public sealed class Packet : TransportPacket
        {
            R3TransportProtocol protocol;

            /// <summary>
            /// Header is left at default(Segment), the empty range, since the protocol has no
            /// header. The trailer is always the 4 bytes after the message.
            /// </summary>
            internal Packet(R3TransportProtocol protocol, Byte[] packet, Int32 messageLength)
            {
                this.protocol = protocol;
                this.Buffer = packet;
                this.Message = new Segment(0, messageLength);
                this.Trailer = new Segment(messageLength, 4);
            }

            [LocalizedDescription("Definicja zasad formowania pakietow na poziomie warstwy transportowej/stream.")]
            [LocalizedDisplayName("Protocol")]
            [LocalizedCategory("Transport Layer")]
            [TypeConverter(typeof(ExpandableObjectConverter))]
            public R3TransportProtocol Protocol
            {
                get { return protocol; }
            }

            protected override TransportProtocol OwnProtocol
            {
                get { return protocol; }
            }
        }

        #endregion

        #region class R3Buffer Definition

        /// <summary>
        /// Reassembles packets from arbitrary chunks. Bytes of an unterminated packet wait in
        /// m_buffer, counted by m_count, until a later chunk brings their CR LF.
        /// </summary>
        public sealed class Buffer : TransportBuffer
        {
            internal Buffer(R3TransportProtocol protocol) : this(protocol, null) { }

            internal Buffer(R3TransportProtocol protocol, PacketCompletedAction packetCompleted)
            {
                this.m_protocol = protocol;
                this.m_buffer = new Byte[protocol.MaxPacketSize];
                this.m_count = 0;
                this._packetCompleted = packetCompleted;

                // Completed packets are posted here and handled asynchronously by
                // DoPacketCompleted.
                m_packets = new Asynchrony.AsyncAction<Packet>(DoPacketCompleted);
            }

            #region --- data ---

            Byte[] m_buffer;
            int m_count;
            R3TransportProtocol m_protocol;

            Asynchrony.AsyncAction<Packet> m_packets;

            /// <summary>
            /// Marked volatile so AppendValidated sees the flag set by Dispose on another thread.
            /// </summary>
            volatile bool m_disposed = false;

            #endregion

            public override Int32 DataLength
            {
                get { return m_count; }
            }

            public R3TransportProtocol Protocol
            {
                get { return m_protocol; }
            }

            protected override TransportProtocol OwnProtocol
            {
                get { return m_protocol;  }
            }

            protected internal override void AppendValidated(Byte[] data, Int32 offset, Int32 count)
            {
                if (m_disposed)
                    throw new ObjectDisposedException("Buffer");
                
                // Zero-length input changes nothing, which also keeps data[offset] below from
                // being read.
                if (count == 0)
                    return;

                Packet tp;
                PacketException exception;
                List<Exception> errors = new List<Exception>();

                // A CR at the end of the pending bytes and an LF at the start of this chunk form a
                // terminator split across two calls. The LF completes that packet before the chunk
                // is searched.
                if (m_count > 0 && m_buffer[m_count - 1] == PACKET_TERMINATOR[0] && data[offset] == PACKET_TERMINATOR[1])
                {
                    m_buffer[m_count++] = data[offset++];
                    count--;

                    if (m_protocol.TryMakePacketCore(m_buffer, 0, m_count, out tp, out exception))
                        m_packets.Post(tp);
                    else errors.Add(exception);

                    // Pending bytes are dropped whether or not the packet was valid.
                    m_count = 0;
                }

                // The chunk is searched for CR LF, and the code treats the returned positions as
                // absolute indices into data.
                if (count > 0)
                {
                    // Get all new PacketTerminators
                    int[] indices = data.AllIndexOfInternal(offset, count, PACKET_TERMINATOR);

                    // PacketTerminator not found
                    if (indices.Length == 0)
                    {
                        // Still underload?
                        if (m_count + count < m_buffer.Length)
                        {
                            // With no terminator, the chunk is appended only while the total stays
                            // below the buffer length. Otherwise the pending and new bytes are
                            // discarded with a PacketSizeTooLong error.
                            System.Buffer.BlockCopy(data, offset, m_buffer, m_count, count);

                            m_count += count;
                        }
                        else
                        {
                            errors.Add(new PacketException(PacketErrors.PacketSizeTooLong, "Zbyt buży rozmiaru pakietu. MaxPacketSize is: " + m_protocol.MaxPacketSize));
                            m_count = 0;
                        }
                    }
                    else
                    {
                        int next = 0;
                        // Length runs from the current offset through the first terminator; with
                        // offset 0 and a terminator at 4 this is 6 bytes.
                        int length = (indices[0] - offset) + R3TransportProtocol.PACKET_TERMINATOR.Length;

                        // forming packet crossing Send calls boundary
                        if (m_count > 0)
                        {
                            // still underload?
                            if (m_count + length <= m_buffer.Length)
                            {
                                // The first terminator closes the packet already pending. Its
                                // bytes are appended and the whole buffer is validated, or an
                                // oversize error is recorded if they would not fit.
                                System.Buffer.BlockCopy(data, offset, m_buffer, m_count, length);
                                m_count += length;

                                if (m_protocol.TryMakePacketCore(m_buffer, 0, m_count, out tp, out exception))
                                    m_packets.Post(tp);
                                else errors.Add(exception);
                            }
                            else errors.Add(new PacketException(PacketErrors.PacketSizeTooLong, "Zbyt buży rozmiaru pakietu. MaxPacketSize is: " + m_protocol.MaxPacketSize));

                            m_count = 0;

                            // The first terminator is consumed here, so the loop starts from the
                            // second.
                            next = 1;
                            offset += length;
                            count -= length;
                        }

                        // forming packets lying entirely within Send call
                        for (int i = next; i < indices.Length; i++)
                        {
                            int index = indices[i];

                            length = (index - offset) + R3TransportProtocol.PACKET_TERMINATOR.Length;

                            // Packets wholly inside this chunk are validated straight from data.
                            // Example: 10 bytes with the only CR LF at 4 give a 6-byte packet at
                            // 0, leaving offset 6 and count 4.
                            if (m_protocol.TryMakePacketCore(data, offset, length, out tp, out exception))
                                m_packets.Post(tp);
                            else errors.Add(exception);

                            offset += length;
                            count -= length;
                        }

                        // flushing packet remainder
                        if (count > 0)
                        {
                            // Bytes after the last terminator become the new pending data at the
                            // start of m_buffer, so in that example m_count becomes 4. Earlier
                            // pending bytes were already consumed or reset above.
                            m_count = count;

                            System.Buffer.BlockCopy(data, offset, m_buffer, 0, count);
                        }
                    }
                }

                if (errors.Count > 0)
                {
                    // Errors are thrown together only after every valid packet in the chunk has
                    // been posted and the pending state updated.
                    throw new AggregateException(errors);
                }
            }

            public override void Reset()
            {
                // Discards any partial packet waiting for its terminator.
                m_count = 0;
            }

            public override void Dispose()
            {
                // Marks the buffer disposed, then waits for already posted packets to finish being
                // handled before the fields are cleared.
                lock(this)
                {
                    m_disposed = true;
                    
                    if (m_packets != null)
                    {
                        m_packets.Complete();
                        m_packets.Completion.Wait();
                    }
                }

                m_packets = null;
                m_buffer = null;
                m_protocol = null;

                base.Dispose();
            }
        }

        #endregion
    }
}
