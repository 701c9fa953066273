using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Geometry;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Pipeline;
using IXRARIX.VisualFoundation.Data.Stability;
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
	}
}
