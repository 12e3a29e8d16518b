/*
 * Builds a threshold-setting request with one double argument. The caller supplies the command
 * name.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Rendatro.Localization;
using RDSLib.RadProtocols.CMP;

namespace RDS.Protocols
{
    public class RequestSetThresholdCommonMessage : RequestCommonMessage
    {

        public RequestSetThresholdCommonMessage(string cmd) : base(cmd)
        {
            
        }

        private double _Threshold = 0;

        [LocalizedCategory("MESSAGE")]
        [LocalizedDescription("Set new threshold")]
        [LocalizedDisplayName("Threshold")]
        [RefreshProperties(RefreshProperties.All)]
        public double Threshold
        {
            get
            {
                return _Threshold;
            }
            set
            {
                _Threshold = value;
            }
        }

        internal override string BuildFullFrame()
        {
            // Invariant formatting keeps a dot as the decimal separator, so command "X" with
            // threshold 0.25 gives "X 0.25\r\n" on any locale.
            return String.Format("{0} {1}\r\n", this.Command, Threshold.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
