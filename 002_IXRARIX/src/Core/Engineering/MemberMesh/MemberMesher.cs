/*
 * Finds where each member must be split for meshing. For each member in input order it collects
 * the fractions along it, measured from Node1, where a model node or plate corner lies within the
 * tolerance and away from both ends. Where the member and another both connect crossings, it also
 * collects the point where the two pass within the tolerance of each other. The fractions are then
 * sorted and thinned so that one station stands for each cluster. DoWork reports progress per
 * member, checks for cancellation before each member and resets the progress in a finally block,
 * even when it throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.Engineering.MemberMesh
{
	/// <summary>
	/// Finds where each member must be split: at every node (model or plate corner) lying on it
	/// between its ends, and where it crosses another member when both connect crossings.
	/// </summary>
	public static class MemberMesher
	{
		public static MemberMeshResult DoWork(MemberMeshInput input, EventTaskProgress progress, CancellationToken token)
		{
			progress?.StartNew("Member Meshing");
			try
			{
				var tolerance = input.Tolerance;
				// Plate corners join the model nodes. A point shared by several plates or by a
				// plate and the model is tested more than once, and with a non-negative tolerance
				// the merge below drops the repeated fraction.
				var nodes = input.Nodes.Concat(input.Plates.SelectMany(p => p.Nodes)).Cast<IPoint3D>().ToList();
				var stations = new Dictionary<int, IReadOnlyList<double>>();
				var done = 0;
				foreach (var member in input.Members)
				{
					token.ThrowIfCancellationRequested();
					// The fraction counts members finished before this one, so the first report is
					// 0 and, with 4 members, the last is 0.75.
					progress?.ReportProgress($"Meshing members: {done + 1} of {input.Members.Count}", (double)done / Math.Max(input.Members.Count, 1));
					var a = member.Node1;
					var b = member.Node2;
					var length = Distance(a, b);
					var found = new List<double>();
					// A member no longer than the tolerance gets an empty list: it has no room for
					// an inner station, and Projection would divide by its near-zero squared
					// length.
					if (length > tolerance)
					{
						foreach (var node in nodes)
						{
							var t = Projection(node, a, b);
							// t * length and (1 - t) * length are distances from each end along
							// the line, so nodes near either end or beyond it are skipped. For
							// example, with length 10 and tolerance 0.01, t = 0.3 is kept if the
							// node is within 0.01 of the point 3 from Node1.
							if (t * length > tolerance && (1 - t) * length > tolerance && Distance(node, At(a, b, t)) <= tolerance)
								found.Add(t);
						}
						// Each crossing pair is found twice, once from each member, and each
						// member records its own fraction.
						if (member.ConnectCrossings)
							foreach (var other in input.Members.Where(o => !ReferenceEquals(o, member) && o.ConnectCrossings))
								if (Crossing(a, b, other.Node1, other.Node2, tolerance, out var t))
									found.Add(t);
					}
					// Sorting first lets the merge keep a fraction only if it lies more than the
					// tolerance past the last kept one. With length 10 and tolerance 0.01, the
					// fractions 0.3, 0.3005 and 0.5 become 0.3 and 0.5.
					found.Sort();
					var merged = new List<double>();
					foreach (var t in found)
						if (!merged.Any() || (t - merged[merged.Count - 1]) * length > tolerance)
							merged.Add(t);
					// Every member gets an entry, empty when nothing splits it; a later member
					// with the same ID replaces the earlier entry.
					stations[member.ID] = merged;
					done++;
				}
				return new MemberMeshResult(stations);
			}
			finally
			{
				progress?.Reset();
			}
		}

		/// <summary>
		/// Where segment ab comes within the tolerance of segment cd, both away from their ends, as
		/// a fraction along ab.
		/// </summary>
		private static bool Crossing(IPoint3D a, IPoint3D b, IPoint3D c, IPoint3D d, double tolerance, out double t)
		{
			double ux = b.X - a.X, uy = b.Y - a.Y, uz = b.Z - a.Z;
			double vx = d.X - c.X, vy = d.Y - c.Y, vz = d.Z - c.Z;
			double wx = a.X - c.X, wy = a.Y - c.Y, wz = a.Z - c.Z;
			// These are the closest points of the two infinite lines, with u = b - a, v = d - c
			// and w = a - c. Their parameters solve 2x2 normal equations whose determinant uu*vv -
			// uv² vanishes for parallel lines.
			double uu = ux * ux + uy * uy + uz * uz, uv = ux * vx + uy * vy + uz * vz, vv = vx * vx + vy * vy + vz * vz;
			double uw = ux * wx + uy * wy + uz * wz, vw = vx * wx + vy * wy + vz * wz;
			var denominator = uu * vv - uv * uv;
			t = 0;
			// Parallel members share no single crossing; their overlaps are found through the nodes.
			if (denominator <= 1e-12 * uu * vv)
				return false;
			t = (uv * vw - vv * uw) / denominator;
			var s = (uu * vw - uv * uw) / denominator;
			double lengthU = Math.Sqrt(uu), lengthV = Math.Sqrt(vv);
			// Both closest points must lie more than the tolerance inside their own segments, so
			// members meeting at or near an end node are left to the node test.
			if (t * lengthU <= tolerance || (1 - t) * lengthU <= tolerance || s * lengthV <= tolerance || (1 - s) * lengthV <= tolerance)
				return false;
			// Skew members whose closest points are farther apart than the tolerance do not
			// connect.
			return Distance(At(a, b, t), At(c, d, s)) <= tolerance;
		}

		private static double Projection(IPoint3D p, IPoint3D a, IPoint3D b)
		{
			double ux = b.X - a.X, uy = b.Y - a.Y, uz = b.Z - a.Z;
			// This is the fraction along ab of the foot of the perpendicular from p, dot(p - a, b
			// - a) / |b - a|²; values below 0 or above 1 fall outside the segment.
			return ((p.X - a.X) * ux + (p.Y - a.Y) * uy + (p.Z - a.Z) * uz) / (ux * ux + uy * uy + uz * uz);
		}

		private static (double X, double Y, double Z) At(IPoint3D a, IPoint3D b, double t) =>
			(a.X + t * (b.X - a.X), a.Y + t * (b.Y - a.Y), a.Z + t * (b.Z - a.Z));

		private static double Distance(IPoint3D p, (double X, double Y, double Z) q) =>
			Math.Sqrt((p.X - q.X) * (p.X - q.X) + (p.Y - q.Y) * (p.Y - q.Y) + (p.Z - q.Z) * (p.Z - q.Z));

		private static double Distance((double X, double Y, double Z) p, (double X, double Y, double Z) q) =>
			Math.Sqrt((p.X - q.X) * (p.X - q.X) + (p.Y - q.Y) * (p.Y - q.Y) + (p.Z - q.Z) * (p.Z - q.Z));

		private static double Distance(IPoint3D p, IPoint3D q) => Distance(p, (q.X, q.Y, q.Z));
	}
}
