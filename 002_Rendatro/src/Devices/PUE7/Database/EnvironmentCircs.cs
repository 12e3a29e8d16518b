/*
 * Holds one environment reading: an id, a timestamp and eleven float values, each float starting
 * as NaN so that an unassigned value stays NaN. The record goes to and from bytes through the
 * SequentialSerializer hooks. On read, the last three floats are optional, so shorter records that
 * end after ISPressure still decode.
 */
using System;
using System.IO;
using Rendatro.Streaming;

namespace Rendatro.Devices.PUE7.Database
{
    public class EnvironmentCircs : Rendatro.Streaming.SequentialSerializer
    {
        public uint id;
        public DateTime time;
        public Single THBTemperature = Single.NaN;
        public Single THBHumidity = Single.NaN;
        public Single ISTemp1 = Single.NaN;
        public Single ISTemp2 = Single.NaN;
        public Single ISHumidity = Single.NaN;
        public Single THBPressure = Single.NaN;
        public Single THBAirDensity = Single.NaN;
        public Single ISPressure = Single.NaN;
        public Single THBTemperature2 = Single.NaN;
        public Single Vibrations = Single.NaN;
        public Single Noise = Single.NaN;

        /// <summary>
        /// Returns null only when the inherited Serializer reports failure.
        /// </summary>
        public static EnvironmentCircs Create(Byte[] input)
        {
            EnvironmentCircs result = new EnvironmentCircs();
            if (!result.Serializer.Deserialize(input))
                return null;
            return result;
        }


        protected override void DoSerialize(BinaryWriter writer)
        {
            writer.Write(id);
            // Writes the raw tick count. DateTime.FromBinary treats a value with its top two bits
            // clear as plain ticks, so the instant comes back with Kind set to Unspecified.
            writer.Write(time.Ticks);
            writer.Write(THBTemperature);
            writer.Write(THBHumidity);
            writer.Write(ISTemp1);
            writer.Write(ISTemp2);
            writer.Write(ISHumidity);
            writer.Write(THBPressure);
            writer.Write(THBAirDensity);
            writer.Write(ISPressure);
            writer.Write(THBTemperature2);
            writer.Write(Vibrations);//poziom wibracji
            writer.Write(Noise);//poziom halasu
        }

        protected override bool DoDeserialize(BinaryReader reader)
        {
            id = reader.ReadUInt32();
            time = DateTime.FromBinary(reader.ReadInt64());

            THBTemperature = reader.ReadSingle();
            THBHumidity = reader.ReadSingle();
            ISTemp1 = reader.ReadSingle();
            ISTemp2 = reader.ReadSingle();
            ISHumidity = reader.ReadSingle();
            THBPressure = reader.ReadSingle();
            THBAirDensity = reader.ReadSingle();
            ISPressure = reader.ReadSingle();
            // The required part is 44 bytes: 4 for id, 8 for the ticks and 8 floats of 4 each. The
            // optional tail adds 12 more, for 56 in all. If input ends early, the failing
            // ReadSingle throws and the catch swallows it. Fields not yet read keep their NaN
            // initializers, and the method still returns true.
            try
                {
                THBTemperature2 = reader.ReadSingle();
                Vibrations = reader.ReadSingle();
                Noise = reader.ReadSingle();
                }
            catch (Exception) { }

            return true;
        }
    }
}
