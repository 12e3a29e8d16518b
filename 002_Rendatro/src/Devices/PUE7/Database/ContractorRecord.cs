/*
 * Holds one contractor entry and converts it to bytes and back through the SequentialSerializer
 * hooks. DoSerialize and DoDeserialize walk the same nine fields in the same order with no tags
 * between them, so the two methods must change together. Create is the way in for decoding a byte
 * array.
 */
using System;



using System.IO;

namespace Rendatro.Devices.PUE7.Database
{
    public class ContractorRecord : Rendatro.Streaming.SequentialSerializer
    {
        public String name;
        public String code;
        public UInt32 id;

        public String nip;
        public String adres;
        public String kodPocztowy;
        public String miejsowosc;

        public Double rabat;

        public UInt32 idEtyk;

        /// <summary>
        /// Returns null only when the inherited Serializer reports failure; DoDeserialize itself
        /// reports success whenever its reads complete.
        /// </summary>
        public static ContractorRecord Create(Byte[] input)
        {
            ContractorRecord result = new ContractorRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }

        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(SerializedString(name));
            writer.Write(SerializedString(code));
            writer.Write(id);

            writer.Write(SerializedString(nip));
            writer.Write(SerializedString(adres));
            writer.Write(SerializedString(kodPocztowy));
            writer.Write(SerializedString(miejsowosc));
            // rabat takes 8 bytes and idEtyk 4, after the four address strings; the read side
            // expects exactly these widths.
            writer.Write(rabat);
            writer.Write(idEtyk);
        }

        /// <summary>
        /// String fields come back through ReadString, which reads a length prefix and then that
        /// many bytes.
        /// </summary>
        protected override bool DoDeserialize(BinaryReader reader)
        {

            name = reader.ReadString();
            code = reader.ReadString();
            id = reader.ReadUInt32();

            nip = reader.ReadString();
            adres = reader.ReadString();
            kodPocztowy = reader.ReadString();
            miejsowosc = reader.ReadString();

            rabat = reader.ReadDouble();
            idEtyk = reader.ReadUInt32();

            return true;
        }
    }
}
