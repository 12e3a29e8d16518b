/*
 * Carries one weighing result and its context, and converts it to and from a binary layout through
 * SequentialSerializer. DoSerialize and DoDeserialize walk the public fields in the same order,
 * and each written type must match its read call. Enums travel as a byte or a uint, date-times as
 * tick counts, and strings as length-prefixed UTF-8 capped at a number of characters. The fields
 * from idRaportSqc onward may be missing from the input, in which case reading stops where the
 * data ends and the record is still accepted.
 */
using System;
using System.IO;
using Rendatro.Messaging.Y2.DB;
using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Database
{
    public class WeightRecord : SequentialSerializer
    {
        public static WeightRecord Create(byte[] input)
        {
            WeightRecord result = new WeightRecord();
            // Returns null when deserialization reports failure; input that ends before the
            // trailing fields is still accepted.
            if (!result.Serializer.Deserialize(input))
                return null;

            return result;
        } 

        protected override void DoSerialize(BinaryWriter writer)
        {
            //ID
            writer.Write(id);

            //Data
            writer.Write(SerializedDateTime(DateTime));

            //waga
            writer.Write(NettoAct_Value);
            // Each measurement is written as a double value, its unit narrowed to one byte, and a
            // precision byte; the same triple follows for the calibrated value.
            writer.Write((byte)NettoAct_Unit);
            writer.Write(NettoAct_Precision);

            writer.Write(NettoCal_Value);
            writer.Write((byte)NettoCal_Unit);
            writer.Write(NettoCal_Precision);

            writer.Write(Tare);

            writer.Write(NrPlatformy);
            writer.Write((byte)landrynki);

            writer.Write(idOper);
            writer.Write(idTowar);
            writer.Write(idKontrola);
            writer.Write(idKontrah);
            writer.Write(idOpak);
            writer.Write(idMagazSource);
            writer.Write(idMagazDest);
            writer.Write(idSredniaTara);
            // NrSerii is cut to 16 characters, not bytes: a 20-character value keeps its first 16,
            // and characters outside ASCII take more than one UTF-8 byte each.
            writer.Write(SerializedString(NrSerii, 16));
            writer.Write(idZlecenia);
            // timeStart is written as raw ticks, the same form SerializedDateTime produces for
            // DateTime above.
            writer.Write(timeStart.Ticks);
            writer.Write(MasaZadana);
            writer.Write(idRaportuRecept);
            writer.Write(idKontrolaKomp);
            writer.Write(idKontrolaTabl);
            // environmentAlerts travels as a uint, and reading casts the same four bytes back to
            // EnvAlerts.
            writer.Write((uint)environmentAlerts);
            writer.Write(SerializedString(NrPartii, 30));
            writer.Write(IsStable);
            writer.Write((byte)Wypoziomowanie);
            writer.Write(idKalibracjiPipety);
            writer.Write((byte)Mode);
            writer.Write(AirDensityCorrection);
            // LimitStringSize caps the first three values at 16 characters and the last two at 30,
            // and writes null as an empty string.
            writer.Write(LimitStringSize(ZmUniwWart1, 16));
            writer.Write(LimitStringSize(ZmUniwWart2, 16));
            writer.Write(LimitStringSize(ZmUniwWart3, 16));
            writer.Write(LimitStringSize(ZmUniwWart4, 30));
            writer.Write(LimitStringSize(ZmUniwWart5, 30));
            // From here to the end is the trailing block that DoDeserialize reads inside a try, so
            // it has to stay last.
            writer.Write(idRaportSqc);
            writer.Write((byte)MicroWeightStatus);
            writer.Write(idMinimalnaNawazka);
            writer.Write((byte)ktpStatusNieUzywac);
            writer.Write(lpIndex);
            writer.Write((uint)ktpStatusEx);
            writer.Write(THBTemperature);
            writer.Write(THBHumidity);
            writer.Write(THBPressure);
            writer.Write(Vibrations);
        }

        protected override bool DoDeserialize(BinaryReader reader)
        {
            //ID
            id = reader.ReadUInt32();

            //Data, serialized as tick time
            DateTime = DateTime.FromBinary(reader.ReadInt64());

            NettoAct_Value = reader.ReadDouble();
            NettoAct_Unit = (Unit)reader.ReadByte();
            NettoAct_Precision = reader.ReadByte();

            NettoCal_Value = reader.ReadDouble();
            NettoCal_Unit = (Unit)reader.ReadByte();
            NettoCal_Precision = reader.ReadByte();
            Tare = reader.ReadDouble();

            NrPlatformy = reader.ReadByte();
            landrynki = (ELandrynki)reader.ReadByte();

            idOper = reader.ReadUInt32();
            idTowar = reader.ReadUInt32();
            idKontrola = reader.ReadUInt32();
            idKontrah = reader.ReadUInt32();
            idOpak = reader.ReadUInt32();
            idMagazSource = reader.ReadUInt32();
            idMagazDest = reader.ReadUInt32();
            idSredniaTara = reader.ReadUInt32();
            // Strings are read back without any length cap; the caps apply only when writing.
            NrSerii = reader.ReadString();
            idZlecenia = reader.ReadUInt32();
            // FromBinary on a plain tick count gives a DateTime with the same ticks and Kind
            // Unspecified, so the Kind of the written value is not restored.
            timeStart = DateTime.FromBinary(reader.ReadInt64());
            MasaZadana = reader.ReadDouble();
            idRaportuRecept = reader.ReadUInt32();
            idKontrolaKomp = reader.ReadUInt32();
            idKontrolaTabl = reader.ReadUInt32();
            environmentAlerts = (EnvAlerts)reader.ReadUInt32();
            NrPartii = reader.ReadString();
            IsStable = reader.ReadBoolean();
            Wypoziomowanie = (EStatusWypoziomowania)reader.ReadByte();
            idKalibracjiPipety = reader.ReadUInt32();
            Mode = (EMode)reader.ReadByte();
            AirDensityCorrection = reader.ReadBoolean();

            ZmUniwWart1 = reader.ReadString();
            ZmUniwWart2 = reader.ReadString();
            ZmUniwWart3 = reader.ReadString();
            ZmUniwWart4 = reader.ReadString();
            ZmUniwWart5 = reader.ReadString();

            // Input that ends before these fields, or fails while they are read, leaves the
            // remaining fields unchanged, and the method still returns true.
            try
            {
                idRaportSqc = reader.ReadUInt32();
                MicroWeightStatus = (EMicroWeightStatus)reader.ReadByte();
                idMinimalnaNawazka = reader.ReadUInt32();
                ktpStatusNieUzywac = (EStatusKontroliKTP)reader.ReadByte();
                lpIndex = reader.ReadUInt32();
                ktpStatusEx = (EStatusKontroliKTPEx)reader.ReadUInt32();
                THBTemperature = reader.ReadSingle();
                THBHumidity = reader.ReadSingle();
                THBPressure = reader.ReadSingle();
                Vibrations = reader.ReadSingle();
            }
            catch
            {
                // If the extended KTP status still equals OK after the block, it takes the value
                // of the one-byte ktpStatusNieUzywac through a plain enum cast.
                if (ktpStatusEx == EStatusKontroliKTPEx.OK)
                    ktpStatusEx = (EStatusKontroliKTPEx)ktpStatusNieUzywac;
            }

            return true;
        }

        /// <summary>
        /// These fields hold the decoded values; their declaration order is independent of the wire
        /// order set by the two methods above.
        /// </summary>
        public uint             id;
        public DateTime         DateTime;
        public double           NettoAct_Value;
        public Unit             NettoAct_Unit;
        public byte             NettoAct_Precision;
        public double           NettoCal_Value;
        public Unit             NettoCal_Unit;
        public byte             NettoCal_Precision;
        public double           Tare;
        public byte             NrPlatformy;
        public ELandrynki       landrynki;
        public uint             idOper;
        public uint             idTowar;
        public uint             idKontrola;
        public uint             idKontrah;
        public uint             idOpak;
        public uint             idMagazSource;
        public uint             idMagazDest;
        public uint             idSredniaTara;
        public string           NrSerii;
        public uint             idZlecenia;
        public DateTime         timeStart;
        public double           MasaZadana;
        public uint             idRaportuRecept;
        public uint             idKontrolaKomp;
        public uint             idKontrolaTabl;
        public EnvAlerts        environmentAlerts;
        public string           NrPartii;
        public bool             IsStable;
        public EStatusWypoziomowania Wypoziomowanie;
        public uint             idKalibracjiPipety;
        public EMode            Mode;
        public bool             AirDensityCorrection;
        /// <summary>
        /// Initialized to empty, so a new record writes these as empty strings.
        /// </summary>
        public string           ZmUniwWart1 = "";
        public string           ZmUniwWart2 = "";
        public string           ZmUniwWart3 = "";
        public string           ZmUniwWart4 = "";
        public string           ZmUniwWart5 = "";
        public uint             idRaportSqc;
        public EMicroWeightStatus MicroWeightStatus;
        public uint             idMinimalnaNawazka;
        public EStatusKontroliKTP ktpStatusNieUzywac;
        public uint             lpIndex;
        public EStatusKontroliKTPEx ktpStatusEx;
        public float            THBTemperature;
        public float            THBHumidity;
        public float            THBPressure;
        public float            Vibrations;

        public WeightRecord()
        {
            ;
        }
    }
}
