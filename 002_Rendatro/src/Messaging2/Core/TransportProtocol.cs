/*
 * Describes a framing protocol as a factory for its buffers and packets, together with the sizes
 * and features it declares. Each public method checks its arguments and forwards to a protected
 * abstract Own method, so subclasses implement only the format-specific work.
 */
namespace Rendatro.Messaging2.Core
{
	using System;
	using System.Diagnostics;
	using Rendatro.Utility;
	
	#region  TransportProtocol.cs
	
	[DebuggerDisplay("{ProviderName}, Version {ProtocolVersion}")]
	public abstract class TransportProtocol
	{
		public TransportProtocol()
		{
		}

		#region  Properties
		
		public virtual string ProviderName
		{
			// Defaults to the runtime type name, so subclasses are named without overriding.
			get { return this.GetType().Name; }
		}

		public virtual Version ProtocolVersion
		{
			get { return new Version(1, 0, 0, 0); }
		}

		public abstract bool ImplementsHeader { get; }

		public abstract bool ImplementsTrailer { get; }

		public abstract bool ImplementsChecksum { get; }
		
		public abstract int MinPacketSize { get; }
		
		public abstract int MaxPacketSize { get; }

		#endregion
		#region ⱺ  Methods     ⱺ

		public TransportBuffer CreateBuffer()
		{
			return OwnCreateBuffer();
		}

		protected abstract TransportBuffer OwnCreateBuffer();

		/// <summary>
		/// Only null is rejected here; size rules are left to OwnPackMessage.
		/// </summary>
		public TransportPacket PackMessage(byte[] message)
		{
			if (message == null)
				throw new ArgumentNullException("message");

			return OwnPackMessage(message);
		}

		protected abstract TransportPacket OwnPackMessage(byte[] message);

		public TransportPacket MakePacket(byte[] packet)
		{
			if (packet == null)
				throw new ArgumentNullException("packet");

			// The whole array is treated as one packet, starting at index 0.
			return OwnMakePacket(packet, 0, packet.Length);
		}

		public TransportPacket MakePacket(byte[] packet, int index, int count)
		{
			ExceptionHelper.Validate(packet, index, count, true);

			return OwnMakePacket(packet, index, count);
		}

		protected abstract TransportPacket OwnMakePacket(byte[] packet, int index, int count);

		#endregion
		#region ⱺ  Debugging   ⱺ

		public override string ToString()
		{
			return "{0}, {1}".FormatEx(this.ProviderName, this.ProtocolVersion.ToString());
		}

		#endregion
	}

	#endregion
}
