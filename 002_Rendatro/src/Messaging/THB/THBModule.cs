/*
 * Holds one THB reading set (water and air temperature, humidity and pressure) parsed with the
 * invariant culture, plus a derived air density. Readings come from a ThbMessage, using its
 * address as ModuleID and data items 2 to 5, or from five consecutive list items starting at
 * offset, with the ID first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rendatro.Messaging.THB
{
    public struct THBModule
    {
        public readonly int ModuleID;
        public readonly double AitTemperature;
		public readonly double WaterTemperature;
		public readonly double Humidity;
		public readonly double Pressure;
		public readonly double Density;

        public THBModule(ThbMessage response)
        {
            ModuleID = response.Address;
            WaterTemperature = Double.Parse(response.Data[2], NumberFormatInfo.InvariantInfo);
            AitTemperature = Double.Parse(response.Data[3], NumberFormatInfo.InvariantInfo);
            Humidity = Double.Parse(response.Data[4], NumberFormatInfo.InvariantInfo);
            Pressure = Double.Parse(response.Data[5], NumberFormatInfo.InvariantInfo);
            // This is the ideal gas law for dry air: Pressure taken as hPa times 100 gives
            // pascals, 287.05 is the dry-air gas constant, and Celsius is shifted to kelvin. For
            // 1013.25 and 20 °C: 101325 / (287.05 × 293.15) ≈ 1.2041.
            Density = Math.Round((Pressure * 100) / (287.05 * (AitTemperature + 273.15)), 4);
        }

        public THBModule(List<String> data, int offset)
        {
            ModuleID = int.Parse(data[offset]);
            WaterTemperature = Double.Parse(data[offset + 1], NumberFormatInfo.InvariantInfo);
            AitTemperature = Double.Parse(data[offset + 2], NumberFormatInfo.InvariantInfo);
            Humidity = Double.Parse(data[offset + 3], NumberFormatInfo.InvariantInfo);
            Pressure = Double.Parse(data[offset + 4], NumberFormatInfo.InvariantInfo);
            Density = Math.Round((Pressure * 100) / (287.05 * (AitTemperature + 273.15)), 4);
        }

        public override string ToString()
        {
            return "{0}[T:{1:0.00} H:{2:0.0} P:{3:0.00}".FormatEx(ModuleID, AitTemperature, Humidity, Pressure);
        }
    }
}
