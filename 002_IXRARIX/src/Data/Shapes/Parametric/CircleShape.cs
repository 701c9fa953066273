/*
 * A solid circular section defined by its diameter, with properties from closed-form formulas; its
 * drawn outline is a 36-point polygon.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Shapes.Parametric
{
	public class CircleShape : BaseParametricShape, ICircle
	{
		readonly double mDiameter;

		public CircleShape( double diameter )
			: base( "Circle" )
		{
			mDiameter = diameter;
		}

		public double Diameter => mDiameter;

		/// <summary>
		/// Torsion constant of a solid circle, π d⁴ / 32.
		/// </summary>
		public static double CalcJ( double diameter ) => Math.PI * Math.Pow( diameter, 4 ) / 32;

		public override IReadOnlyList<double> Parameters => new[] { mDiameter };
		public override BaseParametricShape Clone() => new CircleShape( mDiameter );

		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints => new[] { Round( mDiameter ) };

		protected override SectionProperties Calculate()
		{
			// I = π d⁴ / 64 and Z = d³ / 6, with Cw zero. For d = 2 this gives I ≈ 0.785, Z ≈
			// 1.333 and J = 2I ≈ 1.571.
			double r = mDiameter / 2;
			double i = Math.PI * Math.Pow( mDiameter, 4 ) / 64;
			double z = Math.Pow( mDiameter, 3 ) / 6;
			return new SectionProperties
			{
				Area = Math.PI * r * r,
				Ix = i,
				Iy = i,
				Zx = z,
				Zy = z,
				J = CalcJ( mDiameter ),
				Cw = 0.0,
				Left = r,
				Right = r,
				Bottom = r,
				Top = r
			};
		}
	}
}
