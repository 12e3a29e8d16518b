/*
 * Implements a byte framing in which each frame is a 0xFF marker, a two-byte big-endian message
 * length, an XOR checksum byte and then the message. PackMessageCore builds frames from messages,
 * and TryMakePacketCore checks a complete frame given as a byte range. The nested Buffer
 * reassembles frames from a stream delivered in arbitrary chunks. It posts each verified frame to
 * an AsyncAction bound to DoPacketCompleted and collects framing errors to throw together once the
 * chunk is processed.
 */
namespace Rendatro.Messaging2
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ComponentModel;
	using Rendatro.Utility;
	using Rendatro.Threading;
	using Rendatro.Asynchrony;
	using Rendatro.Localization;
	using Rendatro.Messaging2.Core;
	
	#region  R4Protocol.cs
	
	public sealed class R4TransportProtocol : TransportProtocol
	{
		#region  Properties
		public override Version ProtocolVersion
		{
			get { return new Version(1, 0, 0, 0); }
		}

		public override int MaxPacketSize
		{
			// Evaluates to 65540 bytes; Buffer sizes its array from this value.
			get { return 2 + 2 + 65535 + 1; }
		}
		
		public override int MinPacketSize
		{
			// Evaluates to 5: beyond the four header bytes, a frame must carry at least one
			// message byte.
			get { return 2 + 2 + 0 + 1; }
		}

		public override bool ImplementsHeader
		{
			get { return true; }
		}

		public override bool ImplementsTrailer
		{
			get { return false; }
		}

		public override bool ImplementsChecksum
		{
			get { return true; }
		}
		
		#endregion
		#region ⱺ  Methods    ⱺ

		public R4TransportProtocol()
			: base()
		{

		}

		internal static readonly byte BEGIN_OF_PACKET = 0xff;

		
		public sealed class Buffer : TransportBuffer
		{
			/// <summary>
			/// m_buffer holds the frame being assembled and m_count how many of its bytes have
			/// arrived; m_count returns to 0 after each complete, rejected or reset frame.
			/// </summary>
			private byte[] m_buffer;
			private int m_count;
			private R4TransportProtocol m_protocol;
			private AsyncAction<Packet> m_packets;

			internal Buffer(R4TransportProtocol protocol)
				: this(protocol, null)
			{
			}
			
			internal Buffer(R4TransportProtocol protocol, PacketCompletedAction packetCompleted)
				: base()
			{
				m_protocol = protocol;
				m_buffer = new byte[protocol.MaxPacketSize];
				m_count = 0;
				this._packetCompleted = packetCompleted;
				m_packets = new AsyncAction<Packet>(DoPacketCompleted);				
			}


			#region  Properties
			
			public override int DataLength
			{
				get { return m_count; }
			}

			public R4TransportProtocol Protocol
			{
				get { return m_protocol; }
			}

			protected override TransportProtocol OwnProtocol
			{
				get { return m_protocol; }
			}


			#endregion
			#region ⱺ  Methods    ⱺ

			volatile bool m_disposed = false;

			/// <summary>
			/// Runs a state machine on m_count: at 0 it looks for the marker, below 4 it completes
			/// the header, and beyond that it copies up to the frame's end. A frame may span calls.
			/// For FF 00 then 02 C A B, the first call stores two bytes and stops; the second
			/// completes the header (length 2) and copies A B to reach 6 bytes. Errors are thrown
			/// together only at the end, so valid frames earlier in the same chunk are still
			/// posted.
			/// </summary>
			protected internal override void AppendValidated(byte[] data, int offset, int count)
			{
				if (m_disposed)
					throw new ObjectDisposedException("Buffer");

				if (count == 0)
					return;

				List<Exception> exceptions = new List<Exception>();
				int length = 0;

				while (count > 0)
				{
					if (m_count < 2 + 2)
					{
						if (m_count == 0)
						{
							if (data[offset] == R4TransportProtocol.BEGIN_OF_PACKET)
							{
								int headerBytes = Math.Min(2 + 2, count);
								System.Buffer.BlockCopy(data, offset, m_buffer, m_count, headerBytes);
								m_count += headerBytes;
								offset += headerBytes;
								count -= headerBytes;
							}
							else
							{
								// Each byte skipped while searching for the marker adds one header
								// error; if no marker remains in the chunk, the rest is dropped
								// and the loop ends.
								exceptions.Add(new PacketException(PacketErrors.PacketHeaderError, "Niezgodność identyfikatora BEGIN_OF_PACKET."));

								if (data.IndexOfInternal(offset, count, R4TransportProtocol.BEGIN_OF_PACKET) < 0)
								{
									exceptions.Add(new PacketException(PacketErrors.PackingBufferError, "Corrupted data segment"));
									break;
								}
								offset++;
								count--;
								continue;
							}
						}
						else
						{
							int headerBytes = Math.Min(2 + 2 - m_count, count);
							System.Buffer.BlockCopy(data, offset, m_buffer, m_count, headerBytes);
							m_count += headerBytes;
							offset += headerBytes;
							count -= headerBytes;
						}

						if (m_count > 2)
						{
							// Once three header bytes are known, the length can be read; a zero
							// length is rejected and the search for a marker restarts in the
							// remaining bytes.
							if (((m_buffer[1] << 8) + m_buffer[2]) == 0)
							{
								m_count = 0;
								exceptions.Add(new PacketException(PacketErrors.PacketHeaderError, "Message length is zero"));

								if (count > 0 && data.IndexOfInternal(offset, count, R4TransportProtocol.BEGIN_OF_PACKET) < 0)
								{
									exceptions.Add(new PacketException(PacketErrors.PackingBufferError, "Corrupted data segment"));
									break;
								}
								continue;
							}
						}
					}

					if (count == 0)
						break;

					#region  Wyznaczenie skopiowanej dlugosci

					length = (m_buffer[1] << 8) + m_buffer[2];

					// Copies no more than the bytes still missing from this frame, leaving any
					// following frame's bytes in data for the next pass of the loop.
					int transferLength = Math.Min((length + 2 + 2 - m_count), count);
					System.Buffer.BlockCopy(data, offset, m_buffer, m_count, transferLength);
					m_count += transferLength;
					offset += transferLength;
					count -= transferLength;
					#endregion

					if ((m_count) == (length + 2 + 2))
					{
						// The checksum byte is compared with MiscUtil.ComputeXOR over the length
						// message bytes after the header; a mismatch discards the whole frame.
						if (m_buffer[3] != MiscUtil.ComputeXOR(m_buffer, 4, length))
						{
							exceptions.Add(new PacketException(PacketErrors.PacketChecksumError, "Niezgodność sumy kontrolnej pakietu"));

							m_count = 0;
						}
						else
						{
							// A copy is posted because m_buffer is reused for the next frame as
							// soon as m_count is reset.
							m_packets.Post(new Packet(m_protocol, m_buffer.CopyBytesInternal(0, m_count)));

							m_count = 0;
						}

					}

				}

				if (exceptions.Count > 0)
				{
					throw new AggregateException(exceptions);
				}
			}


			#region  class PacketCompleting
			struct PacketCompleting
			{
				public int requireMessageLength;				
				public byte crc;
				public byte[] buffer;
			}

			#endregion


			public override void Reset()
			{
				// Drops any partial frame, so the next byte must then be a marker.
				m_count = 0;
			}

			public override void Dispose()
			{
				// Completes m_packets and waits on its Completion before the fields are cleared;
				// appends that start after m_disposed is set throw ObjectDisposedException.
				lock (this)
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

			#endregion
		}

		[LocalizedDescription("Pakiet danych w warstwie transportowej/stream.")]
		[LocalizedDisplayName("Packet")]
		[LocalizedCategory("Transport Layer")]
		public sealed class Packet : TransportPacket
		{ 
			#region  protocol
			private R4TransportProtocol protocol;
			#endregion

			internal Packet(R4TransportProtocol protocol, byte[] packet)
			{
				this.protocol = protocol;

				// The array is kept, not copied; every caller here passes a newly made array.
				// Header covers the four framing bytes and Message the rest, while Trailer is
				// empty to match ImplementsTrailer being false.
				this.Buffer = packet;
				this.Header = new Segment(0, 4);
				this.Message = new Segment(4, packet.Length - 4);
				this.Trailer = new Segment(0, 0);
			}
			#region  R4Protocol.Packet.cs

			#region  LocalizedCategory("Transport Layer")
			[LocalizedCategory("Transport Layer")]
			#endregion
			#region  LocalizedDisplayName("Protocol")
			[LocalizedDisplayName("Protocol")]
			#endregion
			#region  LocalizedDescription("Definicja zasad formowania pakietow na poziomie warstwy transportowej/stream.")
			[LocalizedDescription("Definicja zasad formowania pakietow na poziomie warstwy transportowej/stream.")]
			#endregion
			#region  TypeConverter(typeof(ExpandableObjectConverter))
			[TypeConverter(typeof(ExpandableObjectConverter))]
			#endregion
			public R4TransportProtocol Protocol
			{
				get { return protocol; }
			}

			protected override TransportProtocol OwnProtocol
			{
				get { return protocol; }
			}

			#endregion
		}

		public Buffer CreateBuffer()
		{
			return new Buffer(this);
		}

		public Buffer CreateBuffer(PacketCompletedAction packetCompleted)
		{
			return new Buffer(this, packetCompleted);
		}

		protected override TransportBuffer OwnCreateBuffer()
		{
			return new Buffer(this);			
		}

		public Packet PackMessage(byte[] message)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			return PackMessageCore(message);			
		}

		protected override TransportPacket OwnPackMessage(byte[] message)
		{
			return PackMessageCore(message);			
		}

		public Packet MakePacket(byte[] packet)
		{
			if (packet == null)
				throw new ArgumentNullException("packet");

			return MakePacketCore(packet, 0, packet.Length);
		}

		public Packet MakePacket(byte[] packet, int index, int count)
		{
			ExceptionHelper.Validate(packet, index, count, true);

			return MakePacketCore(packet, index, count);
		}

		protected override TransportPacket OwnMakePacket(byte[] packet, int index, int count)
		{
			return MakePacketCore(packet, index, count);
		}

		#region ⱺ  PackMessageCore ⱺ

		internal Packet PackMessageCore(byte[] message)
		{
			// The length field has 16 bits, so the largest message is 65535 bytes (a 65539-byte
			// frame); a longer one is rejected.
			if (message.Length > 0xFFFF)
			{
				throw new PacketException(PacketErrors.PacketSizeTooLong, "Packet length is larger than MaxPacketSize: " + MaxPacketSize.ToString());
			}

			// An empty message is rejected, matching the one-byte minimum in MinPacketSize.
			if (message.Length < 1)
			{
				throw new PacketException(PacketErrors.PacketSizeTooShort, "Message length is less than one");
			}

			byte[] packet = new byte[message.Length + 4];

			System.Buffer.BlockCopy(message, 0, packet, 4, message.Length);

			packet[0] = BEGIN_OF_PACKET;
			// A 300-byte message, for example, gives a 304-byte frame with length bytes 0x01 and
			// 0x2C, since 300 is 0x012C.
			packet[1] = (byte)((message.Length & 0xff00) >> 8);
			packet[2] = (byte)(message.Length & 0x00ff);
			packet[3] = MiscUtil.ComputeXOR(message);

			return new Packet(this, packet);
		}


		#endregion
		#region ⱺ  MakePacketCore  ⱺ

		private Packet MakePacketCore(byte[] packet, int index, int count)
		{
			Packet pack;
			PacketException exception;

			// TryMakePacketCore builds the error and it is thrown here, so the public MakePacket
			// overloads throw PacketException for any malformed frame.
			if (TryMakePacketCore(packet, index, count, out pack, out exception))
				return pack;
			else
				throw exception;
		}

		private bool TryMakePacketCore(byte[] packet, int index, int count, out Packet result, out PacketException exception)
		{
			result = null;
			exception = null;

			// Checks run in order: size range, marker, declared length against count - 4, then
			// checksum; for a count of 7, the length bytes must read 3.
			if (count < MinPacketSize)
			{
				exception = new PacketException(PacketErrors.PacketSizeTooShort, "Zbyt mały rozmiaru pakietu. MinPacketSize is: " + MinPacketSize.ToString());
				return false;
			}
			else if (count > MaxPacketSize)
			{
				exception = new PacketException(PacketErrors.PacketSizeTooLong, "Zbyt buży rozmiaru pakietu. MaxPacketSize is: " + MaxPacketSize.ToString());
				return false;
			}
			else if (packet[index] != BEGIN_OF_PACKET)
			{
				exception = new PacketException(PacketErrors.PacketHeaderError, "Niezgodność identyfikatora BEGIN_OF_PACKET.");
				return false;
			}
			else
			{
				int messageLength = (packet[index + 1] << 8) + packet[index + 2];

				if (messageLength != count - 4)
				{
					exception = new PacketException(PacketErrors.PacketHeaderError, "Niezgodność rozmiaru wiadomosci.");

					return false;
				}

				if (packet[index + 3] != MiscUtil.ComputeXOR(packet, index + 4, count - 4))
				{
					exception = new PacketException(PacketErrors.PacketChecksumError, "Niezgodność warości sumy kontrolnej pakietu");

					return false;
				}

				// The range is copied, so the packet does not change if the caller reuses its
				// array.
				byte[] bytes = packet.CopyBytesInternal(index, count);

				result = new Packet(this, bytes);
				
				return true;
			}
		}

		#endregion
		#endregion
	}
	#endregion
}
