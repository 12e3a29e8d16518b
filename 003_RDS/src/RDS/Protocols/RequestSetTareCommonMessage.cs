/*
 * Builds the UT request, which carries the tare value to set.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using Rendatro.Localization;
namespace RDS.Protocols
{
    public class RequestSetTareCommonMessage : RequestCommonMessage
    {
        public RequestSetTareCommonMessage() : base("UT")
        {
            
        }

        double _Tare = 0;
        
        [LocalizedCategory("MESSAGE")]
        [LocalizedDisplayName("Tare")]
        [LocalizedDescription("Set new value of tare")]
        [RefreshProperties(RefreshProperties.All)]
        public double TareToSet
        {
            get
            {
                return _Tare;
            }
            set
            {
                _Tare = value;
            }
        }

        internal override string BuildFullFrame()
        {
            // InvariantCulture keeps a dot as the decimal separator whatever the machine locale,
            // so 1.5 always gives "UT 1.5\r\n" and never "UT 1,5\r\n".
            return String.Format("{0} {1}\r\n", this.Command, TareToSet.ToString( CultureInfo.InvariantCulture));
        }
    }
}
