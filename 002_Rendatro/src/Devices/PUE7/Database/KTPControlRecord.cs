/*
 * Defines two fixed-order binary records on SequentialSerializer, KTPControlRecord and
 * KTPAverageTaresRecord. KTPControlRecord holds an id, two timestamps, integer counts, double
 * values, one string and three enum bytes. KTPAverageTaresRecord holds an id, a timestamp, counts,
 * three doubles and a status byte. In each class, DoSerialize and DoDeserialize visit the same
 * fields in the same order, and Create decodes a byte array, returning null when the base
 * Deserialize fails. Apart from nr_partii, every field has a fixed width, so record sizes follow
 * directly from the layout.
 */
using System;



using System.IO;
using Rendatro.Messaging.Y2.DB;

namespace Rendatro.Devices.PUE7.Database
{
    /// <summary>
    /// On read the record starts with 120 fixed bytes: 4 for id, two 8-byte times, four 4-byte
    /// integers, seven doubles, three 4-byte integers and two doubles. Then comes nr_partii as a
    /// length-prefixed string, then three enum bytes. For example, a 10-byte string body with its
    /// 1-byte prefix gives 120 + 11 + 3 = 134 bytes.
    /// </summary>
    public class KTPControlRecord : Rendatro.Streaming.SequentialSerializer
    {
        public UInt32 id;
        public DateTime TimeStart;
        public DateTime TimeStop;
        public UInt32 idOper;
        public UInt32 idTowar;
        public Int32 licznoscPartii;
        public Int32 liczbaPomiarow;
        public Double suma;
        public Double srednia;
        public Double grSredniej;
        public Double odchStand;
        public Double min;
        public Double max;
        public Double T1;
        public Int32 liczbaT1;
        public Int32 liczba2T1;
        public Int32 liczbaDyskwalifikujacaT1;
        public Double ilosc;
        public Double tare;
        public String nr_partii;
        public ETypKontroliKTP typKontroli;
        public EStatusKontroliKTP status;
        public Unit unit;

        public static KTPControlRecord Create(Byte[] input)
        {
            KTPControlRecord result = new KTPControlRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }

        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(id);
            // Both times are read back as 8 bytes through DateTime.FromBinary, so
            // SerializedDateTime must produce that form.
            writer.Write(SerializedDateTime(TimeStart));
            writer.Write(SerializedDateTime(TimeStop));
            writer.Write(idOper);
            writer.Write(idTowar);
            writer.Write(licznoscPartii);
            writer.Write(liczbaPomiarow);
            writer.Write(suma);
            writer.Write(srednia);
            writer.Write(grSredniej);
            writer.Write(odchStand);
            writer.Write(min); 
            writer.Write(max);
            writer.Write(T1);
            writer.Write(liczbaT1);
            writer.Write(liczba2T1);
            writer.Write(liczbaDyskwalifikujacaT1);
            writer.Write(ilosc);
            writer.Write(tare);
            writer.Write(SerializedString(nr_partii));
            // The three enums close the record as single bytes in the order typKontroli, status,
            // unit, matching the three ReadByte casts in DoDeserialize.
            writer.Write((Byte)typKontroli);
            writer.Write((Byte)status);
            writer.Write((Byte)unit);
        }

        protected override bool DoDeserialize(BinaryReader reader)
        {

            id = reader.ReadUInt32() ;
            TimeStart = DateTime.FromBinary(reader.ReadInt64());
            TimeStop = DateTime.FromBinary(reader.ReadInt64());
            idOper = reader.ReadUInt32() ;
            idTowar = reader.ReadUInt32();
            licznoscPartii = reader.ReadInt32() ;
            liczbaPomiarow = reader.ReadInt32() ;
            suma = reader.ReadDouble();
            srednia = reader.ReadDouble();
            grSredniej = reader.ReadDouble();
            odchStand = reader.ReadDouble();
            min = reader.ReadDouble();
            max = reader.ReadDouble();
            T1 = reader.ReadDouble();
            liczbaT1 = reader.ReadInt32 ();
            liczba2T1 = reader.ReadInt32 ();
            liczbaDyskwalifikujacaT1 = reader.ReadInt32 ();
            ilosc = reader.ReadDouble();
            tare = reader.ReadDouble();
            nr_partii = reader.ReadString();
            // These casts do not check the byte against the enum's defined members.
            typKontroli = (ETypKontroliKTP)reader.ReadByte();
            status = (EStatusKontroliKTP)reader.ReadByte ();
            unit = (Unit)reader.ReadByte();
            return true;
        }
    }

    /// <summary>
    /// Always 49 bytes when read: 4 for id, 8 for dateTime, three 4-byte integers, three doubles
    /// and one status byte.
    /// </summary>
    public class KTPAverageTaresRecord : Rendatro.Streaming.SequentialSerializer
    {
        public UInt32 id;
        public DateTime dateTime;
        public UInt32 idOper;
        public UInt32 idTowaru;
        public Int32 liczbaPomiarow;
        public Double sredniaTara;
        public Double odchStand;
        public Double grOdchStand;
        public EStatusKontroliKTP status;

        /// <summary>
        /// Returns null only when the inherited Serializer reports failure.
        /// </summary>
        public static KTPAverageTaresRecord Create(Byte[] input)
        {
            KTPAverageTaresRecord result = new KTPAverageTaresRecord();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }

        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(id);
            writer.Write(SerializedDateTime(dateTime));
            writer.Write(idOper);
            writer.Write(idTowaru);
            writer.Write(liczbaPomiarow);
            writer.Write(sredniaTara);
            writer.Write(odchStand);
            writer.Write(grOdchStand);
            writer.Write((Byte)status);
        }

        protected override bool DoDeserialize(BinaryReader reader)
        {
            id = reader.ReadUInt32();
            dateTime = DateTime.FromBinary(reader.ReadInt64());
            idOper = reader.ReadUInt32();
            idTowaru = reader.ReadUInt32();
            liczbaPomiarow = reader.ReadInt32();
            sredniaTara = reader.ReadDouble();
            odchStand = reader.ReadDouble();
            grOdchStand = reader.ReadDouble();
            // The status byte is cast without validation, as in KTPControlRecord.
            status = (EStatusKontroliKTP)reader.ReadByte();
            return true;
        }
    }

}
