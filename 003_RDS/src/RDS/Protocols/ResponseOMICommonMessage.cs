/*
 * Parses a multi-line list of working modes. The frame is split into CRLF lines and the first line
 * becomes Command. When the result is Ok, each line between the first and the last is added to
 * WorkModes and to the CRLF-joined WorkModesList text.
 */
using System;
using System.Collections.Generic;
using RDSLib.RadProtocols.CMP;
using Rendatro.Localization;
using System.ComponentModel;
using Rendatro;

namespace RDS.Protocols
{
    [TypeConverter(typeof(Rendatro.Design.UnsortedConverter))] 
    public class ResponseOMICommonMessage : ResponseCommonMessage
    {

        List<string> _WorkModes = new List<string>();

        [LocalizedDescription("Available working modes")]
        [LocalizedCategory("MESSAGE")]
        public List<string> WorkModes
        {
            get
            {
                return _WorkModes;
            }
        }

        private string _WorkModesList;

        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [LocalizedCategory("MESSAGE")]
        [LocalizedDisplayName("Mode List")]
        [LocalizedDescription("Available working modes")]
        public string WorkModesList
        {
            get
            {
                return _WorkModesList;
            }
            // The empty setter discards edits made in the multiline editor. The text changes only
            // when a frame is parsed.
            set
            {
            }
        }

        internal override void DoResponseTypowana()
        {
            // RemoveEmptyEntries drops blank lines, so the trailing CRLF does not add an empty
            // last entry.
            string[] frame = this._FullFrame.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            Command = frame[0];

            int lineCount = frame.Length;

            // Cleared before the state check so that a failed reply shows no modes from a previous
            // frame.
            _WorkModes.Clear();
            _WorkModesList = null;

            if (ResponseState != CMPResponseState.Ok) return;

            for (int i = 1; i < lineCount - 1; i++)
            {
                _WorkModes.Add(frame[i]);
                _WorkModesList += frame[i] + "\r\n";
            }
        }
    
    }
}
