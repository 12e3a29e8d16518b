/*
 * Builds the P request, which selects the active platform. The platform defaults to 1.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Rendatro.Localization;

namespace RDS.Protocols
{
    public class RequestSetPlatformCommonMessage : RequestCommonMessage
    {

        public RequestSetPlatformCommonMessage()
            : base("P")
        {
            
        }

        int _Platform = 1;
        
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedDescription("Set active platform number; Range: 1-4")]
        [LocalizedCategory("MESSAGE")]
        [LocalizedDisplayName("Platform")]
        public int Platform
        {
            get
            {
                return _Platform;
            }
            set
            {
                _Platform = value;
            }
        }

        internal override string BuildFullFrame()
        {
            // No space separates the command and the number, so platform 2 gives "P2\r\n". The 1-4
            // range in the description is not enforced here.
            return string.Format("{0}{1}\r\n", this.Command, Platform);
        }
    }
}
