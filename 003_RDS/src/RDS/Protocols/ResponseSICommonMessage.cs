/*
 * Parses a weight reply into stability, value and unit. The frame is stripped of CRLF and split on
 * spaces, and the first token becomes Command. When the result is Ok, the last token is the unit
 * and the one before it is the value.
 */
using System;
using RDSLib.RadProtocols.CMP;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class ResponseSICommonMessage : ResponseCommonMessage
    {

        bool m_weightIsStable;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Stability of weight value")]
        public bool WeightIsStable
        {
            get
            {
                return m_weightIsStable;
            }
            internal set
            {
                m_weightIsStable = value;
            }
        }

        private string _WeightUnit;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Unit of weight value")]
        public string WeightUnit
        {
            get
            {
                return _WeightUnit;
            }
            internal set
            {
                _WeightUnit = value;
            }
        }

        private string _WeightValue;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Meas value of weight")]
        public string WeightValue
        {
            get
            {
                return _WeightValue;
            }
            internal set
            {
                _WeightValue = value;
            }
        }

        internal override void DoResponseTypowana()
        {
            // CRLF is removed before splitting so that the unit token carries no line ending.
            string[] frame = this._FullFrame.Replace("\r\n", "").Split(new char[]{' '},  StringSplitOptions.RemoveEmptyEntries);

            Command = frame[0];

            if (ResponseState != CMPResponseState.Ok) return;

            // A '?' anywhere in the raw frame marks the reading unstable.
            WeightIsStable = this._FullFrame.IndexOf('?') < 0;

            // With "SI ? - 12.5 kg" the tokens are [SI, ?, -, 12.5, kg]: the unit is "kg", the
            // value ends up "-12.5", and WeightIsStable is false.
            WeightUnit = frame[frame.Length - 1].Trim();

            WeightValue = frame[frame.Length - 2].Trim();

            // A standalone "-" token just before the value is its sign; a value that is already
            // signed is left as it is.
            if (frame.Length > 2 && frame[frame.Length - 3] == "-" && !WeightValue.StartsWith("-"))
            {
                WeightValue = "-" + WeightValue;
            }

        }
    
    }
}
