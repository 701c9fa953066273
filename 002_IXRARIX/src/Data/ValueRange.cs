/*
 * Returns null when a value stored in internal units passes its unit's range rule, or a sentence
 * saying why it fails. The range kind picks the test. Only a specified range puts numbers in its
 * message, showing its minimum and maximum through Unit.show with the unit.
 */
using IXRARIX.Core.Units;

namespace IXRARIX.Data
{
	/// <summary>
	/// Checks an internal value against a unit range; the message shows the bounds in display
	/// units.
	/// </summary>
	public static class ValueRange
	{
		public static string Check( ETUnit unit, ETUnitRange range, double minimum, double maximum, double value )
		{
			switch( range )
			{
				case ETUnitRange.POSITIVE_VALUE:
					return value > 0 ? null : "The value must be positive.";
				case ETUnitRange.NOT_NEGATIVE_VALUE:
					return value >= 0 ? null : "The value cannot be negative.";
				case ETUnitRange.NOT_ZERO_VALUE:
					return value != 0 ? null : "The value cannot be zero.";
				case ETUnitRange.SPECIFIED_RANGE:
					// Both bounds are inclusive. For example, minimum 0 and maximum 1 accepts
					// exactly 0 and exactly 1.
					return value >= minimum && value <= maximum ? null
						: "The value must be from " + Unit.show( unit, minimum, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT )
						  + " to " + Unit.show( unit, maximum, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT ) + ".";
				default:
					// Any other range kind accepts every number except NaN.
					return double.IsNaN( value ) ? "The value is not a number." : null;
			}
		}
	}
}
