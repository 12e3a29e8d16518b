/*
 * Exchanges RendatroMessage values over a ManagedStream and frames them with a ChecksumEnvelopment
 * built from the chosen encoding.
 */
using System.Text;
using Rendatro.Messaging.Core;
using Rendatro.Streams;

namespace Rendatro.Messaging
{
    public class RendatroExchange : MessageExchange<RendatroMessage>
    {
        public RendatroExchange() 
            : this((ManagedStream)null, MessageEnvelopment.DefaultStringEncoding)
        {
            return;
        }

        public RendatroExchange
            (
                Rendatro.Streams.ManagedStream stream = null,
                Encoding encoding = null
            )
            : base
            (
                new ChecksumEnvelopment(encoding),
                stream
            )
        {
            return;
        }

        /// <summary>
        /// Returning true means any response is accepted as the pair of any request.
        /// </summary>
        protected override bool IsMessagePair(RendatroMessage request, RendatroMessage response)
        {
            return true;
        }
    }
}
