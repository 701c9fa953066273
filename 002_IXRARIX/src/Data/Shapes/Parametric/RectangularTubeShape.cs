using System.Collections.Generic;

namespace IXRARIX.Data.Shapes.Parametric
{
	/// <summary>
	/// A tube with square corners and one wall thickness.
	/// </summary>
	public class RectangularTubeShape : BaseParametricShape, IRectangularTube
	{
		readonly double mDepth;
		readonly double mWidth;
		readonly double mThickness;

		public RectangularTubeShape( double depth, double width, double thickness )
			: base( "Rectangular Tube" )
		{
			mDepth = depth;
			mWidth = width;
			mThickness = thickness;
		}

		public double Thickness => mThickness;

		/// <summary>
		/// Clear distances between the walls over the thickness.
		/// </summary>
		public double B_t => (mWidth - 2 * mThickness) / mThickness;
		public double Ht_t => (mDepth - 2 * mThickness) / mThickness;

		/// <summary>
		/// Torsional shear constant 2 t A0 of the wall mid-line area A0 = (b - t)(d - t).
		/// </summary>
		public double C => 2 * mThickness * (mWidth - mThickness) * (mDepth - mThickness);

		public override IReadOnlyList<double> Parameters => new[] { mDepth, mWidth, mThickness };
		public override BaseParametricShape Clone() => new RectangularTubeShape( mDepth, mWidth, mThickness );

		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints => new[] { Box( mWidth, mDepth ) };
		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> HolePoints => new[] { Box( mWidth - 2 * mThickness, mDepth - 2 * mThickness ) };

		/// <summary>
		/// J from the thin-wall closed-section formula 4 A0² t / perimeter; no warping.
		/// </summary>
		protected override SectionProperties Calculate()
		{
			double b = mWidth - mThickness;
			double d = mDepth - mThickness;
			double j = 4 * b * b * d * d * mThickness / (2 * (b + d));
			return SectionProperties.FromPolygons( OutlinePoints, HolePoints, j, 0.0 );
		}
	}
}
