/*
 * Converts times to and from the 12-character hex form used in the command data, and maps a data
 * string to its ThbrMessageID. DateTimeToHex writes six values as two uppercase hex digits each,
 * in the order day, zero-based month, years since 1900, hour, minute, second. DateTimeFromHex
 * reads the same positions and undoes the month and year offsets.
 */
using System;
using System.Text;


namespace Rendatro.Messaging.THBR
{
    public static class ThbrUtil
    {
        public static string DateTimeToHex(DateTime dt)
        {
            StringBuilder sb = new StringBuilder();
            // Each part is cast to byte, which wraps in the default unchecked context, so years
            // outside 1900 to 2155 do not round-trip. Milliseconds and DateTimeKind are dropped.
            // Example: day 5 gives "05", month 3 is stored as 2 and gives "02", hour 14 gives
            // "0E".
            sb.AppendFormat("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}{5:X2}",
                (byte)dt.Day, (byte)(dt.Month-1), (byte)(dt.Year-1900), (byte)dt.Hour, (byte)dt.Minute, (byte)dt.Second );
            return sb.ToString();
        }

        /// <summary>
        /// Reads only the first 12 characters. A shorter string makes Substring throw
        /// ArgumentOutOfRangeException, a non-hex pair makes Convert.ToInt32 throw FormatException,
        /// and an impossible day or month makes the DateTime constructor throw. The result has
        /// DateTimeKind.Unspecified.
        /// </summary>
        public static DateTime DateTimeFromHex(string hex)
        {
            int[] v=new int[6];
            v[0] = Convert.ToInt32(hex.Substring(0, 2), 16);
            v[1] = Convert.ToInt32(hex.Substring(2, 2), 16)+1;
            v[2] = Convert.ToInt32(hex.Substring(4, 2), 16)+1900;
            v[3] = Convert.ToInt32(hex.Substring(6, 2), 16);
            v[4] = Convert.ToInt32(hex.Substring(8, 2), 16);
            v[5] = Convert.ToInt32(hex.Substring(10, 2), 16);
            return new DateTime(v[2], v[1], v[0], v[3], v[4], v[5]);
        }

        /// <summary>
        /// Matches by prefix in the order written, and the first matching line wins. For example,
        /// "6\t1\t42" from GetFlashByID maps to GetFlashByID. A null message throws
        /// NullReferenceException, and a data string that matches none of the prefixes returns -1
        /// cast to ThbrMessageID.
        /// </summary>
        public static ThbrMessageID GetMessageID(string message)
        {
            if (message.StartsWith("0\t1")) return ThbrMessageID.GetPoziomBaterii;
            else if (message.StartsWith("2\t5")) return ThbrMessageID.GetZegarStatus;
            else if (message.StartsWith("2\t4")) return ThbrMessageID.GetZegarRTC;
            else if (message.StartsWith("2\t3")) return ThbrMessageID.SetZegarRTC;
            else if (message.StartsWith("3\t0")) return ThbrMessageID.GetIdentyfikacja;
            else if (message.StartsWith("3\t1")) return ThbrMessageID.GetWersjaProgramu;
            else if (message.StartsWith("3\t2")) return ThbrMessageID.SetRestartModulu;
            else if (message.StartsWith("4\t0")) return ThbrMessageID.GetKalibracjaLoad;
            else if (message.StartsWith("4\t1")) return ThbrMessageID.GetKalibracja;
            else if (message.StartsWith("4\t2")) return ThbrMessageID.SetKalibracja;
            else if (message.StartsWith("5\t0")) return ThbrMessageID.GetWartosciCzujnikow;
            else if (message.StartsWith("5\t1")) return ThbrMessageID.GetConfig;
            else if (message.StartsWith("5\t2")) return ThbrMessageID.SetConfig;
            else if (message.StartsWith("5\t3")) return ThbrMessageID.SetConfigDefault;
            else if (message.StartsWith("5\t4\t0")) return ThbrMessageID.GetPompkaStatus;
            else if (message.StartsWith("5\t4\t1")) return ThbrMessageID.SetPompkaON;
            else if (message.StartsWith("5\t4\t2")) return ThbrMessageID.SetPompkaOFF;
            else if (message.StartsWith("5\t5\t1")) return ThbrMessageID.SetFlashWritableON;
            else if (message.StartsWith("5\t5\t0")) return ThbrMessageID.SetFlashWritableOFF;
            else if (message.StartsWith("6\t1")) return ThbrMessageID.GetFlashByID;
            else if (message.StartsWith("6\t2")) return ThbrMessageID.GetFlashByDate;
            else if (message.StartsWith("6\t3")) return ThbrMessageID.GetFlashNext;
            else if (message.StartsWith("6\t4")) return ThbrMessageID.GetFlashPrevious;
            else if (message.StartsWith("6\t5")) return ThbrMessageID.SetFlashClearOlder;
            else if (message.StartsWith("6\t6")) return ThbrMessageID.SetFlashFormat;
            else if (message.StartsWith("6\t7")) return ThbrMessageID.GetFlashOldest;
            else if (message.StartsWith("6\t8")) return ThbrMessageID.GetFlashNewest;
            else if (message.StartsWith("6\t9")) return ThbrMessageID.GetFlashCount;
            else if (message.StartsWith("5\t6")) return ThbrMessageID.GetDeviceState;
            else return (ThbrMessageID)(-1);
        }
    }
}
