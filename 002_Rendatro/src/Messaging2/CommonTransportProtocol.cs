using System;
using System.ComponentModel.Design;
using Rendatro.Utility;
using Rendatro.Messaging2.Core;

namespace Rendatro.Messaging2
{
	/// <summary>
	/// Represents the common guidline to segment any kind of TransportMessage.
	/// </summary>
	public sealed class CommonTransportProtocol : TransportProtocol
	{
		#region '  Inner classes  '

		#region '  Buffer  '

		/// <summary>
		/// Represents a buffer wich data should be send/received depending on CommonTransportProtocol.
		/// </summary>
		public sealed class Buffer : TransportBuffer
		{
			byte[] m_buffer = new byte[0];
			CommonTransportProtocol protocol;

			internal Buffer(CommonTransportProtocol protocol)
			{
				this.protocol = protocol;
			}

			/// <summary>
			/// CommonTransportProtocol whitch regulates this buffer.
			/// </summary>
			public CommonTransportProtocol Protocol
			{
				get { return this.protocol; }
			}

			/// <summary>
			/// CommonTransportProtocol whitch regulates this buffer.
			/// </summary>
			protected override TransportProtocol OwnProtocol
			{
				get { return this.protocol; }
			}

			/// <summary>
			/// Checks the given data packet and appends any important data (if any)
			/// to the inner message buffer.
			/// </summary>
			/// <param name="data">The source of the data packet.</param>
			/// <param name="offset">The offset to setup in the packet buffer.</param>
			/// <param name="count">The data count to take into consideration.</param>        
			protected internal override void AppendValidated(byte[] data, int offset, int count)
			{
				// Incoming data is never stored here, so DataLength stays at whatever Reset last
				// set.
				if (count == 0) return;
			}

			/// <summary>
			/// Gets the total length of "valid" data that is stored in this buffer.
			/// </summary>
			public override int DataLength
			{
				get { return m_buffer.Length; }
			}

			/// <summary>
			/// Resets the buffer.
			/// </summary>
			public override void Reset()
			{
				m_buffer = new byte[0];
			}

			public override void Dispose()
			{
				// After Dispose, both DataLength and Protocol are unusable.
				m_buffer = null;
				protocol = null;
			}
		}

		#endregion

		#region Packet

		/// <summary>
		/// Represents a packet to be send in sequence (one time) via a CommonTransportProtocol.
		/// </summary>
		public sealed class Packet : TransportPacket
		{
			CommonTransportProtocol protocol;

			internal Packet(CommonTransportProtocol protocol, byte[] packet)
			{
				this.protocol = protocol;
				this.Buffer = packet;
			}

			/// <summary>
			/// CommonTransportProtocol whitch regulates this packet.
			/// </summary>
			public CommonTransportProtocol Protocol
			{
				get { return this.protocol; }
			}

			/// <summary>
			/// CommonTransportProtocol whitch regulates this packet.
			/// </summary>
			protected override TransportProtocol OwnProtocol
			{
				get { return this.protocol; }
			}


		}

		#endregion

		#endregion

		#region '  Properties  '

		/// <summary>
		/// Gets the max amount of packet size in bytes.
		/// </summary>
		public override int MaxPacketSize
		{
			// Frames are limited to 1024 bytes.
			get { return 1024; }
		}

		/// <summary>
		/// Gets the min amount of packet size in bytes.
		/// </summary>
		public override int MinPacketSize
		{
			// Three bytes is the smallest frame: one direction byte and two address characters.
			get { return 3; }
		}

		/// <summary>
		/// Gets if the protocol impelements a header.
		/// </summary>
		public override bool ImplementsHeader
		{
			get { return false; }
		}

		/// <summary>
		/// Gets if the protocol impelements a trailer.
		/// </summary>
		public override bool ImplementsTrailer
		{
			// A trailer but no header and no checksum; in R3Message frames each field ends with a
			// tab.
			get { return true; }
		}

		/// <summary>
		/// Gets if the protocol impelements a checksum.
		/// </summary>
		public override bool ImplementsChecksum
		{
			get { return false; }
		}

		#endregion

		#region '  Methods  '

		/// <summary>
		/// Creates a new buffer which input data should be appended to.
		/// </summary>        
		public Buffer CreateBuffer()
		{
			return new Buffer(this);
		}

		/// <summary>
		/// This returns a new buffer on each call, like CreateBuffer; neither method calls Reset.
		/// </summary>
		protected override TransportBuffer OwnCreateBuffer()
		{
			return new Buffer(this);
		}

		/// <summary>
		/// No header and no checksum: the packet is the message itself.
		/// </summary>
		protected override TransportPacket OwnPackMessage(byte[] message)
		{
			return new Packet(this, message);
		}

		protected override TransportPacket OwnMakePacket(byte[] packet, int index, int count)
		{
			return new Packet(this, packet.CopyBytesInternal(index, count));
		}

		#endregion

	}
}
