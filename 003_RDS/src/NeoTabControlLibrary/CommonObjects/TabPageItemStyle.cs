namespace NeoTabControlLibrary.CommonObjects
{
    /// <summary>
    /// Zawiera wartości określające zachowanie TabPageItem.
    /// </summary>
    public enum TabPageItemStyle
    {
        /// <summary>
        /// OnlyText is zero and so the default. The image variants take 16, 32 or 48 pixel square
        /// images.
        /// </summary>
        OnlyText,
        TextAnd16x16_Image,
        TextAnd32x32_Image,
        TextAnd48x48_Image,

        Only16x16_Image,
        Only32x32_Image,
        Only48x48_Image
    }
}
