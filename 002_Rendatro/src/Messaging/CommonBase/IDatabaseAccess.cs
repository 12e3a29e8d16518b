using System.IO;

namespace Rendatro.Messaging.CommonBase
{
    /// <summary>
    /// Defines the methods which should be implemented by the class to provide 
    /// access to the database on the primary machine.
    /// </summary>
    public interface IDatabaseAccess
    {
        /// <summary>
        /// Adds one record read from reader in the given format version to table id.
        /// </summary>
        void AddRecord(int id, BinaryReader reader, int version);
        /// <summary>
        /// Removes all records of table id; Download calls it before reading the scale.
        /// </summary>
        void ClearTable(int id);
        IWritableRecord[] GetRecords(int tableWritableID);
    }
}
