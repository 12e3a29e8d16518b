/*
 * Translates the description through Localizer.Active on its first read and keeps the result in
 * DescriptionValue for all later reads.
 */
using System;
using System.ComponentModel;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
namespace Rendatro.Localization
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private bool replaced;

        public LocalizedDescriptionAttribute()
            : this(string.Empty)
        {
        }

        public LocalizedDescriptionAttribute(string description)
            : base(description)
        {
        }

        public override string Description
        {
            get
            {
                // The flag stops the translated text from being translated again, so a later
                // change of Localizer.Active does not change an already read description.
                if (!replaced)
                {
                    replaced = true;

                    DescriptionValue = GetLocalizedString(DescriptionValue);
                }

                return DescriptionValue;
            }
        }

        /// <summary>
        /// Overridable hook for the translation source.
        /// </summary>
        protected virtual string GetLocalizedString(string value)
        {
            return Localizer.Active.GetString(value);
        }
    }
}
