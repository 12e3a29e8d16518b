/*
 * Message base that carries a typed subclass value of struct type T alongside the address and
 * string data of RendatroMessage, restoring it from the first data item when deserializing.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Rendatro.Utility;
using Rendatro.Messaging.Core;

namespace Rendatro.Messaging.CommonBase
{
    public class MessageBase<T> : RendatroMessage where T : struct
    {
        public MessageBase()
        {}
        public MessageBase(byte address, T messageSubclass, int responseState, params string[] data)
            : base(address, responseState, data)
        {
            MessageSubclass = messageSubclass;
        }
        public MessageBase(byte address, T messageSubclass, params string[] data)
            : base(address, data)
        {
            MessageSubclass = messageSubclass;
        }

        public T MessageSubclass { get; protected internal set; }

        protected internal override void Deserialize(SerializationInfo content)
        {
            base.Deserialize(content);
            // Data[0] holds the subclass code; the base call must run first so Data is populated.
            MessageSubclass = Data[0].ConvertTo<T>();
        }
        protected internal override void Serialize(MemoryStream outputStream)
        {
            base.Serialize(outputStream);
        }

    }
}
