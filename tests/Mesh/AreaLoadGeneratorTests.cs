/*
 * Spreads a rectangular area load, partly off the mesh, onto a 100 in square slab of triangles. It
 * then checks that the plate loads' total force and moment match the load over the overlap only.
 * The load's magnitude is Pressure + Slope · x at each point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.FEA.LoadGeneration;
using Xunit;

namespace IXRARIX.Tests.Mesh
{
	public class AreaLoadGeneratorTests
	{
		class Load : IAreaLoad
		{
			/// <summary>
			/// The load rectangle runs from -50 to 60 in X and from -50 to 70 in Y; over the 0 to
			/// 100 mesh it overlaps 60 by 70.
			/// </summary>
			readonly MeshArea mArea = new MeshArea(MesherTests.Rect(-50, -50, 60, 70));
			public double Pressure, Slope;
			public bool LoadPlates => true;
			public bool IsTwoWaySpan => false;
			public IVector3D OneWaySpanDirection => null;
			public AreaLoadDirection Direction => AreaLoadDirection.PERPENDICULAR_TO_PLANE;
			public string AreaName => "R";
			public string LoadCaseName => "D";
			public IPolygon3D Boundary => mArea.Boundary;
			public ETAreaHit HitTest(IPoint3D global, double? tolerance) => mArea.HitTest(global, tolerance);
			public double MagnitudeAtPoint(IPoint3D global, ILoadCriteria criteria) => Pressure + Slope * global.X;
			public double MagnitudeAtPoint(IPoint3D global, ETAreaHit hit, ILoadCriteria criteria) => MagnitudeAtPoint(global, criteria);
			/// <summary>
			/// The resultant covers the whole 110 by 120 rectangle, with the pressure taken at its
			/// centroid x = 5; since the magnitude is linear in x, that gives the exact total.
			/// </summary>
			public double CalculateResultant(ILoadCriteria criteria) => (Pressure + Slope * 5) * 110 * 120;
		}

		class Node : Point3D, INode
		{
			public Node(double x, double y) : base(x, y, 0) { }
			public int ID => 0;
		}

		class Plate : IPlate
		{
			public Plate(params INode[] nodes) { Nodes = nodes; }
			public IEnumerable<INode> Nodes { get; }
		}

		// A 100 by 100 slab of 25-inch squares, each split into two triangles.
		static IEnumerable<IDPlate> Plates() =>
			from i in Enumerable.Range(0, 4)
			from j in Enumerable.Range(0, 4)
			let a = new Node(25 * i, 25 * j)
			let b = new Node(25 * i + 25, 25 * j)
			let c = new Node(25 * i + 25, 25 * j + 25)
			let d = new Node(25 * i, 25 * j + 25)
			from p in new[] { new Plate(a, b, c), new Plate(a, c, d) }
			select new IDPlate(p, 8 * i + 2 * j);

		[Theory]
		// Uniform: -0.002 over the 60 by 70 overlap; linear: ∫(-0.002 - 0.0001x) over x 0..60, y 0..70.
		[InlineData(-0.002, 0.0, -8.4, -8.4 * 35)]
		[InlineData(-0.002, -0.0001, -21.0, -21.0 * 35)]
		public void PlateLoadsOfAPartialLoadSumToPressureTimesClippedArea(double pressure, double slope, double force, double momentX)
		{
			var generator = new AreaLoadGenerator<Load, IDLine, IDPlate>(new Load { Pressure = pressure, Slope = slope }, null, null);
			Assert.True(generator.GenerateLoads(Plates(), Enumerable.Empty<IDLine>(), Performance.Normal, () => { }));

			Assert.Empty(generator.Errors);
			// Uniform case: -0.002 · 60 · 70 = -8.4. Linear case: (-0.002 · 60 - 0.0001 · 60²/2) ·
			// 70 = -0.30 · 70 = -21.0.
			Assert.Equal(force, generator.PlateLoads.Sum(l => l.Resultant(GlobalDOF.DZ)), 9);
			// The overlap's load does not vary in Y, so its centre lies at y = 35 and the X moment
			// is the force times 35.
			Assert.Equal(momentX, generator.PlateLoads.Sum(l => l.Resultant(GlobalDOF.RX)), 9);
			// Most of the load (110 by 120) falls beyond the plates.
			Assert.Single(generator.Warnings);
		}
	}
}
