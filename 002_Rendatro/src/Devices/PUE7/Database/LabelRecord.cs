/*
 * Holds a label entry of name, code, id and wzorzec. It writes and reads those four fields in that
 * order through the SequentialSerializer hooks, and Create decodes bytes, yielding null on
 * failure.
 */
using System;



using System.IO;

namespace Rendatro.Devices.PUE7.Database
{
    public class LabelRecord : Rendatro.Streaming.SequentialSerializer
    {
        public String name;
        public String code;
        public UInt32 id;

        public String wzorzec;

        
        public static LabelRecord Create(Byte[] input)
        {
            LabelRecord result = new LabelRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }


        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(SerializedString(name));
            writer.Write(SerializedString(code));
            writer.Write(id);
            writer.Write(SerializedString(wzorzec));
        }

        /// <summary>
        /// The layout is two length-prefixed strings, a 4-byte id and one more string; it must stay
        /// in step with DoSerialize.
        /// </summary>
        protected override bool DoDeserialize(BinaryReader reader)
        {

            name = reader.ReadString();
            code = reader.ReadString();
            id = reader.ReadUInt32();

            wzorzec = reader.ReadString();
            return true;
        }
    }
}
