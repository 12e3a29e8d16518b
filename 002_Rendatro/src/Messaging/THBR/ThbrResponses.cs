using System;
using System.Collections.Generic;
using Rendatro.Messaging.THB;

namespace Rendatro.Messaging.THBR
{
    /// <summary>
    /// Current readings of the THB modules: one module per five fields (id, water temperature, air
    /// temperature, humidity, pressure).
    /// </summary>
    public class CurrentSensorsResponse
    {
        public readonly List<THBModule> Modules = new List<THBModule>();

        public CurrentSensorsResponse(THBModule module)
        {
            Modules.Add(module);
        }

        public CurrentSensorsResponse(List<string> data, int offset)
        {
            for (int i = offset; i + 5 <= data.Count; i += 5)
                Modules.Add(new THBModule(data, i));
        }
    }

    /// <summary>
    /// A record read from the logger's flash: record id, time (12 hex digits, see ThbrUtil) and the
    /// readings kept as the text they came in.
    /// </summary>
    public class StoredSensorsResponse
    {
        public readonly int RecordID;
        public readonly DateTime Time;
        public readonly string[] Values;

        public StoredSensorsResponse(List<string> data, int offset)
        {
            RecordID = int.Parse(data[offset]);
            Time = ThbrUtil.DateTimeFromHex(data[offset + 1]);
            Values = data.GetRange(offset + 2, data.Count - offset - 2).ToArray();
        }
    }

    /// <summary>
    /// Configuration in the order ThbrRequestFactory.SetConfig sends it.
    /// </summary>
    public class ThbrConfigValues
    {
        public readonly int WaterPumpTime;
        public readonly int FlashSaveInterval;
        public readonly int FlashSaveIntervalVbat;

        public ThbrConfigValues(List<string> data, int offset)
        {
            WaterPumpTime = int.Parse(data[offset]);
            FlashSaveInterval = int.Parse(data[offset + 1]);
            FlashSaveIntervalVbat = int.Parse(data[offset + 2]);
        }
    }
}
