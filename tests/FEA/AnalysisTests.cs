/*
 * Builds small finite-element models in a StructuralProject, runs a static analysis and checks the
 * results against closed forms, symmetry and statics. Slab lays out a grid of nodes held in plane,
 * with quadrilateral plates between them. Each node gets one compression-only soil spring whose
 * stiffness is its summed tributary area times Subgrade. Each test adds its model items and one
 * load case to the project, and only then calls PerformTheAnalysis and reads the single result
 * set. The last test instead expects an unstable model to throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.FEA;
using IXRARIX.FEA.Calculations;
using IXRARIX.FEA.Engine;
using IXRARIX.FEA.Load;
using IXRARIX.FEA.Model;
using Xunit;

namespace IXRARIX.Tests.FEA
{
	public class AnalysisTests
	{
		/// <summary>
		/// As the program's structure type names it.
		/// </summary>
		private enum StructureType
		{
			SpaceFrame
		}

		private const double E = 3600.0;
		/// <summary>
		/// Spring stiffness per unit of tributary area: a node with area A gets a spring of A ·
		/// 0.1.
		/// </summary>
		private const double Subgrade = 0.1;

		private static StructuralProject Project()
		{
			var criteria = new AnalysisCriteria(StaticAnalysisMethod.FirstOrder, PerformanceOption.Auto, AnalysisPerformance.Default, 1.0 / 16.0, 0.1, 0.010, 0.5, 15, Cartesian.Z, 31);
			return new StructuralProject(criteria, StructureType.SpaceFrame, new EventTaskProgress(), () => { }, false, OneWayAction.CompressionOnly);
		}

		/// <summary>
		/// A square slab of n x n quadrilateral plates, size inches a side, centred on the origin,
		/// its nodes held in plane as the program holds them, on compression-only soil springs.
		/// </summary>
		private static Node[,] Slab(StructuralProject project, int n, double size, double thickness, out List<Plate> plates)
		{
			var model = project.theModel;
			// Node [i, j] sits at x = -size/2 + size·i/n, with y found the same way from j; for n
			// = 4 and size 120 that gives -60, -30, 0, 30, 60.
			var nodes = new Node[n + 1, n + 1];
			for (int i = 0; i <= n; i++)
			{
				for (int j = 0; j <= n; j++)
				{
					// Holding DX, DY and RZ leaves each node only out-of-plane translation and the
					// two bending rotations.
					nodes[i, j] = new Node($"N{i}_{j}", new Point3D(-size / 2 + size * i / n, -size / 2 + size * j / n, 0.0), SupportDOFs.DX | SupportDOFs.DY | SupportDOFs.RZ, 0.0, 0.0, false);
					model.Add(nodes[i, j]);
				}
			}

			var material = new Material("concrete", E, 0.2, 5.5e-6, 0.0, null);
			var stiffness = new Dictionary<Node, double>();
			plates = new List<Plate>();
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
				{
					// Corners run counterclockwise from [i, j], so plate Pi_j spans nodes i to i+1
					// in X and j to j+1 in Y.
					var corners = new[] { nodes[i, j], nodes[i + 1, j], nodes[i + 1, j + 1], nodes[i, j + 1] };
					var plate = new Plate($"P{i}_{j}", corners, thickness, material, false);
					model.Add(plate);
					plates.Add(plate);
					AnalysisPlate.CalculateTributaryAreas(corners, out var areas, plate.ProductID);
					for (int c = 0; c < 4; c++)
					{
						// A node shared by several plates sums their shares; GetValueOrDefault
						// gives 0 on the first visit.
						stiffness[corners[c]] = stiffness.GetValueOrDefault(corners[c]) + areas[c] * Subgrade;
					}
				}
			}

			foreach (var pair in stiffness)
			{
				// One spring per node, pointing down -Z and acting in compression only.
				model.Add(Spring.Build("Soil@" + pair.Key.ProductID, pair.Key, ImmutableVector.MinusGlobalZ, DOFType.Translation, OneWayAction.CompressionOnly, pair.Value));
			}
			return nodes;
		}

		[Fact]
		public void SlabOnSoilUnderUniformPressureSettlesEvenly()
		{
			const double q = 0.001;
			var project = Project();
			var nodes = Slab(project, 4, 120.0, 6.0, out var plates);
			var lc = new StaticLoadCase("Pressure", project.theModel);
			foreach (var plate in plates)
			{
				AnalysisPlate.CalculateTributaryAreas(plate.Nodes, out var areas, plate.ProductID);
				// Each corner's load is -q times the same tributary area its spring got, so every
				// node settles by q / Subgrade = 0.01 in with no bending, as the asserts below
				// check.
				lc.AddPlateLoad(new PlateLoad("q", plate, GlobalDOF.DZ, areas.Select(a => -q * a)));
			}
			project.Add(lc);

			project.PerformTheAnalysis();

			var result = project.Results.Single();
			Assert.Equal(1.0, result.Scale);
			foreach (var node in nodes)
			{
				Assert.Equal(-q / Subgrade, result.Displacement(node, GlobalDOF.DZ), 9);
			}
			// The total reaction and the total applied load are both q · 120² = 14.4.
			Assert.Equal(q * 120.0 * 120.0, result.StaticsCheck.Reaction(GlobalDOF.DZ), 6);
			Assert.Equal(-q * 120.0 * 120.0, result.StaticsCheck.Applied(GlobalDOF.DZ), 6);
			Assert.All(result.SpringResults, s => Assert.False(s.IsRemoved));
			var core = result.PlateResults[5].Core;
			Assert.Equal(q, core.Result(2).BearingPressure, 9);
			// A uniform settlement leaves the plate flat, so the bearing pressure equals q and the
			// moment is zero.
			Assert.Equal(0.0, core.Result(2)[PlateGlobalForce.MomentX], 9);
		}

		[Fact]
		public void SimpleBeamUnderUniformLoad()
		{
			const double w = 0.1, length = 240.0, i1 = 1000.0;
			var project = Project();
			var model = project.theModel;
			// A holds X, Y, Z and twist while B holds only Y and Z, making a simple span that is
			// free to move lengthwise at B.
			var start = new Node("A", new Point3D(0, 0, 0), SupportDOFs.DX | SupportDOFs.DY | SupportDOFs.DZ | SupportDOFs.RX, 0, 0, false);
			var end = new Node("B", new Point3D(length, 0, 0), SupportDOFs.DY | SupportDOFs.DZ, 0, 0, false);
			model.Add(start);
			model.Add(end);
			var shape = new MemberShape(100.0, i1, 500.0, 800.0, 0.0, 60.0, 60.0, 120.0, 120.0);
			var beam = new Member("GB", start, end, new Material("concrete", E, 0.2, 0.0, 0.0, null), shape, EndReleases.None, OneWayAction.Normal,
				Math.PI / 2, 0, 0, 1, 1, 1, 1, 1, SemiRigidSet.None, null);
			model.Add(beam);
			var lc = new StaticLoadCase("w", model);
			lc.AddMemberLoad(new IXRARIX.FEA.Load.MemberLoad("w", beam, MemberLoadType.MEMBER_UNIFORM, -w, -w, 0.0, length, GlobalDOF.DZ));
			project.Add(lc);

			project.PerformTheAnalysis();

			var core = project.Results.Single().MemberResults.Single().Core;
			Assert.Equal(31, core.Locations);
			Assert.Equal(length / 2, core.Offset(15), 9);
			// Worked: Mz at midspan is -0.1 · 240² / 8 = -720, the end shear is 0.1 · 240 / 2 =
			// 12, and the deflection is -5 · 0.1 · 240⁴ / (384 · 3600 · 1000) = -1.2 in.
			Assert.Equal(-w * length * length / 8, core[MemberForce.Mz, 15], 6);
			Assert.Equal(w * length / 2, core[MemberForce.Vy, 0], 6);
			Assert.Equal(-5 * w * Math.Pow(length, 4) / (384 * E * i1), core[MemberDisplacement.GlobalDZ, 15], 6);
			Assert.Equal(core[MemberDisplacement.GlobalDZ, 15], core[MemberDisplacement.Dy, 15], 9);
		}

		[Fact]
		public void PointLoadOnSlabIsInEquilibriumAndSymmetric()
		{
			const double p = 20.0;
			var project = Project();
			// Six plates a side put node [3, 3] at the slab centre, (0, 0).
			var nodes = Slab(project, 6, 180.0, 8.0, out _);
			var lc = new StaticLoadCase("P", project.theModel);
			lc.AddNodalLoad(new NodalLoad("P", nodes[3, 3], -p, GlobalDOF.DZ));
			project.Add(lc);

			project.PerformTheAnalysis();

			var result = project.Results.Single();
			Assert.Equal(p, result.StaticsCheck.Reaction(GlobalDOF.DZ), 6);
			Assert.True(result.StaticsCheck.PercentError(GlobalDOF.DZ) < 1e-6);
			Assert.True(result.StaticsCheck.PercentError(GlobalDOF.RX) < 1e-6);
			double Dz(int i, int j) => result.Displacement(nodes[i, j], GlobalDOF.DZ);
			// Settlement grows toward the load: the centre node is lowest, then [2, 3], then [1,
			// 3].
			Assert.True(Dz(3, 3) < Dz(2, 3) && Dz(2, 3) < Dz(1, 3));
			for (int i = 0; i <= 6; i++)
			{
				for (int j = 0; j <= 6; j++)
				{
					// A centred load on a square slab gives mirror symmetry about the Y axis and
					// about the diagonal.
					Assert.Equal(Dz(i, j), Dz(6 - i, j), 9);
					Assert.Equal(Dz(i, j), Dz(j, i), 9);
				}
			}
			var plates = result.PlateResults.ToDictionary(r => r.Plate.ProductID, r => r.Core);
			// P2_2 has its [3, 3] corner at the load; P2_1 and P1_2 mirror each other across the
			// diagonal, so one's MomentX equals the other's MomentY.
			Assert.True(plates["P2_2"].Result(2)[PlateGlobalForce.MomentX] > 0.0);
			Assert.Equal(plates["P2_1"].Result(2)[PlateGlobalForce.MomentX], plates["P1_2"].Result(2)[PlateGlobalForce.MomentY], 6);
		}

		[Fact]
		public void OverturnedSlabLiftsOffItsCompressionOnlySprings()
		{
			var project = Project();
			var nodes = Slab(project, 6, 120.0, 24.0, out _);
			var lc = new StaticLoadCase("Overturning", project.theModel);
			lc.AddNodalLoad(new NodalLoad("P", nodes[3, 3], -50.0, GlobalDOF.DZ));
			// 2000 kip-in about Y with 50 kips down is a 40 in eccentricity, beyond the 20 in kern
			// of the 120 in slab, so part of the slab lifts.
			lc.AddNodalLoad(new NodalLoad("M", nodes[3, 3], 50.0 * 40.0, GlobalDOF.RY));
			project.Add(lc);

			project.PerformTheAnalysis();

			var result = project.Results.Single();
			Assert.Equal(1.0, result.Scale);
			Assert.Contains(result.SpringResults, s => s.IsRemoved);
			Assert.Contains(result.SpringResults, s => !s.IsRemoved);
			// Springs still acting carry compression (local force ≤ 0), and the removed ones sit
			// at nodes that moved up.
			Assert.All(result.SpringResults.Where(s => !s.IsRemoved), s => Assert.True(s.Core.LocalForce <= 0.0));
			Assert.All(result.SpringResults.Where(s => s.IsRemoved), s => Assert.True(s.Core.Displacement(GlobalDOF.DZ) >= 0.0));
			Assert.True(result.StaticsCheck.PercentError(GlobalDOF.DZ) < 1e-6);
			Assert.True(result.StaticsCheck.PercentError(GlobalDOF.RY) < 1e-6);
		}

		[Fact]
		public void UnstableModelStops()
		{
			var project = Project();
			var model = project.theModel;
			// Neither node holds DX, so the horizontal push at B meets no restraint and the
			// analysis stops with BAD_MODEL.
			var start = new Node("A", new Point3D(0, 0, 0), SupportDOFs.DY | SupportDOFs.DZ | SupportDOFs.RX, 0, 0, false);
			var end = new Node("B", new Point3D(120, 0, 0), SupportDOFs.DY | SupportDOFs.DZ, 0, 0, false);
			model.Add(start);
			model.Add(end);
			var shape = new MemberShape(100.0, 1000.0, 500.0, 800.0, 0.0, 0, 0, 0, 0);
			model.Add(new Member("M", start, end, new Material("concrete", E, 0.2, 0.0, 0.0, null), shape, EndReleases.None, OneWayAction.Normal,
				0, 0, 0, 1, 1, 1, 1, 1, SemiRigidSet.None, null));
			var lc = new StaticLoadCase("Push", model);
			lc.AddNodalLoad(new NodalLoad("H", end, 1.0, GlobalDOF.DX));
			project.Add(lc);

			var stop = Assert.Throws<FEAStopException>(() => project.PerformTheAnalysis());
			Assert.Equal(ETTaskError.BAD_MODEL, stop.Error);
			Assert.NotEmpty(stop.ErrorDetails);
		}
	}
}
