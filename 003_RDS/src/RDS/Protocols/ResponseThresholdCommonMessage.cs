/*
 * Parses a threshold reply laid out as command, value and unit separated by spaces. Value and unit
 * are set only when the result state is Ok; otherwise they keep their earlier values.
 */
using System;
using System.Globalization;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class ResponseThresholdCommonMessage : ResponseCommonMessage
    {

        private string _ThresholdUnit;

        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Threshold unit")]
        public string ThresholdUnit
        {
            get
            {
                return _ThresholdUnit;
            }
            internal set
            {
                _ThresholdUnit = value;
            }
        }

        private double _ThresholdValue;

        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Actual Threshold value")]
        [LocalizedDisplayName("Threshold")]
        public double ThresholdValue
        {
            get
            {
                return _ThresholdValue;
            }
            internal set
            {
                _ThresholdValue = value;
            }
        }

        internal override void DoResponseTypowana()
        {
            string[] frame = this._FullFrame.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            Command = frame[0];

            if (ResponseState != RDSLib.RadProtocols.CMP.CMPResponseState.Ok) return;

            // InvariantCulture makes "0.5" parse as 0.5 whatever the locale. The trimmed token
            // must be a valid float, or Double.Parse throws.
            ThresholdValue = Double.Parse(frame[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);

            // Trim removes the frame's trailing CRLF from the unit. A frame shorter than three
            // tokens throws IndexOutOfRangeException here.
            ThresholdUnit = frame[2].Trim();
        }
    }
}
