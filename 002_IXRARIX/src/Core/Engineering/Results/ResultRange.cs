using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.Results
{
	/// <summary>
	/// The smallest and largest value of one kind of result, each with the name of the result it
	/// comes from.
	/// </summary>
	public class ResultRange
	{
		private readonly double mMin;
		private readonly double mMax;
		private readonly string mMinName;
		private readonly string mMaxName;
		private readonly ETUnit mUnit;

		public ResultRange(double value, ETUnit unit, string name)
			: this(value, name, value, name, unit)
		{
		}

		public ResultRange(double max, double min, ETUnit unit, string name)
			: this(max, name, min, name, unit)
		{
		}

		private ResultRange(double max, string maxName, double min, string minName, ETUnit unit)
		{
			mMax = max;
			mMaxName = maxName;
			mMin = min;
			mMinName = minName;
			mUnit = unit;
		}

		public double Min => mMin;

		public double Max => mMax;

		public ETUnit Unit => mUnit;

		/// <summary>
		/// Whichever of Min and Max is larger in size; Max on a tie.
		/// </summary>
		public double MostExtreme => Math.Abs(mMax) >= Math.Abs(mMin) ? mMax : mMin;

		public ResultRange Envelope(ResultRange other)
		{
			bool otherMax = other.mMax > mMax;
			bool otherMin = other.mMin < mMin;
			return new ResultRange(otherMax ? other.mMax : mMax, otherMax ? other.mMaxName : mMaxName,
				otherMin ? other.mMin : mMin, otherMin ? other.mMinName : mMinName, mUnit);
		}

		public static ResultRange Envelope(IEnumerable<ResultRange> ranges)
		{
			return ranges.Aggregate((a, b) => a.Envelope(b));
		}

		/// <summary>
		/// With no ranges, a zero range named "empty".
		/// </summary>
		public static ResultRange EnvelopeOrEmpty(IEnumerable<ResultRange> ranges, ETUnit unit)
		{
			var list = ranges.ToList();
			return list.Count > 0 ? Envelope(list) : new ResultRange(0.0, unit, "empty");
		}

		/// <summary>
		/// "min to max" in the current units, with the names the extremes come from.
		/// </summary>
		public string Show(ETUnitFormat format, int precision, ETShowUnit showUnit)
		{
			string min = IXRARIX.Core.Units.Unit.show(mUnit, mMin, format, precision, showUnit);
			string max = IXRARIX.Core.Units.Unit.show(mUnit, mMax, format, precision, showUnit);
			return mMinName == mMaxName
				? $"{min} to {max} ({mMaxName})"
				: $"{min} ({mMinName}) to {max} ({mMaxName})";
		}

		/// <summary>
		/// The range of the values, all named after one result; null when there are none.
		/// </summary>
		internal static ResultRange Of(IEnumerable<double> values, ETUnit unit, string name)
		{
			double min = double.PositiveInfinity;
			double max = double.NegativeInfinity;
			foreach (var value in values)
			{
				min = Math.Min(min, value);
				max = Math.Max(max, value);
			}
			return double.IsPositiveInfinity(min) ? null : new ResultRange(max, min, unit, name);
		}

		/// <summary>
		/// Envelope of the given ranges, ignoring nulls; the zero "empty" range when none is left.
		/// </summary>
		internal static ResultRange Of(IEnumerable<ResultRange> ranges, ETUnit unit)
		{
			return EnvelopeOrEmpty(ranges.Where(r => r != null), unit);
		}
	}
}
