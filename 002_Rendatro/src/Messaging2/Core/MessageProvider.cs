/*
 * Base for converting messages of type TMessage to and from bytes. Derived providers implement the
 * binary conversions and the matching members, and this class only holds the text Encoding they
 * should use, which starts as UTF-8.
 */
using System;

namespace Rendatro.Messaging2.Core
{
    public abstract class MessageProvider<TMessage>
        : IMessageProvider<TMessage>
    {
        public MessageProvider() { }

        private System.Text.Encoding m_encoding = DefaultEncoding;

        #region IMessageProvider<TMessage> Members

        public virtual System.Text.Encoding Encoding
        {
            get { return m_encoding; }
            // Assigning null restores DefaultEncoding, so Encoding never returns null.
            set
            {
                if (value == null)
                    value = DefaultEncoding;

                m_encoding = value;
            }
        }

        public abstract TMessage MessageFromBinary(ArraySegment<byte> messageContent);

        public abstract ArraySegment<byte> MessageToBinary(TMessage message);

        public static readonly System.Text.Encoding DefaultEncoding = System.Text.Encoding.UTF8;

        #endregion

        #region IMessageMatchable<TMessage> Members

        public abstract bool MessageSupportMatching
        {
            get;
        }

        public abstract bool IsMatch(TMessage leftMessage, TMessage rightMessage);

        #endregion
    }
}
