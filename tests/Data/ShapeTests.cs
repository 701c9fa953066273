/*
 * Checks the section properties of parametric shapes against closed-form values from plain
 * rectangle and circle formulas.
 */
using System;
using IXRARIX.Data.Shapes.Parametric;
using Xunit;

namespace IXRARIX.Tests.Data
{
	public class ShapeTests
	{
		[Fact]
		public void PolygonalShapes()
		{
			// 12 deep, 24 wide: the strong axis is y.
			var r = new RectangleShape( 12, 24 );
			// Ix = 24 x 12³/12 = 3456, Iy = 12 x 24³/12 = 13824, S1Plus = 13824/12, and Zx = 24 x
			// 12²/4 = 864.
			Assert.Equal( 288, r.Area, 9 );
			Assert.Equal( 3456, r.Ix, 9 );
			Assert.Equal( 13824, r.I1, 9 );
			Assert.Equal( Math.PI / 2, r.PrincipalAngle );
			Assert.Equal( 1152, r.S1Plus, 9 );
			Assert.Equal( 864, r.Zx, 9 );
			Assert.Equal( 1728, r.Zy, 9 );
			Assert.Equal( 9492.12, r.J.Value, 2 );

			var tube = new RectangularTubeShape( 12, 8, 1 );
			Assert.Equal( 36, tube.Area, 9 );
			// Outer less inner rectangle: (8 x 12³ - 6 x 10³)/12 = 652.
			Assert.Equal( 652, tube.Ix, 9 );
			Assert.Equal( 138, tube.Zx, 9 );
			Assert.Equal( 658.78, tube.J.Value, 2 );

			var i = new IShape( 12, 8, 1, 0.5 );
			Assert.Equal( 21, i.Area, 9 );
			Assert.Equal( 527, i.Ix, 9 );
			Assert.Equal( 85.4375, i.Iy, 9 );
			Assert.Equal( 100.5, i.Zx, 9 );
			// J = (2 x 8 x 1³ + 10 x 0.5³)/3 = 5.75; Cw = Iy h0²/4 with h0 = 11.
			Assert.Equal( 5.75, i.J.Value, 9 );
			Assert.Equal( 2584.484375, i.Cw.Value, 9 );

			// Octagon 2 deep: apothem 1, side s = 2 tan 22.5°, I = A (12 a² + s²) / 48.
			var octagon = new RegularPolygonShape( 8, 1 ) { Depth = 2 };
			double s = 2 * Math.Tan( Math.PI / 8 );
			Assert.Equal( 4 * s, octagon.Area, 9 );
			Assert.Equal( 4 * s * (12 + s * s) / 48, octagon.Ix, 9 );
			Assert.Equal( 2, octagon.Width, 9 );
		}

		[Fact]
		public void RoundShapes()
		{
			// Diameter 12: A = pi 6², I = pi 6⁴/4, Z = 12³/6.
			var c = new CircleShape( 12 );
			Assert.Equal( 36 * Math.PI, c.Area, 9 );
			Assert.Equal( 324 * Math.PI, c.I2, 9 );
			Assert.Equal( 288, c.Zx, 9 );
			Assert.Equal( 648 * Math.PI, c.J.Value, 9 );
			Assert.Equal( 54 * Math.PI, c.SxPlus, 9 );

			var p = new PipeShape( 12, 10 );
			Assert.Equal( 11 * Math.PI, p.Area, 9 );
			Assert.Equal( 167.75 * Math.PI, p.Ix, 9 );
			// Z = (12³ - 10³)/6 and D/t = 12 / 1.
			Assert.Equal( 728.0 / 6, p.Zx, 9 );
			Assert.Equal( 12, p.D_t, 9 );
		}
	}
}
