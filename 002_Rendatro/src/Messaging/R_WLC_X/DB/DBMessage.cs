/*
 * Builds and parses database-class requests for R_WLC_X scales, where each operation on a numbered
 * table is a message whose string data list carries subclass, table and action codes followed by
 * optional arguments. CreateRequest fills both the typed properties and the data list; the named
 * helpers only pick the action and format its argument, and Deserialize restores Table and Action
 * from the same positions.
 */
using Rendatro.Messaging.Core;
using Rendatro.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rendatro.Messaging.R_WLC_X.DB
{
    /// <summary>
    /// Used in table messaging, when reading, editing and removing records.
    /// </summary>
    public class DBMessage : R_WLC_X_Message
    {
        #region Fields
        private int m_Table;
        private TableAction m_Action;
        #endregion

        #region Properties
        public int Table { get { return m_Table; } set { m_Table = value; } }
        public TableAction Action { get { return m_Action; } set { m_Action = value; } }
        #endregion

        #region Methods
        /// <summary>
        /// Data[1] must be an integer string or int.Parse throws FormatException; Data[2] is turned
        /// into the action through EnumConvert.
        /// </summary>
        protected internal override void Deserialize(SerializationInfo content)
        {
            base.Deserialize(content);

            // Table and action follow the subclass field "2" (see CreateRequest); base.Deserialize
            // must have filled Data.
            Table = int.Parse(Data[1]);
            Action = EnumConvert<TableAction>.ToEnum(Data[2]);
        }

        /// <summary>
        /// Data is laid out as numeric subclass, table, numeric action, then args. For example
        /// CreateRequest_ReadByIndex(1, 5, 3) yields address 1 and Data of the DatabaseClass code,
        /// "5", the ReadByIndex code and "3"; enum codes are written as integers through ToString.
        /// </summary>
        public static DBMessage CreateRequest(byte address, int table, TableAction action, params string[] args)
        {
            DBMessage message = new DBMessage();

            message.Address = address;
            message.Direction = MessageDirection.Request;
            message.MessageSubclass = R_WLC_X_MessageSubclass.DatabaseClass;
            message.Table = table;
            message.Action = action;

            message.Data.Add(((int)R_WLC_X_MessageSubclass.DatabaseClass).ToString());
            message.Data.Add(table.ToString());
            message.Data.Add(((int)action).ToString());

            // Arguments are appended only when HasItems reports some, so count and delete-all
            // requests end after the action code.
            if (args.HasItems()) message.Data.AddRange(args);

            return message;
        }
        /// <summary>
        /// The record travels as one Base64 string, so it takes a single Data item after the action
        /// code.
        /// </summary>
        public static DBMessage CreateRequest_Add(byte address, int table, string recordBase64)
        {
            return CreateRequest(address, table, TableAction.Add, recordBase64);
        }
        public static DBMessage CreateRequest_RecordCount(byte address, int table)
        {
            return CreateRequest(address, table, TableAction.Count);
        }
        public static DBMessage CreateRequest_ReadByIndex(byte address, int table, int position)
        {
            // Position is sent as a decimal string in the fourth Data item.
            return CreateRequest(address, table, TableAction.ReadByIndex, position.ToString());
        }
        public static DBMessage CreateRequest_DeleteAll(byte address, int table)
        {
            return CreateRequest(address, table, TableAction.DeleteAll);
        }
        public static DBMessage CreateRequest_DeleteByIndex(byte address, int table, int position)
        {
            // Removal by position uses the Remove action with the same argument shape as
            // ReadByIndex.
            return CreateRequest(address, table, TableAction.Remove, position.ToString());
        }
        public static DBMessage CreateRequest_Replace(byte address, int table, string recordBase64)
        {
            // Same shape as Add, but with the Repleace action.
            return CreateRequest(address, table, TableAction.Repleace, recordBase64);
        }
        #endregion
    }
}
