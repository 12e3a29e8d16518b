namespace Rendatro.Messaging.R_WLC_X.DB
{
    namespace WLC
    {
        /// <summary>
        /// Table id's for scales' model WLC.
        /// </summary>
        public enum TableId
        {
            /// <summary>Alibi memory table.</summary>
            Alibi = 0x04,
        }
    }
}
