/*
 * Wraps a Rendatro message whose data string starts with a tab-separated command code, and keeps
 * the matching ThbrMessageID next to it. The constructors that take arguments, and Deserialize,
 * derive the ID from DataString through ThbrUtil.GetMessageID, so the ID follows whatever data the
 * base class holds after building or reading. The static Create methods put the command code first
 * and the arguments after it, with address 255 when none is given, and responses also carry a
 * response state. Serialization adds nothing beyond the base class, since the ID travels inside
 * the data itself.
 */
using System;
using System.IO;
using Rendatro.Messaging.Core;
using Rendatro.Messaging.THB;
using Rendatro.Utility;

namespace Rendatro.Messaging.THBR
{
    public class ThbrMessage : RendatroMessage
    {
        ThbrMessageID _MessageID;

        /// <summary>
        /// Leaves _MessageID at its default value; it is only set if Deserialize runs later.
        /// </summary>
        public ThbrMessage():base()
        {
        }

        public ThbrMessage(params string[] args)
            : base(255, args) 
        {
            Init();
        }

        public ThbrMessage(byte address, params string[] args)
            : base(address, args) 
        {
            Init();
        }

        public ThbrMessage(byte address, int responseState, params string[] args)
            : base(address, responseState, args)
        {
            Init();
        }

        private void Init()
        {
            this._MessageID = ThbrUtil.GetMessageID(this.DataString);
        }

        #region imp

        public ThbrMessageID MessageID { get { return this._MessageID; } }

        /// <summary>
        /// The base class must fill the data first, because the ID is read back from its data
        /// string.
        /// </summary>
        protected internal override void Deserialize(SerializationInfo content)
        {
            base.Deserialize(content);
            this._MessageID = ThbrUtil.GetMessageID(this.DataString);
        }

        protected internal override void Serialize(MemoryStream outputStream)
        {
            base.Serialize(outputStream);
        }

        #endregion

        #region fabric

        /// <summary>
        /// The code string goes first so that GetMessageID can recognise it at the start of the
        /// data string.
        /// </summary>
        public static ThbrMessage CreateRequest(string messageID, byte address = 255)
        {
            return new ThbrMessage(address, messageID);
        }

        public static ThbrMessage CreateRequest(string messageID, string arg1, byte address = 255)
        {
            return new ThbrMessage(address, messageID, arg1);
        }

        public static ThbrMessage CreateRequest(string messageID, string arg1, string arg2, byte address = 255)
        {
            return new ThbrMessage(address, messageID, arg1, arg2);
        }

        public static ThbrMessage CreateRequest(string messageID, string arg1, string arg2, string arg3, byte address = 255)
        {
            return new ThbrMessage(address, messageID, arg1, arg2, arg3);
        }

        public static ThbrMessage CreateResponse(int responseState, string messageID, byte address = 255)
        {
            return new ThbrMessage(address, responseState, messageID);
        }

        public static ThbrMessage CreateResponse(int responseState, string messageID, string arg1, byte address = 255)
        {
            return new ThbrMessage(address, responseState, messageID, arg1);
        }

        public static ThbrMessage CreateResponse(int responseState, string messageID, string arg1, string arg2, byte address = 255)
        {
            return new ThbrMessage(address, responseState, messageID, arg1, arg2);
        }

        #endregion

        public override string ToString()
        {
            // Gives the ID, a dot, then the base text.
            return "{0}.{1}".FormatEx(this._MessageID, base.ToString());
        }
    }
}
