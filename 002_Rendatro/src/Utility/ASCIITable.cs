using System;
using System.Collections.Generic;
using System.Text;

namespace Rendatro.Utility
{
    /// <summary>
    /// Tablica znaków ASCII z nazwami kodów sterujących.
    /// </summary>
    public class ASCIITable
    {
        private static List<ASCIITable.AsciiItem> s_list;

        static ASCIITable()
        {
            string[] controlCodes =
            {
                "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL",
                "BS", "HT", "LF", "VT", "FF", "CR", "SO", "SI",
                "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB",
                "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US",
            };

            // The list holds exactly 256 entries, one per byte value, so Get can index it with any
            // byte without a range check.
            s_list = new List<ASCIITable.AsciiItem>(256);
            for (int i = 0; i < 256; i++)
            {
                string code;
                // Names exist only for codes 0–31 and 127. Codes 32–126 and 128–255 get an empty
                // name.
                if (i < controlCodes.Length)
                    code = controlCodes[i];
                else if (i == 127)
                    code = "DEL";
                else
                    code = string.Empty;

                s_list.Add(new ASCIITable.AsciiItem((byte)i, code));
            }
        }

        /// <summary>
        /// Sprawdza, czy znak o podanym kodzie jest drukowalny.
        /// </summary>
        /// <param name="value">Kod znaku.</param>
        /// <returns>Wartość true, jeżeli znak nie jest kodem sterującym.</returns>
        public static bool IsPrintable(byte value)
        {
            // Codes 128–255 count as printable here, even though they lie outside ASCII.
            if (value < 32)
                return false;

            return value != 127;
        }

        /// <summary>
        /// Zwraca opis znaku o podanym kodzie.
        /// </summary>
        /// <param name="value">Kod znaku.</param>
        /// <returns>Opis znaku.</returns>
        public static ASCIITable.AsciiItem Get(byte value)
        {
            return s_list[value];
        }

        /// <summary>
        /// Opis pojedynczego znaku ASCII.
        /// </summary>
        public class AsciiItem
        {
            /// <summary>
            /// Kod znaku.
            /// </summary>
            public readonly byte Byte;
            /// <summary>
            /// Kod znaku w postaci szesnastkowej.
            /// </summary>
            public readonly string HexView;
            /// <summary>
            /// Nazwa kodu sterującego.
            /// </summary>
            public readonly string CodeDisplay;
            /// <summary>
            /// Znak w postaci tekstu; pusty dla kodów sterujących.
            /// </summary>
            public readonly string CharDisplay;

            internal AsciiItem(byte value, string code)
            {
                this.Byte = value;
                this.CodeDisplay = code;
                this.HexView = HexConvert.ToHex(value);

                // This follows the same rule as IsPrintable. Encoding.ASCII decodes bytes above
                // 127 to "?", so codes 128–255 show "?" as their character.
                if (value < 32 || value == 127)
                    this.CharDisplay = string.Empty;
                else
                    this.CharDisplay = Encoding.ASCII.GetString(new byte[] { value }, 0, 1);
            }

            /// <summary>
            /// Zwraca opis znaku w postaci tekstu.
            /// </summary>
            /// <returns>Opis znaku.</returns>
            public override string ToString()
            {
                // The fields appear in order: decimal code, hex form, character, control-code
                // name. The character field is empty for control codes and DEL.
                return StringExtensionsEx.FormatEx("{0:000} 0x{1} {2,-1} {3}", new object[] { this.Byte, this.HexView, this.CharDisplay, this.CodeDisplay });
            }
        }
    }
}
