/*
 * Turns a boxed value into bytes. Primitive type codes go through BitConverter in the machine's
 * byte order, with decimal using its own GetBits extension and DateTime using its Ticks. Other
 * value types are marshalled into a pinned buffer, and unsupported codes yield a shared empty
 * array.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;
using System.Security;
using Rendatro.Utility;

namespace System
{
    /// <summary>
    /// The ValueType extension methods class.
    /// </summary>
    public static class ValueTypeExtensionsEx
    {
        /// <summary>
        /// Gets the memory representation of the value in a byte array.
        /// </summary>
        /// <param name="vt">The value to convert.</param>
        /// <returns>The byte array representation of the value, empty if the type is not supported.</returns>
        [Pure]
        public static byte[] ToValueTypeMemory(this ValueType vt)
        {
            switch(Convert.GetTypeCode(vt))
            {
                case TypeCode.Boolean: return BitConverter.GetBytes((bool)vt);
                case TypeCode.Byte: return BitConverter.GetBytes((byte)vt);
                case TypeCode.Char: return BitConverter.GetBytes((char)vt);
                // Only the tick count is written, so DateTime.Kind is not part of the bytes.
                case TypeCode.DateTime: return BitConverter.GetBytes(((DateTime)vt).Ticks);
                case TypeCode.Decimal: return ((decimal)vt).GetBits();
                case TypeCode.Double: return BitConverter.GetBytes((double)vt);
                case TypeCode.Int16: return BitConverter.GetBytes((short)vt);
                case TypeCode.Int32: return BitConverter.GetBytes((int)vt);
                case TypeCode.Int64: return BitConverter.GetBytes((long)vt);
                case TypeCode.SByte: return BitConverter.GetBytes((sbyte)vt);
                case TypeCode.Single: return BitConverter.GetBytes((float)vt);
                case TypeCode.UInt16: return BitConverter.GetBytes((ushort)vt);
                case TypeCode.UInt32: return BitConverter.GetBytes((uint)vt);
                case TypeCode.UInt64: return BitConverter.GetBytes((ulong)vt);
                // Structs and other non-primitive value types report TypeCode.Object and take the
                // marshalling path, so their layout must be one Marshal.SizeOf accepts.
                case TypeCode.Object: return StructureToBytes(vt);
                // A null vt gives TypeCode.Empty and lands here, so every caller gets the same
                // zero-length array instance.
                default: return emptyMemory;
            }
        }
        private static byte[] emptyMemory = new byte[0];

        [SecurityCritical, SuppressUnmanagedCodeSecurity]
        internal static byte[] StructureToBytes(object valueTypeObject)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(valueTypeObject);
            byte[] bytes = new byte[size];

            // Pinning stops the garbage collector from moving the array while its raw address is
            // in use; the finally block frees the handle on every path.
            GCHandle bytesHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                IntPtr bytesPtr = Marshal.UnsafeAddrOfPinnedArrayElement(bytes, 0);
                // The false argument is used because the buffer is newly allocated, so there is no
                // earlier content whose references would need releasing.
                Marshal.StructureToPtr(valueTypeObject, bytesPtr, false);
                return bytes;
            }
            catch
            {
                throw;
            }
            finally
            {
                bytesHandle.Free();
            }
        }
    }
}
