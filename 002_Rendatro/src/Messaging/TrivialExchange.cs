/*
 * Sets up a message exchange for TrivialMessage with the default envelopment, either without a
 * stream or over a given ManagedStream.
 */
using Rendatro.Messaging.Core;
using Rendatro.Streams;

namespace Rendatro.Messaging
{
    public class TrivialExchange : MessageExchange<TrivialMessage>
    {
        public TrivialExchange()
            : base(MessageEnvelopment.DefaultEnvelopment(), null)
        {
        }

        public TrivialExchange(ManagedStream stream)
            : base(MessageEnvelopment.DefaultEnvelopment(), stream)
        {
        }
    }
}
