/*
 * Base for outgoing requests. FullFrame is rebuilt from Command on every read, so subclasses only
 * override BuildFullFrame to append their arguments.
 */
using System.ComponentModel;
using RDSLib.RadProtocols.CMP;

namespace RDS.Protocols
{
    public class RequestCommonMessage : MessageBase
    {

        public RequestCommonMessage(string cmd)
        {
            Command = cmd;
        }

        public RequestCommonMessage()
        {

        }

        internal override string BuildFullFrame()
        {
            // A bare command such as "X" gives "X\r\n". A null Command formats as empty, giving
            // "\r\n".
            return string.Format("{0}\r\n", Command);
        }

        [Browsable(false)]
        public override string FullFrame
        {
            get
            {
                return BuildFullFrame();
            }
        }

        internal override void DoResponseTypowana()
        {
            
        }

    }
}
