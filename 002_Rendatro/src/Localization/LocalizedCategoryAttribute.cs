/*
 * Lets a category name be translated. The framework's own translation is tried first, then
 * Localizer.Active, and the raw name is the last fallback.
 */
using System;
using System.ComponentModel;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

namespace Rendatro.Localization
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class LocalizedCategoryAttribute : CategoryAttribute
    {
		/// <summary>
		/// Member names are passed on as category text through ToString.
		/// </summary>
		public enum CategoryNames: int
		{
            Action,
            Appearance,
            Behavior,
            Data,
            Default,
            Design,
            DragDrop,
            Focus,
            Format,
            Key,
            Layout,
            Mouse,
            WindowStyle
		}

        public LocalizedCategoryAttribute()
            : this(CategoryNames.Default)
        {
        }

		public LocalizedCategoryAttribute(CategoryNames category)
			: this(category.ToString())
		{
		}

		/// <summary>
		/// A null or empty category becomes "Default".
		/// </summary>
		public LocalizedCategoryAttribute(string category)
            : base(string.IsNullOrEmpty(category) ? "Default" : category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
			string ret = base.GetLocalizedString(value);

			// Localizer.Active is asked only when the framework has no translation or returns the
			// name unchanged.
			if(string.IsNullOrEmpty(ret) || ret == value)
			{
				ret = Localizer.Active.GetString(value);
			}
						
			// With no translation from either source, the raw category name is shown.
			return string.IsNullOrEmpty(ret) ? value : ret;
        }
    }
}
