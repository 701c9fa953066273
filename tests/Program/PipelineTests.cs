using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Pipeline;
using IXRARIX.VisualFoundation.Data.Stability;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Validation;
using Xunit;

namespace IXRARIX.Tests.Program
{
	public class PipelineTests
	{
		/// <summary>
		/// A 20 ft square, 12 in slab on uniform soil under its own weight and a 144 psf load over
		/// the whole foundation: the generated plate loads add up to the load, the soil takes it
		/// all, and the slab settles evenly: bearing = load / area, settlement = bearing / k.
		/// </summary>
		[Fact]
		public void UniformLoadOnASquareSlabBearsEvenly()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.SetFullBoundaryLoad(vf.Case("D"), true, -0.001, 0, 0));

			Assert.Null(p.DesignInfo.Error);
			Assert.Equal(240 * 240, p.Model.Plates.Sum(pl => pl.Area), 6);
			var load = vf.Case("D").AreaLoads.Single();
			Assert.Equal(-57.6, load.CalculateResultant(), 6);
			Assert.Equal(-57.6, load.GeneratePlateLoads.Sum(g => g.Resultant(GlobalDOF.DZ)), 6);

			var q = 0.001 + 12 * p.Model.Concrete.Gamma;
			var k = p.Areas.Single().SubgradeModulus;
			var service = p.Results.Single(r => r.Parent.EffectiveEquation == "D");
			Assert.Equal(-q * 240 * 240, service.StaticsCheck.Applied(GlobalDOF.DZ), 6);
			Assert.Equal(q * 240 * 240, service.StaticsCheck.Reaction(GlobalDOF.DZ), 6);
			Assert.Equal(q, service.Extremes.Plates.BearingPressure.Min, 9);
			Assert.Equal(q, service.Extremes.Plates.BearingPressure.Max, 9);
			Assert.Equal(-q / k, service.Extremes.Plates.GlobalDisplacements.DZ.Max, 7);
			var strength = p.Results.Single(r => r.Parent.EffectiveEquation == "1.4D");
			Assert.Equal(1.4 * q, strength.Extremes.Plates.BearingPressure.Max, 9);

			// Undoing a design step keeps the analysis, the generated loads too.
			var slab = new UISlabParameters(p.Criteria.ConcreteCriteria, p.Model.Concrete) { HighSeismic = true };
			Assert.True(vf.ModifyConcreteParameters(slab.Template));
			vf.Undo();
			Assert.Equal(-57.6, vf.Case("D").AreaLoads.Single().GeneratePlateLoads.Sum(g => g.Resultant(GlobalDOF.DZ)), 6);
		}

		/// <summary>
		/// Two 12 in slabs, 10 ft square, overlap over 3 ft by 6 ft, the second on soil twice as
		/// stiff. Under the default overlap rules the plates there take 24 in and the average
		/// modulus, and the mesh follows the overlap's edges, so each kind covers its part exactly.
		/// </summary>
		[Fact]
		public void OverlapOfEqualSlabsIsMeshedAlongItsEdges()
		{
			var vf = Slab.New(120);
			Assert.True(vf.AddRectangleBoundary(new Point3D(84, 48, 0), 120, 120));
			var second = vf.Project.Areas[1];
			var k = second.SubgradeModulus;
			Assert.True(vf.ModifyArea(second, new Area(second) { SubgradeModulus = 2 * k }));

			var covered = vf.Project.Model.Plates.Cast<MeshedPlate>()
				.GroupBy(pl => (pl.Thickness, Math.Round(pl.SubgradeModulus / k, 9)))
				.Select(g => (g.Key.Thickness, g.Key.Item2, Math.Round(g.Sum(pl => pl.Area), 6)))
				.OrderBy(x => x);
			Assert.Equal(new[] { (12.0, 1.0, 11808.0), (12.0, 2.0, 11808.0), (24.0, 1.5, 2592.0) }, covered);
		}

		/// <summary>
		/// A pier near the +X edge of the slab carries 100 kip dead load, and a 10 kip wind push
		/// toward +X at its top (48 in pier over half the 12 in slab). In 0.6D + 0.6W (service
		/// level): sliding FS = friction 0.5 N / H; uplift has nothing lifting (100); the push
		/// tips the slab over its +X edge, where the weights resist with their arms to that edge.
		/// </summary>
		[Fact]
		public void StabilityFactorsOfSafetyFollowTheirDefinitions()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.AddPier(new Point3D(100, 0, 0)));
			var pier = p.Piers.Single();
			Assert.True(vf.AddLoad(new PierLoad(pier) { Fz = -100 }, vf.Case("D")));
			Assert.True(vf.AddLoad(new PierLoad(pier) { Fx = 10 }, vf.Case("W+X")));

			var slab = 240 * 240 * 12 * p.Model.Concrete.Gamma;
			var pierWeight = pier.Weight + 100;
			var check = p.Stability.OfType<StabilityResult>().Single().Checks.Single(c => c.Sliding.EffectiveEquationName == "0.6D + 0.6W+X");

			var normal = 0.6 * (slab + pierWeight);
			Assert.Equal(6, check.Sliding.Applied, 9);
			Assert.Equal(0.5 * normal / 6, check.Sliding.FactorOfSafety, 6);
			Assert.Equal(100, check.Uplift.FactorOfSafety);

			var worst = check.Overturning.OrderBy(o => o.FactorOfSafety).First();
			Assert.Equal(6 * (6 + 48), worst.Applied, 6);
			Assert.Equal(0.6 * (slab * 120 + pierWeight * 20), worst.Resistance, 6);
			Assert.Equal(worst.Resistance / worst.Applied, worst.FactorOfSafety, 9);
			Assert.StartsWith("V002->V003", worst.BoundaryVertex);

			// Passive pressure acts across the width the foundation shows to the push: with a
			// triangle on its +X side and pushed at 45 degrees, the slab shows 720 in / sqrt 2.
			var criteria = p.Criteria;
			Assert.True(vf.ModifyCriteria(criteria, new Criteria(criteria) { PassivePressure = 0.001 }));
			Assert.True(vf.AddArea(new[] { new Point3D(120, -120, 0), new Point3D(360, -120, 0), new Point3D(120, 120, 0) }));
			Assert.True(vf.AddLoad(new PierLoad(pier) { Fx = 10, Fy = 10 }, vf.Case("W+Y")));
			check = p.Stability.OfType<StabilityResult>().Single().Checks.Single(c => c.Sliding.EffectiveEquationName == "0.6D + 0.6W+Y");
			Assert.Equal(720 / Math.Sqrt(2) * 12 * 0.001, check.Sliding.ResistancePassive, 6);
		}

		/// <summary>
		/// Each edit starts the pipeline at its own level: a model edit meshes again, a load edit
		/// starts at the area loads and keeps the mesh, a design edit only designs again and keeps
		/// the analysis. The progress window's level counts the finished steps, one bar each.
		/// </summary>
		[Fact]
		public void AnEditRunsThePipelineFromItsLevel()
		{
			var vf = Slab.New();
			var p = vf.Project();
			var progress = (IDoublePipelineProgress)p.Progress;
			var done = new List<ChangeType>();
			var levels = new List<(double Level, string Status)>();
			void OnChange(object s, Change c) { if (c.Type.ToString().EndsWith("Done")) done.Add(c.Type); }
			void OnProgress(object s, EventArgs e) { lock (levels) levels.Add((progress.AnalysisLevel, progress.AnalysisStatus)); }
			ValidationUI.Instance.MessageEvent += OnChange;
			p.Progress.ProgressChanged += OnProgress;
			progress.AnalysisProgress.ProgressChanged += OnProgress;
			try
			{
				Assert.True(vf.AddPier(new Point3D(0, 0, 0)));
				var all = new[] { ChangeType.MeshingDone, ChangeType.MemberMeshingDone, ChangeType.AreaLoadsDone, ChangeType.StabilityDone, ChangeType.AnalysisDone, ChangeType.DesignDone };
				Assert.Equal(all, done);
				Assert.Equal(6, progress.AnalysisLevel);
				Assert.Contains(levels, l => l.Level < 1);
				Assert.Contains(levels, l => Math.Floor(l.Level) == 4 && l.Status.StartsWith("Finite Element Analysis"));
				Assert.All(levels.Where(l => l.Status?.StartsWith("Finite Element Analysis - Solved") == true), l => Assert.InRange(l.Level, 4, 5));

				var mesh = p.Mesh;
				done.Clear();
				Assert.True(vf.AddLoad(new PierLoad(p.Piers.Single()) { Fz = -10 }, vf.Case("D")));
				Assert.Equal(all.Skip(2), done);
				Assert.Same(mesh, p.Mesh);

				var results = p.Results.ToList();
				done.Clear();
				Assert.True(vf.ModifyConcreteParameters(new ConcreteParameters(p.Criteria.ConcreteCriteria) { Fy = 40 }));
				Assert.Equal(new[] { ChangeType.DesignDone }, done);
				Assert.Equal(results, p.Results);
			}
			finally
			{
				ValidationUI.Instance.MessageEvent -= OnChange;
				p.Progress.ProgressChanged -= OnProgress;
				progress.AnalysisProgress.ProgressChanged -= OnProgress;
			}
		}

		/// <summary>
		/// A pile under the middle of a slab carrying its own weight: the analysis gives the pile a
		/// negative (compression) force that with the soil holds up the weight; the pile design's
		/// soil check takes that force against the compression capacity (100 kip; the tension
		/// capacity stays at its default 1 kip); and a two-way pile makes the stability check count the slab as
		/// held down.
		/// </summary>
		[Fact]
		public void PileForceSignsAgreeFromAnalysisToDesign()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.AddPile(new Point3D(0, 0, 0)));
			Assert.True(vf.AddPier(new Point3D(60, 0, 0)));
			Assert.True(vf.AddLoad(new PierLoad(p.Piers.Single()) { Fz = 5 }, vf.Case("W+X")));
			var edit = new IXRARIX.VisualFoundation.Inspectors.Design.UIDesignPile(p.Design.DesignPiles.Single()) { CompressiveCapacity = 100 };
			Assert.True(vf.ModifyDesignPiles(IXRARIX.Data.ModificationSet.Create(edit.Original, edit.Template)));

			var dead = p.Results.Single(r => r.Parent.EffectiveEquation == "D");
			var force = dead.PileResults.Single().Force;
			Assert.True(force < 0);
			var weight = 240 * 240 * 12 * p.Model.Concrete.Gamma + p.Piers.Single().Weight;
			Assert.Equal(weight, dead.StaticsCheck.Reaction(GlobalDOF.DZ), 6);

			var check = p.Design.DesignPiles.Single().Check;
			var soil = check.SoilChecks.Single(c => c.FCInfo.EffectiveEquation == "D");
			Assert.Equal(100, soil.Capacity);
			Assert.Equal(-force / 100, soil.Unity, 9);

			var uplift = p.Stability.OfType<StabilityResult>().Single().Checks.Single(c => c.Uplift.EffectiveEquationName == "0.6D + 0.6W+X").Uplift;
			Assert.Equal(0.6 * 5, uplift.Applied, 9);
			Assert.True(uplift.FactorOfSafety > 1e20);
		}

		/// <summary>
		/// Punching around a 6 in square pier carrying 100 kip dead load in the middle of the
		/// slab, worst in 1.4D: the critical perimeter lies d/2 off the pier faces (bo = 4 (6 + d)),
		/// the concrete takes 4 sqrt(f'c) (psi) over bo d with phi 0.75, and the shear through
		/// the perimeter is the factored pier load and the slab's weight inside it, less the soil
		/// pressure inside it.
		/// </summary>
		[Fact]
		public void PunchingAroundAPier()
		{
			var vf = Slab.New();
			var p = vf.Project();
			vf.SelfWeight("D");
			Assert.True(vf.AddPier(new Point3D(0, 0, 0)));
			Assert.True(vf.AddLoad(new PierLoad(p.Piers.Single()) { Fz = -100 }, vf.Case("D")));

			var check = p.Design.DesignPunchingGroups.Single().Check;
			var worst = check.WorstCheck;
			Assert.Equal("1.4D", worst.Demand.Info.EffectiveEquation);
			var d = worst.Unity.TryGetDetailValue("d").Value;
			var side = 6 + d;
			Assert.Equal(4 * side, worst.Unity.TryGetDetailValue("bo").Value, 6);
			Assert.Equal(0.75 * 4 * Math.Sqrt(1000 * p.Model.Concrete.Fc) / 1000 * 4 * side * d, worst.Unity.Capacity, 6);
			Assert.Equal(-140, worst.Demand.AppliedLoadResultant, 6);
			Assert.Equal(1.4 * p.Model.Concrete.Gamma * 12 * side * side, worst.Demand.FootingWeight, 6);
			Assert.Equal(140 + worst.Demand.FootingWeight - worst.Demand.BearingResultant, worst.Demand.Vu, 6);
			Assert.Equal(worst.Demand.Vu / worst.Unity.Capacity, check.WorstCaseUnity, 6);
		}
	}
}
