using System.Collections.Generic;
using IXRARIX.Data.Shapes.Parametric;

namespace IXRARIX.Data.Shapes.Database
{
	/// <summary>
	/// A rolled I-shape of the shape database: dimensions and the published properties, which
	/// include the fillets that the drawn outline leaves out.
	/// </summary>
	public class DatabaseIShape : DB_Base, I_IShape
	{
		readonly double mDepth, mWidth, mFlange, mWeb;
		readonly SectionProperties mPublished;

		public DatabaseIShape( string name, double depth, double width, double flangeThickness, double webThickness,
			double area, double ix, double zx, double iy, double zy, double j, double cw )
			: base( name )
		{
			mDepth = depth;
			mWidth = width;
			mFlange = flangeThickness;
			mWeb = webThickness;
			mPublished = new SectionProperties
			{
				Area = area, Ix = ix, Iy = iy, Zx = zx, Zy = zy, J = j, Cw = cw,
				Left = width / 2, Right = width / 2, Bottom = depth / 2, Top = depth / 2
			};
		}

		public double FlangeThickness => mFlange;
		public double WebThickness => mWeb;

		protected override SectionProperties Calculate() => mPublished;

		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints => new[] { IShape.Outline( mDepth, mWidth, mFlange, mWeb ) };
	}
}
