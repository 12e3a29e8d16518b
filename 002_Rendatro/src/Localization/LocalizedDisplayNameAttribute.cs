/*
 * Translates a display name through Localizer.Active on its first read and caches it, like the
 * description attribute. RegisterOn puts a provider over a component type's current TypeDescriptor
 * provider. That provider's descriptors add to the type's attributes a
 * LocalizedDisplayNameAttribute built from the type's Name.
 */
using System;
using System.ComponentModel;
using System.Reflection.Emit;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
namespace Rendatro.Localization
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        private bool replaced;

        public LocalizedDisplayNameAttribute()
            : this(string.Empty)
        {
        }

        public LocalizedDisplayNameAttribute(string displayName)
            : base(displayName)
        {
        }

        public override string DisplayName
        {
            get
            {
                if (!replaced)
                {
                    replaced = true;

                    // Translated once; later reads return the cached text even if Localizer.Active
                    // changes.
                    DisplayNameValue = GetLocalizedString(DisplayNameValue);
                }

                return DisplayNameValue;
            }
        }

        protected virtual string GetLocalizedString(string value)
        {
            return Localizer.Active.GetString(value);
        }

        /// <summary>
        /// Each call stacks one more provider on the type's current one.
        /// </summary>
        public static void RegisterOn<componentType>()
        {
            // The current provider becomes the parent, so every lookup the new provider does not
            // change goes to it.
            TypeDescriptionProvider defaultProvider = TypeDescriptor.GetProvider(typeof(componentType));
            Provider derivedProvider = new Provider(defaultProvider);
            TypeDescriptor.AddProvider(derivedProvider, typeof(componentType));
        }

        #region Internal Classes

        internal class Provider : TypeDescriptionProvider
        {
            public Provider(TypeDescriptionProvider parent)
                : base(parent)
            {
            }

            /// <summary>
            /// Passes through to the parent provider.
            /// </summary>
            public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
            {
                return base.CreateInstance(provider, objectType, argTypes, args);
            }

            /// <summary>
            /// Passes through to the parent provider.
            /// </summary>
            public override ICustomTypeDescriptor GetExtendedTypeDescriptor(object instance)
            {
                return base.GetExtendedTypeDescriptor(instance);
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                // Every type descriptor from the parent is wrapped, so GetAttributes always adds
                // the display name.
                return new Description(base.GetTypeDescriptor(objectType, instance), objectType, instance);
            }

            public class Description : CustomTypeDescriptor
            {
                private Type objectType;
                private object instance;

                public Description(ICustomTypeDescriptor parent, Type objectType, object instance)
                    : base(parent)
                {
                    this.objectType = objectType;
                    this.instance = instance;
                }

                /// <summary>
                /// For a class named Settings, adds LocalizedDisplayNameAttribute("Settings"),
                /// shown as the translation of "Settings". FromExisting replaces an existing
                /// attribute of the same type.
                /// </summary>
                public override AttributeCollection GetAttributes()
                {
                    AttributeCollection oldAttributes = base.GetAttributes();
                    string name = objectType.Name;
                    LocalizedDisplayNameAttribute newAttribute = new LocalizedDisplayNameAttribute(name);

                    return AttributeCollection.FromExisting(oldAttributes, newAttribute);
                }
            }
        }

        #endregion Internal Classes
    }
}
