/*
 * Builds the OMS request, which selects a working mode by its decimal number. The mode defaults to
 * 0 and is written after the command and one space.
 */
using System;
using System.Linq;
using RDSLib.RadProtocols.CMP;
using Rendatro.Localization;
using System.ComponentModel;

namespace RDS.Protocols
{
    public class RequestOMSCommonMessage : RequestCommonMessage
    {

        public RequestOMSCommonMessage() : base("OMS")
        {
            
        }

        private int _WorkingMode = 0;

        [LocalizedCategory("MESSAGE")]
        [LocalizedDisplayName("Work Mode ID")]
        [LocalizedDescription("Set working mode. Decimal value determining working mode number. To see detailed description go to OMI command.")]
        [RefreshProperties(RefreshProperties.All)]
        public int WorkingMode
        {
            get
            {
                return _WorkingMode;
            }
            set
            {
                _WorkingMode = value;
            }
        }

        internal override string BuildFullFrame()
        {
            // Mode 3 gives "OMS 3\r\n", and the default gives "OMS 0\r\n". The number is sent
            // without any range check.
            return string.Format("{0} {1}\r\n", this.Command, WorkingMode);
        }
    }
}
