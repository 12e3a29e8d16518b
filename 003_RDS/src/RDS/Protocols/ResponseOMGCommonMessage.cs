/*
 * Parses a working-mode reply. The first word becomes Command, and WorkingMode is set only when
 * the result state is Ok.
 */
using System;
using RDSLib.RadProtocols.CMP;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class ResponseOMGCommonMessage : ResponseCommonMessage
    {

        string _WorkingMode;

        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Actual working mode")]
        [LocalizedDisplayName("Work Mode")]
        public string WorkingMode
        {
            get
            {
                return _WorkingMode;
            }
            internal set
            {
                _WorkingMode = value;
            }
        }

        internal override void DoResponseTypowana()
        {
            // Reset first so that a reply that is not Ok leaves it null.
            WorkingMode = null;

            // A count of 2 keeps everything after the first space together, so "OMG 2 extra\r\n"
            // gives WorkingMode "2 extra" after Trim.
            string[] frame = this._FullFrame.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);

            Command = frame[0];

            if(ResponseState != CMPResponseState.Ok) return;

            WorkingMode = frame[1].Trim();
        }
    
    }
}
