/*
 * Binds a rectangular slab with a square hole into one mesh area, then meshes it with a fixed
 * point and a member line. It checks coverage, element size, the hole, ownership, the fixed node
 * and the edges along the member. Area is half the cross product of a triangle's first three
 * corners, positive when they run counterclockwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using Xunit;

namespace IXRARIX.Tests.Mesh
{
	public class MesherTests
	{
		class Node : Point3D, INode
		{
			public Node(double x, double y) : base(x, y, 0) { }
			public int ID => 0;
		}

		class Line : IMember
		{
			public Line(INode a, INode b) { Node1 = a; Node2 = b; }
			public int ID => 1;
			public bool ConnectCrossings => true;
			public INode Node1 { get; }
			public INode Node2 { get; }
		}

		internal static Polygon3D Rect(double x0, double y0, double x1, double y1) =>
			new Polygon3D(new IPoint3D[] { new Point3D(x0, y0, 0), new Point3D(x1, y0, 0), new Point3D(x1, y1, 0), new Point3D(x0, y1, 0) });

		static double Area(MeshElement e)
		{
			var c = e.CornerPoints;
			return ((c[1].X - c[0].X) * (c[2].Y - c[0].Y) - (c[2].X - c[0].X) * (c[1].Y - c[0].Y)) / 2;
		}

		[Fact]
		public void SlabWithHoleIsCoveredLessTheHoleKeepingFixedPointAndMemberLine()
		{
			// The 7 is the owner ID that every element must carry.
			var slab = Tuple.Create((IPolygon3D)Rect(0, 0, 240, 180), 7, "S1", 6.0, (IMeshMaterial)null);
			Assert.True(new AreaBinder(true).Bind(new[] { slab }, new IPolygon3D[] { Rect(60, 60, 120, 120) }, out var areas));
			var area = Assert.Single(areas);
			// 240 · 180 - 60 · 60 = 39600.
			Assert.Equal(240 * 180 - 60 * 60, area.NetArea, 6);
			// 39600 / 500 · 1.5 = 118.8, the largest element area allowed.
			const double maxArea = 39600.0 / 500 * 1.5;
			area.MeshElementMaximumArea = maxArea;
			// The line at y = 90 crosses the hole between x 60 and 120, leaving 180 of its 240 on
			// the slab.
			var member = new Line(new Node(0, 90), new Node(240, 90));

			var mesher = new Mesher3D(areas, new IPoint3D[] { new Point3D(30.5, 150.25, 0) }, new IPoint3D[0], new[] { member },
				1.0 / 16, Cartesian.Z, 240, false, true);
			Assert.True(mesher.MeshIt(() => { }, out var mesh));

			Assert.Equal(39600, mesh.Elements.Sum(Area), 6);
			Assert.All(mesh.Elements, e =>
			{
				Assert.InRange(Area(e), 1e-9, maxArea * (1 + 1e-9));
				var x = e.CornerPoints.Average(p => p.X);
				var y = e.CornerPoints.Average(p => p.Y);
				// An element whose centroid falls strictly inside the 60 to 120 square lies in the
				// hole.
				Assert.False(x > 60 && x < 120 && y > 60 && y < 120, "element in the hole");
				Assert.Equal(7, e.OwnerID);
			});
			Assert.Contains(mesh.Nodes, n => n.X == 30.5 && n.Y == 150.25);
			// The member becomes element edges along its whole length on the slab (180 of 240).
			var onLine = mesh.Elements
				.SelectMany(e => e.CornerPoints.Select((p, i) => (p, q: e.CornerPoints[(i + 1) % 3])))
				.Where(s => s.p.Y == 90 && s.q.Y == 90)
				.Select(s => (Math.Min(s.p.Index, s.q.Index), Math.Max(s.p.Index, s.q.Index), Math.Abs(s.p.X - s.q.X)))
				.Distinct();
			// An edge shared by two triangles shows up twice; keying on the sorted node index pair
			// lets Distinct count it once.
			Assert.Equal(180, onLine.Sum(s => s.Item3), 6);
		}
	}
}
