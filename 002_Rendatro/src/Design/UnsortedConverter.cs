/*
 * Lists a value's properties in the order TypeDescriptor.GetProperties returns them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Rendatro.Design
{
    /// <summary>
    /// Provides a type converter for unsorted properties of non primitive types.
    /// </summary>
    [ComVisible(true), HostProtection(SecurityAction.LinkDemand, SharedState = true)]
    public class UnsortedConverter : TypeConverter
    {
        public sealed override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection _properties = TypeDescriptor.GetProperties(value, attributes);
            // Sorting by the collection's own names, taken in their current order, returns a new
            // collection in that same order.
            string[] names = (string[])((System.Collections.IDictionary)_properties).Keys;
            return _properties.Sort(names);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
