/*
 * Converts bool values to and from the texts that Localizer.Active gives for "True" and "False".
 * Any other input goes to BooleanConverter. RegisterGlobal attaches the converter to bool through
 * TypeDescriptor, so every TypeDescriptor lookup of a bool converter gets it.
 */
using System;
using System.ComponentModel;
using System.Globalization;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

namespace Rendatro.Localization
{
	public class LocalizedBooleanConverter :  BooleanConverter
	{
		public static void RegisterGlobal()
		{
			TypeDescriptor.AddAttributes(typeof(bool), new Attribute[]{ new TypeConverterAttribute(typeof(LocalizedBooleanConverter).AssemblyQualifiedName) });
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if( value is string )
			{
				string sValue =((string)value).Trim();
				// The comparison is exact and case-sensitive after trimming; text that differs
				// from both translations falls through to the base converter.
				if( sValue.Equals(Localizer.Active.GetString(bool.FalseString)) ) return false;
				if( sValue.Equals(Localizer.Active.GetString(bool.TrueString)) ) return true;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType == typeof(String))
			{
                // Only string targets are translated; other destinations go to the base converter.
                return (bool)value ? Localizer.Active.GetString(bool.TrueString) : Localizer.Active.GetString(bool.FalseString);
			}

			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
