using System.Collections.Generic;

namespace IXRARIX.Data.Shapes.Parametric
{
	/// <summary>
	/// Doubly symmetric I-shape without fillets.
	/// </summary>
	public class IShape : BaseParametricShape, I_IShape
	{
		readonly double mDepth;
		readonly double mWidth;
		readonly double mFlange;
		readonly double mWeb;

		public IShape( double depth, double width, double flangeThickness, double webThickness )
			: base( "I-Shape" )
		{
			mDepth = depth;
			mWidth = width;
			mFlange = flangeThickness;
			mWeb = webThickness;
		}

		public double FlangeThickness => mFlange;
		public double WebThickness => mWeb;

		public override IReadOnlyList<double> Parameters => new[] { mDepth, mWidth, mFlange, mWeb };
		public override BaseParametricShape Clone() => new IShape( mDepth, mWidth, mFlange, mWeb );

		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints => new[] { Outline( mDepth, mWidth, mFlange, mWeb ) };

		/// <summary>
		/// J as the sum of b t³ / 3 of the flanges and the web between them; Cw = Iy h² / 4 with h
		/// the distance between flange centres.
		/// </summary>
		protected override SectionProperties Calculate()
		{
			double j = (2 * mWidth * mFlange * mFlange * mFlange + (mDepth - 2 * mFlange) * mWeb * mWeb * mWeb) / 3;
			var p = SectionProperties.FromPolygons( OutlinePoints, HolePoints, j, null );
			double h = mDepth - mFlange;
			return new SectionProperties
			{
				Area = p.Area, Ix = p.Ix, Iy = p.Iy, Ixy = p.Ixy, Zx = p.Zx, Zy = p.Zy, J = j, Cw = p.Iy * h * h / 4,
				Left = p.Left, Right = p.Right, Bottom = p.Bottom, Top = p.Top
			};
		}

		/// <summary>
		/// The twelve corners of an I-shape centred on the origin.
		/// </summary>
		public static IReadOnlyList<(double X, double Y)> Outline( double d, double b, double tf, double tw )
		{
			double x = b / 2, y = d / 2, w = tw / 2, f = d / 2 - tf;
			return new[]
			{
				(-x, -y), (x, -y), (x, -f), (w, -f), (w, f), (x, f),
				(x, y), (-x, y), (-x, f), (-w, f), (-w, -f), (-x, -f)
			};
		}
	}
}
