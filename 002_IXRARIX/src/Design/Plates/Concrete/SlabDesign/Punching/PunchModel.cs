using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Members.Concrete;
using MeshPlate = IXRARIX.Core.Engineering.MemberMesh.IPlate;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign.Punching
{
	/// <summary>
	/// The slab and what may punch through it. Each support's critical perimeter lies its offset
	/// (d/2 unless overridden) outside its loaded area and is cut by the slab's edges and holes.
	/// Supports of one kind (piers and walls, or piles) whose perimeters overlap are also checked
	/// as groups, on the hull of their perimeters, and, within the criteria's size, every
	/// connected subgroup. A perimeter is not checked when a fixed obstacle (a grade beam)
	/// covers more than 5% of it, when a pier or wall perimeter holds a pile, or when a pile
	/// perimeter holds a pier or is crossed by a wall.
	/// </summary>
	public sealed class PunchModel
	{
		private readonly List<Puncher> mPunchers;
		private readonly IMeshArea mSlab;
		private readonly List<IPolygon3D> mColumnObstacles;
		private readonly List<IPolygon3D> mPileObstacles;
		private readonly List<(IPolygon3D Polygon, double Thickness, double ColumnDepth, double PileDepth)> mPlates;

		/// <param name="columnDepths">Per plate, the effective depth for supports loading the slab
		/// from above (bottom in tension).</param>
		/// <param name="pileDepths">Per plate, the effective depth over piles (top in tension).</param>
		public PunchModel(IEnumerable<Puncher> punchers, IMeshArea slab, IEnumerable<IPolygon3D> columnObstacles, IEnumerable<IPolygon3D> pileObstacles,
			IEnumerable<MeshPlate> plates, IEnumerable<double> thicknesses, IEnumerable<double> columnDepths, IEnumerable<double> pileDepths)
		{
			Debugging.AssertObject(slab, "slab sent to PunchModel");
			mPunchers = punchers.ToList();
			mSlab = slab;
			mColumnObstacles = columnObstacles.ToList();
			mPileObstacles = pileObstacles.ToList();
			var polygons = plates.Select(p => (IPolygon3D)new Polygon3D(p.Nodes.Select(n => (IPoint3D)new Point3D(n.X, n.Y)))).ToList();
			var t = thicknesses.ToList();
			var dc = columnDepths.ToList();
			var dp = pileDepths.ToList();
			mPlates = Enumerable.Range(0, polygons.Count).Select(i => (polygons[i], t[i], dc[i], dp[i])).ToList();
		}

		private (double Thickness, double D) PlateAt(IPoint3D point, bool isColumn)
		{
			var holding = mPlates.Where(p => p.Polygon.IsPointContained(point, true)).ToList();
			if (!holding.Any() && mPlates.Any())
			{
				holding = mPlates.OrderBy(p => p.Polygon.Centroid.DistanceSquaredTo(point)).Take(1).ToList();
			}
			if (!holding.Any())
			{
				return (0.0, 0.0);
			}
			return (holding.Min(p => p.Thickness), holding.Min(p => isColumn ? p.ColumnDepth : p.PileDepth));
		}

		/// <summary>
		/// The piece of the polygon inside the slab and outside its holes that holds the point
		/// (the largest piece when none does), or null.
		/// </summary>
		private IPolygon3D Clip(IPolygon3D polygon, IPoint3D keep)
		{
			if (polygon == null || !Polygon3DClipper.Default.Intersect(mSlab.Boundary, polygon, out var inside))
			{
				return null;
			}
			var pieces = Polygon3DClipper.Default.Subtract(inside, mSlab.Holes)?.Select(x => (IPolygon3D)x.Item1).Where(p => p.IsWellDefined).ToList();
			if (pieces == null || !pieces.Any())
			{
				return null;
			}
			return pieces.FirstOrDefault(p => p.IsPointContained(keep, true)) ?? pieces.OrderByDescending(p => Math.Abs(p.Area)).First();
		}

		private bool InSlab(IPoint3D point) => mSlab.Boundary.IsPointContained(point, false) && !mSlab.Holes.Any(h => h.IsPointContained(point, true));

		/// <summary>
		/// The length of the sides of a clipped perimeter that do not run along the slab's edges
		/// or holes.
		/// </summary>
		private double CriticalLength(IPolygon3D perimeter) =>
			perimeter == null ? 0.0 : perimeter.Sides
				.Where(s =>
				{
					var middle = new Point3D((s.StartPoint.X + s.EndPoint.X) / 2, (s.StartPoint.Y + s.EndPoint.Y) / 2);
					return !mSlab.Boundary.IsPointOnBoundary(middle) && !mSlab.Holes.Any(h => h.IsPointOnBoundary(middle));
				})
				.Sum(s => s.StartPoint.DistanceTo(s.EndPoint));

		/// <summary>
		/// Interior, edge or corner by the slab beyond the uncut perimeter in X and Y: none
		/// missing is interior, one side (or two opposite sides) is an edge, more is a corner.
		/// </summary>
		private PunchingLocation Location(IPolygon3D rawPerimeter)
		{
			var c = rawPerimeter.Centroid;
			double minX = rawPerimeter.CornerPoints.Min(p => p.X), maxX = rawPerimeter.CornerPoints.Max(p => p.X);
			double minY = rawPerimeter.CornerPoints.Min(p => p.Y), maxY = rawPerimeter.CornerPoints.Max(p => p.Y);
			bool px = !InSlab(new Point3D(maxX, c.Y)), nx = !InSlab(new Point3D(minX, c.Y));
			bool py = !InSlab(new Point3D(c.X, maxY)), ny = !InSlab(new Point3D(c.X, minY));
			int count = new[] { px, nx, py, ny }.Count(b => b);
			if (count == 0)
			{
				return PunchingLocation.Interior;
			}
			if (count == 1 || (count == 2 && ((px && nx) || (py && ny))))
			{
				return PunchingLocation.Edge;
			}
			return PunchingLocation.Corner;
		}

		/// <summary>
		/// The long side over the short side of the smallest rectangle around the loaded area.
		/// </summary>
		private static double Beta(IPolygon3D loaded)
		{
			var corners = loaded.CornerPoints;
			double best = double.MaxValue, beta = 1.0;
			for (int i = 0; i < corners.Count; i++)
			{
				var a = corners[i];
				var b = corners[(i + 1) % corners.Count];
				double length = a.DistanceTo(b);
				if (length <= 0)
				{
					continue;
				}
				double ux = (b.X - a.X) / length, uy = (b.Y - a.Y) / length;
				var along = corners.Select(p => p.X * ux + p.Y * uy).ToList();
				var across = corners.Select(p => -p.X * uy + p.Y * ux).ToList();
				double w = along.Max() - along.Min(), h = across.Max() - across.Min();
				if (w * h < best && Math.Min(w, h) > 0)
				{
					best = w * h;
					beta = Math.Max(w, h) / Math.Min(w, h);
				}
			}
			return beta;
		}

		private sealed class Candidate
		{
			public List<Puncher> Members;
			public IPolygon3D Loaded;
			public IPolygon3D Raw;
			public IPolygon3D Clipped;
			public double Thickness;
			public double D;
			public double Offset;
		}

		private Candidate Single(Puncher puncher)
		{
			var (thickness, d) = PlateAt(puncher.Center, puncher.IsColumn);
			double offset = puncher.OverrideOffset ?? d / 2;
			var raw = Convex2DHull.TryGetHull(offset, puncher.Outline.CornerPoints);
			return new Candidate
			{
				Members = new List<Puncher> { puncher },
				Loaded = puncher.Outline,
				Raw = raw,
				Clipped = Clip(raw, puncher.Center),
				Thickness = thickness,
				D = d,
				Offset = offset
			};
		}

		private Candidate Merge(List<Candidate> parts)
		{
			var loaded = Convex2DHull.TryGetHull(0, parts.SelectMany(p => p.Loaded.CornerPoints));
			var raw = Convex2DHull.TryGetHull(0, parts.SelectMany(p => p.Raw.CornerPoints));
			return new Candidate
			{
				Members = parts.SelectMany(p => p.Members).ToList(),
				Loaded = loaded,
				Raw = raw,
				Clipped = Clip(raw, loaded?.Centroid ?? raw?.Centroid),
				Thickness = parts.Min(p => p.Thickness),
				D = parts.Min(p => p.D),
				Offset = parts.Min(p => p.Offset)
			};
		}

		/// <summary>
		/// Whether a candidate perimeter cannot be checked (see the class summary).
		/// </summary>
		private bool Skip(Candidate candidate)
		{
			var perimeter = candidate.Clipped;
			if (perimeter == null || candidate.D <= 0)
			{
				return true;
			}
			bool isColumn = candidate.Members[0].IsColumn;
			var outlines = new HashSet<IPolygon3D>(mPunchers.Select(p => p.Outline));
			var fixedObstacles = (isColumn ? mColumnObstacles : mPileObstacles).Where(o => o != null && !outlines.Contains(o));
			double area = Math.Abs(perimeter.Area);
			foreach (var obstacle in fixedObstacles)
			{
				if (Polygon3DClipper.Default.Intersect(obstacle, perimeter, out var common) && common.Sum(p => Math.Abs(p.Area)) / area > 0.05)
				{
					return true;
				}
			}
			if (isColumn)
			{
				return mPunchers.Any(p => !p.IsColumn && perimeter.IsPointContained(p.Center, true));
			}
			return mPunchers.Any(p => p.IsColumn && !p.IsWall && perimeter.IsPointContained(p.Center, true))
				|| mPunchers.Any(p => p.IsWall && p.Outline.Sides.Any(s => perimeter.GetAllBoundaryCrossings(s, true)?.Count > 0));
		}

		/// <summary>
		/// The members of each overlapping group of candidates of one kind (two or more).
		/// </summary>
		private static List<List<Candidate>> Connected(List<Candidate> candidates)
		{
			var groups = new List<List<Candidate>>();
			var left = candidates.Where(c => c.Raw != null).ToList();
			while (left.Any())
			{
				var group = new List<Candidate> { left[0] };
				left.RemoveAt(0);
				for (int i = 0; i < group.Count; i++)
				{
					var touching = left.Where(c => c.Raw.Overlaps(group[i].Raw)).ToList();
					group.AddRange(touching);
					left.RemoveAll(touching.Contains);
				}
				if (group.Count > 1)
				{
					groups.Add(group);
				}
			}
			return groups;
		}

		private static bool IsConnected(List<Candidate> members) => members.Count > 0 && Connected(members).Any(g => g.Count == members.Count);

		internal IReadOnlyList<PunchGroup> Groups(PunchingCriteria criteria)
		{
			var singles = mPunchers.Where(p => p.Outline != null && p.Outline.IsWellDefined).Select(Single).ToList();
			var candidates = new List<Candidate>(singles);
			bool Joins(Candidate c) => !c.Members[0].IsWall || (criteria.WallGroupAspectRatio.HasValue && c.Members[0].AspectRatio <= criteria.WallGroupAspectRatio);
			foreach (bool isColumn in new[] { true, false })
			{
				foreach (var group in Connected(singles.Where(c => c.Members[0].IsColumn == isColumn && Joins(c)).ToList()))
				{
					candidates.Add(Merge(group));
					if (criteria.MaxSubGroup.HasValue && group.Count <= criteria.MaxSubGroup.Value)
					{
						for (int size = 2; size < group.Count; size++)
						{
							foreach (var subset in Subsets(group, size).Where(IsConnected))
							{
								candidates.Add(Merge(subset));
							}
						}
					}
				}
			}

			var result = new List<PunchGroup>();
			foreach (var candidate in candidates.Where(c => !Skip(c)))
			{
				var reinforcement = candidate.Members.Count == 1 ? candidate.Members[0].Reinforcement : null;
				var outer = reinforcement == null ? null : Outer(candidate, reinforcement, criteria);
				var perimeter = new PunchingPerimeter(criteria.Concrete, candidate.Thickness, candidate.D, candidate.Loaded, candidate.Clipped, reinforcement, outer);
				result.Add(new PunchGroup(string.Join(", ", candidate.Members.Select(m => m.Name)), candidate.Members.Select(m => m.ID).ToList(), perimeter,
					Location(candidate.Raw), Beta(candidate.Loaded), CriticalLength(candidate.Clipped), CriticalLength(outer)));
			}
			return result;
		}

		private static IEnumerable<List<Candidate>> Subsets(List<Candidate> group, int size)
		{
			int n = group.Count;
			for (int mask = 0; mask < (1 << n); mask++)
			{
				if (System.Numerics.BitOperations.PopCount((uint)mask) == size)
				{
					yield return Enumerable.Range(0, n).Where(i => (mask & (1 << i)) != 0).Select(i => group[i]).ToList();
				}
			}
		}

		/// <summary>
		/// The critical section beyond the reinforcement: the hull of a band along X and a band
		/// along Y, each reaching the reinforcement's extent past the loaded area plus the offset
		/// (no offset for CSA A23.3), cut by the slab. None when the offset already reaches past
		/// the reinforcement.
		/// </summary>
		private IPolygon3D Outer(Candidate candidate, PunchingReinforcement reinforcement, PunchingCriteria criteria)
		{
			double added = criteria.CodeType == ConcreteCodes.Specification.CSA2014 ? 0.0 : candidate.Offset;
			if (candidate.Offset >= reinforcement.OffsetDistance)
			{
				return null;
			}
			var corners = candidate.Loaded.CornerPoints;
			var c = candidate.Members[0].Center;
			double minX = corners.Min(p => p.X), maxX = corners.Max(p => p.X), minY = corners.Min(p => p.Y), maxY = corners.Max(p => p.Y);
			double reach = reinforcement.OffsetDistance + added;
			var points = new List<IPoint3D>();
			void Box(double x0, double x1, double y0, double y1)
			{
				points.Add(new Point3D(x0, y0));
				points.Add(new Point3D(x1, y0));
				points.Add(new Point3D(x1, y1));
				points.Add(new Point3D(x0, y1));
			}
			double halfX = reinforcement.XReinfGroupWidth / 2 + added, halfY = reinforcement.YReinfGroupWidth / 2 + added;
			Box(minX - reach, maxX + reach, c.Y - halfX, c.Y + halfX);
			Box(c.X - halfY, c.X + halfY, minY - reach, maxY + reach);
			return Clip(Convex2DHull.TryGetHull(0, points), c);
		}
	}
}
