using System;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>
	/// Marks a double property as a physical quantity held in internal units: property grids and
	/// reports show it in the display unit of its kind and accept only values in its range.
	/// </summary>
	public class UnitsAttribute : Attribute
	{
		public UnitsAttribute(ETUnit unit)
			: this(unit, ETUnitRange.ANY_VALUE)
		{
		}

		public UnitsAttribute(ETUnit unit, ETUnitRange range)
			: this(unit, range, double.NegativeInfinity, double.PositiveInfinity)
		{
		}

		/// <summary>Minimum and maximum (internal units, inclusive) apply with ETUnitRange.SPECIFIED_RANGE.</summary>
		public UnitsAttribute(ETUnit unit, ETUnitRange range, double minimum, double maximum)
		{
			Unit = unit;
			Range = range;
			Minimum = minimum;
			Maximum = maximum;
		}

		public ETUnit Unit { get; }

		public ETUnitRange Range { get; }

		public double Minimum { get; }

		public double Maximum { get; }
	}
}
