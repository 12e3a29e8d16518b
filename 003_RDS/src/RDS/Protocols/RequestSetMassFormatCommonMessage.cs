/*
 * Builds a request whose command name is chosen by the caller and whose single argument is a
 * number-format string. The property grid edits that string with the format-string editor.
 */
using System;
using System.Linq;
using System.ComponentModel;
using RDSLib.RadProtocols.CMP;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class RequestSetMassFormatCommonMessage : RequestCommonMessage
    {

        public RequestSetMassFormatCommonMessage(string cmd)
            : base(cmd)
        {
            
        }

        string _MassFormat = "";

        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Display format for mass value, based on numerics formatting")]
        [Editor("System.Windows.Forms.Design.FormatStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public string MassFormat
        {
            get
            {
                return _MassFormat;
            }
            set
            {
                _MassFormat = value;
            }
        }

        internal override string BuildFullFrame()
        {
            // The format text is sent verbatim after one space, so command "X" with format "0.00"
            // gives "X 0.00\r\n". An empty format still leaves the space before CRLF.
            return string.Format("{0} {1}\r\n", this.Command, MassFormat);
        }
    }
}
