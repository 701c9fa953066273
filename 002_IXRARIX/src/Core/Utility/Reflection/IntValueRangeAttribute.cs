using System;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>Limits the values a property grid accepts for an int property.</summary>
	public class IntValueRangeAttribute : Attribute
	{
		public IntValueRangeAttribute(int maximum, int minimum)
		{
			Range = new IntValueRange(minimum, maximum, true);
		}

		/// <summary>A lower limit only.</summary>
		public IntValueRangeAttribute(int minimum, bool showSpinner = true)
		{
			Range = new IntValueRange(minimum, int.MaxValue, showSpinner);
		}

		public IntValueRange Range { get; }
	}
}
