/*
 * Holds a pair of strings, wartosc and numer, with a 4-byte id. They are written and read in that
 * order through the SequentialSerializer hooks, and Create returns null when decoding fails.
 */
using System;



using System.IO;

namespace Rendatro.Devices.PUE7.Database
{
    public class UniversalValuesRecord : Rendatro.Streaming.SequentialSerializer
    {
        public String wartosc;
        public String numer;
        public UInt32 id;

        public static UniversalValuesRecord Create(Byte[] input)
        {
            UniversalValuesRecord result = new UniversalValuesRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }
        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(SerializedString(wartosc));
            writer.Write(SerializedString(numer));
            writer.Write(id);
        }

        /// <summary>
        /// The id is the last 4 bytes, after both length-prefixed strings.
        /// </summary>
        protected override bool DoDeserialize(BinaryReader reader)
        {
            wartosc = reader.ReadString();
            numer = reader.ReadString();
            id = reader.ReadUInt32();

            return true;
        }
    }
}
