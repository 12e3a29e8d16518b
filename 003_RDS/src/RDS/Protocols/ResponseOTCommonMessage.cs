/*
 * Parses a tare reply laid out as command, value and unit separated by spaces. Value and unit are
 * set only when the result is Ok; otherwise they keep their earlier values.
 */
using System;
using Rendatro.Localization;
using System.Globalization;

namespace RDS.Protocols
{
    public class ResponseOTCommonMessage : ResponseCommonMessage
    {

        private string _TareUnit;

        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Tare values are always send  in adjustment unit")]
        public string TareUnit
        {
            get
            {
                return _TareUnit;
            }
            internal set
            {
                _TareUnit = value;
            }
        }

        private double _TareValue;

        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Actual Tare value")]
        [LocalizedDisplayName("Tare")]
        public double TareValue
        {
            get
            {
                return _TareValue;
            }
            internal set
            {
                _TareValue = value;
            }
        }

        internal override void DoResponseTypowana()
        {
            string[] frame = this._FullFrame.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            Command = frame[0];

            if (ResponseState != RDSLib.RadProtocols.CMP.CMPResponseState.Ok) return;

            // InvariantCulture with NumberStyles.Float makes "1.25" read as 1.25 on any locale and
            // also accepts an exponent such as "1e3". A malformed token throws FormatException out
            // of SetFullFrame.
            TareValue = Double.Parse(frame[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);

            // The unit token can still hold the frame's CRLF until Trim, so "kg\r\n" becomes "kg".
            TareUnit = frame[2].Trim();
        }
    }
}
