/*
 * Builds the BP request, which carries a duration in milliseconds that defaults to 500, written as
 * command, space, value and CRLF.
 */
using System.Linq;
using System.ComponentModel;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class RequestBeepSoundCommonMessage : RequestCommonMessage
    {

        public RequestBeepSoundCommonMessage() : base("BP")
        {
            DurationTime = 500;
        }

        private int _DurationTime;

        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDescription("Activate sound signal. Recommended range <50 - 5000> ms")]
        [LocalizedCategory("MESSAGE")]
        public int DurationTime
        {
            get
            {
                return _DurationTime;
            }
            set
            {
                _DurationTime = value;
            }
        }

        internal override string BuildFullFrame()
        {
            // With the default the frame is "BP 500\r\n". The value is written as set, with no
            // range check here.
            return string.Format("{0} {1}\r\n", this.Command, DurationTime);
        }
    
    }
}
