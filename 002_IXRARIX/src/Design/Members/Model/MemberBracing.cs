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

		public bool IsContinuous(BraceLocation location) => mContinuous.Contains(location);

		/// <summary>
		/// The braces on either side of the offset (the whole member when continuous, whose
		/// unbraced length is zero).
		/// </summary>
		public (double Start, double End) Segment(BraceLocation location, double offset)
		{
			var points = mPoints.TryGetValue(location, out var p) ? p : Points(mLength, Enumerable.Empty<double>());
			for (int i = 1; i < points.Length; i++)
			{
				if (offset <= points[i] || i == points.Length - 1)
				{
					return (points[i - 1], points[i]);
				}
			}
			return (0.0, mLength);
		}

		/// <summary>
		/// The length between the braces on either side of the offset; zero when continuous.
		/// </summary>
		public double UnbracedLength(BraceLocation location, double offset)
		{
			if (IsContinuous(location))
			{
				return 0.0;
			}
			var (start, end) = Segment(location, offset);
			return end - start;
		}
	}
}
