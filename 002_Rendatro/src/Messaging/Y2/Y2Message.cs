/*
 * Adds a Y2 message subclass to RendatroMessage, read back from the first data item when a frame
 * is parsed.
 */
using System;
using Rendatro.Messaging.Core;
using System.IO;

namespace Rendatro.Messaging.Y2
{
    public class Y2Message : RendatroMessage
    {
        #region Pola
        private Y2MessageSubclass messageSubclass;
        #endregion

        #region Konstruktory
        public Y2Message()
            : base()
        {
        }

        /// <summary>
        /// The subclass is kept only in the property, and Serialize writes Data alone. Callers
        /// therefore put the subclass number in data[0] themselves, as DbMessage.CreateRequest
        /// does.
        /// </summary>
        public Y2Message(byte address, Y2MessageSubclass messageSubclass, int responseState, params string[] data)
            : base(address, responseState, data)
        {
            this.MessageSubclass = messageSubclass;
        }

        public Y2Message(byte address, Y2MessageSubclass messageSubclass, params string[] data)
            : base(address, data)
        {
            this.MessageSubclass = messageSubclass;
        }
        #endregion

        #region Właściwości
        public Y2MessageSubclass MessageSubclass
        {
            get => this.messageSubclass;
            protected internal set => this.messageSubclass = value;
        }
        #endregion

        protected internal override void Deserialize(SerializationInfo content)
        {
            base.Deserialize(content);
            // Runs after the base has split the frame, so Data[0] is the first tab-separated item
            // after the two address characters.
            MessageSubclass = this.Data[0].ConvertTo<Y2MessageSubclass>();
        }

        protected internal override void Serialize(MemoryStream outputStream)
        {
            base.Serialize(outputStream);
        }
    }
}
