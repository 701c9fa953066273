/*
 * Describes a solid depth-by-width rectangle whose outline is a single box; Calculate has
 * FromPolygons integrate it and adds closed-form J and Cw.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Shapes.Parametric
{
	public class RectangleShape : BaseParametricShape, IRectangle
	{
		readonly double mDepth;
		readonly double mWidth;

		public RectangleShape( double depth, double width )
			: base( "Rectangle" )
		{
			mDepth = depth;
			mWidth = width;
		}

		public override IReadOnlyList<double> Parameters => new[] { mDepth, mWidth };
		public override BaseParametricShape Clone() => new RectangleShape( mDepth, mWidth );

		/// <summary>
		/// Relative tolerance, so a 10 by 10.000000001 section counts as square; two zero sides
		/// also count.
		/// </summary>
		public bool IsSquare => Math.Abs( mDepth - mWidth ) <= 1e-9 * Math.Max( mDepth, mWidth );

		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints => new[] { Box( mWidth, mDepth ) };

		/// <summary>
		/// J = a c³ (1/3 - 0.21 (c/a)(1 - c⁴/12a⁴)) with a the long side and c the short one;
		/// Cw = b³d³/144.
		/// </summary>
		protected override SectionProperties Calculate()
		{
			// The J formula needs a as the long side, so either orientation gives the same J.
			double a = Math.Max( mDepth, mWidth );
			double c = Math.Min( mDepth, mWidth );
			// For a = 2, c = 1 the bracket is about 0.2289, so J is about 0.458.
			double j = a * c * c * c * (1.0 / 3 - 0.21 * c / a * (1 - Math.Pow( c / a, 4 ) / 12));
			return SectionProperties.FromPolygons( OutlinePoints, HolePoints, j, Math.Pow( mWidth * mDepth, 3 ) / 144 );
		}
	}
}
