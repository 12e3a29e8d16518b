/*
 * Parses a reply that lists mass values for four platforms separated by semicolons. Each part
 * loses its first two characters and surrounding whitespace. Once all four parts are read, each
 * value gets the result state of that value appended in brackets. Command is not read from the
 * frame.
 */
using System;
using Rendatro.Localization;
using RDSLib.RadProtocols.CMP;

namespace RDS.Protocols
{
    public class ResponseMultiplatformCommonMessage : ResponseCommonMessage
    {

        private string _Platform1;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Mass value on platform 1")]
        [LocalizedDisplayName("Platform 1")]
        public string Platform1
        {
            get
            {
                return _Platform1;
            }
            internal set
            {
                _Platform1 = value;
            }
        }

        private string _Platform2;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Mass value on platform 2")]
        [LocalizedDisplayName("Platform 2")]
        public string Platform2
        {
            get
            {
                return _Platform2;
            }
            internal set
            {
                _Platform2 = value;
            }
        }

        private string _Platform3;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Mass value on platform 3")]
        [LocalizedDisplayName("Platform 3")]
        public string Platform3
        {
            get
            {
                return _Platform3;
            }
            internal set
            {
                _Platform3 = value;
            }
        }

        private string _Platform4;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Mass value on platform 4")]
        [LocalizedDisplayName("Platform 4")]

        public string Platform4
        {
            get
            {
                return _Platform4;
            }
            internal set
            {
                _Platform4 = value;
            }
        }

        internal override void DoResponseTypowana()
        {
            string[] frame = this._FullFrame.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            // Command is fixed to "??" for this reply type.
            Command = "??";

            try
            {

                // Cleared first so that a frame that fails part-way never leaves values from an
                // earlier frame in later platforms.
                Platform1 = null;
                Platform2 = null;
                Platform3 = null;
                Platform4 = null;

                // Substring(2) drops each part's first two characters, so "P1 12.5 kg" gives "12.5
                // kg". With fewer than four parts, or a part shorter than two characters, the
                // exception is swallowed. Platforms read before that point keep their values
                // without a state suffix, and the rest stay null.
                Platform1 = frame[0].Substring(2).Trim();
                Platform2 = frame[1].Substring(2).Trim();
                Platform3 = frame[2].Substring(2).Trim();
                Platform4 = frame[3].Substring(2).Trim();

                // Each value is rated on its own, so "12.5 kg" becomes "12.5 kg [Ok]" when the
                // helper returns Ok for it.
                Platform1 += string.Format(" [{0}]", CMPResponseHelper.GetResponseState(Platform1));
                Platform2 += string.Format(" [{0}]", CMPResponseHelper.GetResponseState(Platform2));
                Platform3 += string.Format(" [{0}]", CMPResponseHelper.GetResponseState(Platform3));
                Platform4 += string.Format(" [{0}]", CMPResponseHelper.GetResponseState(Platform4));
            }
            catch (Exception)
            {
            }

            if (ResponseState != CMPResponseState.Ok) return;
        
        }
    
    }
}
