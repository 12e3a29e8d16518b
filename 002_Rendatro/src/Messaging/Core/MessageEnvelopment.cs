using System;
using Rendatro.Messaging.Core;
using Rendatro.Utility;
using System.IO;
using System.Text;

namespace Rendatro.Messaging.Core
{
    /// <summary>
    /// Definiuje sposób pakowania wiadomości w ramki danych
    /// </summary>
    public class MessageEnvelopment
    {
        /// <summary>
        /// Definiuje znaczniki wiadomości komunikatu
        /// </summary>
        /// <remarks><seealso cref="Rendatro.Messaging.Core.EnvelopeMarks"/></remarks>
        public readonly EnvelopeMarks Marks;

        /// <summary>
        /// Always non-null once the constructor has run, because the StringEncoding setter replaces
        /// null with UTF-8.
        /// </summary>
        private Encoding _StringEncoding;

        #region SingletonDefinition
        /// <summary>
        /// Shared default framing, built once on first use: no begin mark and a CR LF end mark, so
        /// a 3-byte message becomes a 5-byte frame.
        /// </summary>
        static readonly private Lazy<MessageEnvelopment> _defaultEnvelopment = new Lazy<MessageEnvelopment>(() => new MessageEnvelopment(new EnvelopeMarks(null, new byte[] { 0x0D, 0x0A }) ) );        

        /// <summary>
        /// Kodowanie znaków - domyślnie UTF-8
        /// </summary>
        public static Encoding DefaultStringEncoding
        {
            get { return Encoding.UTF8; }
        } 
        #endregion


        /// <summary>
        /// Konstruktor przyjmujący marki pozostawiając domyślne kodowanie UTF8.
        /// </summary>
        /// <param name="marks"><seealso cref="Rendatro.Messaging.Core.EnvelopeMarks"/></param>
        public MessageEnvelopment(EnvelopeMarks marks) : this(marks, DefaultStringEncoding)
        { }

        /// <summary>
        /// Konstruktor ustawiający przyjmujący znaczniki i kodowanie stringów.
        /// </summary>
        /// <param name="marks"></param>
        /// <param name="stringEncoding"></param>
        public MessageEnvelopment(EnvelopeMarks marks, Encoding stringEncoding)
        {
            // Marks are read on every encode and decode, so a null here would fail later, far from
            // its cause.
            if (marks == null) throw new ArgumentNullException("marks");

            Marks = marks;
            // Goes through the virtual setter, so a null encoding falls back to UTF-8 and an
            // override in a derived class already runs during construction.
            StringEncoding = stringEncoding;
        }

        /// <summary>
        /// Zwraca / Ustawia kodowanie używane w strumieniu znaków
        /// </summary>
        /// <remarks>Kod: 65001 odpowiada kodowaniu UTF8</remarks>
        public virtual Encoding StringEncoding
        {
            get { return _StringEncoding; }
            set
            {
                // Null means the default encoding rather than an error, so the field is never left
                // unset.
                if (value == null)
                    value = DefaultStringEncoding;

                _StringEncoding = value;
            }
        }
                
        /// <summary>
        /// Tworzy Envelope z ramekę, która jest zależna od implementacji klas dziedziczących.
        /// </summary>
        /// <param name="envelope">Cała Ramka</param>
        /// <returns>Ramka wiadomości bez znaczników początku i końca.</returns>
        internal Envelope InternalCreateEnvelope(byte[] envelope)
        {
            Envelope ev = CreateEnvelope(envelope);
            // Derived CreateEnvelope overrides may return null to reject a frame; this turns that
            // into an InvalidDataException for every caller.
            if (ev == null) throw new InvalidDataException("Dane w envelopeContent nie są prawidłowe");
            return ev;
        }

        /// <summary>
        /// Tworzy Envelope z ramkę, która jest zależna od implementacji klas dziedziczących.
        /// </summary>
        /// <param name="envelope">Cała Ramka</param>
        /// <returns>Ramka wiadomości bez znaczników początku i końca.</returns>
        protected virtual Envelope CreateEnvelope(byte[] envelope)
        {
            // The payload sits between the marks: with no begin mark and a 2-byte end mark, a
            // 10-byte frame gives offset 0 and count 8.
            int messageStart = Marks.Begin.Count;
            // A frame shorter than both marks together gives a negative count here.
            int messageCount = envelope.Length - messageStart - Marks.End.Count;

            return CreateEnvelope(envelope, messageStart, messageCount);
        }

        /// <summary>
        /// Tworzy nowe Envelope na podstawie przyjętej przykładowej ramki (powtarza procedurę tworzenia envelope)
        /// </summary>
        /// <param name="envelope"></param>
        /// <param name="messageOffset"></param>
        /// <param name="messageCount"></param>
        /// <returns></returns>
        protected Envelope CreateEnvelope(byte[] envelope, int messageOffset, int messageCount)
        {
            return new Envelope(this, envelope, messageOffset, messageCount);
        }

        /// <summary>
        /// Dekoduje wiadomość na podstawie tablicy ramki.
        /// </summary>
        /// <typeparam name="TMessage">Typ dekodowanego wiadomości</typeparam>
        /// <param name="envelope">Tablica ramki</param>
        /// <returns>Zdekodowanie wiadomość</returns>
        internal TMessage InternalDecode<TMessage>(Envelope envelope) where TMessage : Message, new()
        {
            TMessage message = new TMessage();
            SerializationInfo info = message.SerializationInfo;

            // Encoding and envelope must be set on the info before Deserialize, which reads them
            // from it.
            info._StringEncoding = StringEncoding;
            info._envelope = envelope;

            message.Deserialize(info);            

            // Cleared after decoding so that a later InternalEncode returns the same received
            // envelope instead of serializing again.
            info.RequiresSerialization = false;

            return message;
        }

        /// <summary>
        /// Dekoduje wiadomość z ramki
        /// </summary>
        /// <typeparam name="TMessage">Typ dekodowanego wiadomości</typeparam>
        /// <param name="envelope">Ramka wiadomości</param>
        /// <returns>Dekodowanie wiadomość</returns>
        internal TMessage InternalDecode<TMessage>(byte[] envelope) where TMessage : Message, new()
        {
            return this.InternalDecode<TMessage>(InternalCreateEnvelope(envelope));
        }

        /// <summary>
        /// Koduje wiadomość na odpowiednią ramkę danych.
        /// </summary>
        /// <param name="message">Wiadomość do zakodowania.</param>
        /// <returns>Ramka wiadomości.</returns>        
        internal Envelope InternalEncode(Message message)
        {
            SerializationInfo info = message.SerializationInfo;

            // A cached envelope is reused only while the message has not been marked for
            // serialization again.
            if (info._envelope != null && !info.RequiresSerialization)
            {
                return info._envelope;
            }
            else
            {
                info._StringEncoding = StringEncoding;
                // Stays true only while Serialize runs and is cleared afterwards, so the envelope
                // built below is the one later reuse depends on.
                info.RequiresSerialization = true;

                MemoryStream ms = new MemoryStream();

                message.Serialize(ms);

                byte[] messageContent = ms.ToArray();
                ms.Close();

                info.RequiresSerialization = false;                

                // The frame goes back through InternalCreateEnvelope, so the same checks that run
                // on received data, such as the checksum in derived classes, also run on outgoing
                // data.
                byte[] envelopeContent = BuildEnvelopeContent(messageContent);
                return InternalCreateEnvelope(envelopeContent);
            }
        }

        /// <summary>
        /// Tworzy tablicę z pełną wiadomością dodając znaczniki na początku i końcu wiadomości.
        /// </summary>
        /// <param name="message">Tablica wiadomości</param>
        /// <returns>Ramka wiadomości.</returns>
        protected virtual byte[] BuildEnvelopeContent(byte[] message)
        {
            MemoryStream ms = new MemoryStream();

            // Order matters: begin mark, payload, end mark. CreateEnvelope relies on that layout
            // to find the payload.
            ms.Write(Marks._begin, 0, Marks._begin.Length);
            ms.Write(message, 0, message.Length);
            ms.Write(Marks._end, 0, Marks._end.Length);

            ms.Close();
            // ToArray still works after Close, so the stream can be closed first.
            return ms.ToArray();
        }

        /// <summary>
        /// Sprawdza czy wiadomość jest kompatybilna z przyjętymi markami EnvelopeMarks
        /// </summary>
        /// <param name="envelope"></param>
        /// <returns></returns>
        public bool IsCompatible(Envelope envelope)
        {
            if (envelope == null) return false;

            // Both marks must match, starting at offset 0 of each mark array.
            return envelope.Begin.Equals(Marks._begin, 0)
                && envelope.End.Equals(Marks._end, 0);
        }

        /// <summary>
        /// Zwraca domyślną otoczkę wiadomości
        /// </summary>
        /// <returns></returns>
        public static MessageEnvelopment DefaultEnvelopment()
        {
            return _defaultEnvelopment.Value;
        }

    }
}
