namespace Rendatro.Communication.Localization
{
    /// <summary>
    /// DisplayName attribute with property DisplayName invoking an external delegate instead of getting localized string from embeded resource.
    /// </summary>
    public class DisplayNameEx : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameEx(string displayName)
            : base(displayName)
        {

        }

        public override string DisplayName
        {
            // Localized on every read. With the default delegate, the raw text comes back.
            get { return AttributeLocalizer.Localize(this, base.DisplayNameValue); }
        }
    }
}
