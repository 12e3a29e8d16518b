/*
 * Checks that a received ThbrMessage answers a given command, and turns its data fields into typed
 * values. IsResponseTo and HasResponseStateOk report problems by returning false. Each CastAs
 * method that calls CheckResponseOK instead throws InvalidOperationException, unless the message
 * is a non-null response with a non-negative state and the expected ID. The casts then read the
 * value right after the two-part command code, at Data index 2, or pass Data with start index 2 to
 * a result type's constructor.
 */
using Rendatro.Messaging.Core;
using Rendatro.Messaging.THB;
using Rendatro.Utility;
using System;

namespace Rendatro.Messaging.THBR
{
    public static class ThbrResponseExtensions
    {
        public static bool IsResponseTo(this ThbrMessage message, ThbrMessageID id)
        {
            return message != null && message.Direction == RendatroMessage.MessageDirection.Response && message.MessageID == id;
        }

        /// <summary>
        /// Because of short-circuiting, ResponseState is read only for a non-null response that
        /// carries the right ID.
        /// </summary>
        public static bool HasResponseStateOk(this ThbrMessage message, ThbrMessageID id)
        {
            return IsResponseTo(message, id) && message.ResponseState.Value >= 0;
        }

        #region cast

        public static double CastAsGetPoziomBaterii(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetPoziomBaterii);
            // Conversion failures are not caught here and reach the caller.
            return response.Data[2].ConvertTo<double>();
        }

        public static int CastAsGetFlashCount(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetFlashCount);
            // int.Parse throws FormatException if the field is not an integer.
            return int.Parse(response.Data[2]);
        }
      
        public static string CastAsGetIdentyfikacja(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetIdentyfikacja);
            return response.Data[2];
        }

        public static string CastAsGetWersjaProgramu(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetWersjaProgramu);
            return response.Data[2];
        }

        public static DateTime CastAsGetZegarRTC(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetZegarRTC);
            return ThbrUtil.DateTimeFromHex(response.Data[2]);
        }

        public static bool CastAsGetZegarStatus(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetZegarStatus);
            // Only the exact text "1" gives true; "0", an empty field or any other text gives
            // false.
            return response.Data[2]=="1";
        }

        public static CurrentSensorsResponse CastAsGetWartosciCzujnikow(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetWartosciCzujnikow);
            return new CurrentSensorsResponse(response.Data, 2);
        }

        /// <summary>
        /// CheckResponseOK is not called here, so the data is read whatever its direction, state or
        /// ID, and the caller decides which responses hold a record.
        /// </summary>
        public static StoredSensorsResponse CastAsFlashRecord(this ThbrMessage response)
        {
            return new StoredSensorsResponse(response.Data, 2);
        }

        /// <summary>
        /// Catches every exception, including the one a null response causes, and returns null in
        /// its place.
        /// </summary>
        public static StoredSensorsResponse TryCastAsFlashRecord(this ThbrMessage response)
        {
            try
            {
                return response.CastAsFlashRecord();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static ThbrDeviceState CastAsGetDeviceState(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetDeviceState);
            return EnumConvert<ThbrDeviceState>.ToEnum(response.Data[2]);
        }

        public static THBModule CastAsGetKalibracja(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetKalibracja);
            return new THBModule(response.Data, 2);
        }

        public static ThbrConfigValues CastAsGetConfig(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetConfig);
          return new ThbrConfigValues(response.Data, 2);
        }

        public static int CastAsGetPompkaStatus(this ThbrMessage response)
        {
            CheckResponseOK(response, ThbrMessageID.GetPompkaStatus);
            // Reads index 3, not 2, because this command's code string has three tab-separated
            // parts instead of two.
            return int.Parse(response.Data[3]);
        }
        #endregion

        /// <summary>
        /// Any one of the conditions is enough to throw. For example, a response with state -1 to
        /// the right command still fails.
        /// </summary>
        public static void CheckResponseOK(ThbrMessage response, ThbrMessageID require)
        {
            if (response==null || response.Direction!=RendatroMessage.MessageDirection.Response || response.ResponseState<0 || response.MessageID != require)
                throw new InvalidOperationException("Nie można pobrać odpowiedzi.");
        }
    }
}
