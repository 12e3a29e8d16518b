/*
 * R_WLC_X message exchange that frames messages with a ChecksumEnvelopment in the chosen text
 * encoding and keeps the base rule for matching responses to requests.
 */
using Rendatro.Messaging.Core;
using Rendatro.Streams;
using System.Text;

namespace Rendatro.Messaging.R_WLC_X
{
    public class R_WLC_X_MessageExchange : MessageExchange<R_WLC_X_Message>
    {
        /// <summary>
        /// Starts without a stream; one can be assigned later through Stream, as DBManagerBase
        /// does.
        /// </summary>
        public R_WLC_X_MessageExchange() : this(null, MessageEnvelopment.DefaultStringEncoding) { }
        public R_WLC_X_MessageExchange(ManagedStream stream = null, Encoding encoding = null)
            : base(new ChecksumEnvelopment(encoding), stream) 
        { }

        /// <summary>
        /// Defers entirely to the base pairing rule.
        /// </summary>
        protected override bool IsMessagePair(R_WLC_X_Message request, R_WLC_X_Message response)
        {
            return base.IsMessagePair(request, response);
        }
    }
}
