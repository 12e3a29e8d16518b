/*
 * Base for parsed replies. It derives from RequestCommonMessage but returns the received frame as
 * FullFrame instead of rebuilding it, and it exposes the frame's result state, its bytes and a hex
 * dump. Its parse hook takes the first space-separated word as Command.
 */
using System;
using System.Text;
using System.ComponentModel;
using RDSLib.RadProtocols.CMP;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class ResponseCommonMessage : RequestCommonMessage
    {
        public ResponseCommonMessage() : base("")
        {
        
        }

        [LocalizedDescription("It indicates the status of an operation result")]
        [LocalizedCategory("RESPONSE RESULT")]
        [LocalizedDisplayName("Response State")]
        public CMPResponseState ResponseState
        {
            get
            {
                // Evaluated by CMPResponseHelper from the raw frame on each read, so it always
                // reflects the frame SetFullFrame stored last.
                return CMPResponseHelper.GetResponseState(_FullFrame);
            }
        }

        [LocalizedCategory("RESPONSE RESULT")]
        [Browsable(true)]
        public override string FullFrame
        {
            get
            {
                return _FullFrame;
            }
        }

        [LocalizedCategory("RESPONSE RESULT")]
        public byte[] FullFrameAsBytes
        {
            get
            {
                return MessageBase.TextEncoding.GetBytes(_FullFrame);
            }
        }

        [LocalizedCategory("RESPONSE RESULT")]
        public string FullFrameAsHEX
        {
            get
            {
                // BitConverter gives dash-separated byte pairs, so "OK" becomes "4F-4B".
                return BitConverter.ToString(FullFrameAsBytes);
            }
        }

        internal override void DoResponseTypowana()
        {
            // The frame is split on single spaces. A frame with no space becomes Command whole,
            // trailing CRLF included.
            Command = _FullFrame.Split(' ')[0];
        }
    
    }
}
