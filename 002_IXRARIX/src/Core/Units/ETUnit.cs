namespace IXRARIX.Core.Units
{
	/// <summary>
	/// The physical kinds of quantity. Internally every value is held in kip, inch and radian
	/// (stress in ksi, moment in kip-in, density in kip/in³); Unit converts to the display units of
	/// the current unit style.
	/// </summary>
	public enum ETUnit
	{
		UNITLESS_UNIT,
		LENGTH_SMALL_UNIT,
		LENGTH_LARGE_UNIT,
		FORCE_UNIT,
		STRESS_UNIT,
		PRESSURE_UNIT,
		MOMENT_UNIT,
		ROTATING_MOMENT_UNIT,
		LINEAR_FORCE_UNIT,
		LINEAR_MOMENT_UNIT,
		AREA_SMALL_UNIT,
		AREA_LARGE_UNIT,
		SECTION_MODULUS_UNIT,
		INERTIA_UNIT,
		WARPING_CONSTANT_UNIT,
		ANGLE_UNIT,
		DENSITY_UNIT,
		THERMAL_COEFFICIENT_UNIT,
	}

	/// <summary>The values a property with a unit accepts.</summary>
	public enum ETUnitRange
	{
		ANY_VALUE,
		POSITIVE_VALUE,
		NOT_NEGATIVE_VALUE,
		NOT_ZERO_VALUE,
		/// <summary>Between the minimum and maximum given with it (inclusive).</summary>
		SPECIFIED_RANGE,
	}

	/// <summary>How a number is written.</summary>
	public enum ETUnitFormat
	{
		/// <summary>Fixed decimals, but a small non-zero value keeps three significant digits.</summary>
		NICE_UNIT,
		/// <summary>Exactly the given number of decimals.</summary>
		FIXED_UNIT,
		/// <summary>Mantissa with the given number of decimals and an exponent.</summary>
		SCIENTIFIC_UNIT,
	}

	/// <summary>Whether the unit name follows the number.</summary>
	public enum ETShowUnit
	{
		SHOW_UNIT,
		NO_UNIT,
	}
}
