using System;

namespace Rendatro.Messaging.Core
{
    /// <summary>
    /// Base for messages that turn into bytes only through the explicit byte[] conversion, which
    /// needs an envelope set in SerializationInfo.
    /// </summary>
    public abstract class Message
    {
        #region Pola
        private SerializationInfo _SerializationInfo;
        #endregion

        #region Konstruktory
        /// <summary>
        /// Inicjalizuje nową instancję klasy Message.
        /// </summary>
        public Message()
        {
            // Every message gets its own SerializationInfo, so the property never returns null.
            _SerializationInfo = new SerializationInfo();
        }
        #endregion

        #region Właściwości
        /// <summary>
        /// Porządkuje informację o możliwych kierunkach zmiany formatu przechowywania danych w strukturze Message.
        /// </summary>
        public SerializationInfo SerializationInfo
        {
            get
            {
                return _SerializationInfo;
            }
        }
        #endregion

        /// <summary>
        /// Serializuje obiekt do obiektu typu byte.
        /// </summary>
        /// <param name="message">Serializowany obiekt.</param>
        public static explicit operator byte[](Message message)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            // Without an envelope neither path below has anything to work with, so conversion
            // fails early.
            if (message._SerializationInfo._envelope == null)
                throw new InvalidOperationException("Do serializacji wymagany jest serializer Envelopment.");

            // When no serialization is required, the envelope's own bytes are returned and
            // Serialize is not called.
            if (!message._SerializationInfo.RequiresSerialization)
                return (byte[])message._SerializationInfo._envelope;

            // Otherwise the envelope's envelopment encodes this message.
            return (byte[])message._SerializationInfo._envelope.envelopment.InternalEncode(message);
        }

        /// <summary>
        /// Dekoduje obiekt. 
        /// </summary>
        /// <param name="content">Obiekt Envelopmentu.</param>
        protected internal abstract void Deserialize(SerializationInfo content);
		
        /// <summary>
        /// Serializuje obiekt.
        /// </summary>
        /// <param name="outputStream">Strumień wyjściowy.</param>
        protected internal abstract void Serialize(System.IO.MemoryStream outputStream);
    }
}
