/*
 * Binary conversion for R3Message: bytes are read and written through BinaryReader and
 * BinaryWriter on a MemoryStream using the provider's Encoding, while the message does the
 * field-level reading and writing. Matching is switched off here, so IsMatch throws unless a
 * derived provider turns MessageSupportMatching on.
 */
using System;

namespace Rendatro.Messaging2
{
    public abstract class R3MessageProvider : Core.MessageProvider<R3Message>
    {
        public R3MessageProvider() { }


        public sealed override R3Message MessageFromBinary(ArraySegment<Byte> messageContent)
        {
            R3Message m = new R3Message();
            // The stream covers exactly the segment's range and is read-only.
            System.IO.MemoryStream mstream = new System.IO.MemoryStream(messageContent.Array, messageContent.Offset, messageContent.Count, false);
            System.IO.BinaryReader reader = new System.IO.BinaryReader(mstream, this.Encoding);
            ((Rendatro.Messaging2.Core.IWritableMessage)m).Read(reader, this.Encoding);
            reader.Close();
            return m;
        }


        public sealed override ArraySegment<Byte> MessageToBinary(R3Message message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            System.IO.MemoryStream mstream = new System.IO.MemoryStream();
            System.IO.BinaryWriter writer = new System.IO.BinaryWriter(mstream, this.Encoding);
            ((Core.IReadableMessage)message).Write(writer, this.Encoding);
            writer.Close();
            // ToArray still works after Close has disposed the stream, and the returned segment
            // spans the whole array.
            return new ArraySegment<Byte>(mstream.ToArray());
        }


        public override bool MessageSupportMatching
        {
            get { return false; }
        }


        public override bool IsMatch(R3Message leftMessage, R3Message rightMessage)
        {
            // Subclasses that enable matching get only the null validation and a false result from
            // here.
            if (!MessageSupportMatching)
                throw new InvalidOperationException("Provider " + GetType().Name + " not support messages matching.");

            Utility.ExceptionHelper.ValidateNulls(leftMessage, rightMessage);

            return false;
        }
    }
}
