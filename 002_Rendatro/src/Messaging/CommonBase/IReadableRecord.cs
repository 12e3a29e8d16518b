using System.IO;

namespace Rendatro.Messaging.CommonBase
{
    /// <summary>
    /// Interfejs dla rekordu odczytywalnego.
    /// </summary>
    public interface IReadableRecord
    {
        /// <summary>
        /// Reads the fields in the order RecordSerialize writes them for the same version.
        /// </summary>
        void RecordDeserialize(BinaryReader reader, int version = 0);
    }
}
