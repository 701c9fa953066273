using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Design.Members.Model
{
	/// <summary>
	/// The brace points of one member for each brace location, as offsets from its start
	/// (both ends included), or continuous bracing. Immutable.
	/// </summary>
	public sealed class MemberBracing
	{
		private readonly double mLength;
		private readonly ImmutableDictionary<BraceLocation, ImmutableArray<double>> mPoints;
		private readonly ImmutableHashSet<BraceLocation> mContinuous;

		internal MemberBracing(double length, ImmutableDictionary<BraceLocation, ImmutableArray<double>> points, ImmutableHashSet<BraceLocation> continuous)
		{
			mLength = length;
			mPoints = points;
			mContinuous = continuous;
		}

		internal static ImmutableArray<double> Points(double length, IEnumerable<double> offsets) =>
			offsets.Where(o => o > 0 && o < length).Concat(new[] { 0.0, length }).Distinct().OrderBy(o => o).ToImmutableArray();

		public double Length => mLength;

		public bool IsContinuous(BraceLocation location) => mContinuous.Contains(location);

		/// <summary>
		/// The length between the braces on either side of the offset; zero when continuous.
		/// </summary>
		public double UnbracedLength(BraceLocation location, double offset)
		{
			if (IsContinuous(location))
			{
				return 0.0;
			}
			var points = mPoints.TryGetValue(location, out var p) ? p : Points(mLength, Enumerable.Empty<double>());
			for (int i = 1; i < points.Length; i++)
			{
				if (offset <= points[i] || i == points.Length - 1)
				{
					return points[i] - points[i - 1];
				}
			}
			return mLength;
		}

		/// <summary>
		/// The longest unbraced segment of that location.
		/// </summary>
		public double LongestUnbracedLength(BraceLocation location)
		{
			if (IsContinuous(location))
			{
				return 0.0;
			}
			var points = mPoints.TryGetValue(location, out var p) ? p : Points(mLength, Enumerable.Empty<double>());
			return Enumerable.Range(1, points.Length - 1).Select(i => points[i] - points[i - 1]).DefaultIfEmpty(mLength).Max();
		}
	}
}
