/*
 * Two event-argument types carry what happens to messages in the messaging layer.
 * MessageFlowEventArgs holds the transport packet, the decoded message, any exception and a
 * timestamp. Its setters are private, so values are fixed once the constructor runs.
 * ExceptionEventArgs carries only an exception. Both constructors are protected internal, so only
 * this assembly or derived classes create them.
 */
using System;
using DBC = System.Diagnostics.Debug;
using Rendatro.Messaging2.Core;

namespace Rendatro.Messaging2
{

	/// -------------------------------------------------------------------------------------------------
	/// <summary>   Message flow event arguments.  </summary>
	/// <typeparam name="TMessage">         Type of the message. </typeparam>
	/// -------------------------------------------------------------------------------------------------
	[System.Diagnostics.DebuggerDisplay("{ToString()}")]

	public class MessageFlowEventArgs<TMessage> : EventArgs
	{

		#region ' Properties '


		private System.DateTime _Time;

		/// <summary>
		/// Gets  Time
		/// </summary>

		public DateTime Time
		{
			get { return _Time; }
			private set
			{
				_Time = value;
			}
		}


		private TransportPacket _Packet;

		/// <summary>
		/// Gets  Packet
		/// </summary>

		public TransportPacket Packet
		{
			get { return _Packet; }
			private set
			{
				_Packet = value;
			}
		}


		private TMessage _Message;

		/// <summary>
		/// Gets  Message
		/// </summary>

		public TMessage Message
		{
			get { return _Message; }
			private set
			{
				_Message = value;
			}
		}


		private Exception _Exception;

		/// <summary>
		/// Gets  Exception
		/// </summary>

		public Exception Exception
		{
			get { return _Exception; }
			private set
			{
				_Exception = value;
			}
		}
		#endregion ' Properties '

		protected internal MessageFlowEventArgs(TransportPacket packet, TMessage message, Exception exception)
			: base()
		{
			// Time is the local clock reading when the arguments are built.
			this.Time = DateTime.Now;
			this.Packet = packet;
			this.Message = message;
			this.Exception = exception;

		}

		public override string ToString()
		{
			// The time shows as hours, minutes, seconds and milliseconds, e.g. "14:03:07.125 "
			// plus the message text; a null reference-type Message makes this call throw.
			return "{0} {1}".FormatEx(Time.ToString("HH:mm:ss.fff"), Message.ToString());
		}

	}

	/// -------------------------------------------------------------------------------------------------
	/// <summary>   Exception event arguments.    </summary>
	/// -------------------------------------------------------------------------------------------------
	public class ExceptionEventArgs : EventArgs
	{
		/// <summary>
		/// Set once in the constructor and never changed afterwards.
		/// </summary>
		public readonly Exception Exception;
		protected internal ExceptionEventArgs(Exception exception)
		{
			Exception = exception;

		}
	}
}
