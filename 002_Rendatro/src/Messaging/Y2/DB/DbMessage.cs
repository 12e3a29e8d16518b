/*
 * Builds and parses Y2 database requests on top of the RendatroMessage text frame. CreateRequest
 * fills Data in a fixed order (subclass number, table number, action number, then any arguments)
 * and keeps the same table and action in the Table and Action properties. Writing is left to the
 * base classes, which send only Data. Reading lets the base classes fill Data and MessageSubclass
 * first, then takes the table and action back from positions 1 and 2.
 */
using System.IO;

using Rendatro.Messaging.Core;
using Rendatro.Utility;
using System;

namespace Rendatro.Messaging.Y2.DB
{
    public class DbMessage : Y2Message
    {
        #region Pola
        /// <summary>
        /// Held alongside Data but never written by Serialize, so changing Table or Action after
        /// CreateRequest leaves the sent Data as it was.
        /// </summary>
        private TableID table;
        private TableAction action;
        #endregion

        #region Konstruktory
        public DbMessage()
            : base()
        {
        }
        #endregion

        #region Właściwości
        public TableID Table
        {
            get => this.table;
            set => this.table = value;
        }

        public TableAction Action
        {
            get => this.action;
            set => this.action = value;
        }
        #endregion

        protected internal override void Serialize(MemoryStream outputStream)
        {
            base.Serialize(outputStream);
        }

        protected internal override void Deserialize(SerializationInfo content)
        {
            base.Deserialize(content);

            // Positions 1 and 2 follow the layout CreateRequest produces. For a response the base
            // has already removed the trailing state, so the same positions still hold.
            this.Table = EnumConvert<TableID>.ToEnum(this.Data[1]);
            this.Action = EnumConvert<TableAction>.ToEnum(this.Data[2]);
        }


        public static DbMessage CreateRequest(byte address,
            TableID table,
            TableAction action,
            params string[] args)
        {
            DbMessage message = new DbMessage();
            message.Address = address;
            // Direction Request with ResponseState left null is the pair RendatroMessage.Serialize
            // accepts. A non-null state here would make it throw.
            message.Direction = MessageDirection.Request;
            message.MessageSubclass = Y2MessageSubclass.DatabaseClass;

            message.Table = table;
            message.Action = action;

            // Order matters because Deserialize reads subclass, table and action back from indexes
            // 0, 1 and 2. For CreateRequest_ReadByID(address, table, 5), Data becomes those three
            // numbers followed by "5".
            message.Data.Add(((int)Y2MessageSubclass.DatabaseClass).ToString());
            message.Data.Add(((int)table).ToString());
            message.Data.Add(((int)action).ToString());

            if (args.HasItems()) message.Data.AddRange(args);
            return message;
        }

        /// <summary>
        /// The cast to TableID keeps the numeric value, so each TableWritableID member must carry
        /// the same number as the matching TableID member.
        /// </summary>
        public static DbMessage CreateRequest_Add(byte address, TableWritableID table, string recordBase64)
        {
            return CreateRequest(address, (TableID)table, TableAction.Add, recordBase64);
        }

        public static DbMessage CreateRequest_RecordCount(byte address, TableID table)
        {
            return CreateRequest(address, table, TableAction.RecordCount);
        }

        public static DbMessage CreateRequest_ReadByIndex(byte address, TableID table, int position)
        {
            return CreateRequest(address, table, TableAction.ReadByIndex, position.ToString());
        }

        public static DbMessage CreateRequest_ReadByID(byte address, TableID table, int id)
        {
            return CreateRequest(address, table, TableAction.ReadByID, id.ToString());
        }

        public static DbMessage CreateRequest_DeleteAll(byte address, TableWritableID table)
        {
            return CreateRequest(address, (TableID)table, TableAction.DeleteAll);
        }

        public static DbMessage CreateRequest_SaveChanges(byte address, TableWritableID table)
        {
            return CreateRequest(address, (TableID)table, TableAction.SaveChanges);
        }

        public static DbMessage CreateRequest_DeleteByID(byte address, TableID table, int id)
        {
            return CreateRequest(address, table, TableAction.DeleteByID, id.ToString());
        }

        public static DbMessage CreateRequest_DeleteByIndex(byte address, TableID table, int position)
        {
            return CreateRequest(address, table, TableAction.DeleteByIndex, position.ToString());
        }

        public static DbMessage CreateRequest_Replace(byte address, TableWritableID table, string recordBase64)
        {
            return CreateRequest(address, (TableID)table, TableAction.Replace, recordBase64);
        }
    }
}
