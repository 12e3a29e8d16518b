/*
 * Holds one status snapshot (mode, two unit/precision/value readings, tare, zero and stable flags,
 * limits, six record ids, dryer state and temperature, KTP and SQC status) and converts it to and
 * from bytes. Create builds an instance through the base class's Serializer and returns null when
 * its Deserialize reports failure. DoSerialize and DoDeserialize define the byte layout field by
 * field, so the two must list the same fields in the same order with the same widths. Equals
 * compares every serialized field, and ToString, ModeTEXT and wagosuszarkaStateTEXT turn the
 * snapshot into display text.
 */
using Rendatro.Streaming;
using System.IO;
using System;
using Rendatro.Devices.PUE7.Database;

namespace Rendatro.Devices.PUE7.Synchronizer
{
    public class Pue7LabStatus :SequentialSerializer
    {
        /// <summary>
        /// Written by DoSerialize as a single byte, so an EMode value above 255 would not survive a
        /// round trip.
        /// </summary>
        public EMode mode;
        public byte platforma;

        // waga
        public Unit NettoCal_Unit;    // jednostka wyświetlacza
        public byte NettoCal_Precision;   // index cyfr po przecinku - używane dla wagi
        public string NettoCal_Value;                      // masa netto w stringu

        public Unit NettoAct_Unit;    // jednostka wyświetlacza
        public byte NettoAct_Precision;   // index cyfr po przecinku - używane dla wagi
        public string NettoAct_Value;                      // masa netto w stringu

        public byte zakres;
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
        public UInt32 idZlecenie;

        /// <summary>
        /// Returns a fresh instance only when the base Serializer accepts the whole input; a false
        /// result from Deserialize yields null rather than a partly filled object.
        /// </summary>
        public static Pue7LabStatus Create(byte[] input)
        {
            Pue7LabStatus rv = new Pue7LabStatus();
            if (!rv.Serializer.Deserialize(input))
                return null;
            return rv;
        }
        // suszarka
        public WSState wagosuszarkaState;
        public UInt32 idCurrRapSuszenia;
        public float temperaturaSuszenia;       // formacie Single pod stał C jednym miejscem po przecinku

        public E3YStatusModuKTP modKTP;          // status modulu KTP (Ok / K jako bitmaska)

        public ESQCState ESQCState;

        #region util
        /// <summary>
        /// True only for the KTP and EModSQC modes; every other mode, including None, gives false.
        /// </summary>
        public bool IsModeKtpOrSqc
        {
            get
            {
                return mode == EMode.KTP || mode == EMode.EModSQC;
            }
        }

        /// <summary>
        /// Fixed field widths keep log lines aligned: {0,4} right-pads the value to four
        /// characters, so a NettoAct_Value of "5" prints as "m:   5" and "12.50" prints in full as
        /// "m:12.50".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "m:{0,4}; t:{1,4}; u:{2,3}; l:{3,4}; st:{4,5}; z:{5,5}; pr:{6,2}; min:{7,5}; max:{8,5}; pl:{9,1}; r:{10,1}; mod:{11,6}; zl:{12,6}; wz:{13,6}; wsState:{14}; Temp:{15} stC; idRap:{16}; KTP:{17}; SQC: {18}",
                NettoAct_Value,
                tara,
                NettoAct_Unit,
                landrynki,
                isStable,
                isZero,
                NettoAct_Precision,
                min,
                max,
                platforma,
                zakres,
                mode,
                idZlecenie,
                masaWzorca,
                wagosuszarkaState,
                temperaturaSuszenia,
                idCurrRapSuszenia,
                modKTP,
                ESQCState
                );
        }

        /// <summary>
        /// Maps the dryer state to a fixed display label; a WSState value outside the listed cases
        /// falls through to an empty string, while None shows "---".
        /// </summary>
        public string wagosuszarkaStateTEXT
        {
            get
            {
                switch (wagosuszarkaState)
                {
                    case WSState.None:
                        return "---";
                    case WSState.Postoj:
                        return "Postuj";
                    case WSState.PolozTare:
                        return "Poloz Tare";
                    case WSState.PolozProbke:
                        return "Poloz Probke";
                    case WSState.OczekiwanieWstepne:
                        return "Oczekiwanie Wstepne";
                    case WSState.Suszenie:
                        return "Suszenie";
                    case WSState.Podsumowanie:
                        return "Podsumowanie";
                    
                    default:
                        break;
                }
                return "";
            }
        }
        

        /// <summary>
        /// Same mapping scheme as wagosuszarkaStateTEXT: None shows "---" and any unlisted EMode
        /// value returns an empty string.
        /// </summary>
        public string ModeTEXT
        {
            get
            {
                switch (mode)
                {
                    case EMode.Wazenie:
                        return "Wazenie";
                    case EMode.LiczenieSztuk:
                        return "Liczenie Sztuk";
                    case EMode.Odchylki:
                        return "Odchylki";
                    case EMode.KTP:
                        return "KTP";
                    case EMode.Komparator:
                        return "Komparator";
                    case EMode.Receptury:
                        return "Receptury";
                    case EMode.WazenieZwierzat:
                        return "Wazenie Zwierzat";
                    case EMode.Tabletkarka:
                        return "Tabletkarka";
                    case EMode.Gestosc:
                        return "Gestosc";
                    case EMode.Statystyka:
                        return "Statystyka";
                    case EMode.Dowazanie:
                        return "Dowazanie";
                    case EMode.Dozowanie:
                        return "Dozowanie";
                    case EMode.KalibracjaPipet:
                        return "Kalibracja Pipet";
                    case EMode.WazenieRoznicowe:
                        return "Wazenie Roznicowe";
                    case EMode.Suszenie:
                        return "Mod. Suszenie";
                    case EMode.EModSQC:
                        return "SQC";
                    case EMode.None:
                        return "---";
                    default:
                        break;
                }
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Layout in order: mode and platforma as bytes, then each reading as unit byte, precision
        /// byte and length-prefixed string, then byte, double, two bools, three doubles, a byte,
        /// six UInt32 ids, a byte, a UInt32, a Single and two 4-byte enums.
        /// </summary>
        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write((byte)mode);
            writer.Write(platforma);

            writer.Write((byte)NettoCal_Unit);
            writer.Write(NettoCal_Precision);
            // BinaryWriter cannot write a null string, so null is sent as empty; after a round
            // trip the value reads back as "" and no longer Equals an original that held null.
            writer.Write(NettoCal_Value ?? String.Empty);

            writer.Write((byte)NettoAct_Unit);
            writer.Write(NettoAct_Precision);
            writer.Write(NettoAct_Value ?? String.Empty);

            writer.Write(zakres);
            writer.Write(tara);
            writer.Write(isZero);
            writer.Write(isStable);
            writer.Write(masaWzorca);
            writer.Write(min);
            writer.Write(max);
            writer.Write((byte)landrynki);
            writer.Write(idOper);
            writer.Write(idTowar);
            writer.Write(idKontrah);
            writer.Write(idOpak);
            writer.Write(idMagazSource);
            writer.Write(idZlecenie);

            writer.Write((byte)wagosuszarkaState);
            writer.Write(idCurrRapSuszenia);
            writer.Write(temperaturaSuszenia);

            // Both enums go out as 4-byte ints, unlike the other enums, which take one byte each.
            writer.Write((int)modKTP);
            writer.Write((int)ESQCState);
        }

        /// <summary>
        /// Must read exactly what DoSerialize wrote, in the same order; reordering or resizing one
        /// side shifts every later field.
        /// </summary>
        protected override bool DoDeserialize(BinaryReader reader)
        {
            mode = (EMode)reader.ReadByte();
            platforma = reader.ReadByte();

            NettoCal_Unit = (Unit)reader.ReadByte();
            NettoCal_Precision = reader.ReadByte();
            NettoCal_Value = reader.ReadString();

            NettoAct_Unit = (Unit)reader.ReadByte();
            NettoAct_Precision = reader.ReadByte();
            NettoAct_Value = reader.ReadString();

            zakres = reader.ReadByte();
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
            idZlecenie = reader.ReadUInt32();

            wagosuszarkaState = (WSState)reader.ReadByte();
            idCurrRapSuszenia = reader.ReadUInt32();
            temperaturaSuszenia = reader.ReadSingle();


            // Reads the same four bytes written as an int; the cast keeps the bit pattern, so
            // every flag combination comes back unchanged.
            modKTP = (E3YStatusModuKTP)reader.ReadUInt32();
            ESQCState = (ESQCState)reader.ReadInt32();

            // Returns true whenever it finishes; input that is too short makes BinaryReader throw
            // EndOfStreamException instead of returning false.
            return true;
        }

        /// <summary>
        /// Null or a non-Pue7LabStatus object gives false; otherwise the typed overload decides.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            Pue7LabStatus p = obj as Pue7LabStatus;
            if ((object)p == null)
                return false;
            return (Equals(p));
        }

        /// <summary>
        /// Compares every serialized field. Doubles use ==, so a NaN tara, min or max never equals
        /// itself, while temperaturaSuszenia goes through DoubleEquals, where two NaNs match.
        /// </summary>
        public bool Equals(Pue7LabStatus s)
        {
            if (s == null)
                return false;
            return
                this.mode.Equals(s.mode) &&
                this.platforma == s.platforma &&
                NettoCal_Unit == s.NettoCal_Unit &&
                NettoCal_Precision == s.NettoCal_Precision &&
                NettoCal_Value == s.NettoCal_Value &&
                NettoAct_Unit == s.NettoAct_Unit &&
                NettoAct_Precision == s.NettoAct_Precision &&
                NettoAct_Value == s.NettoAct_Value &&
                zakres == s.zakres &&
                (tara == s.tara) &&
                isZero == s.isZero &&
                isStable == s.isStable &&
                masaWzorca == s.masaWzorca &&
                (min == s.min) &&
                (max == s.max) &&
                this.landrynki == s.landrynki &&
                idOper == s.idOper &&
                idTowar == s.idTowar &&
                idKontrah == s.idKontrah &&
                idOpak == s.idOpak &&
                idMagazSource == s.idMagazSource &&
                idZlecenie == s.idZlecenie &&
                wagosuszarkaState == s.wagosuszarkaState &&
                idCurrRapSuszenia == s.idCurrRapSuszenia &&
                DoubleEquals(temperaturaSuszenia, s.temperaturaSuszenia) &&
                modKTP == s.modKTP &&
                ESQCState == s.ESQCState
                ;
        }

        /// <summary>
        /// Widens the float temperature to double; for example, NaN against NaN returns true here,
        /// whereas == would return false.
        /// </summary>
        public static bool DoubleEquals(double d1, double d2)
        {
            if (double.IsNaN(d1) && double.IsNaN(d2))
                return true;
            return d1.Equals(d2);
        }

        /// <summary>
        /// Element-wise comparison: two nulls are equal, one null or different lengths are not, and
        /// { true, false } against { true, true } fails at index 1.
        /// </summary>
        public static bool EqualsArrayOfBool(bool[] a, bool[] b)
        {
            if (a == null & b == null)
                return true;
            else if (a == null || b == null)
                return false;
            else if (!(a.Length == b.Length))
                return false;
            else
            {
                for (int i = 0; i < a.Length; i++)
                {
                    if (a[i] != b[i])
                        return false;
                }
            }
            return true;
        }
    }
}
