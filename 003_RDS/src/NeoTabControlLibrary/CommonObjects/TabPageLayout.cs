namespace NeoTabControlLibrary.CommonObjects
{
    /// <summary>
    /// Określa ustawienie TabPageItem.
    /// </summary>
    public enum TabPageLayout
    {
        /// <summary>
        /// Top is zero, so an unset layout places the items at the top.
        /// </summary>
        Top,
        Left,
        Bottom,
        Right
    }
}
