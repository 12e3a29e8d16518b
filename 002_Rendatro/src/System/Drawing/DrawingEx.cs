/*
 * Turns a ContentAlignment into a StringFormat by testing the value against combined masks,
 * horizontal first and vertical second. Anything outside both masks stays Near.
 */
namespace System.Drawing
{
    /// <summary>
    /// Drawing extension methods.
    /// </summary>
    public static class DrawingEx
    {
        /// <summary>
        /// StringFormat that places text as the alignment says: Left/Center/Right set Alignment,
        /// Top/Middle/Bottom set LineAlignment.
        /// </summary>
        public static StringFormat ToStringFormat(this ContentAlignment alignment)
        {
            StringFormat format = new StringFormat();
            // Each ContentAlignment member is a distinct bit, so OR-ing three members makes a mask
            // for a whole column or row.
            const ContentAlignment center = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
            const ContentAlignment right = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
            const ContentAlignment middle = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;
            const ContentAlignment bottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;

            // For example, MiddleRight misses the center mask and hits right, giving Far. It also
            // hits middle at the next line, giving Center.
            format.Alignment = (alignment & center) != 0 ? StringAlignment.Center : (alignment & right) != 0 ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = (alignment & middle) != 0 ? StringAlignment.Center : (alignment & bottom) != 0 ? StringAlignment.Far : StringAlignment.Near;
            return format;
        }
    }
}
