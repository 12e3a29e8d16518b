using System.IO;

namespace Rendatro.Messaging.CommonBase
{
    /// <summary>
    /// Interfejs dla rekordu zapisywalnego.
    /// </summary>
    public interface IWritableRecord : IReadableRecord
    {
        /// <summary>
        /// Writes the fields in the order RecordDeserialize reads them.
        /// </summary>
        void RecordSerialize(BinaryWriter writer, int version = 0);
    }
}
