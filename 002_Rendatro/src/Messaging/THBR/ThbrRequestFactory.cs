/*
 * Builds the requests sent to the device, one per command code; a code is a tab-separated group
 * and sub-command such as "2\t4", and a few codes add a third selector. Commands without arguments
 * are cached in Lazy<ThbrMessage> fields, so each one is created on first use and every later
 * access returns that same instance. Commands with arguments build a new message on each call. All
 * requests go to address 255. The code strings must stay in step with the prefixes matched by
 * ThbrUtil.GetMessageID, because that match sets each message's ID and, through it, which response
 * cast accepts the answer.
 */
using System;
using Rendatro.Messaging.Core;
using Rendatro.Messaging.THB;

namespace Rendatro.Messaging.THBR
{
    public static class ThbrRequestFactory
    {
        #region 0-ODCZYT POZIOMU BATERII

        /// <summary>
        /// Lazy's default thread-safe mode builds the message only once, even when several threads
        /// reach it first at the same time. Because the instance is shared, any change a caller
        /// makes to its state is seen by every later caller.
        /// </summary>
        static readonly Lazy<ThbrMessage> _GetPoziomBaterii = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("0\t1", 255));
        public static ThbrMessage GetPoziomBaterii { get { return _GetPoziomBaterii.Value; } }

        #endregion

        #region 2-ZEGAR

        static readonly Lazy<ThbrMessage> _GetZegarRTC = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("2\t4", 255));
        public static ThbrMessage GetZegarRTC { get { return _GetZegarRTC.Value; } }

        static readonly Lazy<ThbrMessage> _GetZegarStatus = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("2\t5", 255));
        public static ThbrMessage GetZegarStatus { get { return _GetZegarStatus.Value; } }

        /// <summary>
        /// The time is sent as the 12-character hex string from ThbrUtil.DateTimeToHex, so only
        /// whole seconds are carried and only years 1900 to 2155 survive the byte encoding.
        /// </summary>
        public static ThbrMessage SetZegarRTC(DateTime dt)
        {
            return ThbrMessage.CreateRequest("2\t3", ThbrUtil.DateTimeToHex(dt), 255);
        }

        #endregion

        #region 3 Sys

        static readonly Lazy<ThbrMessage> _GetIdentyfikacja = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("3\t0", 255));
        public static ThbrMessage GetIdentyfikacja  { get { return _GetIdentyfikacja.Value; } }

        static readonly Lazy<ThbrMessage> _GetWersjaProgramu = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("3\t1", 255));
        public static ThbrMessage GetWersjaProgramu { get { return _GetWersjaProgramu.Value; } }

        static readonly Lazy<ThbrMessage> _SetRestartModulu = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("3\t2", 255));
        public static ThbrMessage SetRestartModulu { get { return _SetRestartModulu.Value; } }

        #endregion 

        #region 4-Module

        static readonly Lazy<ThbrMessage> _GetKalibracjaLoad = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("4\t0", 255));
        public static ThbrMessage GetKalibracjaLoad  { get { return _GetKalibracjaLoad.Value; } }

        /// <summary>
        /// A new message is built on each call because the sensor number is part of the data.
        /// </summary>
        public static ThbrMessage GetKalibracja(int sensorID)
        {
            return ThbrMessage.CreateRequest("4\t1", sensorID.ToString(), 255);
        }

        /// <summary>
        /// Uses the params constructor instead of CreateRequest, because this command has five
        /// arguments and CreateRequest takes at most three. That constructor also uses address 255.
        /// Values go out in the order sensor, T1_water, T2_air, humidity, pressure.
        /// </summary>
        public static ThbrMessage SetKalibracja(int sensorID, double T1_water, double T2_air, double humidity, double pressure)
        {
            return new ThbrMessage("4\t2", sensorID.ToString(), T1_water.ToStringInvariant(),
                T2_air.ToStringInvariant(), humidity.ToStringInvariant(), pressure.ToStringInvariant());

        }

        #endregion 

        #region 5-Config

        static readonly Lazy<ThbrMessage> _GetWartosciCzujnikow = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t0", 255));
        public static ThbrMessage GetWartosciCzujnikow { get { return _GetWartosciCzujnikow.Value; } }

        static readonly Lazy<ThbrMessage> _GetConfig = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t1", 255));
        public static ThbrMessage GetConfig  { get { return _GetConfig.Value; } }

        /// <summary>
        /// Also built through the constructor, with the three integers in the order of the
        /// parameters.
        /// </summary>
        public static ThbrMessage SetConfig(int water_pump_time, int flash_seve_interval, int flash_save_interval_vbat)
        {
           return new ThbrMessage("5\t2", water_pump_time.ToString(), flash_seve_interval.ToString(), flash_save_interval_vbat.ToString());
        }

        static readonly Lazy<ThbrMessage> _SetConfigDefault = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t3", 255));
        public static ThbrMessage SetConfigDefault { get { return _SetConfigDefault.Value; } }

        /// <summary>
        /// The pump commands share "5\t4" and differ only in a third part. 0, 1 and 2 map to
        /// GetPompkaStatus, SetPompkaON and SetPompkaOFF in GetMessageID.
        /// </summary>
        static readonly Lazy<ThbrMessage> _GetPompkaStatus = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t4\t0", 255));
        public static ThbrMessage GetPompkaStatus { get { return _GetPompkaStatus.Value; } }

        static readonly Lazy<ThbrMessage> _SetPompkaON = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t4\t1", 255));
        public static ThbrMessage SetPompkaON{ get { return _SetPompkaON.Value; } }

        static readonly Lazy<ThbrMessage> _SetPompkaOFF = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t4\t2", 255));
        public static ThbrMessage SetPompkaOFF { get { return _SetPompkaOFF.Value; } }


        /// <summary>
        /// Flash writability also uses a third part: 0 for OFF, 1 for ON.
        /// </summary>
        static readonly Lazy<ThbrMessage> _SetFlashWritableOFF = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t5\t0", 255));
        public static ThbrMessage SetFlashWritableOFF { get { return _SetFlashWritableOFF.Value; } }

        static readonly Lazy<ThbrMessage> _SetFlashWritableON = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t5\t1", 255));
        public static ThbrMessage SetFlashWritableON { get { return _SetFlashWritableON.Value; } }

        /// <summary>
        /// Group 6 codes are declared in this region too; GetMessageID maps each of them by the
        /// same prefix rule.
        /// </summary>
        static readonly Lazy<ThbrMessage> _GetFlashNext = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("6\t3", 255));
        public static ThbrMessage GetFlashNext { get { return _GetFlashNext.Value; } }

        static readonly Lazy<ThbrMessage> _GetFlashPrevious = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("6\t4", 255));
        public static ThbrMessage GetFlashPrevious { get { return _GetFlashPrevious.Value; } }

        static readonly Lazy<ThbrMessage> _SetFlashFormat = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("6\t6", 255));
        public static ThbrMessage SetFlashFormat { get { return _SetFlashFormat.Value; } }

        static readonly Lazy<ThbrMessage> _GetFlashOldest = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("6\t7", 255));
        public static ThbrMessage GetFlashOldest { get { return _GetFlashOldest.Value; } }

        static readonly Lazy<ThbrMessage> _GetFlashNewest = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("6\t8", 255));
        public static ThbrMessage GetFlashNewest { get { return _GetFlashNewest.Value; } }

        static readonly Lazy<ThbrMessage> _GetFlashCount = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("6\t9", 255));
        public static ThbrMessage GetFlashCount { get { return _GetFlashCount.Value; } }

        /// <summary>
        /// The record number is sent as a decimal string.
        /// </summary>
        public static ThbrMessage GetFlashByID(int id)
        {
            return ThbrMessage.CreateRequest("6\t1", id.ToString(), 255);
        }

        /// <summary>
        /// The date uses the same 12-character hex form as SetZegarRTC.
        /// </summary>
        public static ThbrMessage GetFlashByDate(DateTime dt)
        {
            return ThbrMessage.CreateRequest("6\t2", ThbrUtil.DateTimeToHex(dt), 255);
        }
        static readonly Lazy<ThbrMessage> _GetDeviceState = new Lazy<ThbrMessage>(() => ThbrMessage.CreateRequest("5\t6", 255));
        public static ThbrMessage GetDeviceState { get { return _GetDeviceState.Value; } }

        /// <summary>
        /// The boundary date is sent in the same hex form, under code "6\t5".
        /// </summary>
        public static ThbrMessage SetFlashClearOlder(DateTime dt)
        {
            return ThbrMessage.CreateRequest("6\t5", ThbrUtil.DateTimeToHex(dt), 255);
        }

        #endregion

    }
}
