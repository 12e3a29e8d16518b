/*
 * Checks the Rendatro conversion helpers through their visible results: culture-aware number
 * parsing, enum conversion and flag tests, byte-array searching and copying, decimal and
 * value-type byte forms, ASCII table rows, and exception rethrow. Each test works on its own
 * values. Only the first test changes shared state, the current culture, and it puts the culture
 * back afterwards.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using Rendatro.Logging;
using Rendatro.Net.Native;
using Rendatro.Utility;
using Xunit;

namespace Rendatro.Tests
{
    public class ConversionTests
    {
        // A decimal comma reads under a comma culture, the dot under any culture.
        [Fact]
        public void ToDouble_ReadsCommaUnderCommaCultureAndDotAlways()
        {
            // Kept so that finally can restore it and the pl-PL culture never leaks into other
            // tests on this thread.
            var saved = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
                Assert.Equal(1.5, "1,5".ToDouble());
                Assert.Equal(1.5, "1.5".ToDouble());
                double d;
                Assert.True("-2,25".TryToDouble(out d));
                Assert.Equal(-2.25, d);
                // A failed parse also sets the out value to NaN, not 0.
                Assert.False("1.5x".TryToDouble(out d));
                Assert.True(double.IsNaN(d));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void EnumConversions_ByNameNumberAndFlags()
        {
            Assert.Equal(Parity.Even, EnumConvert<Parity>.ToEnum("Even"));
            Assert.Equal(Parity.Even, EnumConvert<Parity>.ToEnum(2));
            Assert.Equal(Parity.Odd, EnumConvert<Parity>.TryGetEnum("nope", Parity.Odd));
            Assert.Equal((byte)96, EnumConvert<ToSPrecedence>.ToNumericValue<byte>(ToSPrecedence.Flash));
            // Flash reads as 96 when asked for as a byte, but asking for an int is refused rather
            // than widened.
            Assert.Throws<InvalidCastException>(() => EnumConvert<ToSPrecedence>.ToNumericValue<int>(ToSPrecedence.Flash));
            // int is not an enum type, so the conversion is refused.
            Assert.Throws<InvalidCastException>(() => EnumConvert<int>.ToEnum("1"));

            var flags = LogEventType.Error | LogEventType.Warning;
            Assert.True(EnumHelper.IsDefined(flags) && ((Enum)flags).IsDefined());
            // A combination of defined flags counts as defined, but 32 for LogEventType and 9 for
            // Parity do not.
            Assert.False(EnumHelper.IsDefined((LogEventType)32) || ((Enum)(LogEventType)32).IsDefined());
            Assert.False(EnumHelper.IsDefined((Parity)9) || ((Enum)(Parity)9).IsDefined());
            Assert.True(EnumExtensionsEx.HasFlag(flags, 6) && !EnumExtensionsEx.HasFlag(flags, LogEventType.Critical));
        }

        [Fact]
        public void ByteArraySearch_FindsFirstLastAndAllMatches()
        {
            var data = new byte[] { 1, 2, 3, 1, 2, 3, 1, 2 };
            var p = new byte[] { 1, 2 };
            Assert.Equal(0, data.IndexOf(p));
            // Searches the 7 bytes from index 1 and returns the absolute index 3. From index 4
            // with length 2 only {2, 3} is searched, so the {3, 1} at index 5 is not found.
            Assert.Equal(3, data.IndexOf(1, 7, p));
            Assert.Equal(-1, data.IndexOf(4, 2, new byte[] { 3, 1 }));
            Assert.Equal(6, data.LastIndexOfInternal(0, 8, p));
            Assert.Equal(new[] { 0, 3, 6 }, data.AllIndexOfInternal(0, 8, p));
            Assert.True(data.StartsWith(3, new byte[] { 1, 2, 3 }));
            // From index 7 only one byte remains for a two-byte prefix, and the method throws
            // instead of returning false.
            Assert.Throws<IndexOutOfRangeException>(() => data.StartsWith(7, p));
            Assert.Equal(new byte[] { 3, 1 }, data.CopySegment(2, 2));
        }

        [Fact]
        public void ValueBytesAsciiNamesAndRethrow()
        {
            Assert.Equal(-12.345m, NumConvert.DecimalFromBits(NumConvert.GetBits(-12.345m)));
            // A decimal's bits take 16 bytes, so 15 bytes are refused.
            Assert.Throws<ArgumentOutOfRangeException>(() => NumConvert.DecimalFromBits(new byte[15]));
            Assert.Equal(BitConverter.GetBytes(0x01020304), ((ValueType)0x01020304).ToValueTypeMemory());
            // Each row reads as a three-digit decimal, the hex value, the character and a name. CR
            // has a blank character column, and A has no name.
            Assert.Equal("013 0x0D   CR", ASCIITable.Get(13).ToString());
            Assert.Equal("065 0x41 A ", ASCIITable.Get(65).ToString());
            Assert.True(DBNull.Value.IsDBNull() && !((object)null).IsDBNull());

            // Rethrow throws the exception itself, its first trace kept.
            Exception thrown = Record.Exception(new Action(() => throw new InvalidOperationException("first")));
            Assert.Same(thrown, Record.Exception(() => thrown.Rethrow()));
            // The rethrown exception's trace carries the helper's marker text.
            Assert.Contains(ExceptionHelper.PRESERVE_ADDITIONAL_TEXT, thrown.StackTrace);
        }
    }
}
