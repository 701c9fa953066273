/*
 * A hollow circular section given by its outer and inner diameters, with closed-form properties.
 * It is drawn as a 36-point outer circle with a 36-point hole.
 */
using System;
using System.Collections.Generic;

namespace IXRARIX.Data.Shapes.Parametric
{
	public class PipeShape : BaseParametricShape, IPipe
	{
		readonly double mOuter;
		readonly double mInner;

		public PipeShape( double outerDiameter, double innerDiameter )
			: base( "Pipe" )
		{
			mOuter = outerDiameter;
			mInner = innerDiameter;
		}

		public double OuterDiameter => mOuter;
		public double InnerDiameter => mInner;
		/// <summary>
		/// The wall thickness is half the difference of the diameters. For diameters of 10 and 8 it
		/// is 1, so D_t is 10.
		/// </summary>
		public double Thickness => (mOuter - mInner) / 2;

		/// <summary>
		/// C = 2J / D, so J / C is the outer radius.
		/// </summary>
		public double C => 2 * CircleShape.CalcJ( mOuter ) * (1 - Math.Pow( mInner / mOuter, 4 )) / mOuter;
		public double D_t => mOuter / Thickness;

		public override IReadOnlyList<double> Parameters => new[] { mOuter, mInner };
		public override BaseParametricShape Clone() => new PipeShape( mOuter, mInner );

		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> OutlinePoints => new[] { Round( mOuter ) };
		protected override IReadOnlyList<IReadOnlyList<(double X, double Y)>> HolePoints => new[] { Round( mInner ) };

		protected override SectionProperties Calculate()
		{
			double r = mOuter / 2;
			double i = Math.PI * (Math.Pow( mOuter, 4 ) - Math.Pow( mInner, 4 )) / 64;
			double z = (Math.Pow( mOuter, 3 ) - Math.Pow( mInner, 3 )) / 6;
			return new SectionProperties
			{
				Area = Math.PI * (mOuter * mOuter - mInner * mInner) / 4,
				Ix = i,
				Iy = i,
				Zx = z,
				Zy = z,
				J = 2 * i,
				Cw = 0.0,
				Left = r,
				Right = r,
				Bottom = r,
				Top = r
			};
		}
	}
}
