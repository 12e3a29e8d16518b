/*
 * Holds one status record and converts it to and from a binary payload through the
 * SequentialSerializer base. Create passes a byte array to the inherited Serializer and returns
 * null when it reports failure. DoSerialize and DoDeserialize are the overrides that write and
 * read the fields, and both walk the same fixed field order. ToString gives a compact one-line
 * summary for logging.
 */
using System;
using System.IO;
using Rendatro.Devices.PUE7.Database;
using ELandrynki = Rendatro.Messaging.Y2.DB.ELandrynki;
using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Synchronizer
{
    public class Pue7Status : SequentialSerializer
    {
        public Pue7Mode mode;
        public byte platforma;
        public byte zakres;
        public Unit unit;
        public byte precision;
        public string masa;
        public double tara;
        public bool isZero;
        public bool isStable;
        public double masaWzorca;
        public double min;
        public double max;
        public ELandrynki landrynki;
        public UInt32 idOper;
        public UInt32 idTowar;
        public UInt32 idKontrah;
        public UInt32 idOpak;
        public UInt32 idMagazSource;
        public UInt32 idMagazDest;
        public UInt32 idZlecenie;
        public string NrSerii;
        public string BarcodeValue;
        public DateTime BarcodeTime;


        /// <summary>
        /// Returns null, not an exception, when the inherited Serializer's Deserialize returns
        /// false, so callers must check the result before use.
        /// </summary>
        public static Pue7Status Create(byte[] input)
        {
            var retVal = new Pue7Status();

            if (!retVal.Serializer.Deserialize(input))
                return null;

            return retVal;
        }

        

        /// <summary>
        /// Positive widths such as {0,4} right-align each value and pad it with spaces; longer
        /// values are not cut. The argument order differs from the field order.
        /// </summary>
        public override string ToString()
        {
            return String.Format("m:{0,4}; t:{1,4}; u:{2,3}; l:{3,4}; st:{4,5}; z:{5,5}; pr:{6,2}; min:{7,5}; max:{8,5}; pl:{9,1}; r:{10,1}; mod:{11,6}; zl:{12,6}; wz:{13,6}", 
                masa, tara, unit, 
                landrynki, 
                isStable, isZero, precision, min, max, 
                platforma, zakres,
                mode, idZlecenie, masaWzorca);
        }

        #region Serialize
        /// <summary>
        /// Each field's width follows from its type: bytes and bools take one byte, doubles eight
        /// and UInt32 values four. Enums are narrowed to a single byte. Reordering these writes
        /// without changing DoDeserialize to match would shift every later field.
        /// </summary>
        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write((Byte)mode);
            writer.Write(platforma);
            writer.Write(zakres);
            writer.Write((Byte)unit);
            writer.Write(precision);
            writer.Write(SerializedString(masa));
            writer.Write(tara);
            writer.Write(isZero);
            writer.Write(isStable);
            writer.Write(masaWzorca);
            writer.Write(min);
            writer.Write(max);
            writer.Write((Byte)landrynki);
            writer.Write(idOper);
            writer.Write(idTowar);
            writer.Write(idKontrah);
            writer.Write(idOpak);
            writer.Write(idMagazSource);
            writer.Write(idMagazDest);
            writer.Write(idZlecenie);
            writer.Write(SerializedString(NrSerii));
            writer.Write(SerializedString(BarcodeValue));
            writer.Write(SerializedDateTime(BarcodeTime));
        }
        #endregion

        #region Deserialize
        protected override bool DoDeserialize(BinaryReader reader)
        {
            // Enum casts do not check their range, so an unknown byte keeps its raw number.
            mode = (Pue7Mode)reader.ReadByte();
            platforma = reader.ReadByte();
            zakres = reader.ReadByte();
            unit = (Unit)reader.ReadByte();
            precision = reader.ReadByte();
            masa = reader.ReadString();
            tara = reader.ReadDouble();
            isZero = reader.ReadBoolean();
            isStable = reader.ReadBoolean();
            masaWzorca = reader.ReadDouble();
            min = reader.ReadDouble();
            max = reader.ReadDouble();
            landrynki = (ELandrynki)reader.ReadByte();
            idOper = reader.ReadUInt32();
            idTowar = reader.ReadUInt32();
            idKontrah = reader.ReadUInt32();
            idOpak = reader.ReadUInt32();
            idMagazSource = reader.ReadUInt32();
            idMagazDest = reader.ReadUInt32();
            idZlecenie = reader.ReadUInt32();
            NrSerii = reader.ReadString();
            // A payload that ends right after NrSerii is accepted, with BarcodeValue left null and
            // BarcodeTime at its default. Any other early end throws from BinaryReader.
            if (reader.BaseStream.Length == reader.BaseStream.Position)
                return true;

            BarcodeValue = reader.ReadString();
            // FromBinary decodes the Int64 form produced by DateTime.ToBinary, which includes the
            // DateTime Kind.
            BarcodeTime = DateTime.FromBinary(reader.ReadInt64());

            return true;
        }
        #endregion
    }
}
