using System;
using Rendatro.Utility;

namespace Rendatro.Messaging
{
    /// <summary>
    /// Zawiera informację na temat wyniku operacji zapisu.
    /// </summary>
    /// <typeparam name="TMessage"></typeparam>
    public class MessageSending<TMessage> : MessageReceiving<bool>
    {
        public readonly TMessage Message;

        internal MessageSending(TMessage message, Action completionCallback = null ) : base(completionCallback)
        {
            // Null is rejected through IsNull, which also works for an unconstrained generic type.
            if (message.IsNull())
                throw new ArgumentNullException("message");

            this.Message = message;
        }
    }
}
