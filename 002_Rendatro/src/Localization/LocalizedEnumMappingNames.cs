/*
 * Maps both the original member names of an enum and their Localizer.Active translations to a pair
 * holding both, so text can be turned either way. Keys are compared ignoring case. On a collision
 * an original name wins over a translation, and among equal translations the first member wins.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Rendatro.Localization
{
	internal class LocalizedEnumMappingNames : Dictionary<string, LocalizedEnumMappingNames.MappingItem>
	{
		public readonly Type EnumType;

		public LocalizedEnumMappingNames(Type enumType)
			: base(StringComparer.OrdinalIgnoreCase)
		{
			if(enumType== null) throw new NullReferenceException();
			if(!enumType.IsEnum) throw new ArgumentException("Parameter must by Enum type.","enumType");

			EnumType = enumType;

			string original;
			MappingItem mappingItem;

			foreach(string name in Enum.GetNames(enumType))
			{
				original = name;
				mappingItem = new MappingItem(original, Localizer.Active.GetString(original));
				
				// An original name replaces an earlier member's equal translation.
				this[mappingItem.Original] = mappingItem;
				// A translation equal to the original name, ignoring case, is already a key and is
				// not added again.
				if(!ContainsKey(mappingItem.Localized)) Add(mappingItem.Localized, mappingItem);
			}
		}

		public static LocalizedEnumMappingNames Create(Type enumType)
        {
			return new LocalizedEnumMappingNames(enumType); 
        }

		#region class MappingItem

		/// <summary>
		/// Pairs one enum member name with its translated text.
		/// </summary>
		public class MappingItem
		{
			//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

			public string Original;
			public string Localized;

			//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

			public MappingItem(string original, string localized)
			{
				Original = original;
				Localized = localized;
			}
		}

		#endregion
	}
}
