using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Rendatro.Utility;
using Rendatro.Messaging.Core;

namespace Rendatro.Messaging
{
    /// <summary>
    /// Prezentuje wiadomość Rendatro.
    /// </summary>
    public class RendatroMessage : Message
    {
        /// <summary>
        /// Bazowy status odpowiedzi.
        /// </summary>
        public enum BaseResponseState
        {
            OK = 0,
            CommandUnrecognized = -100, // -100	Command unrecognized – command sent in the request isn’t recognized by the server.
            ToFewParameters = -101, //	To few parameters in request – command from the request was recognized, but the number of arguments isn’t correct.
            InvalidParameter = -102, //	Invalid parameter in request – command from the request was recognized, but the ONE of arguments isn’t correct.
            CommandCanNotBeExecuted = -103,  //Can not execute command – command from the request was recognized (and also all arguments are valid) but the server can’t execute it.
        }

        /// <summary>
        /// Prezentuje Direction ramki.
        /// </summary>
        public enum MessageDirection : byte
        {
			/// <summary>
			/// Wiadomość zapytania.
			/// </summary>
            Request = 6,
			
			/// <summary>
			/// Wiadomość odpowiedzi.
			/// </summary>
            Response = 7,
        }

        #region Public Constants
        /// <summary>
        /// Obejmuje separator przechowywania danych.
        /// </summary>
        public const string DATA_SEPARATOR = "\t";
        #endregion

        #region Pola
        /// <summary>
        /// Określa, czy wiadomość stanowi zapytanie czy odpowiedź.
        /// </summary>
        private MessageDirection m_Direction = 0;
		
        /// <summary>
        /// Określa adres węzła.
        /// </summary>
        private byte m_Address = 0x01;
		
        /// <summary>
        /// Obejmuje dane wiadomości. Pierwszym elementem tablicy powinien być zawsze subtype. Reszta zależy od subtype.
        /// </summary>
        private List<string> m_Data = new List<string>();
		
        /// <summary>
        /// Określa, czy wiadomość ma informację o statusie.
        /// </summary>
        private int? m_ResponseState = null;
        #endregion

        #region Konstruktory
        /// <summary>
        /// Inicjalizuje nową instancję klasy RendatroMessage.
        /// </summary>
        public RendatroMessage() 
        { 
        }

		
        /// <summary>
        /// Inicjalizuje nową instancję klasy RendatroMessage (odpowiedź).
        /// </summary>
        /// <param name="address">Adres węzła.</param>
		/// <param name="responseState">Status odpowiedzi.</param>
        /// <param name="data">Dane wiadomości.</param>
		/// <exception cref="ArgumentNullException" />
		/// <exception cref="ArgumentOutOfRangeException" />
        public RendatroMessage(byte address, int responseState, params string[] data)
        {
            // Giving a status marks the message as a response.
            Init(address, responseState, data);
        }

		
        /// <summary>
        /// Inicjalizuje nową instancję klasy RendatroMessage (zapytanie).
        /// </summary>
        /// <param name="address">Adres węzła.</param>
        /// <param name="data">Dane wiadomości.</param>
		/// <exception cref="ArgumentNullException" />
		/// <exception cref="ArgumentOutOfRangeException" />
        public RendatroMessage(byte address, params string[] data)
        {
            // Without a status the message is a request.
            Init(address, null, data);
        }
		

        /// <summary>
        /// Inicjalizuje nową instancję klasy RendatroMessage.
        /// </summary>
        /// <param name="address">Adres węzła.</param>
		/// <param name="responseState">Porządkuje informację o statusie odpowiedzi.</param>
        /// <param name="data">Dane wiadomości.</param>
		/// <exception cref="ArgumentOutOfRangeException" />
		/// <exception cref="ArgumentNullException" />
        private void Init(byte address, int? responseState, params string[] data)
        {
            // Data must have at least one element, because the first one is reserved for the
            // subtype or command number.
            if (data == null)
                throw new ArgumentNullException("data");
            if (data.Length < 1)
                throw new ArgumentOutOfRangeException("data", "Pole danych musi zawierać przynajmniej jeden element.");


            m_Address = address;
			
            // Direction starts as Request and switches to Response only when a status is given.
            // Serialize requires Direction and ResponseState to agree.
            m_Direction = MessageDirection.Request;
			
            // Appends, so this relies on the list being empty, which holds because Init runs only
            // from constructors.
            m_Data.AddRange(data);

            m_ResponseState = responseState;
            if (responseState != null)
            {
                m_Direction = MessageDirection.Response;
            }
        }
        #endregion

        #region Właściwości
        #region public properties
        /// <summary>
        /// Obejmuje, czy wiadomość to zapytanie czy odpowiedź.
        /// </summary>
        public MessageDirection Direction
        {
            get { return m_Direction; }
            internal set { m_Direction = value; }
        }
		
        /// <summary>
        /// Obejmuje adres węzła.
        /// </summary>
        public byte Address
        {
            get { return m_Address; }
            set { m_Address = value; }
        }
		
        /// <summary>
        /// Obejmuje dane wiadomości. Pierwsza pozycja tablicy jest bezwzględnie zarezerwowana dla numeru polecenia.
        /// </summary>
        public List<string> Data
        {
            get { return m_Data; }
        }
		
        /// <summary>
        /// Obejmuje dane wiadomości w postaci łańcucha znaków. Pierwsza pozycja tablicy jest bezwzględnie zarezerwowana dla numeru polecenia.
        /// </summary>
        public string DataString
        {
            get
            {
                // Every field is followed by a separator, the last one too. For example
                // ["2","5","1"] gives "2\t5\t1\t".
                return string.Join(DATA_SEPARATOR, m_Data) + DATA_SEPARATOR;
            }
        }
		
        /// <summary>
        /// Obejmuje status odpowiedzi.
        /// </summary>
        public int? ResponseState
        {
            get { return m_ResponseState; }
            internal set { m_ResponseState = value; }
        }
        #endregion
        #endregion

        #region Metody
        #region public methods
        /// <summary>
        /// Zwraca bazowy status odpowiedzi lub wyjątek jeśli niezdefiniowany.
        /// </summary>
        public BaseResponseState? GetBaseResponseState()
        {
            // Throws InvalidOperationException when there is no status. A status outside the enum
            // is cast without any check.
            return (BaseResponseState)m_ResponseState.Value;
        }

        public override string ToString()
        {
            string data = m_Data.ToArray().Join(";");

            if (m_ResponseState != null)
            {
                // Any non-negative status is shown as OK, and negative ones as their number.
                string responseState = m_ResponseState >= 0 ? "OK" : m_ResponseState.Value.ToString();
                return "Response:{0}.{1}[{2}].{3}".FormatEx(Direction, Address, data, responseState);
            }
            else
            {
                return "Request:{0}.{1}[{2}]".FormatEx(Direction, Address, data);
            }
        }


        #endregion

        #region protected internal methods
        /// <summary>
        /// Dekoduje wiadomość z postaci rendatro.
        /// </summary>
        /// <param name="content">Obiekt Envelopmentu.</param>
		/// <exception cref="InvalidOperationException" />
		/// <exception cref="InvalidCastException" />
        protected internal override void Deserialize(SerializationInfo content)
        {
            if (!content.CanDeserialize)
                throw new InvalidOperationException("Brak zasobów do wykonania deserializacji.");

            // Layout: the direction character, then the address as two hex characters, then
            // tab-separated fields. A response ends with its status field.
            string messageString = content.GetMessageString();

            // The first character carries the raw direction byte that Serialize writes before the
            // encoded text.
            m_Direction = (MessageDirection)messageString[0];
            if (!m_Direction.IsDefined())
                throw new InvalidCastException("Początek ramki jest nieznany - bajt Direction jest: {0}".FormatEx(m_Direction));

            // The trailing separator is removed before splitting, so it does not leave an empty
            // last field.
            if (messageString.EndsWith(DATA_SEPARATOR))
                messageString = messageString.Substring(0, messageString.Length - 1);

            // Two characters, matching the hex address Serialize writes.
            m_Address = HexConvert.ToByte(messageString.Substring(1, 2));

            string dataString = messageString.Substring(3);
			
            // Appends, so this expects a message made with the parameterless constructor.
            m_Data.AddRange(dataString.Split(DATA_SEPARATOR, StringSplitOptions.None));

            if (m_Direction == MessageDirection.Response)
            {				
                // The status is taken out of Data, so Data holds only the fields, the same as in a
                // constructed response.
                m_ResponseState = m_Data.Last().ConvertTo<int>();
                m_Data.RemoveAt(m_Data.Count - 1);
            }
        }
		
        /// <summary>
        /// Serializuje wiadomość do postaci rendatro.
        /// </summary>
        /// <param name="outputStream">Strumień wyjściowy.</param>
		/// <exception cref="InvalidOperationException" />
        protected internal override void Serialize(System.IO.MemoryStream outputStream)
        {
            // The two checks keep Direction and ResponseState consistent. This matters when
            // Direction was set directly, not through Init.
            if (m_Direction == MessageDirection.Response && m_ResponseState == null)
                throw new InvalidOperationException("Pole Direction jest niezgodne z polem ResponseState - brakuje statusu.");
            if (m_Direction == MessageDirection.Request && m_ResponseState != null)
                throw new InvalidOperationException("Pole Direction jest niezgodne z polem ResponseState - zbędny status.");
            if (m_Data.Count < 1)
                throw new InvalidOperationException("Pole danych nie może być puste.");

            // The direction goes out as one raw byte and is not run through StringEncoding.
            outputStream.WriteByte((byte)m_Direction);


            StringBuilder builder = new StringBuilder();
            // Example: a request to address 0x10 with data ["2","5","1"] gives byte 6 followed by
            // "102\t5\t1\t".
            builder.Append(HexConvert.ToHex(m_Address));
            foreach (string data in m_Data)
            {
                builder.Append(data);
                builder.Append(DATA_SEPARATOR);
            }

            if (m_ResponseState != null)
            {
                // The status is written last, which is where Deserialize reads it back from.
                builder.Append(m_ResponseState.Value);
                builder.Append(DATA_SEPARATOR);
            }

            byte[] dataBytes = SerializationInfo.StringEncoding.GetBytes(builder.ToString());
            outputStream.Write(dataBytes, 0, dataBytes.Length);
        }
        #endregion
        #endregion
    }
}
