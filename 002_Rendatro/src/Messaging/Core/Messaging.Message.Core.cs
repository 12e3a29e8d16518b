/*
 * Holds per-message state for messaging. Context<TMessage> carries a message and an exception that
 * only same-assembly code can assign. SerializationInfo exposes a serialized message stored in an
 * Envelope. Both of its reading methods read the same slice of the envelope's Content, from
 * Message.Offset for Message.Count bytes, and throw until an envelope is present.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Rendatro.Messaging.Core
{
	#region <<-- props -->>
	public abstract class Context<TMessage> where TMessage : Message
	{
		private Exception _exception;
		private TMessage _message;

		#region <<-- prop -->> Exception
		public Exception Exception { get { return _exception; } }
		#endregion
		#region <<-- prop -->> Message
		public virtual TMessage Message { get { return _message; } }
		#endregion

		#region <<-- internal set -->> MessageInternal
		/// <summary>
		/// The internal setters are the only way to fill a context, so public callers see only
		/// read-only properties.
		/// </summary>
		internal void SetMessageInternal(TMessage message) { _message = message; }
		#endregion
		#region <<-- internal set -->> ExceptionInternal
		internal void SetExceptionInternal(Exception ex) { _exception = ex; }
		#endregion

		protected Context() { }

		/// <summary>
		/// These nested types are the concrete contexts that can be created, since the outer
		/// constructor is protected.
		/// </summary>
		public class ReceiveContext : Context<TMessage>
		{
			public ReceiveContext() { }
		}
		public class ReplyContext : Context<TMessage>
		{
			public ReplyContext() { }
		}
	}
	public class SerializationInfo
	{
		internal System.Text.Encoding _StringEncoding;
		/// <summary>
		/// Defaults to true; the public property is the only public way to change it.
		/// </summary>
		internal bool _RequiresSerialization = true;
		internal Envelope _envelope;

		#region <<-- prop -->> RequiresSerialization
		public bool RequiresSerialization
		{
			get { return _RequiresSerialization; }
			set { _RequiresSerialization = value; }
		}
		#endregion

		#region <<-- prop -->> StringEncoding
		public System.Text.Encoding StringEncoding
		{
			get { return _StringEncoding; }
		}
		#endregion

		#region <<-- prop -->> Envelope
		public Envelope Envelope
		{
			get { return _envelope; }
		}
		#endregion

		#region <<-- nprop -->> CanDeserialize
		/// <summary>
		/// Both reading methods check this first; it is true once _envelope is assigned and IsNull
		/// reports it as not null.
		/// </summary>
		public bool CanDeserialize { get { return !_envelope.IsNull(); } }
		#endregion

		public System.IO.MemoryStream GetMessageStream()
		{
			if (!CanDeserialize) throw new InvalidOperationException("Message is not jet serialized");

			// The stream is not writable, and its position 0 maps to Message.Offset in the
			// envelope's buffer.
			return new System.IO.MemoryStream(_envelope.Content, _envelope.Message.Offset, _envelope.Message.Count, false);
		}
		public string GetMessageString()
		{
			if (!CanDeserialize) throw new InvalidOperationException("Message is not jet serialized");

			// StringEncoding has no public setter, so it must be assigned through the internal
			// field before this call.
			return StringEncoding.GetString(_envelope.Content, _envelope.Message.Offset, _envelope.Message.Count);
		}
	}
	#endregion
}
