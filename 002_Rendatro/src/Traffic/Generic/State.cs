using System;
using System.Diagnostics;

namespace Rendatro.Traffic.Generic
{
	/// <summary>
	/// Represents a generic state, with the given custom state as its value. Call CustomValue to 
	/// cast this object's value back into its original form.
	/// </summary>
	/// <typeparam name="enumType"></typeparam>
	[DebuggerDisplay("{ToString()}")]
	public class State<enumType> : Traffic.Core.State where enumType : struct, IConvertible , IFormattable, IComparable
	{
		/// <summary>
		/// Generic constraints cannot require an enum, so the check runs once per closed type and
		/// any non-enum type argument fails on first use.
		/// </summary>
		static State()
		{
			if (!typeof(enumType).IsEnum) throw new FrameException(FrameError.State, "enumType must by enum type.", "State"); // this type is limited to enumeration types only
		}

		/// <summary>
		/// Create an empty generic State type. Generally used in a 'new' statement.
		/// </summary>
		public State()
		{

		}
		/// <summary>
		/// Create a new generic state with the given value. Use a 'new' statement for this instead.
		/// </summary>
		public State(long value) : base(value)
		{
		
		}

		/// <summary>
		/// Create a new generic state with the given value as an enumType object.
		/// </summary>
		/// <param name="value">The value of this state, as an enumType object.</param>
		public State(enumType value)
			: base(value.ToInt64(null))
		{
		}

		/// <summary>
		/// Get or set the custom value of this state, as a generic enumType object.
		/// </summary>
		public enumType CustomValue
		{
			get
			{
				// Parses the numeric value by its decimal text; a number with no matching member
				// still parses and yields an unnamed enum value.
				return (enumType)Enum.Parse(typeof(enumType), this.Value.ToString());
			}
			set
			{
				// Stored as Int64, so enums with any underlying integral type fit, except ulong
				// values above long.MaxValue.
				this.Value = value.ToInt64(null);
			}
		}

		/// <summary>
		/// Convert a generic enum type into a Frame State object.
		/// </summary>
		/// <param name="value">The custom state object to convert.</param>
		public static State<enumType> Create(enumType value)
		{
			return new State<enumType> {Value = value.ToInt64(null)};
		}

		/// <summary>
		/// Gets the Frame State number, and its string name based on the custom enumeration's understanding of the value. 
		/// For example: 1|Initializing
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Example: value 1 of a member named Initializing prints as 1|Initializing.
			return string.Format("{0}|{1}", Value, this.CustomValue);
		}
	}
}
