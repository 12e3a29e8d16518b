/*
 * Defines the base for buffers that collect raw transport bytes and turn them into packets for one
 * registered consumer. Every public append form checks its arguments and then calls the abstract
 * AppendValidated, which concrete protocols implement. Completed packets go to DoPacketCompleted,
 * which invokes the delegate set by RegisterConsumer or by the subclass.
 */
namespace Rendatro.Messaging2.Core
{
	using System;
	using System.Threading.Tasks;
	using Rendatro.Utility;	
	
	#region  TransportBuffer.cs
	public abstract class TransportBuffer : IDisposable
	{
		protected PacketCompletedAction _packetCompleted;

		#region  Properties
		protected abstract TransportProtocol OwnProtocol { get; }
		#endregion
		#region  Methods
		protected internal abstract void AppendValidated(byte[] data, int index, int count);
		#endregion
		#region  Methods

		protected TransportBuffer()
			: base()
		{
		}

		public TransportProtocol Protocol
		{
			get { return OwnProtocol; }
		}

		public abstract int DataLength { get; }

		public void Append(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			AppendValidated(data, 0, data.Length);
		}

		public void Append(byte[] data, int index, int count)
		{
			ExceptionHelper.Validate(data, index, count, true);

			AppendValidated(data, index, count);
		}

		public bool TryAppend(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			return TryAppendValidated(data, 0, data.Length);
		}

		public bool TryAppend(byte[] data, int index, int count)
		{
			ExceptionHelper.Validate(data, index, count, true);

			return TryAppendValidated(data, index, count);
		}

		/// <summary>
		/// Any exception from AppendValidated, including an aggregate of framing errors, is
		/// swallowed and reported only as false.
		/// </summary>
		internal bool TryAppendValidated(byte[] data, int index, int count)
		{
			bool result = true;

			try
			{
				AppendValidated(data, index, count);
			}
			catch
			{
				result = false;
			}

			return result;

		}

		public Task AppendAsync(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			return AppendAsync(data, 0, data.Length);
		}

		public Task AppendAsync(byte[] data, int index, int count)
		{
			ExceptionHelper.Validate(data, index, count, true);

			// Validation runs on the caller's thread, but the append runs as a task, so its
			// exceptions arrive through the returned Task.
			return Task.Factory.StartNew(() => AppendValidated(data, index, count));
		}
		

		public abstract void Reset();


		public virtual void RegisterConsumer(PacketCompletedAction packetCompleted)
		{
			// Replaces any earlier consumer; there is one delegate, not a list.
			this._packetCompleted = packetCompleted;
		}

		protected virtual void DoPacketCompleted(TransportPacket packet)
		{
			// The local copy is checked and called, so a concurrent RegisterConsumer(null) cannot
			// leave it null.
			PacketCompletedAction eh = _packetCompleted;
			if (eh != null)
				eh(packet);
		}

		public virtual void Dispose()
		{
		}
		#endregion
	}
	#endregion
}
