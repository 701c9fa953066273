/*
 * Runs whole member checks on hand-built members and compares their unity ratios with code
 * formulas worked out in each test. Demands builds an analysis result carrying one set of forces,
 * and Member wraps it with a material, section and length, unbraced over that length with K of
 * one. Beams go through ConcreteBeamCheckProcess, and columns and the pile through MemberChecker;
 * each test then reads the worst check of one CheckType.
 */
using System;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Data.Materials;
using IXRARIX.Data.Shapes;
using IXRARIX.Data.Shapes.Parametric;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Concrete.Column;
using IXRARIX.Design.Members.KFactors;
using IXRARIX.Design.Members.Model;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Members.Steel;
using IXRARIX.Design.Results;
using Xunit;

namespace IXRARIX.Tests.Design
{
	public class MemberDesignTests
	{
		/// <summary>
		/// sqrt(f'c) for f'c = 4000 psi, turned into ksi: about 0.0632.
		/// </summary>
		private static readonly double RootFc = Math.Sqrt(4000.0) / 1000.0;

		/// <summary>
		/// The same internal forces (Fx compression, Vy, Mz) at the ends and middle of a member.
		/// </summary>
		private static MemberDemands Demands(double length, double fx, double vy, double mz)
		{
			var forces = new[] { fx, vy, 0.0, 0.0, 0.0, mz };
			// Stations at 0, L/2 and L along x, each with the same forces and zeroed arrays of 6
			// and 16 values.
			var result = new ImmutableMemberResult("M1", new ImmutableLine(new Point3D(0, 0, 0), new Point3D(length, 0, 0)), new[] { 0.0, length / 2, length },
				Enumerable.Repeat(forces, 3), Enumerable.Repeat(new double[6], 3), Enumerable.Repeat(new double[16], 3), null);
			return new MemberDemands(false, false, false, null, result, 1, 1.0, 1.0);
		}

		private static DesignMember Member(IMaterial material, ISection section, double length, Framing framing, MemberDemands demands) =>
			new DesignMember(1, material, section, length, null, Bracing.MakeUnbraced(length), KPair.One, framing, new[] { demands });

		/// <summary>
		/// 12 x 24 in grade beam, 3 #8 bottom, #3 two-leg stirrups @ 10 in, 3 in bottom cover:
		/// d = 24 - 3 - 0.375 - 0.5 in.
		/// </summary>
		[Fact]
		public void GradeBeamFlexureAndShearUnities()
		{
			var reinforcement = BeamReinforcement.Empty.With(BeamBarLocation.TopContinuous, 2, RebarSize.REBAR_5).With(BeamBarLocation.BottomContinuous, 3, RebarSize.REBAR_8);
			var stirrups = ShearReinforcement.Empty.WithSpacing(BeamRegion.Left, 10.0).WithSpacing(BeamRegion.Center, 10.0).WithSpacing(BeamRegion.Right, 10.0);
			var parameters = new ConcreteBeamParameters(1.0, false, null, null, null, SizeConstraint.None, ConcreteCodes.Specification.ACI2014, false, false,
				new ConcreteBeamCover(1.5, 3.0, 1.5), 12.0, 0.0, 0.0, false, false, reinforcement, stirrups, CheckLevel.EachLimitState);
			var member = Member(Concrete.Default, new RectangleShape(24.0, 12.0), 240.0, Framing.Beam, Demands(240.0, 0.0, 20.0, 1200.0));
			var check = ConcreteBeamCheckProcess.TryConstruct(member, parameters, CancellationToken.None, out string emergency).CalculateUnity();
			Assert.Null(emergency);

			double d = 24 - 3 - 0.375 - 0.5, As = 3 * 0.79;
			// Whitney block depth: 2.37 x 60 / (0.85 x 4 x 12), about 3.49 in, with d = 20.125 in.
			double a = As * 60 / (0.85 * 4 * 12);
			// Tension-controlled phi of 0.9 gives about 2353 kip-in, so the flexure unity is near
			// 0.51.
			double phiMn = 0.9 * As * 60 * (d - a / 2);
			// Vc = 2 sqrt(f'c) bw d plus Vs = Av fy d / s, with two #3 legs of 0.11 in² each: 0.75
			// x (30.6 + 26.6), about 42.8 kips, a unity near 0.47.
			double phiVn = 0.75 * (2 * RootFc * 12 * d + 2 * 0.11 * 60 * d / 10);
			Assert.Equal(1200 / phiMn, check.WorstCheckByType(CheckType.StrongFlexure).Unity.Ratio, 6);
			Assert.Equal(20 / phiVn, check.WorstCheckByType(CheckType.StrongShear).Unity.Ratio, 6);
		}

		/// <summary>
		/// ACI 318-19 9.6.3.1: the same beam without stirrups needs the minimum stirrups only where
		/// Vu exceeds phi sqrt(f'c) bw d (lambda = 1), not above half phi Vc.
		/// </summary>
		[Fact]
		public void MinimumStirrupsAboveTheAci318_19Threshold()
		{
			var reinforcement = BeamReinforcement.Empty.With(BeamBarLocation.TopContinuous, 2, RebarSize.REBAR_5).With(BeamBarLocation.BottomContinuous, 3, RebarSize.REBAR_8);
			var parameters = new ConcreteBeamParameters(1.0, false, null, null, null, SizeConstraint.None, ConcreteCodes.Specification.ACI2019, false, false,
				new ConcreteBeamCover(1.5, 3.0, 1.5), 12.0, 0.0, 0.0, false, false, reinforcement, ShearReinforcement.Empty, CheckLevel.EachLimitState);
			CheckResult MinStirrups(double vu) => ConcreteBeamCheckProcess.TryConstruct(Member(Concrete.Default, new RectangleShape(24.0, 12.0), 240.0, Framing.Beam, Demands(240.0, 0.0, vu, 100.0)),
				parameters, CancellationToken.None, out _).CalculateUnity().WorstCheckByType(CheckType.MinTransArea);

			// 0.75 x 0.0632 x 12 x 20.125, about 11.5 kips.
			double threshold = 0.75 * RootFc * 12 * (24 - 3 - 0.375 - 0.5);
			Assert.Null(MinStirrups(0.99 * threshold));
			// Just above the threshold the check appears and, with no stirrups provided, takes the
			// failed ratio.
			Assert.Equal(CheckUnity.FailedRatio, MinStirrups(1.01 * threshold).Unity.Ratio);
		}

		/// <summary>
		/// 12 in square tied pier, 4 #8, 1.5 in cover, #3 ties: the largest axial strength is
		/// 0.80 phi (0.85 f'c (Ag - Ast) + fy Ast), and half the balanced point (c = 0.003 d / (0.003
		/// + fy/Es), phi = 0.65) lies halfway to the curve.
		/// </summary>
		[Fact]
		public void PierInteractionPoint()
		{
			var parameters = new ConcreteParametersBuilder(DesignParameterCriteria.Default)
			{
				CodeType = ConcreteCodes.Specification.ACI2014,
				ColumnReinforcement = RectangularPattern.FourNumberSixes.WithBarSize(RebarSize.REBAR_8),
			}.ToImmutable();
			// Bars sit y = 3.625 in from the centre, so d = 9.625 in, d' = 2.375 in and ast = 3.16
			// in².
			double ast = 4 * 0.79, y = 6 - 1.5 - 0.375 - 0.5, d = 6 + y, dPrime = 6 - y;
			double phiPnMax = 0.80 * 0.65 * (0.85 * 4 * (144 - ast) + 60 * ast);
			// The strain fy/Es puts the tension bars just at yield: c = 0.028875 / 0.005069, about
			// 5.70 in.
			double c = 0.003 * d / (0.003 + 60.0 / 29000);
			double a = 0.85 * c, cc = 0.85 * 4 * a * 12;
			// The compression bars reach about 50.7 ksi, below fy, less the concrete they
			// displace; each face holds half the bars.
			double compression = (29000 * 0.003 * (c - dPrime) / c - 0.85 * 4) * ast / 2, tension = 60 * ast / 2;
			// Phi is 0.65; Mb takes moments about the centre, with the concrete block at 6 - a/2
			// and both bar layers at y.
			double pb = 0.65 * (cc + compression - tension), mb = 0.65 * (cc * (6 - a / 2) + (compression + tension) * y);

			// The demand is half of (Pb, Mb), which lies on the straight line from the origin to
			// the balanced point.
			var check = (ConcreteColumnCheck)MemberChecker.Check(Member(Concrete.Default, new RectangleShape(12, 12), 60, Framing.Column, Demands(60, pb / 2, 0, mb / 2)), parameters, CancellationToken.None);
			Assert.Equal(phiPnMax, check.Interaction.AboutZ.PhiPnMax, 6);
			Assert.Equal(pb / 2 / phiPnMax, check.WorstCheckByType(CheckType.Compression).Unity.Ratio, 6);
			Assert.Equal(0.5, check.WorstCheckByType(CheckType.Interaction).Unity.Ratio, 2);
		}

		/// <summary>
		/// 12.75 x 0.375 in A572 Gr. 50 pipe pile, 20 ft unbraced, LRFD: compact (D/t below 0.07
		/// E/Fy), E3 flexural buckling, F8 yielding, H1-1a.
		/// </summary>
		[Fact]
		public void SteelPileCombinedCheck()
		{
			var parameters = new SteelParameters.Builder(LoadCaseSummary.Default).ToImmutable();
			var check = MemberChecker.Check(Member(Steel.Default, new PipeShape(12.75, 12.0), 240, Framing.Column, Demands(240, 200, 0, 600)), parameters, CancellationToken.None);

			double area = Math.PI * (12.75 * 12.75 - 12.0 * 12.0) / 4;
			double r = Math.Sqrt(Math.PI * (Math.Pow(12.75, 4) - Math.Pow(12.0, 4)) / 64 / area);
			// r is about 4.38 in and KL/r about 54.8, so Fe is about 95 ksi and Fy/Fe about 0.53;
			// that is under 2.25, which selects the 0.658 form.
			double fe = Math.PI * Math.PI * 29000 / Math.Pow(240 / r, 2);
			double phiPn = 0.9 * Math.Pow(0.658, 50 / fe) * 50 * area;
			double phiMn = 0.9 * 50 * (Math.Pow(12.75, 3) - Math.Pow(12.0, 3)) / 6;
			// 200/phiPn is about 0.38, not below 0.2, so the 8/9 form applies: about 0.38 + 0.21 =
			// 0.59.
			Assert.Equal(200 / phiPn + 8.0 / 9.0 * 600 / phiMn, check.WorstCheckByType(CheckType.Interaction).Unity.Ratio, 6);
		}
	}
}
