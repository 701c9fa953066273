using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using Xunit;

namespace IXRARIX.Tests.Core
{
	public class PolygonTests
	{
		static Polygon3D Polygon(params double[] xy)
		{
			return new Polygon3D(Enumerable.Range(0, xy.Length / 2).Select(i => new Point3D(xy[2 * i], xy[2 * i + 1])));
		}

		[Fact]
		public void AreaIsSignedByOrderAndCentroidIsOfTheArea()
		{
			// L shape: a 2 x 1 strip (centroid 1, 0.5) and a 1 x 1 square on it (centroid 0.5, 1.5)
			var shape = Polygon(0, 0, 2, 0, 2, 1, 1, 1, 1, 2, 0, 2);
			Assert.Equal(3.0, shape.Area, 12);
			Assert.False(shape.HasClockwiseOrdering);
			Assert.Equal(2.5 / 3, shape.Centroid.X, 12);
			Assert.Equal(2.5 / 3, shape.Centroid.Y, 12);
			Assert.Equal(8.0, shape.Perimeter, 12);

			shape.ReverseCorners();
			Assert.Equal(-3.0, shape.Area, 12);
			Assert.True(shape.HasClockwiseOrdering);
			Assert.Equal(2.5 / 3, shape.Centroid.X, 12);

			// corners on one line enclose nothing
			Assert.Null(Polygon3D.TryConstructPolygon3D(Polygon(0, 0, 1, 1, 2, 2).CornerPoints));
		}

		[Fact]
		public void ContainmentWithSidesAndHole()
		{
			var shape = Polygon(0, 0, 2, 0, 2, 1, 1, 1, 1, 2, 0, 2);
			Assert.True(shape.IsPointContained(new Point3D(0.5, 1.5)));
			Assert.False(shape.IsPointContained(new Point3D(1.5, 1.5)));    // in the notch
			Assert.True(shape.IsPointContained(new Point3D(2, 0.5), true));  // on a side
			Assert.False(shape.IsPointContained(new Point3D(2, 0.5), false));

			// a 10 x 10 slab less a 2 x 2 opening at (4..6, 4..6): one outline holding one hole
			var slab = Polygon(0, 0, 10, 0, 10, 10, 0, 10);
			var opening = Polygon(4, 4, 6, 4, 6, 6, 4, 6);
			Assert.Equal(Polygon3DClipper.ClipHoleResult.HoleRequired, Polygon3DClipper.Default.HoleOrClip(slab, opening, out _));
			var regions = Polygon3DClipper.Default.Subtract(new[] { slab }, new[] { opening });
			var (outline, holes) = Assert.Single(regions);
			var hole = Assert.Single(holes);
			Assert.Equal(100.0, outline.Area, 6);
			Assert.Equal(-4.0, hole.Area, 6);                                // holes run clockwise

			bool inRegion(IPoint3D p) => outline.IsPointContained(p, true) && !hole.IsPointContained(p, false);
			Assert.True(inRegion(new Point3D(2, 2)));
			Assert.False(inRegion(new Point3D(5, 5)));
			Assert.True(inRegion(new Point3D(4, 5)));                        // on the opening's edge
			Assert.False(inRegion(new Point3D(11, 5)));

			// an opening across the edge clips the slab instead
			Assert.Equal(Polygon3DClipper.ClipHoleResult.ClippingRequired, Polygon3DClipper.Default.HoleOrClip(slab, Polygon(8, 4, 12, 4, 12, 6, 8, 6), out var pieces));
			Assert.Equal(96.0, Assert.Single(pieces).Area, 6);              // 100 less the 2 x 2 inside
		}
	}
}
