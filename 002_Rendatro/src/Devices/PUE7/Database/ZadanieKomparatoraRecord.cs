/*
 * Defines two binary records on SequentialSerializer. ZadanieKomparatoraRecord holds an id, two
 * strings, an enum byte, a double and two more strings. RaportKomparacjiRecord holds two times,
 * counts, two doubles, three strings, two enum bytes, float min/max pairs, two ids and two
 * position bytes. Both write and read their fields in one fixed order, and the report accepts
 * input that ends before its two position bytes. Neither class has a static Create; the report
 * instead offers a constructor that decodes a byte array.
 */
using System;



using System.IO;

using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Database
{ 
    public class ZadanieKomparatoraRecord : Rendatro.Streaming.SequentialSerializer
        {
        public UInt32 ID;

        /// <summary>
        /// The initializers give a fresh task empty strings, an Unset class and zero mass, so
        /// DoSerialize has defined values before anything is assigned.
        /// </summary>
        public String Name = "";
        public String Code = "";

        public EKlasaWzorca KlasaWzorca = EKlasaWzorca.Unset;
        public Double MasaNominalna = 0;
        public String NrZlecenia = "";
        public String NrFabryczny = "";

        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write(SerializedString(Name));
            writer.Write(SerializedString(Code));
            writer.Write((Byte)KlasaWzorca);
            writer.Write(MasaNominalna);
            writer.Write(SerializedString(NrZlecenia));
            writer.Write(SerializedString(NrFabryczny));
        }

        protected override bool DoDeserialize(BinaryReader reader)
        {
            ID = reader.ReadUInt32();
            Name = reader.ReadString();
            Code = reader.ReadString();
            // The class byte is cast back without checking it against the enum's members.
            KlasaWzorca = (EKlasaWzorca)reader.ReadByte();
            MasaNominalna = reader.ReadDouble();
            NrZlecenia = reader.ReadString();
            NrFabryczny = reader.ReadString();

            return true;
        }
    }

    public class RaportKomparacjiRecord : Rendatro.Streaming.SequentialSerializer
        {
        public UInt32 ID;

        // Data i czas poczatku komparacji
        public DateTime TimeStart;

        // Data i czas zakonczenia komparacji
        public DateTime TimeStop;

        // Operator
        public UInt32 idOper;

        // Ilosc cykli
        public Int32 cycles;

        // Srednia roznica
        public Double sredniaRoznica;

        // Odchylenie standardowe
        public Double odchStand;

        // ID pierwszego wazenia
        public UInt32 idPierwszegoWazenia;

        // Nr zlecenia badania
        public String nrZlecenia;

        // Nr wzorca
        public String nrWzorca;

        // Nr badanego
        public String nrBadany;

        // Metoda komparacji
        public EKomparatorMetoda metoda;

        // Status komparacji
        public EStatusKomparacji status;

        public float tempMin = Single.NaN;
        public float tempMax = Single.NaN;

        public float humidityMin = Single.NaN;
        public float humidityMax = Single.NaN;

        public uint id_zadania;
        public uint id_wzorca;
        public float CisnienieMin = float.NaN;
        public float CisnienieMax = float.NaN;

        public byte posWzorzec;
        public byte posBadany;

        /// <summary>
        /// Leaves every field at its initializer: NaN for the six float bounds, null for the three
        /// strings and zero or default for the rest.
        /// </summary>
        public RaportKomparacjiRecord()
            {
            }

        /// <summary>
        /// Unlike the Create factories elsewhere in this namespace, this constructor never yields
        /// null. It runs Deserialize on content and does not keep the bool it returns.
        /// </summary>
        public RaportKomparacjiRecord(byte[] content)
            {
            Serializer.Deserialize(content);
            }

        protected override void DoSerialize(BinaryWriter writer)
            {
            writer.Write(ID);
            // Times go out as raw ticks and come back through DateTime.FromBinary, which keeps the
            // instant but sets Kind to Unspecified.
            writer.Write(TimeStart.Ticks);
            writer.Write(TimeStop.Ticks);
            writer.Write(idOper);
            writer.Write(cycles);
            writer.Write(sredniaRoznica);
            writer.Write(odchStand);
            writer.Write(idPierwszegoWazenia);
            // The extra 16 goes to this SerializedString overload. DoDeserialize reads these three
            // fields with plain ReadString, so the overload's output must still be a
            // length-prefixed string.
            writer.Write(SerializedString(nrZlecenia, 16));
            writer.Write(SerializedString(nrWzorca, 16));
            writer.Write(SerializedString(nrBadany, 16));
            writer.Write((Byte)metoda);
            writer.Write((Byte)status);
            writer.Write(tempMin);
            writer.Write(tempMax);
            writer.Write(humidityMin);
            writer.Write(humidityMax);
            writer.Write(id_zadania);
            writer.Write(id_wzorca);
            writer.Write(CisnienieMin);
            writer.Write(CisnienieMax);
            writer.Write(posWzorzec);
            writer.Write(posBadany);
            }

        /// <summary>
        /// The fixed parts total 84 bytes around the three strings. There are 48 before them: 4 for
        /// ID, 8 + 8 for the times, 4 for idOper, 4 for cycles, two 8-byte doubles and 4 for
        /// idPierwszegoWazenia. After them come 2 enum bytes, six 4-byte floats, two 4-byte ids and
        /// the 2 position bytes.
        /// </summary>
        protected override bool DoDeserialize(BinaryReader reader)
        {
            ID = reader.ReadUInt32();
            TimeStart = DateTime.FromBinary(reader.ReadInt64());
            TimeStop = DateTime.FromBinary(reader.ReadInt64());
            idOper = reader.ReadUInt32();
            cycles = reader.ReadInt32();
            sredniaRoznica = reader.ReadDouble();
            odchStand = reader.ReadDouble();
            idPierwszegoWazenia = reader.ReadUInt32();
            nrZlecenia = reader.ReadString();
            nrWzorca = reader.ReadString();
            nrBadany = reader.ReadString();
            // Both enum bytes are cast without checking them against defined members.
            metoda = (EKomparatorMetoda)reader.ReadByte();
            status = (EStatusKomparacji)reader.ReadByte();

            tempMin = reader.ReadSingle();
            tempMax = reader.ReadSingle();
            humidityMin = reader.ReadSingle();
            humidityMax = reader.ReadSingle();
            id_zadania = reader.ReadUInt32();
            id_wzorca = reader.ReadUInt32();

            CisnienieMin = reader.ReadSingle();
            CisnienieMax = reader.ReadSingle();

            // The position bytes are optional. If content ends after CisnienieMax (82 fixed bytes
            // instead of 84), ReadByte throws, the catch drops the exception, both positions stay
            // 0 and the method returns true. If exactly one byte remains, posWzorzec is set and
            // posBadany stays 0.
            try
                {
                posWzorzec = reader.ReadByte();
                posBadany = reader.ReadByte();
                }
            catch (Exception) { }

            return true;
        }
    }
}
