/*
 * Stores up to 16 characters inline in sixteen char fields plus a length, so the struct carries
 * its text by value. Both the Text setter and ToString copy through one static char buffer shared
 * by every instance.
 */
using System;

namespace Rendatro.Devices.PUE7.Database
{
    public struct String16
    {
        public const int MAX_LENGTH = 16;

        private char c0;
        private char c1;
        private char c2;
        private char c3;
        private char c4;
        private char c5;
        private char c6;
        private char c7;
        private char c8;
        private char c9;
        private char c10;
        private char c11;
        private char c12;
        private char c13;
        private char c14;
        private char c15;
        private UInt16 length;

        public string Text
        {
            get
            {
                return this.ToString();
            }
            set
            {
                // Longer text is cut to its first 16 characters. Fields past the length take
                // whatever the shared buffer still holds, but only the first length characters are
                // ever read back.
                length = (UInt16)Math.Min(value.Length, MAX_LENGTH);
                value.CopyTo(0, tab, 0, length);
                c0 = tab[0];
                c1 = tab[1];
                c2 = tab[2];
                c3 = tab[3];
                c4 = tab[4];
                c5 = tab[5];
                c6 = tab[6];
                c7 = tab[7];
                c8 = tab[8];
                c9 = tab[9];
                c10 = tab[10];
                c11 = tab[11];
                c12 = tab[12];
                c13 = tab[13];
                c14 = tab[14];
                c15 = tab[15];
            }
        }

        public static implicit operator string(String16 data)
        {
            return data.ToString();
        }

        public int Length
        {
            get
            {
                return length;
            }
        }

        public override string ToString()
        {
            tab[0] = c0;
            tab[1] = c1;
            tab[2] = c2;
            tab[3] = c3;
            tab[4] = c4;
            tab[5] = c5;
            tab[6] = c6;
            tab[7] = c7;
            tab[8] = c8;
            tab[9] = c9;
            tab[10] = c10;
            tab[11] = c11;
            tab[12] = c12;
            tab[13] = c13;
            tab[14] = c14;
            tab[15] = c15;
            // A default instance has length 0 and yields an empty string.
            return new String(tab, 0, length);
        }

        /// <summary>
        /// Scratch space shared by every instance; its contents between calls mean nothing.
        /// </summary>
        public static char[] tab = new char[MAX_LENGTH];
    }
}
