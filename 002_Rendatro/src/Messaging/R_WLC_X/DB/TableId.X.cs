namespace Rendatro.Messaging.R_WLC_X.DB
{
    namespace X
    {
        /// <summary>
        /// Table id's for scales' model X.
        /// </summary>
        public enum TableId
        {
            /// <summary>Alibi memory table.</summary>
            Alibi = 0x04,
        }
    }
}
