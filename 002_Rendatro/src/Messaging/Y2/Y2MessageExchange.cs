/*
 * Y2 message exchange built on a ChecksumEnvelopment with the given encoding; the parameterless
 * constructor uses no stream and the default string encoding.
 */
using System;
using Rendatro.Messaging.Core;
using Rendatro.Streams;
using System.Text;

namespace Rendatro.Messaging.Y2
{
	public class Y2MessageExchange : MessageExchange<Y2Message>
	{
		public Y2MessageExchange() : this(null, MessageEnvelopment.DefaultStringEncoding) { }
		public Y2MessageExchange(ManagedStream stream = null, Encoding encoding = null)
			: base(new ChecksumEnvelopment(encoding), stream)
		{ }

		protected override Boolean IsMessagePair(Y2Message request, Y2Message response)
		{
			return base.IsMessagePair(request, response);
		}
	}
}
