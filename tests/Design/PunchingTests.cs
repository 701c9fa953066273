/*
 * Builds a punching model of two square piers on a square slab and runs it through a controller
 * whose demand is the single load value it is given. It then compares each pier's critical
 * perimeter, αs and unity with hand values. Each pier's result is read back by its group name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Plates.Concrete.SlabDesign.Punching;
using Xunit;

namespace IXRARIX.Tests.Design
{
	/// <summary>
	/// A 240 in square slab, d = 10 in, f'c = 4 ksi, ACI 318-14, with a 12 in square pier at its
	/// center and one flush with its +X edge; each pier carries 120 kips down.
	/// </summary>
	public class PunchingTests
	{
		private class Node : INode
		{
			public Node(double x, double y) { X = x; Y = y; }
			public double X { get; set; }
			public double Y { get; set; }
			public double Z { get; set; }
			public int ID => 0;
		}

		private class Slab : IPlate
		{
			/// <summary>
			/// Corners at ±120 make the 240 in square centred on the origin, the same outline as
			/// the mesh area built in the test.
			/// </summary>
			public IEnumerable<INode> Nodes => new[] { new Node(-120, -120), new Node(120, -120), new Node(120, 120), new Node(-120, 120) };
		}

		private class Controller : PunchingController<double>
		{
			/// <summary>
			/// The one load value, -120, is the only demand the base controller is handed.
			/// </summary>
			public Controller(PunchModel model, PunchingCriteria criteria) : base(model, criteria, new[] { -120.0 }, CancellationToken.None) { }

			/// <summary>
			/// Passes the load through as the first demand value with the other three zero; the
			/// boundary argument is not used.
			/// </summary>
			protected override PunchingDemand GetPunchingLoads(double load, IPolygon3D punchBoundary) => new PunchingDemand(load, 0, 0, 0, null);
		}

		private static IPolygon3D Square(double x, double y, double half) =>
			new Polygon3D(new IPoint3D[] { new Point3D(x - half, y - half), new Point3D(x + half, y - half), new Point3D(x + half, y + half), new Point3D(x - half, y + half) });

		[Fact]
		public void InteriorAndEdgePerimeters()
		{
			var piers = new[] { new Puncher("Interior", 1, new Point3D(0, 0), true, null, null, Square(0, 0, 6), null), new Puncher("Edge", 2, new Point3D(114, 0), true, null, null, Square(114, 0, 6), null) };
			var model = new PunchModel(piers, new MeshArea(Square(0, 0, 120)), piers.Select(p => p.Outline), Enumerable.Empty<IPolygon3D>(),
				new[] { new Slab() }, new[] { 13.0 }, new[] { 10.0 }, new[] { 10.0 });
			var checks = new Controller(model, new PunchingCriteria(ConcreteCodes.Specification.ACI2014, false, false, Concrete.Default, null, null)).Work().ToList();

			// phi Vc per inch of perimeter: 0.75 · 4 · 0.06325 ksi · 10 in ≈ 1.897 kips/in.
			double phiVc = 0.75 * 4 * Math.Sqrt(4000.0) / 1000.0 * 10;
			var interior = checks.Single(c => c.GroupName == "Interior").WorstCheck.Unity;
			// The interior critical square sits d/2 = 5 in off each face: 12 + 10 = 22 in a side,
			// so bo = 88 in and the ratio is 120 / (1.897 · 88) ≈ 0.72.
			Assert.Equal(4 * 22.0, interior.TryGetDetailValue("bo").Value, 6);
			Assert.Equal(40.0, interior.TryGetDetailValue("αs (Interior)").Value);
			Assert.Equal(120 / (phiVc * 88), interior.Ratio, 6);

			var edge = checks.Single(c => c.GroupName == "Edge").WorstCheck.Unity;
			// The edge pier spans x 108 to 120, so its perimeter has one 22 in side and two sides
			// of 5 + 12 = 17 in, none along the slab edge: bo = 56 in and the ratio ≈ 1.13.
			Assert.Equal(22.0 + 2 * 17.0, edge.TryGetDetailValue("bo").Value, 6);
			Assert.Equal(30.0, edge.TryGetDetailValue("αs (Edge)").Value);
			Assert.Equal(120 / (phiVc * 56), edge.Ratio, 6);
		}
	}
}
