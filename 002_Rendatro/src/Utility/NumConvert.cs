/*
 * Static helpers that test floats and doubles for NaN or infinity, format numbers with invariant
 * culture, convert between float and double through text, and pack a decimal into 16 bytes and
 * back. They keep no state; TryToSingle wraps ToSingle, and DecimalFromBits reads the layout
 * GetBits writes.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Globalization;
    

namespace Rendatro.Utility
{
    public static class NumConvert
    {
        /// <summary>
        /// Converts float value to double.
        /// </summary>
        /// <param name="value">Float value.</param>
        /// <returns>double value.</returns>
        /// <exception cref="System.OverflowException"></exception>
        public static double ToDouble(float value)
        {
            // Widening goes through invariant text rather than a cast, so the result is the double
            // nearest the float's printed decimal digits, not its exact binary value.
            return double.Parse(value.ToStringInvariant(), 
                NumberStyles.Float | NumberStyles.AllowThousands,   
                NumberFormatInfo.InvariantInfo);
        }

        
        public static Boolean IsValid(float value)
        {
            // True only for finite values.
            return !NumConvert.IsInfinityOrNaN(value);
        }

        public static Boolean IsInfinityOrNaN(float value)
        {
            return Single.IsNaN(value) || Single.IsInfinity(value);
        }

        public static Boolean IsValid(double value)
        {
            return !NumConvert.IsInfinityOrNaN(value);
        }

        public static Boolean IsInfinityOrNaN(double value)
        {
            return Double.IsNaN(value) || Double.IsInfinity(value);
        }

        public static String ToStringInvariant(float value)
        {
            return value.ToString(NumberFormatInfo.InvariantInfo);
        }

        public static String ToStringInvariant(double value)
        {
            return value.ToString(NumberFormatInfo.InvariantInfo);
        }

        public static String ToStringInvariant(decimal value)
        {
            return value.ToString(NumberFormatInfo.InvariantInfo);
        }
        
        public static Single ToSingle(double value)
        {
            return Single.Parse(value.ToStringInvariant(), NumberFormatInfo.InvariantInfo);
        }

        public static bool TryToSingle(double value, ref Single result)
        {
            try
            {
                result = ToSingle(value);
                return true;
            }
            catch
            {
                // result is assigned only on success, so on failure it keeps the caller's value.
                return false;
            }
        }

        /// <summary>
        /// Gets bytes of decmal variable.
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        [DebuggerHidden]
        public static byte[] GetBits(Decimal d)
        {
            Int32[] bits = Decimal.GetBits(d);
            // Each int (low, middle and high 32 bits of the 96-bit integer, then the sign and
            // scale word) goes out low byte first; e.g. -1.5m has bits {15,0,0,0x80010000}, giving
            // bytes 0F 00 00 00 ... 00 00 01 80.
            return new byte[] {
                    (byte)bits[0], (byte)(bits[0] >> 8), (byte)(bits[0] >> 16), (byte)(bits[0] >> 24), 
                    (byte)bits[1], (byte)(bits[1] >> 8), (byte)(bits[1] >> 16), (byte)(bits[1] >> 24), 
                    (byte)bits[2], (byte)(bits[2] >> 8), (byte)(bits[2] >> 16), (byte)(bits[2] >> 24), 
                    (byte)bits[3], (byte)(bits[3] >> 8), (byte)(bits[3] >> 16), (byte)(bits[3] >> 24)
                };
        }

        /// <summary>
        /// Gets decimal variable from memory.
        /// </summary>
        /// <param name="memory16bytes"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public static decimal DecimalFromBits(byte[] memory16bytes)
        {
            if(memory16bytes.IsNull())
                throw new ArgumentNullException("memory16bytes");

            Int32 len = memory16bytes.LengthEx();

            // Exactly 16 bytes, the four ints GetBits emits.
            if (len != 16)
                throw new ArgumentOutOfRangeException("memory16bytes" ,"Require 16 bytes.");

            // BitConverter uses the machine's byte order, so this inverts GetBits on little-endian
            // hosts; the decimal constructor rejects a flags word with bits outside the sign and a
            // 0 to 28 scale.
            return new decimal(new Int32[] { 
				    BitConverter.ToInt32(memory16bytes, 0), 
                    BitConverter.ToInt32(memory16bytes, 4), 
                    BitConverter.ToInt32(memory16bytes, 8), 
                    BitConverter.ToInt32(memory16bytes, 12)});
        }

    }
}
