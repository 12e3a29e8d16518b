/*
 * Defines two binary records on SequentialSerializer. PackageRecord holds name, code, id and one
 * double. WzorzecRecord holds an id, two strings, an enum byte, a string, a double and a final
 * string. Each class writes and reads its fields in one fixed order, so its two methods must
 * change together. PackageRecord has a Create factory that returns null on a failed decode, while
 * WzorzecRecord has no static Create and is decoded through its inherited Serializer.
 */
using System;



using System.IO;

using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Database
{
    public class PackageRecord : Rendatro.Streaming.SequentialSerializer
    {
        public String name;
        public String code;
        public UInt32 id;

        public Double masa;
        public static PackageRecord Create(Byte[] input)
        {
            PackageRecord result = new PackageRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }


        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(SerializedString(name));
            writer.Write(SerializedString(code));
            writer.Write(id);
            writer.Write(masa);
        }

        /// <summary>
        /// After the two strings, 12 fixed bytes remain: 4 for id and 8 for masa.
        /// </summary>
        protected override bool DoDeserialize(BinaryReader reader)
        {

            name = reader.ReadString();
            code = reader.ReadString();
            id = reader.ReadUInt32();

            masa = reader.ReadDouble();
            return true;
        }
    }

    public class WzorzecRecord : Rendatro.Streaming.SequentialSerializer
    {
        public UInt32 ID;
        public String Name;
        public String Code;
        public EKlasaWzorca KlasaWzorca;
        public String NrFabryczny;
        public Double MasaWzorca;
        public String NrKompletu;

        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write(SerializedString(Name));
            writer.Write(SerializedString(Code));
            // KlasaWzorca travels as one byte, and DoDeserialize casts it back without checking it
            // against the enum's members.
            writer.Write((Byte)KlasaWzorca);
            writer.Write(SerializedString(NrFabryczny));
            writer.Write(MasaWzorca);
            writer.Write(SerializedString(NrKompletu));
        }

        protected override bool DoDeserialize(BinaryReader reader)
        {
            ID = reader.ReadUInt32();
            Name = reader.ReadString();
            Code = reader.ReadString();
            KlasaWzorca = (EKlasaWzorca)reader.ReadByte();
            NrFabryczny = reader.ReadString();
            MasaWzorca = reader.ReadDouble();
            NrKompletu = reader.ReadString();

            return true;
        }
    }    
}
