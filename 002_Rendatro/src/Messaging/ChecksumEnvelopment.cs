using System.IO;
using System.Text;
using Rendatro.Messaging.Core;
using Rendatro.Utility;

namespace Rendatro.Messaging
{
    /// <summary>
    /// Zawiera algorym enkodacji do postaci z wyliczoną sumą kontrolną CRC
    /// </summary>
    public class ChecksumEnvelopment : MessageEnvelopment
    {
        /// <summary>
        /// Konstruktor domyślny, ramki są zakończone znakami [\r][\n], kodowanie używane jest UTf8.
        /// </summary>
        public ChecksumEnvelopment() : base(new EnvelopeMarks(null, new byte[] { 0x0D, 0x0A }))
        {
        }

        /// <summary>
        /// Konstruktor ustawiający kodowanie znaków, ramki są zakończone znakami [\r][\n].
        /// </summary>
        /// <param name="stringEncoding"></param>
        public ChecksumEnvelopment(Encoding stringEncoding) : base(new EnvelopeMarks(null, new byte[] { 0x0D, 0x0A }), stringEncoding)
        {
        }

        /// <summary>
        /// Tworzy wiadomość envelope i zwraca nowy Envelope z wyliczoną sumą kontrolną CRC
        /// </summary>
        /// <param name="envelope">Bajty wiadomości</param>
        /// <returns></returns>
        protected override Envelope CreateEnvelope(byte[] envelope)
        {
            // Frame layout is payload, 2 hex checksum characters, then CR LF, so the XOR covers
            // everything except the last 4 bytes. A 10-byte frame is XORed over bytes 0 to 5.
            byte calcCheckSum = MiscUtil.ComputeXOR(envelope, 0, envelope.Length - 4);
            // The two characters just before CR LF hold the checksum as hex text; they are decoded
            // with the current string encoding.
            byte checkSum = HexConvert.ToByte(StringEncoding.GetString(envelope, envelope.Length - 4, 2));

            if (calcCheckSum != checkSum)
                throw new InvalidDataException("Niezgodna suma kontrolna CRC.");

            // The returned envelope holds only the payload, without the checksum characters or the
            // end mark.
            return CreateEnvelope(envelope, 0, envelope.Length - 4);
        }

        /// <summary>
        /// Tworzy prawidłową ramkę wzbogaconą o wyliczoną sumę kontrolną.
        /// </summary>
        /// <param name="message">Wiadomość</param>
        /// <returns></returns>
        protected override byte[] BuildEnvelopeContent(byte[] message)
        {
            // XOR of all payload bytes, written as two hex characters so the frame stays text.
            string checkSum = HexConvert.ToHex(MiscUtil.ComputeXOR(message));

            MemoryStream ms = new MemoryStream();

            ms.Write(message, 0, message.Length);
            // Exactly 2 bytes are written, which must agree with the 4-byte trailer that
            // CreateEnvelope expects.
            ms.Write(StringEncoding.GetBytes(checkSum), 0, 2);
            ms.Write(Marks._end, 0, Marks._end.Length);

            ms.Close();
            return ms.ToArray();
        }
    }
}
