using System;
using System.Linq;
using System.Text;
using Rendatro.Messaging.Core;

namespace Rendatro.Messaging.Common
{
	/// <summary>
	/// Represents a common messaging primitive.
	/// </summary>
	public class CommonMessage
	{
		public CommonMessage()
		{
		}

		private CommonMessage(TrivialMessage baseMessage)
		{
			this.Base = baseMessage;
		}

		/// <summary>
		/// Initializes a new instance of the CommonMessage class.
		/// </summary>
		/// <param name="command">An instruction for a peripheral.</param>
		public CommonMessage(string command)
		{
			this.Base = new TrivialMessage(command);
		}

		private TrivialMessage _Base;

		/// <summary>
		/// Gets a TrivialMessage that is the base primitive for a CommonMessage.
		/// </summary>
		public TrivialMessage Base
		{
			get { return _Base; }
			protected set { _Base = value; }
		}

		/// <summary>
		/// Gets command that is contained in the CommonMessage.
		/// </summary>
		public virtual string Command
		{
			// The base command is the whole message body, so for mass messages it includes the
			// value and the unit.
			get { return _Base.MessageBody; }
		}

		/// <summary>
		/// Converts a CommonMessage into a TrivialMessage.
		/// </summary>
		/// <param name="message">.</param>
		public static implicit operator TrivialMessage(CommonMessage message)
		{
			if (message == null) throw new ArgumentNullException("message");
			return message.Base;
		}

		/// <summary>
		/// Explicitly converts a TrivialMessage into a CommonMessage.
		/// </summary>
		/// <param name="message">The input message.</param>
		public static explicit operator CommonMessage(TrivialMessage message)
		{
			if (message == null) throw new ArgumentNullException("message");
			return new CommonMessage(message);
		}

		/// <summary>
		/// Explicitly converts a Message into a CommonMessage.
		/// </summary>
		/// <param name="message">The input message.</param>
		public static explicit operator CommonMessage(Message message)
		{
			if (message == null) throw new ArgumentNullException("message");
			// Only the exact TrivialMessage type passes this check; subclasses are rejected.
			if (!typeof(TrivialMessage).Equals(message.GetType())) throw new InvalidCastException("Do rzutowania wymagana jest klasa TrivialMessage.");
			return new CommonMessage(message as TrivialMessage);
		}

		/// <summary>
		/// Creates a CommonMessage from a TrivialMessage.
		/// </summary>
		/// <param name="message">The input message.</param>
		/// <returns>A new instance of CommonMessage.</returns>
		public static CommonMessage Create(TrivialMessage message)
		{
			if (message == null) throw new ArgumentNullException("message");
			return new CommonMessage(message);
		}

		protected virtual void Convert(TrivialMessage message)
		{
			_Base = message;
		}

		/// <summary>
		/// Tries to create a CommonMessage from a TrivialMessage.
		/// </summary>
		/// <param name="message">The input message.</param>
		/// <returns>If the operation was successful, returns an instance of CommonMessage; returns default(CommonMessage) otherwise.</returns>
		public static CommonMessage TryCast(TrivialMessage message)
		{
			try
			{
				// A null message does not throw here, so the result can hold a null Base instead
				// of being null.
				return new CommonMessage(message);
			}
			catch
			{
				return default(CommonMessage);
			}
		}

		/// <summary>
		/// Create an instance of CommonMessage from an instance of TrivialMessage.
		/// </summary>
		/// <typeparam name="T">The input and the output type to be specified by the inerited class.</typeparam>
		/// <returns>If the operation is succesfull, returns T; otherwise outputs the InvalidCastException.</returns>
		public T Cast<T>() where T : CommonMessage, new()
		{
			// A plain CommonMessage is returned as itself, not copied.
			if (typeof(T).Equals(typeof(CommonMessage))) return (T)(object)this;
			var message = new T();
			// Subclasses parse the body in Convert; a bad format throws from there.
			message.Convert(_Base);
			return message;
		}

		/// <summary>
		/// Creates a CommonMessage from a TrivialMessage. In case of invalid format, return a default value of an object. 
		/// </summary>
		/// <typeparam name="T">The input and the output type to be specified by the inerited class.</typeparam>
		/// <returns>If the operation is succesfull, returns T; otherwise, in that case returns the default(T).</returns>
		public T TryCast<T>() where T : CommonMessage, new()
		{
			// Any parse failure, including a missing field, gives null instead of an exception.
			if (typeof(T).Equals(typeof(CommonMessage))) return (T)(object)this;
			try
			{
				return this.Cast<T>();
			}
			catch
			{ return default(T); }
		}
	}
}
