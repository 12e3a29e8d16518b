/*
 * Parses a serial-number reply. The first space-separated token becomes Command, and when the
 * result is Ok the third token, trimmed, becomes SerialNumber.
 */
using System;
using RDSLib.RadProtocols.CMP;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class ResponseSerialNoCommonMessage : ResponseCommonMessage
    {
        string _SerialNumber;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Scale Serial number")]
        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            internal set
            {
                _SerialNumber = value;
            }
        }

        internal override void DoResponseTypowana()
        {
            string[] frame = this._FullFrame.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            Command = frame[0];

            if (ResponseState != CMPResponseState.Ok) return;

            // The second token is skipped. A frame with fewer than three tokens throws
            // IndexOutOfRangeException here.
            SerialNumber = frame[2].Trim();
        }
    
    }
}
