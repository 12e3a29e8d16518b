/*
 * Holds a stockroom entry of name, code, id and opis. It writes and reads those fields in that
 * fixed order through the SequentialSerializer hooks, and Create decodes bytes, yielding null on
 * failure.
 */
using System;



using System.IO;

namespace Rendatro.Devices.PUE7.Database
{
    public class StockroomRecord : Rendatro.Streaming.SequentialSerializer
    {
        public String name;
        public String code;
        public UInt32 id;

        public String opis;

        public static StockroomRecord Create(Byte[] input)
        {
            StockroomRecord result = new StockroomRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }


        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(SerializedString(name));
            writer.Write(SerializedString(code));
            writer.Write(id);

            writer.Write(SerializedString(opis));

        }
        /// <summary>
        /// The read order must match DoSerialize: two strings, a 4-byte id, then opis.
        /// </summary>
        protected override bool DoDeserialize(BinaryReader reader)
        {

            name = reader.ReadString();
            code = reader.ReadString();
            id = reader.ReadUInt32();

            opis = reader.ReadString();

            return true;
        }

    }
}
