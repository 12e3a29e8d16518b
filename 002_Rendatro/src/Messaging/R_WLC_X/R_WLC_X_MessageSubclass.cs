namespace Rendatro.Messaging.R_WLC_X
{
#region R_WLC_X_MessageSubclass
    /// <summary>
    /// Message subclass for Rendatro's R, WLC and X scales.
    /// </summary>
    /// \ingroup MessageClass_R_WLC_X
    public enum R_WLC_X_MessageSubclass
    {
        /// <summary>
        /// The default option of Rendatro's R, WLC and X scale communication message.
        /// </summary>
        BasicClass = 0x00,
        /// <summary>
        /// Subclass carrying table operations, listed in TableAction.
        /// </summary>
        DatabaseClass = 0x02,
        SyncClass = 0x03
    }
#endregion
}
