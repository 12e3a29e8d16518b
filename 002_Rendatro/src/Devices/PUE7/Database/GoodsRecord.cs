/*
 * Holds a goods entry of 30 fields, among them strings, ids, doubles, integer settings, two enums
 * and a date, and converts it to and from bytes via SequentialSerializer. Fields carry no tags,
 * and only the strings have their own length prefixes. Inserting, removing or reordering a field
 * on one side therefore shifts every later field on the other. Create decodes a byte array and
 * returns null when the base serializer reports failure.
 */
using System;



using System.IO;
using Rendatro.Messaging.Y2.DB;

namespace Rendatro.Devices.PUE7.Database
{
    public class GoodsRecord : Rendatro.Streaming.SequentialSerializer
    {
        public String name;
        public String code;
        public UInt64 codeEan13;
        public UInt32 id;
        public Double masa;
        public Double massFast;
        public Int32 power;
        public Int32 powerFast;
        public Int32 chuteTime;
        public Double tara;
        public ETypKontroliKTP trybKtp;
        public Int32 szarza;
        public Double cena;
        public Double Progi_Min;
        public Double Progi_Max;
        public UInt32 idEtyk;
        public UInt32 idEtykZ;
        public UInt32 idEtykZZ;
        public Double gestosc;
        public EUnitKTP unitKtp;
        public UInt16 liczbaDniWaznosci;
        public Double vat;
        public DateTime dateTime;
        public String description;
        public String ingredients;
        public Byte liczbaPorcji;
        public Double poprawkaKanal1;
        public Double poprawkaKanal2;
        public Double poprawkaKanal3;
        public Double poprawkaKanal4;

        public static GoodsRecord Create(Byte[] input)
        {
            GoodsRecord result = new GoodsRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }

        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(SerializedString(name));
            writer.Write(SerializedString(code));
            // codeEan13 is stored as an 8-byte unsigned integer, not as text.
            writer.Write(codeEan13);
            writer.Write(id);
            writer.Write(masa);
            writer.Write(massFast);
            writer.Write(power);
            writer.Write(powerFast);
            writer.Write(chuteTime);
            writer.Write(tara);
            // The enum goes out as one byte. DoDeserialize casts that byte straight back without
            // checking it against the defined members, so any byte value is accepted on read.
            writer.Write((Byte)trybKtp);
            writer.Write(szarza);
            writer.Write(cena);
            writer.Write(Progi_Min);
            writer.Write(Progi_Max);
            writer.Write(idEtyk);
            writer.Write(idEtykZ);
            writer.Write(idEtykZZ);
            writer.Write(gestosc);
            writer.Write((Byte)unitKtp);
            // liczbaDniWaznosci takes 2 bytes and liczbaPorcji 1 byte; these widths must match the
            // ReadUInt16 and ReadByte calls below.
            writer.Write(liczbaDniWaznosci);
            writer.Write(vat);
            // DoDeserialize reads this back as 8 bytes passed to DateTime.FromBinary, so
            // SerializedDateTime's output must have that width and encoding.
            writer.Write(SerializedDateTime(dateTime));
            writer.Write(SerializedString(description));
            writer.Write(SerializedString(ingredients));
            writer.Write(liczbaPorcji);
            writer.Write(poprawkaKanal1);
            writer.Write(poprawkaKanal2);
            writer.Write(poprawkaKanal3);
            writer.Write(poprawkaKanal4);
        }

        protected override bool DoDeserialize(BinaryReader reader)
        {

            name = reader.ReadString();
            code = reader.ReadString();
            codeEan13 = reader.ReadUInt64();
            id = reader.ReadUInt32();
            masa = reader.ReadDouble();
            massFast = reader.ReadDouble();
            power = reader.ReadInt32();
            powerFast = reader.ReadInt32();
            chuteTime = reader.ReadInt32();
            tara = reader.ReadDouble();
            trybKtp = (ETypKontroliKTP)reader.ReadByte();
            szarza = reader.ReadInt32();
            cena = reader.ReadDouble();
            Progi_Min = reader.ReadDouble();
            Progi_Max = reader.ReadDouble();
            idEtyk = reader.ReadUInt32();
            idEtykZ = reader.ReadUInt32();
            idEtykZZ = reader.ReadUInt32();
            gestosc = reader.ReadDouble();
            unitKtp = (EUnitKTP)reader.ReadByte();
            liczbaDniWaznosci = reader.ReadUInt16();
            vat = reader.ReadDouble();
            dateTime = DateTime.FromBinary(reader.ReadInt64());
            description = reader.ReadString();
            ingredients = reader.ReadString();
            liczbaPorcji = reader.ReadByte();

            // No try block guards these four doubles. If input ends before them, ReadDouble throws
            // EndOfStreamException out of this method.
            poprawkaKanal1 = reader.ReadDouble();
            poprawkaKanal2 = reader.ReadDouble();
            poprawkaKanal3 = reader.ReadDouble();
            poprawkaKanal4 = reader.ReadDouble();

            return true;
        }
    }
}
