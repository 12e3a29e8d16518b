using System;

namespace Rendatro.Utility
{
    public static class MiscUtil
    {
        /// <summary>
        /// XOR of all the bytes, the checksum of the R3 and R4 frames.
        /// </summary>
        public static byte ComputeXOR(byte[] data)
        {
            return ComputeXOR(data, 0, data.Length);
        }

        /// <summary>
        /// XOR of count bytes from offset.
        /// </summary>
        public static byte ComputeXOR(byte[] data, int offset, int count)
        {
            ExceptionHelper.Validate(data, offset, count, true);
            byte xor = 0;
            for (int i = offset; i < offset + count; i++)
                xor ^= data[i];
            return xor;
        }

        /// <summary>
        /// Gets value indicating whether the type of instance declares the attribute T.
        /// </summary>
        public static bool HasAttribute<T>(object instance) where T : Attribute
        {
            return instance != null && HasAttribute<T>(instance.GetType());
        }

        /// <summary>
        /// Gets value indicating whether type declares the attribute T.
        /// </summary>
        public static bool HasAttribute<T>(Type type) where T : Attribute
        {
            return type != null && type.IsDefined(typeof(T), false);
        }
    }
}
