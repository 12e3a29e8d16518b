namespace Rendatro.Communication.Localization
{
    /// <summary>
    /// Description attribute with property Description invoking an external delegate instead of getting localized string from embeded resource. 
    /// </summary>
    public class DescriptionEx : System.ComponentModel.DescriptionAttribute
    {
        public DescriptionEx(string description)
            : base(description)
        {

        }

        public override string Description
        {
            // Localized on every read. With the default delegate, the raw text comes back.
            get { return AttributeLocalizer.Localize(this, DescriptionValue); }
        }
    }
}
