using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Rendatro.Messaging.CommonBase;
using Rendatro.Messaging.Core;

namespace Rendatro.Messaging.R_WLC_X
{
    /// <summary>
    /// Message format used in communication with Rendatro's R, WLC and X scales.
    /// </summary>
    /// \ingroup MessageClass_R_WLC_X
    public class R_WLC_X_Message : MessageBase<R_WLC_X_MessageSubclass>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="R_WLC_X_Message"/> class.
        /// </summary>
        public R_WLC_X_Message()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="R_WLC_X_Message"/> class.
        /// </summary>
        /// <param name="address">The destination address.</param>
        /// <param name="messageSubclass">The message subclass.</param>
        /// <param name="responseState">State of the response to previous message.</param>
        /// <param name="data">The data.</param>
        public R_WLC_X_Message(byte address, R_WLC_X_MessageSubclass messageSubclass, int responseState, params string[] data) 
            : base(address, messageSubclass, responseState, data)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="R_WLC_X_Message"/> class.
        /// </summary>
        /// <param name="address">The destination address.</param>
        /// <param name="messageSubclass">The message subclass.</param>
        /// <param name="data">The data.</param>
        public R_WLC_X_Message(byte address, R_WLC_X_MessageSubclass messageSubclass, params string[] data) 
            : base(address, messageSubclass, data)
        {
        }
        #endregion
    }
}
