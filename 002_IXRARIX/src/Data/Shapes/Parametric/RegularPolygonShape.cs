using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Data.Shapes.Parametric
{
	/// <summary>
	/// A solid regular polygon resting on one side, sized by its overall depth.
	/// </summary>
	public class RegularPolygonShape : BaseParametricShape
	{
		readonly int mSides;
		double mDepth;

		public RegularPolygonShape( int sides, double depth )
			: base( "Regular Polygon" )
		{
			mSides = sides;
			mDepth = depth;
		}

		public int Sides => mSides;

		public new double Depth
		{
			get { return mDepth; }
			set
			{
				mDepth = value;
				Invalidate();
			}
		}

		public override IReadOnlyList<double> Parameters => new[] { mSides, mDepth };
		public override BaseParametricShape Clone() => new RegularPolygonShape( mSides, mDepth );

		/// <summary>
		/// Depth is the apothem plus, for an odd count, the circumradius, or twice the apothem.
		/// </summary>
		double Circumradius => mDepth / (Math.Cos( Math.PI / mSides ) + (mSides % 2 == 0 ? Math.Cos( Math.PI / mSides ) : 1));

		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints
		{
			get
			{
				double r = Circumradius;
				return new[]
				{
					Enumerable.Range( 0, mSides )
						.Select( k => -Math.PI / 2 + Math.PI / mSides + 2 * Math.PI * k / mSides )
						.Select( a => (r * Math.Cos( a ), r * Math.Sin( a )) ).ToList()
				};
			}
		}

		/// <summary>
		/// J by Saint-Venant's approximation A⁴ / (4π² Ip), exact for a circle; no warping.
		/// </summary>
		protected override SectionProperties Calculate()
		{
			var p = SectionProperties.FromPolygons( OutlinePoints, HolePoints, null, null );
			double ip = p.Ix + p.Iy;
			return new SectionProperties
			{
				Area = p.Area, Ix = p.Ix, Iy = p.Iy, Ixy = p.Ixy, Zx = p.Zx, Zy = p.Zy,
				J = Math.Pow( p.Area, 4 ) / (4 * Math.PI * Math.PI * ip), Cw = 0.0,
				Left = p.Left, Right = p.Right, Bottom = p.Bottom, Top = p.Top
			};
		}
	}
}
