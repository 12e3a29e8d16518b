/*
 * Extends RendatroMessage with a THB command ID derived from the message's data string. The
 * argument-taking constructors and Deserialize recompute the ID through ThbCommands.GetMessageID.
 * The CreateRequest and CreateResponse helpers put the command string first, followed by its
 * arguments, and default the address to 0xff.
 */
using System;

using Rendatro.Messaging.Core;

namespace Rendatro.Messaging.THB
{
    public class ThbMessage : RendatroMessage
    {
        private ThbMessageID _MessageID;
        
        /// <summary>
        /// Leaves the ID at the enum default until Deserialize fills in the data.
        /// </summary>
        public ThbMessage()
        {
        }
        /// <summary>
        /// Without an explicit address, the message goes to 0xff.
        /// </summary>
        public ThbMessage(params String[] args) : base((Byte)0xff, args)
        {
            Init();
        }
        public ThbMessage(Byte address, params String[] args) : base(address, args)
        {
            Init();
        }
        /// <summary>
        /// The CreateResponse helpers build through this overload, passing their response state.
        /// </summary>
        public ThbMessage(Byte address, int responseState, params String[] args) : base(address, responseState, args)
        {
            Init();
        }
        private void Init()
        {
            _MessageID = ThbCommands.GetMessageID(DataString);
        }

        public static ThbMessage CreateRequest(String messageID, Byte address = 0xff)
        {
            return new ThbMessage(address, messageID);
        }

        public static ThbMessage CreateRequest(String messageID, String arg1, Byte address = 0xff)
        {
            return new ThbMessage(address, messageID, arg1);
        }

        public static ThbMessage CreateRequest(String messageID, String arg1, String arg2, Byte address = 0xff)
        {
            return new ThbMessage(address, messageID, arg1, arg2);
        }

        /// <summary>
        /// 255 here is the same default as 0xff in the other overloads.
        /// </summary>
        public static ThbMessage CreateRequest(string messageID, String arg1, String arg2, String arg3, Byte address = 255)
        {
            return new ThbMessage(address, messageID, arg1, arg2, arg3);
        }

        public static ThbMessage CreateResponse(int responseState, String messageID, Byte address = 0xff)
        {
            return new ThbMessage(address, responseState, messageID);
        }

        public static ThbMessage CreateResponse(int responseState, String messageID, String arg1, Byte address = 0xff)
        {
            return new ThbMessage(address, responseState, messageID, arg1);
        }

        public static ThbMessage CreateResponse(int responseState, String messageID, String arg1, String arg2, Byte address = 0xff)
        {
            return new ThbMessage(address, responseState, messageID, arg1, arg2);
        }
		
        public ThbMessageID MessageID
        {
            get { return _MessageID; }
        }
        
        protected internal override void Deserialize(SerializationInfo content)
        {
            // The base call fills in the data first, so the ID can only be recomputed after it;
            // reading it earlier would see the old data.
            base.Deserialize(content);
            
            _MessageID = ThbCommands.GetMessageID(DataString);
        }
        
        protected internal override void Serialize(System.IO.MemoryStream outputStream)
        {
            base.Serialize(outputStream);
        }
        
        /// <summary>
        /// Prefixes the base text with the command ID, for example GetKalibracja.&lt;base text&gt;.
        /// </summary>
        public override String ToString()
        {
            return "{0}.{1}".FormatEx(_MessageID, base.ToString());
        }
    }
}
