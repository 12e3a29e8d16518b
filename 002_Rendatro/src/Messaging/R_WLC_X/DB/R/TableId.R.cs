namespace Rendatro.Messaging.R_WLC_X.DB.R
{
    /// <summary>
    /// Table id's for scales' model R.
    /// </summary>
    public enum TableId
    {
        /// <summary>Alibi memory table.</summary>
        Alibi = 0x04,
    }
}
