using System.Linq;

namespace Rendatro.Messaging.R_WLC_X.DB
{
    /// <summary>
    /// Operation codes sent with a table request. The numbers go out on the wire, so existing
    /// values must not change; append new operations with new codes.
    /// </summary>
    public enum TableAction
    {
        /// <summary>Add new record.</summary>
        Add = 0x00,
        /// <summary>Delete particular record.</summary>
        Remove = 0x01,
        /// <summary>Read a record of specified index from a database.</summary>
        ReadByIndex = 0x02,
        /// <summary>Replace data from specified index with new values.</summary>
        Repleace = 0x03,
        /// <summary>Get information about current number of records in database.</summary>
        Count = 0x04,
        /// <summary>Get information about maximum capacity of a database.</summary>
        MaxCount = 0x05,
        /// <summary>Delete entire database.</summary>
        DeleteAll = 0x06,
        /// <summary>Get information about size of a single record.</summary>
        RecordSize = 0x07,
        /// <summary>Find a record of specified index from a database.</summary>
        Find = 0x08,
    }
}
