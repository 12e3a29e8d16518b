using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using Rendatro.Localization;
using Rendatro.Messaging2.Core;
using Rendatro.Utility;

namespace Rendatro.Messaging2
{
	/// <summary>
	/// Represents base format message.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[LocalizedCategory("Messaging Layer")]
	[LocalizedDisplayName("Message")]
	[LocalizedDescription("Wiadomosc w formacie bazowym")]
	public class R3Message : IMessage, IWritableMessage, IReadableMessage
	{

		#region Nested

		/// <summary>
		/// Direction of message flow.
		/// </summary>
		public enum MessageDirection : byte
		{
			/// <summary>
			/// Specifies message flow from the programmer to weightperipheral.
			/// </summary>
			Request = 6,
			/// <summary>
			/// Specifies message flow from the weightperipheral to programmer.
			/// </summary>
			Response = 7
		}

		/// <summary>
		/// The R3 response within its base format.
		/// </summary>
		public enum BaseResponseState
		{
			/// <summary>
			/// Message execution status correct.
			/// </summary>
			OK = 0,

			/// <summary>
			/// Base response state indicates that there was an error - command unknown.
			/// </summary>
			CommandUnrecognized = -100,

			/// <summary>
			/// Base response state indicates that there was an error - parameters too few.
			/// </summary>
			TooFewParameters = -101,

			/// <summary>
			/// Base response state indicates that there was an error - one of the parameters is wrong.
			/// </summary>
			InvalidParameter = -102,

			/// <summary>
			/// Base response state indicates that there was an error - command can not be executed.
			/// </summary>
			CommandCantBeExecuted = -103,
		}

		#endregion

		#region Constants

		/// <summary>
		/// Separator of single datagram item.
		/// </summary>
		public const string DATA_SEPARATOR = "\x09";

		#endregion

		#region Fields

		/// <summary>
		/// Until Init or Read runs, the direction is the enum's zero value, which is neither
		/// Request nor Response.
		/// </summary>
		private MessageDirection m_Direction = default(MessageDirection);
		/// <summary>
		/// A parameterless instance addresses device 1 until Address is set or a frame is read.
		/// </summary>
		private byte m_Address = 1;
		private List<string> m_Data = new List<string>();
		private int? m_ResponseState = null;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new message from.
		/// </summary>
		public R3Message()
		{
		}

		/// <summary>
		/// Creates a new R3 response message.
		/// </summary>
		/// <param name="address">The address of the target object.</param>
		/// <param name="responseState">The state of the message - integer value.</param>
		/// <param name="data">The collection of the parameters passed in the message.</param>
		public R3Message(byte address, int responseState, params string[] data)
		{
			// Passing a state, even 0, makes this a Response; the state goes out as a trailing
			// parameter.
			this.Init(address, responseState, data);
		}

		/// <summary>
		/// Creates a new message request.
		/// </summary>
		/// <param name="address">The address of the target object.</param>
		/// <param name="data">The collection of the parameters passed in the message.</param>
		public R3Message(byte address, params string[] data)
		{
			this.Init(address, null, data);
		}

		/// <summary>
		/// Data must hold at least one parameter, because Write rejects an empty list and the
		/// command sits in the first slot.
		/// </summary>
		private void Init(byte address, int? responseState, params string[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");
			if (data.Length < 1)
				throw new ArgumentOutOfRangeException("data", "Pole danych musi zawierać przynajmniej jeden element.");

			m_Address = address;
			// Request is the default; a state given by the caller switches it to Response below.
			m_Direction = MessageDirection.Request;
			m_Data.AddRange(data);
			m_ResponseState = responseState;

			if (responseState.HasValue)
			{
				m_Direction = MessageDirection.Response;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets direction of a message.
		/// </summary>
		public MessageDirection Direction
		{
			get { return m_Direction; }
			internal set { m_Direction = value; }
		}

		/// <summary>
		/// Gets the adress of a message.
		/// </summary>
		public byte Address
		{
			get { return m_Address; }
			set { m_Address = value; }
		}

		/// <summary>
		/// Gets the datagram.
		/// </summary>
		public List<string> Data
		{
			get { return m_Data; }
		}

		/// <summary>
		/// Gets the string of data and ResponseState - use this field in R3 base communication only!
		/// </summary>
		public string DataString
		{
			get
			{
				// Every parameter, including the last, is followed by a tab, so ["S","0"] gives
				// "S\t0\t" without address or status.
				return String.Join(DATA_SEPARATOR, m_Data) + DATA_SEPARATOR;
			}
		}

		/// <summary>
		/// Gets the result of command execution - used when Direction equals the MessageDirection.Response value.
		/// </summary>
		public int? ResponseState
		{
			get { return m_ResponseState; }
			internal set { m_ResponseState = value; }
		}

		/// <summary>
		/// Converts the integer value of the ResponseState to the BaseResponseState.
		/// </summary>
		public BaseResponseState? GetBaseResponseState()
		{
			// A request carries no state, so null here means the message is not a response.
			if (!this.ResponseState.HasValue) return null;
			// The cast does not check the value, so an unlisted code such as -5 comes back as an
			// undefined enum value.
			return (BaseResponseState)this.ResponseState.Value;
		}
		#endregion

		#region Methods


		/// <summary>
		/// Converts value of the R3Message to textual form.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// This uses ';' instead of tabs so the text stays readable in logs.
			string data = this.Data.ToArray().Join(";");

			if (this.ResponseState.HasValue)
			{
				// Any non-negative state is shown as OK; only negative codes are printed as
				// numbers.
				string state = this.ResponseState.Value >= 0 ? "OK" : this.ResponseState.Value.ToString();
				return "{0}.{1}[{2}].{3}".FormatEx(this.Direction, this.Address, data, state);
			}

			return "{0}.{1}[{2}]".FormatEx(this.Direction, this.Address, data);
		}

		/// <summary>
		/// Describes the format of all binary data, that should be send/received to/from any kind of serial port.
		/// </summary>
		/// <param name="input">The binary reader.</param>
		/// <param name="encoding">Character encoding to be used.</param>
		void IWritableMessage.Read(BinaryReader input, Encoding encoding)
		{
			// The whole stream is read, so the stream must hold exactly one frame starting at
			// position 0.
			byte[] packet = input.ReadBytes((int)input.BaseStream.Length);
			string dataString = encoding.GetString(packet);

			// The first character is the direction byte (6 or 7); anything else is rejected on the
			// next line.
			this.m_Direction = (MessageDirection)(byte)dataString[0];
			if (!m_Direction.IsDefined()) throw new InvalidCastException("Początek ramki jest nieznany - bajt Direction jest: {0}".FormatEx(m_Direction));

			// Only one trailing tab is removed so that Split does not yield an empty last
			// parameter.
			if (dataString.EndsWith(DATA_SEPARATOR)) dataString = dataString.Substring(0, dataString.Length - 1);
			// Characters 1 and 2 are the address as two hex digits, for example "0A" for address
			// 10.
			this.m_Address = HexConvert.ToByte(dataString.Substring(1, 2));
			string data = dataString.Substring(3);
			// Parameters are appended, so reading into an instance that already has data mixes the
			// old and new parameters.
			this.m_Data.AddRange(data.Split(DATA_SEPARATOR, StringSplitOptions.None));

			// In a response the last tab-separated field is the status, for example "\x0701S\t0\t"
			// gives address 1, data ["S"] and state 0.
			if (this.m_Direction == MessageDirection.Response)
			{
				this.m_ResponseState = this.m_Data.Last().ConvertTo<int>();
				this.m_Data.RemoveAt(m_Data.Count - 1);
			}
		}

		/// <summary>
		/// Describes the format of all the binary data, that should be received from any kind of serial port. 
		/// </summary>
		/// <param name="output">The binary writer.</param>
		/// <param name="encoding">Character encoding to be used.</param>
		void IReadableMessage.Write(BinaryWriter output, Encoding encoding)
		{
			// Direction and state must agree, since the reader decides whether to strip a status
			// only from the direction byte.
			if (this.Direction == MessageDirection.Response && !this.m_ResponseState.HasValue)
				throw new InvalidOperationException("Pole Direction jest niezgodne z polem ResponseState - brakuje statusu.");
			if (this.Direction == MessageDirection.Request && this.m_ResponseState.HasValue)
				throw new InvalidOperationException("Pole Direction jest niezgodne z polem ResponseState - zbędny status.");
			if (this.Data.Count < 1)
				throw new InvalidOperationException("Pole danych nie może być puste.");

			// The direction goes out as a raw byte, and the rest is text in the given encoding.
			output.Write((byte)this.Direction);

			StringBuilder sb = new StringBuilder();
			// The address is written as hex text with no separator before the first parameter,
			// matching the fixed offsets used when reading.
			sb.Append(HexConvert.ToHex(m_Address));
			foreach (string parameter in m_Data)
			{
				sb.Append(parameter);
				sb.Append(R3Message.DATA_SEPARATOR);
			}
			if (this.m_ResponseState.HasValue)
			{
				// The status follows the parameters as decimal text with its own trailing tab.
				sb.Append(m_ResponseState.Value);
				sb.Append(R3Message.DATA_SEPARATOR);
			}

			byte[] packet = encoding.GetBytes(sb.ToString());
			output.Write(packet, 0, packet.Length);
		} 

		#endregion

	}
}
