/*
 * Runs the concrete slab check and design on one 12 in square plate whose corners all carry a
 * single moment and shear per inch. It then compares the flexure, one-way shear and minimum-steel
 * results with hand formulas. Demands wraps those forces in one check point at the first corner,
 * and Parameters varies only the code, the minimum-steel option and the bars.
 */
using System;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Plates.Model;
using Xunit;

namespace IXRARIX.Tests.Design
{
	/// <summary>
	/// A 12 in square plate, 12 in thick, f'c = 4 ksi, with the same bending forces per inch at
	/// its four corners; #5 @ 12 in bars at 3 in bottom cover (X bars outermost), fy = 60 ksi.
	/// </summary>
	public class SlabDesignTests
	{
		private const double H = 12.0;
		/// <summary>
		/// Effective depth to the centre of the outer #5 X bars: 12 - 3 - 0.3125 = 8.6875 in.
		/// </summary>
		private const double D = 12.0 - 3.0 - 0.625 / 2;
		/// <summary>
		/// sqrt(f'c) in ksi from f'c in psi: sqrt(4000) / 1000 ≈ 0.0632.
		/// </summary>
		private static readonly double RootFc = Math.Sqrt(4000.0) / 1000.0;

		private class Plate : IPlate
		{
			public string Name => "P1";
			public int NodeCount => 4;
			public IPoint3D Centroid => new Point3D(6, 6, 0);
		}

		private static readonly IPoint3D[] Corners = { new Point3D(0, 0, 0), new Point3D(12, 0, 0), new Point3D(12, 12, 0), new Point3D(0, 12, 0) };

		private static PlateDemandSet Demands(double mx, double shearX)
		{
			// The same array goes to all four corners, with the moment first and the shear fourth,
			// so every corner has the same demand.
			var forces = Enumerable.Range(0, 4).Select(i => new[] { mx, 0.0, 0.0, shearX, 0.0 }).ToList();
			var core = new ImmutablePlateResult(new Plate(), Corners, Enumerable.Range(0, 4).Select(i => new double[4]).ToList(), forces, new double[4]);
			// One check point at the plate's first corner serves as both arrays of the demand set.
			var point = new CheckPoint(new PlateDemands(null, core), new DemandLocation(PlanarLocation.Node1, Corners[0]));
			return new PlateDemandSet(new[] { point }, new[] { point });
		}

		private static ConcreteSlabParameters Parameters(ConcreteCodes.Specification code, MinimumSteelOption minimum, ISlabReinforcement reinforcement) =>
			new ConcreteSlabParameters(code, 1.0, false, false, false, minimum, false, SpacingCheckOption.ONEWAYSLAB, true, 0.0, 0.0, MinimumSteelPlacement.Split,
				reinforcement, null, false);

		/// <summary>
		/// #5 bars at 12 in each way, 0.31 in² each, give 0.31 / 12 ≈ 0.0258 in²/in.
		/// </summary>
		private static readonly ISlabReinforcement FiveAtTwelve = TwoMatReinforcement.Default.WithFy(60.0).WithBottomCover(3.0)
			.WithBottomMat(new ReinforcingMat(new SlabRebarSet(RebarSize.REBAR_5, 12.0), new SlabRebarSet(RebarSize.REBAR_5, 12.0), false));

		private static DesignPlate Plate12() => new DesignPlate(1, Concrete.Default, new PlateGeometry("P1", Corners, H));

		[Fact]
		public void FlexureOfAStripGivesTheRequiredSteelAndUnity()
		{
			var check = (ConcretePlateCheck)new ConcreteSlabCheckProcess(Plate12(), Parameters(ConcreteCodes.Specification.ACI2014, MinimumSteelOption.None, FiveAtTwelve),
				Demands(5.0, 0.0), CancellationToken.None).CalculateUnityChecks();
			var flexure = check.Checks.OfType<ConcreteFlexureCheckResult>().Single(c => !c.IsPositiveM && c.IsXDirection);

			double As = 0.31 / 12;
			// Worked: a = 0.0258 · 60 / 3.4 ≈ 0.456 in and phi Mn ≈ 1.395 · (8.6875 - 0.228) ≈
			// 11.80 kip-in/in, so the unity is 5 / 11.80 ≈ 0.42.
			double a = As * 60 / (0.85 * 4 * 1);
			double phiMn = 0.9 * As * 60 * (D - a / 2);
			// Solves Mu = phi As fy (d - As fy / (1.7 f'c)) for As with b = 1: 2 · 5 / (3.06 ·
			// 75.47) ≈ 0.0433, giving As ≈ 0.4923 · 0.0219 ≈ 0.0108 in²/in.
			double asRequired = 0.85 * 4 * D / 60 * (1 - Math.Sqrt(1 - 2 * 5.0 / (0.9 * 0.85 * 4 * D * D)));
			Assert.Equal(D, flexure.Details.d, 9);
			Assert.Equal(0.9, flexure.Details.Phi, 9);
			Assert.Equal(phiMn, flexure.Unity.Capacity, 6);
			Assert.Equal(5.0 / phiMn, flexure.Unity.Ratio, 6);
			Assert.Equal(asRequired, flexure.Details.AsFlexRequired.Value, 8);
		}

		/// <summary>
		/// ACI 318-14 takes Vc = 2 sqrt(f'c) b d; ACI 318-19 takes 8 lambda_s rho_w^(1/3) sqrt(f'c) b d
		/// for slabs without shear reinforcement (lambda_s = 1 for d below 10 in).
		/// </summary>
		[Fact]
		public void OneWayShearFollowsEachSpecification()
		{
			double Unity(ConcreteCodes.Specification code) =>
				new ConcreteSlabCheckProcess(Plate12(), Parameters(code, MinimumSteelOption.None, FiveAtTwelve), Demands(5.0, 0.5), CancellationToken.None)
					.CalculateUnityChecks().Checks.OfType<ConcreteShearCheckResult>().Single(c => c.IsXDirection).Unity.Ratio;

			double phiVc14 = 0.75 * 2 * RootFc * D;
			double rhoW = 0.31 / 12 / D;
			// Worked: under 318-14, phi Vc = 0.75 · 2 · 0.0632 · 8.6875 ≈ 0.824 kips/in, for a
			// unity ≈ 0.61. Under 318-19, rho_w ≈ 0.00297 has a cube root ≈ 0.144, so phi Vc ≈
			// 0.474 kips/in and the unity ≈ 1.05.
			double phiVc19 = 0.75 * 8 * Math.Pow(rhoW, 1.0 / 3.0) * RootFc * D;
			Assert.Equal(0.5 / phiVc14, Unity(ConcreteCodes.Specification.ACI2014), 6);
			Assert.Equal(0.5 / phiVc19, Unity(ConcreteCodes.Specification.ACI2019), 6);
		}

		/// <summary>
		/// A small moment needs less steel than the shrinkage minimum, 0.0018 h split between the
		/// two mats, so the design takes the least pattern that gives 0.0108 in^2/in.
		/// </summary>
		[Fact]
		public void MinimumSteelGovernsTheBarsChosen()
		{
			// Candidate areas per inch are #4 @ 24 ≈ 0.0083, #4 @ 18 ≈ 0.0111 and #5 @ 12 ≈
			// 0.0258; only the last two reach 0.0108, and #4 @ 18 is the smaller.
			var patterns = new OptimizationSets(new[] { new SlabRebarSet(RebarSize.REBAR_4, 24.0), new SlabRebarSet(RebarSize.REBAR_4, 18.0), new SlabRebarSet(RebarSize.REBAR_5, 12.0) });
			var parameters = Parameters(ConcreteCodes.Specification.ACI2019, MinimumSteelOption.SlabST, FiveAtTwelve.WithBars(1, true, SlabRebarSet.FourAtTwelve));
			var result = ConcreteSlabDesign.DesignReinforcement(Plate12(), parameters, Demands(0.5, 0.0), patterns, new EventTaskProgress(), CancellationToken.None);

			Assert.Equal(new SlabRebarSet(RebarSize.REBAR_4, 18.0), result.Reinforcement.GetBars(-1, true));
			var check = (ConcretePlateCheck)new ConcreteSlabCheckProcess(Plate12(), parameters.WithReinforcement(result.Reinforcement), Demands(0.5, 0.0), CancellationToken.None).CalculateUnityChecks();
			var minimum = check.MinSteelCheck(false, true);
			Assert.Equal(0.0018 * H / 2, minimum.Unity.Demand, 9);
			// 0.0108 / (0.2 / 18) = 0.0108 / 0.0111 ≈ 0.972.
			Assert.Equal(0.0018 * H / 2 / (0.2 / 18), minimum.Unity.Ratio, 9);
			// With 0.5 kip-in/in the flexural requirement stays below the 0.0108 minimum, which is
			// what lets the minimum pick the bars.
			Assert.True(check.Checks.OfType<ConcreteFlexureCheckResult>().Single(c => !c.IsPositiveM && c.IsXDirection).Details.AsFlexRequired < minimum.Unity.Demand);
		}
	}
}
