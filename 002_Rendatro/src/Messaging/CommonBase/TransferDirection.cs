namespace Rendatro.Messaging.CommonBase
{
    /// <summary>
    /// Transfer direction
    /// </summary>
    public enum TransferDirection
    {
        /// <summary>
        /// From scales to PC.
        /// </summary>
        Download,

        /// <summary>
        /// From PC to scales.
        /// </summary>
        Upload
    }
}
