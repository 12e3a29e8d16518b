using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Security;
using System.Linq;
using System;

using Rendatro.Utility;
using Rendatro.Localization;

namespace System
{
    /// <summary>
    /// The *Internal methods skip argument checks; callers must keep startIndex and count inside
    /// the array and pass a non-empty pattern.
    /// </summary>
    public static class ArrayExtensionsEx
    {
        public static bool StartsWith(this byte[] array, int startIndex, byte[] value)
        {
            if (value == null) throw new ArgumentNullException("value");
            // The window checked is value.Length bytes from startIndex, so the pattern must fit in
            // the array.
            ExceptionHelper.Validate(array, startIndex, value.Length);
            return StartsWithInternal(array, startIndex, value);
        }

        /// <summary>
        /// An empty pattern returns false, not true. n is tested before array[startIndex], so an
        /// empty pattern at startIndex == array.Length never reads past the end.
        /// </summary>
        public static bool StartsWithInternal(this byte[] array, int startIndex, byte[] value)
        {
            int n = value.Length;
            if (n == 0 || array[startIndex] != value[0])
                return false;

            if (n == 1)
            {
                return true;
            }
            else
            {
                int end = startIndex + n;
                // i starts one past startIndex and j is pre-incremented, so array[i] pairs with
                // value[i - startIndex]. With startIndex 4 and n 3 it compares array[5]/value[1]
                // and array[6]/value[2].
                for (int i = startIndex + 1, j = 0; i < end; i++)
                {
                    if (array[i] != value[++j]) return false;
                }
            }
            return true;
        }

        public static int LastIndexOfInternal(this byte[] array, int startIndex, int count, byte[] value)
        {
            byte valueFirstByte = value[0];
            int actualLastIndex = -1;
            // The scan runs backwards from the last position where the whole pattern still fits.
            // With startIndex 0, count 10 and a 3-byte pattern it starts at 7.
            for (int i = startIndex + count - value.Length; i >= startIndex; i--)
            {
                if (array[i] == valueFirstByte && array.StartsWithInternal(i, value))
                {
                    actualLastIndex = i;
                    break;
                }
            }
            if (actualLastIndex > -1)
            {
                // The count spans from the found index to the end of the window. With startIndex
                // 2, count 10 and a match at 7 it is 10 - 5 = 5, covering 7..11.
                actualLastIndex = IndexOfInternal(array, actualLastIndex, count - (actualLastIndex - startIndex), value);
            }
            return actualLastIndex;
        }

        /// <summary>
        /// Gets all the occurrences of the specified pattern.
        /// </summary>
        /// <param name="array">The byte array where to search.</param>
        /// <param name="value">The pattern value to search.</param>
        /// <returns>An array of integer containing the indexes of all occurrences found.</returns>
        public static int[] AllIndexOfInternal(this byte[] array, int startIndex, int count, byte[] value)
        {
            List<int> indexResults = new List<int>();

            int currIndex = 0;
            int currStartIndex = startIndex;
            int currCount = count;
            int valueLen = value.Length;
            bool hasResult;
            do
            {
                currIndex = IndexOfInternal(array, currStartIndex, currCount, value);
                if (currIndex > -1)
                indexResults.Add(currIndex);

                // Matches do not overlap: the next search starts after the previous match.
                // Searching "AAAA" for "AA" gives 0 and 2.
                currStartIndex = currIndex + valueLen;
                // The remaining window after the match. With startIndex 0, count 10, a 3-byte
                // pattern and a match at 4 it leaves 7..9, count 3. A tail shorter than the
                // pattern finds nothing.
                currCount = startIndex + count - currIndex - valueLen;
                hasResult = (currIndex > -1) & currCount > 0;
            }
            while (hasResult);

            return indexResults.ToArray();
        }

        public static int IndexOf(this byte[] array, byte[] value)
        {
            ExceptionHelper.ValidateNulls(array, value);
            // An empty array or empty pattern gives -1, unlike string.IndexOf, which returns 0 for
            // an empty value.
            if (array.Length < 1 || value.Length < 1) return -1;
            else if (value.Length > array.Length) return -1;
            else return IndexOfInternal(array, 0, array.Length, value);
        }

        public static int IndexOf(this byte[] array, int startIndex, int count, byte[] value)
        {
            ExceptionHelper.Validate(array, startIndex, count);
            if (value == null) throw new ArgumentNullException("value");
            // The same -1 rules apply, measured against the count window rather than the whole
            // array.
            if (count < 1 || value.Length < 1) return -1;
            else if (value.Length > count) return -1;
            else return IndexOfInternal(array, startIndex, count, value);
        }

        internal static int IndexOfInternal(this byte[] array, int startIndex, int count, byte[] value)
        {
            // Only the first count - value.Length + 1 positions can start a full match. With count
            // 10 and a 3-byte pattern the candidates are startIndex..startIndex+7.
            int firstOccurrence = IndexOfInternal(array, startIndex, count - value.Length + 1, value[0]);
            while (firstOccurrence > -1)
            {
                if (value.Length == 1) return firstOccurrence; // if value array pattern has only one byte

                int end = firstOccurrence + value.Length;
                bool matched = true;
                for (int i = firstOccurrence, j = 0; i < end; i++)
                {
                    if (array[i] != value[j++]) { matched = false; break; }
                }
                if (matched) return firstOccurrence;

                // Rescan from the next byte over the candidates that are left. With startIndex 0,
                // count 10, length 3 and a failed candidate at 2, the scan covers 3..7.
                firstOccurrence = IndexOfInternal(array, firstOccurrence + 1, startIndex + count - value.Length - firstOccurrence, value[0]);
            }

            return -1;
        }

        internal static int IndexOfInternal(this byte[] array, int startIndex, int count, byte value)
        {
            for (int i = startIndex; i < startIndex + count; i++) if (array[i] == value) return i;
            return -1;
        }

        /// <summary>
        /// Determines if the Array is a null object or empty.
        /// </summary>
        /// <param name="array">This instance.</param>
        /// <returns>True if the array is null or empty. False otherwise.</returns>
        [DebuggerHidden]
        public static bool IsNullOrEmpty(this Array array)
        {
            return array == null || array.Length < 1;
        }

        /// <summary>
        /// Performs the specified action on each element of the array.
        /// </summary>
        /// <param name="array">This array.</param>
        /// <param name="action">The System.Action<T> delegate to perform on each element of the array.</param>
        [DebuggerHidden]
        public static void ForEachEx<T>(this T[] array, Action<T> action)
        {
            // Array.ForEach throws ArgumentNullException for a null array or action.
            Array.ForEach(array, action);
        }

        /// <summary>
        /// Performs the specified action on each element of the enumerable collection.
        /// </summary>
        /// <param name="source">This enumerable instance.</param>
        /// <param name="action">The Action<T> delegate to perform on each element of the enumerable collection.</param>
        [DebuggerHidden]
        public static void ForEachEx<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (action == null) throw new ArgumentNullException("action");

            // The action runs as items are enumerated; an exception from it stops the loop with
            // earlier items already processed.
            foreach (T item in source) action(item);
        }

        /// <summary>
        /// Copy a specific array segment in a new array instance.
        /// </summary>
        /// <param name="array">This array.</param>
        /// <param name="offset">The start segment index of copy.</param>
        /// <param name="count">The count of elements the segment must contain.</param>
        /// <returns>The new instance with the specified segment copied.</returns>
        [SecuritySafeCritical]
        [DebuggerHidden]
        public static T[] CopySegment<T>(this T[] array, int offset, int count)
        {
            if (array == null) throw new ArgumentNullException("array");

            // Buffer.ByteLength accepts only arrays of primitive types, so any other T throws
            // ArgumentException. An empty array makes the divisor zero and throws
            // DivideByZeroException.
            int arrayLen = Buffer.ByteLength(array);
            int actualDataTypeSize = arrayLen / array.Length;
            T[] targetArray = new T[count];
            // offset and count are in elements and are scaled to bytes. On an int[], offset 2 and
            // count 3 copy bytes 8..19.
            Buffer.BlockCopy(array, offset * actualDataTypeSize, targetArray, 0, count * actualDataTypeSize);
            return targetArray;
        }

        /// <summary>
        /// Copy a segment of the specified source byte array to another segment in a new destination byte array.
        /// </summary>
        /// <param name="array">The source array from which will be taked the segment.</param>
        /// <param name="offset">The offset index.</param>
        /// <param name="count">The size to copy.</param>
        /// <returns>The destination array with the copied segment.</returns>
        [DebuggerHidden]
        [SecuritySafeCritical]
        public static byte[] CopyBytesInternal(this byte[] array, int offset, int count)
        {
            byte[] dest = new byte[count];
            // Nothing is checked beforehand; BlockCopy throws ArgumentException when offset +
            // count passes the end of the source.
            Buffer.BlockCopy(array, offset, dest, 0, count); // faster way
            return dest;
        }

        /// <summary>
        /// Copy a segment of bytes from the specified arrays.
        /// </summary>
        /// <param name="array">The source byte array.</param>
        /// <param name="offset">The offset where to start copying.</param>
        /// <returns>A copied segment of the array.</returns>
        [SecuritySafeCritical]
        [DebuggerHidden]
        public static byte[] CopyBytesInternal(this byte[] array, int offset)
        {
            // Copies from offset to the end; offset equal to Length gives an empty array.
            byte[] tmp = new byte[array.Length - offset];
            Buffer.BlockCopy(array, offset, tmp, 0, tmp.Length);
            return tmp;
        }

        [SecuritySafeCritical]
        [DebuggerHidden]
        public static T[] CloneInternal<T>(this T[] array)
        {
            T[] newArray = new T[array.Length];
            // Byte-wise copying limits T to primitive element types, for the same reason as
            // CopySegment.
            Buffer.BlockCopy(array, 0, newArray, 0, Buffer.ByteLength(array));
            return newArray;
        }

        /// <summary>
        /// Wraps the specified array into a ReadOnlyCollection<T> instance.
        /// </summary>
        /// <typeparam name="T">The generic array data type.</typeparam>
        /// <param name="array">This array.</param>
        /// <returns>An instance of ReadOnlyCollection<T> wrapping this array.</returns>
        public static ReadOnlyCollection<T> AsReadOnly<T>(this T[] array)
        {
            // The collection wraps the array without copying it, so later writes to the array show
            // through.
            return Array.AsReadOnly(array);
        }

        #region String Array Ext

        /// <summary>
        /// Concatenates the specified array elements using the specified separator between each element.
        /// </summary>
        /// <param name="array">This array.</param>
        /// <param name="separator">
        /// The character to use as separator. 
        /// separator is included in the returned string only if value has more than one element.
        /// </param>
        /// <returns>
        /// A string that consists of the elements of array delimited by the separator character.
        /// -or- Empty if array has no elements.
        /// </returns>
        public static string Join(this string[] array, string separator)
        {
            // A null element joins as an empty string; a null array throws ArgumentNullException.
            return string.Join(separator, array);
        }
        #endregion
    }
}
