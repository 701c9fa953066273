using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.MemberMesh;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using NetTopologySuite.Triangulate;
using NetTopologySuite.Triangulate.QuadEdge;
using Vec = IXRARIX.Core.Mesher.PlanarMesher.Vec;

namespace IXRARIX.Core.Mesher
{
	/// <summary>
	/// Meshes plane areas lying across the vertical direction into triangles. The mesh covers each
	/// area less its holes, keeps the given nodes and points as mesh nodes and the member lines as
	/// element edges, and meets each area's maximum element area and mesher options.
	/// </summary>
	public class Mesher3D
	{
		private readonly List<MeshArea> mAreas;
		private readonly List<IPoint3D> mNodes;
		private readonly List<IPoint3D> mPoints;
		private readonly List<IMember> mMembers;
		private readonly double mTolerance;
		private readonly Cartesian mVertical;
		private readonly double mSize;
		private readonly bool mPointsMustBeInside;
		private readonly bool mMembersAsLines;

		/// <param name="nodes">Model nodes that must be mesh nodes.</param>
		/// <param name="points">Further points that must be mesh nodes (refinement points).</param>
		/// <param name="tolerance">Points closer than this are one node.</param>
		/// <param name="size">The overall model size, which scales the working precision.</param>
		/// <param name="pointsMustBeInside">True fails the meshing when a node or point lies
		/// outside every area; false leaves such points out.</param>
		/// <param name="membersAsLines">True makes each member line a run of element edges.</param>
		public Mesher3D(IEnumerable<MeshArea> areas, IEnumerable<IPoint3D> nodes, IEnumerable<IPoint3D> points, IEnumerable<IMember> members,
			double tolerance, Cartesian vertical, double size, bool pointsMustBeInside, bool membersAsLines)
		{
			mAreas = areas.ToList();
			mNodes = nodes.ToList();
			mPoints = points.ToList();
			mMembers = members.ToList();
			mTolerance = tolerance;
			mVertical = vertical;
			mSize = size;
			mPointsMustBeInside = pointsMustBeInside;
			mMembersAsLines = membersAsLines;
		}

		public EventTaskProgress ProgressReporter { get; set; }

		/// <returns>False, with a null mesh, when there is nothing to mesh, when a point lies
		/// outside the areas that must not, or when the triangulation fails.</returns>
		public bool MeshIt(Action checkCancel, out Mesh mesh)
		{
			mesh = null;
			if (!mAreas.Any())
				return false;
			var level = Level(mAreas[0].Boundary.CornerPoints.First());
			var regions = mAreas.Select(ToRegion).ToList();
			var mesher = new PlanarMesher(regions, mTolerance, mSize);
			if (mMembersAsLines)
				foreach (var member in mMembers)
					mesher.AddLine(ToPlane(member.Node1), ToPlane(member.Node2), PlanarMesher.LineFlag);
			foreach (var point in mNodes.Concat(mPoints))
			{
				var p = ToPlane(point);
				if (mesher.RegionAt(p, true) >= 0)
					mesher.AddFixedPoint(p);
				else if (mPointsMustBeInside)
					return false;
			}
			try
			{
				if (!mesher.Run(true, checkCancel, Report))
					return false;
			}
			catch (ConstraintEnforcementException e)
			{
				Log(e.Message);
				return false;
			}
			catch (LocateFailureException e)
			{
				Log(e.Message);
				return false;
			}
			mesh = ToMesh(mesher, v => ToSpace(v, level), r => mAreas[r].ID);
			return mesh.ElementCount > 0;
		}

		/// <summary>
		/// The mesh of the triangles, holding only the points they use.
		/// </summary>
		internal static Mesh ToMesh(PlanarMesher mesher, Func<Vec, IPoint3D> toSpace, Func<int, int> owner)
		{
			var mesh = new Mesh();
			var map = new Dictionary<int, int>();
			int Node(int v)
			{
				if (!map.TryGetValue(v, out var index))
				{
					var p = toSpace(mesher.Vertices[v]);
					index = mesh.AddVertex(mesher.Flags[v], p.X, p.Y, p.Z).Index;
					map[v] = index;
				}
				return index;
			}
			foreach (var (a, b, c, region) in mesher.Triangles)
				mesh.AddTriangle(owner(region), region, Node(a), Node(b), Node(c));
			return mesh;
		}

		private PlanarMesher.Region ToRegion(MeshArea area)
		{
			return new PlanarMesher.Region
			{
				Outer = area.Boundary.CornerPoints.Select(ToPlane).ToList(),
				Holes = area.Holes.Select(h => h.CornerPoints.Select(ToPlane).ToList()).ToList(),
				MaxArea = area.MeshElementMaximumArea,
				MinimumAngle = area.Options.MinimumAngle,
				MaximumAngle = area.Options.MaximumAngle,
				Spacing = area.Options.SegmentConstraintSpacing,
				Smooth = area.Options.SmoothMesh
			};
		}

		/// <summary>
		/// The plane coordinates: the two axes after the vertical one, in turn.
		/// </summary>
		private Vec ToPlane(IPoint3D p)
		{
			switch (mVertical)
			{
				case Cartesian.X:
					return new Vec(p.Y, p.Z);
				case Cartesian.Y:
					return new Vec(p.Z, p.X);
				default:
					return new Vec(p.X, p.Y);
			}
		}

		private double Level(IPoint3D p) => mVertical == Cartesian.X ? p.X : mVertical == Cartesian.Y ? p.Y : p.Z;

		private IPoint3D ToSpace(Vec v, double level)
		{
			switch (mVertical)
			{
				case Cartesian.X:
					return new Point3D(level, v.X, v.Y);
				case Cartesian.Y:
					return new Point3D(v.Y, level, v.X);
				default:
					return new Point3D(v.X, v.Y, level);
			}
		}

		private void Report(string message, double fraction)
		{
			if (ProgressReporter != null)
			{
				ProgressReporter.ProgressFraction = fraction;
				ProgressReporter.ProgressMessage = message;
			}
		}

		private void Log(string message)
		{
			if (ProgressReporter != null)
				ProgressReporter.LogMessage = "Meshing: " + message;
		}
	}
}
