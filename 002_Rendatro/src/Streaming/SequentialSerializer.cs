/*
 * Base for records stored as a flat binary sequence. Subclasses write their fields in DoSerialize
 * and read them back in the same order in DoDeserialize, while this class supplies a UTF-8
 * BinaryWriter or BinaryReader over an in-memory buffer. The byte-array entry points are explicit
 * ISequentialSerializer members reached through the Serializer property, and Create<T> builds an
 * instance and fills it from bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Rendatro.Streaming
{
    public abstract class SequentialSerializer : ISequentialSerializer
    {
        protected static readonly Encoding TextEncoding = Encoding.UTF8;

        protected abstract void DoSerialize(BinaryWriter writer);
        protected abstract bool DoDeserialize(BinaryReader reader);

        public static T Create<T>(byte[] input) where T : SequentialSerializer
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // T needs a public parameterless constructor for Activator to build it.
            T result = Activator.CreateInstance<T>();

            if (!result.Serializer.Deserialize(input))
                return null;

            return result;

        }

        public ISequentialSerializer Serializer
        {
            get { return this; }
        }


        bool ISequentialSerializer.Deserialize(byte[] input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            MemoryStream stream = new MemoryStream(input);
            BinaryReader reader = new BinaryReader(stream, TextEncoding);

            try
            {
                // Input that ends early is accepted with the fields read so far; any other
                // exception reports failure by returning false.
                return DoDeserialize(reader);
            }
            catch (EndOfStreamException) { return true; }
            catch (Exception) { return false; }
            finally
            {
                reader.Close();
                stream.Close();
            }
        }

        byte[] ISequentialSerializer.Serialize()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream, TextEncoding);

            try
            {
                DoSerialize(writer);

                // An empty stream yields an empty array; a serialization exception reaches the
                // caller.
                if (stream.Length < 1)
                    return new byte[0];

                return stream.ToArray();
            }
            catch (Exception) { throw; }
            finally
            {
                writer.Close();
                stream.Close();
            }
        }

        /// <summary>
        /// BinaryWriter.Write(string) rejects null, so null is turned into an empty string.
        /// </summary>
        protected static string SerializedString(string value)
        {
            if (string.IsNullOrEmpty(value)) value = string.Empty;
            
            return value;
        }

        protected static string SerializedString(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) value = string.Empty;

            // Truncates by characters: "ABCDEFGHIJ" with maxLength 4 becomes "ABCD", while a
            // negative maxLength makes Substring throw.
            if (value.Length <= maxLength) return value;

            return value.Substring(0, maxLength);
        }

        /// <summary>
        /// Returns raw ticks; the readers here turn them back with DateTime.FromBinary, which keeps
        /// the ticks and gives Kind Unspecified.
        /// </summary>
        protected static long SerializedDateTime(DateTime value)
        {
            return value.Ticks;
        }

        /// <summary>
        /// Gives the same result as SerializedString with a length, but is public.
        /// </summary>
        public static string LimitStringSize(string value, int maxsize)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            if (value.Length <= maxsize) return value;

            return value.Substring(0, maxsize);
        }   
    }
}
