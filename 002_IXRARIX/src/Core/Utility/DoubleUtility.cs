using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Tolerant comparisons of the doubles the program computes with (kip and inch). Values
	/// closer than Tolerance (scaled by their size when above 1) count as equal.
	/// </summary>
	public static class DoubleUtility
	{
		public const double Tolerance = 1e-9;

		public static bool Equals(double a, double b)
		{
			return a == b || System.Math.Abs(a - b) <= Tolerance * System.Math.Max(1.0, System.Math.Max(System.Math.Abs(a), System.Math.Abs(b)));
		}

		public static bool Equals(double? a, double? b)
		{
			if (a.HasValue && b.HasValue)
				return Equals(a.Value, b.Value);
			return !a.HasValue && !b.HasValue;
		}

		public static bool IsZero(this double value)
		{
			return System.Math.Abs(value) <= Tolerance;
		}

		public static bool NotZero(this double value)
		{
			return !IsZero(value);
		}

		public static bool IsZeroWithTolerance(double value, double tolerance)
		{
			return System.Math.Abs(value) <= tolerance;
		}

		public static bool EqualsWithTolerance(this double a, double b, double tolerance)
		{
			return a == b || System.Math.Abs(a - b) <= tolerance;
		}

		public static double Max(params double[] values)
		{
			return values.Max();
		}

		public static double ToRadians(double degrees)
		{
			return degrees * System.Math.PI / 180.0;
		}

		/// <summary>The value of the sequence closest to the given one (the first on a tie).</summary>
		public static double Nearest(IEnumerable<double> values, double value)
		{
			return values.MinBy(v => System.Math.Abs(v - value));
		}

		/// <summary>A jagged array of rows by columns, all zero.</summary>
		public static double[][] CreateArray(int rows, int columns)
		{
			var result = new double[rows][];
			for (int i = 0; i < rows; i++)
				result[i] = new double[columns];
			return result;
		}

		/// <summary>The number written in the text (invariant culture), or null when it holds none.</summary>
		public static double? TryParse(this string text)
		{
			double value;
			if (text != null && double.TryParse(text.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
				return value;
			return null;
		}
	}
}
