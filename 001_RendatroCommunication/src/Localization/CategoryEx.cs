namespace Rendatro.Communication.Localization
{
    /// <summary>
    /// Category attribute with metod GetLocalozedString() invoking an external delegate instead of getting localized string from embeded resource.
    /// </summary>
    public class CategoryEx : System.ComponentModel.CategoryAttribute
    {
        /// <summary>
        /// The text is kept as the key that AttributeLocalizer.Localize receives when the category
        /// is localized.
        /// </summary>
        public CategoryEx(string category)
            : base(category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            // The delegate receives this attribute, so one handler can tell a category from a name
            // or description.
            return AttributeLocalizer.Localize(this, value);
        }
    }
}
