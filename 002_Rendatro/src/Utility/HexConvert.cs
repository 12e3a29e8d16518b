using System;
using System.Globalization;
using System.Text;

namespace Rendatro.Utility
{
    /// <summary>
    /// Hexadecimal text of bytes: always two uppercase digits a byte, as the frames reserve them.
    /// </summary>
    public static class HexConvert
    {
        public static string ToHex(this byte value)
        {
            return value.ToString("X2", CultureInfo.InvariantCulture);
        }

        public static string ToHex(this byte[] value)
        {
            StringBuilder builder = new StringBuilder(value.Length * 2);
            foreach (byte b in value)
                builder.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return builder.ToString();
        }

        /// <summary>
        /// Reads two hex digits; anything else throws FormatException.
        /// </summary>
        public static byte ToByte(string hex)
        {
            if (!IsHexSafe(hex) || hex.Length != 2) throw new FormatException("Two hexadecimal digits expected: " + hex);
            return byte.Parse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        }

        public static byte GetByte(this string hex)
        {
            return ToByte(hex);
        }

        /// <summary>
        /// True when the text is not empty and holds hex digits only.
        /// </summary>
        public static bool IsHexSafe(string hex)
        {
            if (string.IsNullOrEmpty(hex)) return false;
            foreach (char c in hex)
                if (!Uri.IsHexDigit(c)) return false;
            return true;
        }
    }
}
