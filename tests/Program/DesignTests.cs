using System;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Plates.Concrete.Database;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using Xunit;

namespace IXRARIX.Tests.Program
{
	/// <summary>
	/// The design stage on the 20 ft square, 12 in slab (f'c from the project, fy 60 ksi, ACI
	/// 318-19, two mats at 1.5 in cover with the X bars outermost), checked by hand
	/// from the forces the analysis reports.
	/// </summary>
	public class DesignTests
	{
		private const double H = 12, Cover = 1.5, Fy = 60, AsMin = 0.0018 * H / 2;

		private static double RootFc(VF vf) => Math.Sqrt(1000 * vf.Project.Model.Concrete.Fc) / 1000;

		/// <summary>
		/// A pier in the middle of the slab carrying a dead load, the slab searching every inch-pound
		/// bar pattern (the slab inspector's Rebar Patterns dialog).
		/// </summary>
		private static VF PierOnTheSlab(double load)
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.AddPier(new Point3D(0, 0, 0)));
			Assert.True(vf.AddLoad(new PierLoad(p.Piers.Single()) { Fz = -load }, vf.Case("D")));
			var area = p.Areas.Single();
			var bars = new UISlabReinforcement(area.SlabReinforcement);
			bars.SetOptimization(SlabRebarPatterns.DB.Patterns.Where(s => !s.Size.IsMetric()));
			Assert.True(vf.ModifyReinforcingParameters(ModificationSet.Create(area, new Area(area) { SlabReinforcement = bars.ParametersFromSpecified() })));
			Assert.All(p.Design.DesignPlates, d => Assert.False(d.Check.DesignFailed));
			return vf;
		}

		/// <summary>
		/// At the corner with the largest bending demand next to the pier: Mu = m + |mxy| of the
		/// plate result there, the bottom bars in tension (the program's bottom layer: its positive
		/// bending is the top's), As required from Mu = phi As fy (d - a/2)
		/// with phi 0.9, phi Mn of the bars chosen, and the unity the larger of flexure and
		/// minimum steel; the report's working shows the areas per foot.
		/// </summary>
		[Fact]
		public void SlabFlexureFromThePlateMoments()
		{
			var vf = PierOnTheSlab(30);
			var p = vf.Project();
			var fc = p.Model.Concrete.Fc;
			var (design, check) = p.Design.DesignPlates.SelectMany(d => d.Check.FlexureChecks.Select(c => (d.Check, c))).MaxBy(x => x.c.Mu);
			Assert.False(check.IsPositiveMoment);

			var forces = p.Results.Single(r => r.Tag == check.ResultCaseTag).PlateResults.Single(r => r.Plate.ID == design.PlateID).ResultAtPoint(check.Point.X, check.Point.Y);
			var mu = Math.Abs(forces[check.IsXDirection ? PlateGlobalForce.MomentX : PlateGlobalForce.MomentY]) + Math.Abs(forces[PlateGlobalForce.MomentXY]);
			var bars = design.MomentSteel(false, check.IsXDirection);
			var d = H - Cover - (check.IsXDirection ? 0 : design.MomentSteel(false, true).BarDiameter) - bars.BarDiameter / 2;
			var As = bars.AreaPerInch;
			var asRequired = 0.85 * fc * d / Fy * (1 - Math.Sqrt(1 - 2 * mu / (0.9 * 0.85 * fc * d * d)));
			var phiMn = 0.9 * As * Fy * (d - As * Fy / (0.85 * fc) / 2);

			Assert.Equal(mu, check.Mu, 9);
			Assert.Equal(d, check.d, 9);
			Assert.Equal(0.9, check.Phi);
			Assert.Equal(asRequired, check.AsFlexRequired, 9);
			Assert.Equal(Math.Max(asRequired, AsMin), check.AsRequired, 9);
			Assert.Equal(As, check.AsProvided, 12);
			Assert.Equal(phiMn, check.PhiMn, 9);
			Assert.Equal(Math.Max(mu / phiMn, AsMin / As), check.Unity, 9);
			Assert.InRange(check.Unity, 0.5, 1.0);
			Assert.Contains("Bars: " + bars.Text() + " bottom " + (check.IsXDirection ? "X" : "Y"), check.Details.Select(x => x.Display));
			Assert.Contains("As required = " + Unit.ShowWithUnit(12 * asRequired, ETUnit.AREA_SMALL_UNIT) + "/ft", check.Details.Select(x => x.Display));
		}

		/// <summary>
		/// Where the shear through the slab is largest: Vu is the plate result's shear there and
		/// phi Vc = 0.75 8 lambda_s rho_w^(1/3) sqrt(f'c) d per inch (ACI 318-19, no stirrups), with
		/// rho_w of the bars in tension; the working shows Vc per foot.
		/// </summary>
		[Fact]
		public void SlabOneWayShearFromThePlateShears()
		{
			var vf = PierOnTheSlab(30);
			var p = vf.Project();
			var (design, check) = p.Design.DesignPlates.SelectMany(d => d.Check.ShearChecks.Select(c => (d.Check, c))).MaxBy(x => x.c.Vu);

			var forces = p.Results.Single(r => r.Tag == check.ResultCaseTag).PlateResults.Single(r => r.Plate.ID == design.PlateID).ResultAtPoint(check.Point.X, check.Point.Y);
			var x = check.IsXDirection;
			var vu = Math.Abs(forces[x ? PlateGlobalForce.ShearX : PlateGlobalForce.ShearY]);
			var top = forces[x ? PlateGlobalForce.MomentX : PlateGlobalForce.MomentY] < 0;
			var bars = design.MomentSteel(top, x);
			var d = H - Cover - (x ? 0 : design.MomentSteel(top, true).BarDiameter) - bars.BarDiameter / 2;
			var vc = 8 * Math.Sqrt(2 / (1 + d / 10)) * Math.Cbrt(bars.AreaPerInch / d) * RootFc(vf) * d;

			Assert.Equal(vu, check.Vu, 9);
			Assert.Equal(d, check.Depth, 9);
			Assert.Equal(0.75 * vc, check.PhiVn, 9);
			Assert.Equal(vu / (0.75 * vc), check.Unity, 9);
			Assert.Contains("Vc = " + Unit.ShowWithUnit(vc, ETUnit.LINEAR_FORCE_UNIT), check.Details.Select(l => l.Display));
		}

		/// <summary>
		/// A lightly loaded slab with a new slab's bars (#4 @ 12 in in each mat): the flexural
		/// demand needs less steel than the shrinkage and temperature minimum, 0.0018 h split
		/// between the mats, so that governs every check, and the bars satisfy it.
		/// </summary>
		[Fact]
		public void MinimumSteelGovernsALightlyLoadedSlab()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.SetFullBoundaryLoad(vf.Case("D"), true, -100 / 144000.0, 0, 0));

			var checks = p.Design.DesignPlates.Select(d => d.Check).ToList();
			Assert.All(checks, c => Assert.False(c.DesignFailed));
			Assert.All(checks.SelectMany(c => c.FlexureChecks), c =>
			{
				Assert.True(c.AsFlexRequired < AsMin);
				Assert.Equal(AsMin, c.AsRequired, 12);
				Assert.Equal(0.2 / 12, c.AsProvided, 12);
				Assert.Equal(AsMin / (0.2 / 12), c.Unity, 9);
			});
		}

		/// <summary>
		/// A 24 in deep grade beam, 12 in wide or wider than deep (30 in), under a pier load, with
		/// its default bars (2 #3 top and bottom, #3 stirrup size, none placed; 1.5 in top and 3 in
		/// bottom cover): at every station of the member result, the flexure unity is |Mz| / phi Mn
		/// of the face in tension (the bottom where the analysis' Mz is negative, as under the
		/// pier), and the shear unity |Vy| / phi Vc (ACI 318-19 without stirrups); both sides of a
		/// joint between the beam's elements count.
		/// </summary>
		[Theory]
		[InlineData(12.0)]
		[InlineData(30.0)]
		public void GradeBeamFlexureAndShear(double b)
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.AddGradeBeam(new Point3D(-100, 0, 0), new Point3D(100, 0, 0)));
			Assert.True(vf.ModifyGradeBeams(ModificationSet.Create(p.GradeBeams[0], new Member(p.GradeBeams[0]) { Width = b })));
			Assert.True(vf.AddPier(new Point3D(0, 0, 0)));
			Assert.True(vf.AddLoad(new PierLoad(p.Piers.Single()) { Fz = -40 }, vf.Case("D")));

			var fc = p.Model.Concrete.Fc;
			double D(bool bottom) => 24 - (bottom ? 3 : 1.5) - 0.375 - 0.375 / 2;
			double PhiMn(bool bottom) => 0.9 * 0.22 * Fy * (D(bottom) - 0.22 * Fy / (0.85 * fc * b) / 2);
			double PhiVc(bool bottom) => 0.75 * 8 * Math.Sqrt(2 / (1 + D(bottom) / 10)) * Math.Cbrt(0.22 / (b * D(bottom))) * RootFc(vf) * b * D(bottom);
			var forces = p.Results.Single(r => r.Parent.EffectiveEquation == "1.4D").MemberResults.Single().Core;
			var stations = Enumerable.Range(0, forces.Locations).ToList();
			bool Sagging(int i) => forces[MemberForce.Mz, i] < 0;

			var check = p.Design.DesignMembers.Single().Check;
			var flexure = check.WorstCheckByType(CheckType.StrongFlexure);
			Assert.Equal(stations.Max(i => Math.Abs(forces[MemberForce.Mz, i]) / PhiMn(Sagging(i))), flexure.Unity.Ratio, 9);
			Assert.Equal(100, ((MemberLocation)flexure.Point.Location).Offset, 6);
			Assert.Contains(flexure.Unity.Details, l => l.Display == "Bars: 2-#3 bottom");
			Assert.Equal(stations.Max(i => Math.Abs(forces[MemberForce.Vy, i]) / PhiVc(Sagging(i))), check.WorstCheckByType(CheckType.StrongShear).Unity.Ratio, 9);
		}

		/// <summary>
		/// A pier 12 in deep in Y, 12 in or 24 in wide in X, 48 in tall (kLu/r = 48 / 3.6, not
		/// slender) with its default 4 #6 at 1.5 in cover and #3 ties, loaded in 1.4D at its base
		/// with half the balanced point about X (c = 0.003 d / (0.003 + fy/Es), phi 0.65): the
		/// interaction unity is 0.5, and the axial unity Pu over 0.80 phi (0.85 f'c (Ag - Ast) +
		/// fy Ast). Pu takes in the pier's weight.
		/// </summary>
		[Theory]
		[InlineData(PierShape.Square, 12.0)]
		[InlineData(PierShape.Rectangle, 24.0)]
		public void PierInteractionAtHalfTheBalancedPoint(PierShape shape, double b)
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.AddPier(new Point3D(0, 0, 0)));
			try
			{
				Assert.True(vf.ModifyPiers(ModificationSet.Create(p.Piers[0], new Pier(p.Piers[0]) { Shape = shape, Width = b, Height = 12 })));
				var fc = p.Model.Concrete.Fc;
				double ast = 4 * 0.44, y = 6 - 1.5 - 0.375 - 0.375, d = 6 + y, dPrime = 6 - y;
				double c = 0.003 * d / (0.003 + Fy / 29000);
				double a = 0.85 * c, cc = 0.85 * fc * a * b;
				double compression = (29000 * 0.003 * (c - dPrime) / c - 0.85 * fc) * ast / 2, tension = Fy * ast / 2;
				double pb = 0.65 * (cc + compression - tension), mb = 0.65 * (cc * (6 - a / 2) + (compression + tension) * y);
				var pier = p.Piers.Single();
				Assert.True(vf.AddLoad(new PierLoad(pier) { Fz = -(pb / 2 / 1.4 - pier.Weight), Mx = mb / 2 / 1.4 }, vf.Case("D")));

				var check = p.Design.DesignPiers.Single().Check;
				Assert.Equal(pb / 2 / (0.80 * 0.65 * (0.85 * fc * (12 * b - ast) + Fy * ast)), check.WorstCheckByType(CheckType.Compression).Unity.Ratio, 6);
				Assert.Equal(0.5, check.WorstCheckByType(CheckType.Interaction).Unity.Ratio, 2);
			}
			finally
			{
				UserUI.ForgetLastPier();
			}
		}

		/// <summary>
		/// The default 12 in pier under 1.4 x 250 kip, more than its axial strength, on a 48 in slab
		/// that carries it: the pier alone fails, and the design says a unity check has failed.
		/// </summary>
		[Fact]
		public void AnOverloadedPierFailsTheDesign()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			var criteria = p.Criteria;
			Assert.True(vf.ModifyCriteria(criteria, new VisualFoundation.Data.Criteria(criteria) { AllowableBearingPressure = 10 / 144.0 }));
			var area = p.Areas.Single();
			var bars = new UISlabReinforcement(area.SlabReinforcement);
			bars.SetOptimization(SlabRebarPatterns.DB.Patterns.Where(s => !s.Size.IsMetric()));
			Assert.True(vf.ModifyAreas(ModificationSet.Create(area, new Area(area) { Thickness = 48, SlabReinforcement = bars.ParametersFromSpecified() })));
			Assert.True(vf.AddPier(new Point3D(0, 0, 0)));
			Assert.True(vf.AddLoad(new PierLoad(p.Piers.Single()) { Fz = -250 }, vf.Case("D")));

			Assert.True(p.Design.DesignPiers.Single().Check.WorstUnity > 1);
			Assert.Contains("At least one unity check has failed.", p.DesignInfo.Warnings);
		}

		/// <summary>
		/// The default pile, an HP10x42 of A572 Gr. 50 (A = 12.4 in², Iy = 71.7 in⁴) 48 in long
		/// with K = 1, under the slab's weight: in 1.4D it takes the compression the analysis
		/// gives it against phi Pn = 0.9 Fcr A (AISC 360 E3), and with no moment Pr / (2 Pc) is its
		/// interaction (H1-1b).
		/// </summary>
		[Fact]
		public void SteelPileInCompression()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.AddPile(new Point3D(0, 0, 0)));

			var pu = -p.Results.Single(r => r.Parent.EffectiveEquation == "1.4D").PileResults.Single().Force;
			var fe = Math.PI * Math.PI * 29000 / Math.Pow(48 / Math.Sqrt(71.7 / 12.4), 2);
			var phiPn = 0.9 * Math.Pow(0.658, 50 / fe) * 50 * 12.4;
			var check = p.Design.DesignPiles.Single().Check.StrengthCheck;
			Assert.True(pu > 0);
			Assert.Equal(pu / phiPn, check.WorstCheckByType(CheckType.Compression).Unity.Ratio, 9);
			Assert.Equal(pu / phiPn / 2, check.WorstCheckByType(CheckType.Interaction).Unity.Ratio, 9);
		}
	}
}
