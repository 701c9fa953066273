/*
 * Makes rotated (circular-pattern) and mirrored copies of piles, piers, grade beams, walls, areas
 * and compound walls, and exports the model to a DXF file. For rotation, CircularGeometry turns a
 * point into a radius and angle about the pattern centre, in the plane perpendicular to the
 * rotation axis. nextCircularPoint turns a radius-scaled cosine and sine back into that plane's
 * two coordinates. The spin methods step the angle once per copy, and the mirror methods reflect
 * through the pattern's plane. Each Add call is followed, only when change.ErrorMsg stays null, by
 * reading the last item of the matching collection and recording an original-to-new pair in the
 * CopyMap, so those Add methods must append at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Structure
{
	public partial class Model : IReadonlyModel
	{
		/// <summary>
		/// Returns in d the in-plane distance from point to pN and in a the angle of pN around
		/// point; callers pass the element as pN and the pattern centre as point. For axis Z with
		/// pN (3,4,z) and centre at the origin, d = 5 and a = Atan2(4,3) ≈ 0.927. The tolerance
		/// branches give the same results Atan2 would, but snap near-zero differences to exact axis
		/// angles, and both differences near zero give a = 0.
		/// </summary>
		private static void CircularGeometry(Cartesian axis, IPoint3D pN, IPoint3D point, out double d, out double a)
		{
			double dx = pN.X - point.X;
			double y = pN.Y;
			double y2 = point.Y;
			double z = pN.Z;
			double z2 = point.Z;
			d = 0.0;
			a = 0.0;
			switch (axis)
			{
			// Rotation about X measures the angle from +Y toward +Z, matching nextCircularPoint
			// writing cosine to Y and sine to Z.
			case Cartesian.X:
			{
				d = Math.Sqrt((y - y2) * (y - y2) + (z - z2) * (z - z2));
				if (DoubleUtility.Equals(y - y2, 0.0))
				{
					a = ((!DoubleUtility.Equals(z - z2, 0.0)) ? ((!(z > z2)) ? (-Math.PI / 2.0) : (Math.PI / 2.0)) : 0.0);
				}
				else
				{
					a = Math.Atan2(z - z2, y - y2);
				}
				break;
			}
			// Rotation about Y measures the angle from +Z toward +X, so Atan2 takes dx first;
			// nextCircularPoint writes cosine to Z and sine to X to match.
			case Cartesian.Y:
			{
				d = Math.Sqrt(dx * dx + (z - z2) * (z - z2));
				if (DoubleUtility.Equals(dx, 0.0))
				{
					// With dx near zero the point lies on the Z line through the centre: above it
					// gives 0, below it gives π, as Atan2(0, negative) would.
					a = ((!DoubleUtility.Equals(z - z2, 0.0)) ? ((!(z > z2)) ? Math.PI : 0.0) : 0.0);
				}
				else
				{
					a = Math.Atan2(dx, z - z2);
				}
				break;
			}
			// Rotation about Z measures the angle from +X toward +Y, the usual plan-view angle.
			case Cartesian.Z:
			{
				d = Math.Sqrt(dx * dx + (y - y2) * (y - y2));
				if (DoubleUtility.Equals(dx, 0.0))
				{
					a = ((!DoubleUtility.Equals(y - y2, 0.0)) ? ((!(y > y2)) ? (-Math.PI / 2.0) : (Math.PI / 2.0)) : 0.0);
				}
				else
				{
					a = Math.Atan2(y - y2, dx);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Writes only the two in-plane coordinates of np as centre plus offsets; the coordinate
		/// along the axis is left as np already had it, which is why callers seed np from the
		/// element being copied.
		/// </summary>
		private static void nextCircularPoint(IPoint3D op, Cartesian axis, double c, double s, ref Point3D np)
		{
			switch (axis)
			{
			case Cartesian.X:
				np.Y = c + op.Y;
				np.Z = s + op.Z;
				break;
			case Cartesian.Y:
				np.Z = c + op.Z;
				np.X = s + op.X;
				break;
			case Cartesian.Z:
				np.X = c + op.X;
				np.Y = s + op.Y;
				break;
			}
		}

		/// <summary>
		/// Places Copies piles at the pile's own angle plus i·IncrementAngle, for i from 1, keeping
		/// its radius. For example, Copies = 3 and an increment of π/2 put copies at 90°, 180° and
		/// 270° from the original.
		/// </summary>
		private void spinPile(Pile pile, CopyInformation copy, Change change, ref CopyMap map)
		{
			var btmZ = pile;
			CircularGeometry(copy.CircularPattern.RotationAxis, btmZ, 
				copy.CircularPattern.CenterPoint.Point, 
				out var c, out var a);
			// Reused for every copy; each iteration overwrites both in-plane coordinates, and the
			// axis coordinate stays the pile's own.
			var newPoint = new Point3D(btmZ);
			var angleIncrement = copy.CircularPattern.IncrementAngle;
			for (int i = 1; i <= copy.CircularPattern.Copies; i++)
			{
				var ha = a + i * angleIncrement;
				double cosOffset = c * Math.Cos(ha);
				double sinOffset = c * Math.Sin(ha);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, copy.CircularPattern.RotationAxis, 
					cosOffset, sinOffset, ref newPoint);
				// A position already held by an equal pile is skipped, so repeating a pattern does
				// not stack duplicate piles and no map entry is written for it.
				var dp = mPiles.FirstOrDefault((Pile x) => x.IsEqual(newPoint));
				if (dp == null)
				{
					AddPile(newPoint, change, pile);
					if (change.ErrorMsg == null)
					{
						var newPile = mPiles.Last();
						CopyItem<Pile> item = new CopyItem<Pile>
						{
							Original = pile, New = newPile
						};
						map.Piles.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Same rotation scheme as spinPile, applied to piers and the pier collection.
		/// </summary>
		private void spinPier(Pier pier, CopyInformation copy, Change change, ref CopyMap map)
		{
			var btmZ = pier;
			CircularGeometry(copy.CircularPattern.RotationAxis, btmZ, 
				copy.CircularPattern.CenterPoint.Point, 
				out var c, out var a);
			var newPoint = new Point3D(btmZ);
			var angleIncrement = copy.CircularPattern.IncrementAngle;
			for (int i = 1; i <= copy.CircularPattern.Copies; i++)
			{
				var ha = a + i * angleIncrement;
				double cosOffset = c * Math.Cos(ha);
				double sinOffset = c * Math.Sin(ha);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, copy.CircularPattern.RotationAxis, 
					cosOffset, sinOffset, ref newPoint);
				var dp = mPiers.FirstOrDefault((Pier x) => x.IsEqual(newPoint));
				if (dp == null)
				{
					AddPier(newPoint, change, pier);
					if (change.ErrorMsg == null)
					{
						var newPier = mPiers.Last();
						CopyItem<Pier> item = new CopyItem<Pier>
						{
							Original = pier, New = newPier
						};
						map.Piers.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Rotates each end node on its own radius and angle, so a beam at any orientation keeps
		/// its length and turns rigidly about the centre.
		/// </summary>
		private void spinGradeBeam(Member m, CopyInformation copy, Change change, ref CopyMap map)
		{
			Node btmZ = m.Node1;
			CircularGeometry(copy.CircularPattern.RotationAxis, btmZ, 
				copy.CircularPattern.CenterPoint.Point, 
				out var c11, out var a11);
			Node topZ = m.Node2;
			CircularGeometry(copy.CircularPattern.RotationAxis, topZ, 
				copy.CircularPattern.CenterPoint.Point, 
				out var c4, out var a4);
			var bNP = new Point3D(btmZ);
			var tNP = new Point3D(topZ);
			var angleIncrement = copy.CircularPattern.IncrementAngle;
			for (int i = 1; i <= copy.CircularPattern.Copies; i++)
			{
				var hb = a11 + i * angleIncrement;
				double cosOffset = c11 * Math.Cos(hb);
				double sinOffset = c11 * Math.Sin(hb);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, copy.CircularPattern.RotationAxis, 
					cosOffset, sinOffset, ref bNP);
				var dbd = a4 + i * angleIncrement;
				double cosOffsetB = c4 * Math.Cos(dbd);
				double sinOffsetB = c4 * Math.Sin(dbd);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, copy.CircularPattern.RotationAxis, 
					cosOffsetB, sinOffsetB, ref tNP);
				// FindOrCreateNode reuses a node already at the rotated point; only newly created
				// nodes go into map.Nodes, so shared nodes are not reported twice.
				var bn = FindOrCreateNode(bNP, change, out var bNew);
				if (bNew)
				{
					CopyItem<Node> item = new CopyItem<Node>
					{
						Original = m.Node1, New = bn
					};
					map.Nodes.Add(item);
				}
				var tn = FindOrCreateNode(tNP, change, out bNew);
				if (bNew)
				{
					CopyItem<Node> item2 = new CopyItem<Node>
					{
						Original = m.Node2, New = tn
					};
					map.Nodes.Add(item2);
				}
				// Unlike piles, no search for an existing equal grade beam is made before adding.
				AddGradeBeam(bn, tn, m, change);
				if (change.ErrorMsg == null)
				{
					Member member = mGradeBeams.Last();
					CopyItem<Member> item3 = new CopyItem<Member>
					{
						Original = m, New = member
					};
					map.Members.Add(item3);
				}
			}
		}

		/// <summary>
		/// Same two-node rotation as spinGradeBeam, but creates walls through AddWall and reads the
		/// new one from mWalls.
		/// </summary>
		private void spinWall(Member m, CopyInformation copy, Change change, ref CopyMap map)
		{
			Node btmZ = m.Node1;
			CircularGeometry(copy.CircularPattern.RotationAxis, btmZ, 
				copy.CircularPattern.CenterPoint.Point, 
				out var c11, out var a11);
			Node topZ = m.Node2;
			CircularGeometry(copy.CircularPattern.RotationAxis, topZ, 
				copy.CircularPattern.CenterPoint.Point, 
				out var c4, out var a4);
			var bNP = new Point3D(btmZ);
			var tNP = new Point3D(topZ);
			var angleIncrement = copy.CircularPattern.IncrementAngle;
			for (int i = 1; i <= copy.CircularPattern.Copies; i++)
			{
				var hb = a11 + i * angleIncrement;
				double cosOffset = c11 * Math.Cos(hb);
				double sinOffset = c11 * Math.Sin(hb);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, copy.CircularPattern.RotationAxis, 
					cosOffset, sinOffset, ref bNP);
				var dbd = a4 + i * angleIncrement;
				double cosOffsetB = c4 * Math.Cos(dbd);
				double sinOffsetB = c4 * Math.Sin(dbd);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, copy.CircularPattern.RotationAxis, 
					cosOffsetB, sinOffsetB, ref tNP);
				var bn = FindOrCreateNode(bNP, change, out var bNew);
				if (bNew)
				{
					CopyItem<Node> item = new CopyItem<Node>
					{
						Original = m.Node1, New = bn
					};
					map.Nodes.Add(item);
				}
				var tn = FindOrCreateNode(tNP, change, out bNew);
				if (bNew)
				{
					CopyItem<Node> item2 = new CopyItem<Node>
					{
						Original = m.Node2, New = tn
					};
					map.Nodes.Add(item2);
				}
				AddWall(bn, tn, m, change);
				if (change.ErrorMsg == null)
				{
					Member member = mWalls.Last();
					CopyItem<Member> item3 = new CopyItem<Member>
					{
						Original = m, New = member
					};
					map.Members.Add(item3);
				}
			}
		}

		/// <summary>
		/// Each copy starts from a fresh Area built from a, rotated by the total angle
		/// i·IncrementAngle, because spinChain works from the original vertices' own angles rather
		/// than from the previous copy.
		/// </summary>
		private void spinArea(Area a, CopyInformation copy, Change change, ref CopyMap map)
		{
			var angleIncrement = copy.CircularPattern.IncrementAngle;
			for (int i = 1; i <= copy.CircularPattern.Copies; i++)
			{
				Area area = new Area(a);
				double hf = i * angleIncrement;
				IPolygon3D op = new Polygon3D(a.Vertices);
				spinChain(ref op, copy, hf);
				// Typed areas carry a centre vertex and an orientation angle that must follow the
				// rotation; the default type needs only its corners.
				if (a.Type != 0)
				{
					var centroid = op.Centroid;
					var v = mAreaModel.FindOrCreateVertex(centroid, change);
					area.Center = v;
					if (a.Type == Area.AreaType.Rectangle)
					{
						// A rectangle's Theta grows by the same total angle, e.g. 30° plus a 45°
						// step gives 75° on the first copy.
						area.Theta += hf;
					}
					else if (a.Type == Area.AreaType.EqualSidedPolygon)
					{
						// An equal-sided polygon's Theta is recomputed as the plan angle from its
						// centre vertex to its first rotated corner, instead of being offset.
						area.Theta = Math.Atan2(op.CornerPoints.ElementAt(0).Y - v.Y, op.CornerPoints.ElementAt(0).X - v.X);
					}
				}
				mAreaModel.AddArea(op.CornerPoints, area, change);
				if (change.ErrorMsg == null)
				{
					Area value = mAreaModel.Areas.Last();
					CopyItem<Area> item = new CopyItem<Area>
					{
						Original = a, New = value
					};
					map.Areas.Add(item);
				}
			}
		}

		/// <summary>
		/// Rotates a compound wall by its Center point only and skips positions where an equal
		/// compound wall already exists, like spinPile.
		/// </summary>
		private void spinCompoundWall(CompoundWall cw, CopyInformation copy, Change change, ref CopyMap map)
		{
			var baseCompoundWall = cw;
			IPoint3D btmZ = baseCompoundWall.Center;
			CircularGeometry(copy.CircularPattern.RotationAxis, btmZ, 
				copy.CircularPattern.CenterPoint.Point, 
				out var c, out var a);
			var newPoint = new Point3D(btmZ);
			var angleIncrement = copy.CircularPattern.IncrementAngle;
			for (int i = 1; i <= copy.CircularPattern.Copies; i++)
			{
				var ha = a + i * angleIncrement;
				double cosOffset = c * Math.Cos(ha);
				double sinOffset = c * Math.Sin(ha);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, copy.CircularPattern.RotationAxis, 
					cosOffset, sinOffset, ref newPoint);
				var cwt = mCompoundWalls.FirstOrDefault((CompoundWall x) => x.IsEqual(newPoint));
				if (cwt == null)
				{
					AddCompoundWall(newPoint, baseCompoundWall, change);
					if (change.ErrorMsg == null)
					{
						var newBase = mCompoundWalls.Last();
						CopyItem<CompoundWall> item = new CopyItem<CompoundWall>
						{
							Original = baseCompoundWall, New = newBase
						};
						map.CompoundWalls.Add(item);
					}
				}
			}
		}

		/// <summary>
		/// Replaces pCh with a polygon whose corners are each rotated by dA about the pattern
		/// centre, each on its own radius and starting angle.
		/// </summary>
		private static void spinChain(ref IPolygon3D pCh, CopyInformation copy, double dA)
		{
			var count = pCh.CornerCount;
			var distances = new double[count];
			var angles = new double[count];
			var points = new Point3D[count];
			// Scratch node is reused for every corner, with only X and Y set from the corner, so
			// CircularGeometry sees that corner's plan coordinates.
			var node = new Node();
			int i;
			for (i = 0; i < count; i++)
			{
				var corner = pCh.Corner(i);
				if (corner == null)
				{
					continue;
				}
				distances[i] = 0.0;
				angles[i] = 0.0;
				node.X = corner.X;
				node.Y = corner.Y;
				CircularGeometry(copy.CircularPattern.RotationAxis, node, 
					copy.CircularPattern.CenterPoint.Point, 
					out distances[i], out angles[i]);
				// Points start as copies of the corners, so the coordinate along the axis keeps
				// its corner value after nextCircularPoint.
				points[i] = new Point3D(corner);
			}
			for (i = 0; i < count; i++)
			{
				var d3 = angles[i] + dA;
				var cosOffset = distances[i] * Math.Cos(d3);
				var sinOffset = distances[i] * Math.Sin(d3);
				nextCircularPoint(copy.CircularPattern.CenterPoint.Point, 
					copy.CircularPattern.RotationAxis, cosOffset, sinOffset, ref points[i]);
			}
			pCh = new Polygon3D(points);
		}

		/// <summary>
		/// A node lying on the mirror plane would map onto itself, so it is only reflected when its
		/// distance to the plane is non-zero.
		/// </summary>
		private void mirrorNode(Node n, CopyInformation copy, Change change, ref CopyMap map)
		{
			if (!DoubleUtility.IsZero(copy.MirrorPattern.Plane.DistanceTo(n)))
			{
				var mirrored = copy.MirrorPattern.Plane.Mirror(n);
				var newNode = FindOrCreateNode(mirrored, change, out var bNew);
				if (bNew)
				{
					var copyItem = new CopyItem<Node>
					{
						Original = n, 
						New = newNode
					};
					map.Nodes.Add(copyItem);
				}
			}
		}

		/// <summary>
		/// Piles on the mirror plane are not copied; others are reflected and added without
		/// checking for an existing pile at that point.
		/// </summary>
		private void mirrorPile(Pile c, CopyInformation copy, Change change, ref CopyMap map)
		{
			var pile = c;
			if (!DoubleUtility.IsZero(copy.MirrorPattern.Plane.DistanceTo(pile)))
			{
				var mirrored = copy.MirrorPattern.Plane.Mirror(pile);
				AddPile(mirrored, change, c);
				if (change.ErrorMsg == null)
				{
					var newPile = mPiles.Last();
					CopyItem<Pile> item = new CopyItem<Pile>
					{
						Original = c, New = newPile
					};
					map.Piles.Add(item);
				}
			}
		}

		private void mirrorPier(Pier c, CopyInformation copy, Change change, ref CopyMap map)
		{
			var pier = c;
			if (!DoubleUtility.IsZero(copy.MirrorPattern.Plane.DistanceTo(pier)))
			{
				var mirrored = copy.MirrorPattern.Plane.Mirror(pier);
				AddPier(mirrored, change, c);
				if (change.ErrorMsg == null)
				{
					var newPier = mPiers.Last();
					CopyItem<Pier> item = new CopyItem<Pier>
					{
						Original = c, New = newPier
					};
					map.Piers.Add(item);
				}
			}
		}


		/// <summary>
		/// An end node on the plane is kept as the original node, so a beam touching the plane
		/// shares that node with its mirror image.
		/// </summary>
		private void mirrorGradeBeam(Member m, CopyInformation copy, Change change, ref CopyMap map)
		{
			var node = m.Node1;
			double distance1 = copy.MirrorPattern.Plane.DistanceTo(node);
			if (!DoubleUtility.IsZero(distance1))
			{
				var mirrored = copy.MirrorPattern.Plane.Mirror(node);
				node = FindOrCreateNode(mirrored, change, out bool bNew);
				if (bNew)
				{
					var copyItem = new CopyItem<Node>
					{
						Original = m.Node1, 
						New = node
					};
					map.Nodes.Add(copyItem);
				}
			}
			var node2 = m.Node2;
			double distance2 = copy.MirrorPattern.Plane.DistanceTo(node2);
			if (!DoubleUtility.IsZero(distance2))
			{
				var mirrored2 = copy.MirrorPattern.Plane.Mirror(node2);
				node2 = FindOrCreateNode(mirrored2, change, out bool bNew);
				if (bNew)
				{
					var copyItem = new CopyItem<Node>
					{
						Original = m.Node2, 
						New = node2
					};
					map.Nodes.Add(copyItem);
				}
			}
			// A beam is copied when at least one end is off the plane; a beam lying wholly in the
			// plane produces no copy.
			if (!DoubleUtility.IsZero(distance1) || !DoubleUtility.IsZero(distance2))
			{
				AddGradeBeam(node, node2, m, change);
				if (change.ErrorMsg == null)
				{
					var newMember = mGradeBeams.Last();
					var memberItem = new CopyItem<Member>
					{
						Original = m, 
						New = newMember
					};
					map.Members.Add(memberItem);
				}
			}
		}

		/// <summary>
		/// Same node handling as mirrorGradeBeam, creating walls through AddWall instead of grade
		/// beams.
		/// </summary>
		private void mirrorWall(Member m, CopyInformation copy, Change change, ref CopyMap map)
		{
			var node = m.Node1;
			double distance1 = copy.MirrorPattern.Plane.DistanceTo(node);
			if (!DoubleUtility.IsZero(distance1))
			{
				var mirrored = copy.MirrorPattern.Plane.Mirror(node);
				node = FindOrCreateNode(mirrored, change, out bool bNew);
				if (bNew)
				{
					var copyItem = new CopyItem<Node>
					{
						Original = m.Node1, 
						New = node
					};
					map.Nodes.Add(copyItem);
				}
			}
			var node2 = m.Node2;
			double distance2 = copy.MirrorPattern.Plane.DistanceTo(node2);
			if (!DoubleUtility.IsZero(distance2))
			{
				var mirrored2 = copy.MirrorPattern.Plane.Mirror(node2);
				node2 = FindOrCreateNode(mirrored2, change, out bool bNew);
				if (bNew)
				{
					var copyItem = new CopyItem<Node>
					{
						Original = m.Node2, 
						New = node2
					};
					map.Nodes.Add(copyItem);
				}
			}
			if (!DoubleUtility.IsZero(distance1) || !DoubleUtility.IsZero(distance2))
			{
				AddWall(node, node2, m, change);
				if (change.ErrorMsg == null)
				{
					var newMember = mWalls.Last();
					var memberItem = new CopyItem<Member>
					{
						Original = m, 
						New = newMember
					};
					map.Members.Add(memberItem);
				}
			}
		}

		/// <summary>
		/// Reflects each outside-boundary corner, keeping corners already on the plane unchanged;
		/// the area is added even when every corner lies on the plane.
		/// </summary>
		private void mirrorArea(Area a, CopyInformation copy, Change change, ref CopyMap map)
		{
			var boundary = a.OutsideBoundary;
			List<Point3D> list = new List<Point3D>();
			foreach (Point3D cornerPoint in boundary.CornerPoints)
			{
				if (!DoubleUtility.IsZero(copy.MirrorPattern.Plane.DistanceTo(cornerPoint)))
				{
					var item = copy.MirrorPattern.Plane.Mirror(cornerPoint);
					list.Add(item);
				}
				else
				{
					list.Add(cornerPoint);
				}
			}
			mAreaModel.AddArea(list, a, change);
			if (change.ErrorMsg == null)
			{
				Area value = mAreaModel.Areas.Last();
				var areaItem = new CopyItem<Area>
				{
					Original = a, 
					New = value
				};
				map.Areas.Add(areaItem);
			}
		}

		/// <summary>
		/// Mirrors a compound wall through its Center point; one centred on the plane is not
		/// copied.
		/// </summary>
		private void mirrorCompoundWall(CompoundWall cw, CopyInformation copy, Change change, ref CopyMap map)
		{
			var centroid = cw.Center;
			if (!DoubleUtility.IsZero(copy.MirrorPattern.Plane.DistanceTo(centroid)))
			{
				var mirrored = copy.MirrorPattern.Plane.Mirror(centroid);
				AddCompoundWall(mirrored, cw, change);
				if (change.ErrorMsg == null)
				{
					var newWall = mCompoundWalls.Last();
					CopyItem<CompoundWall> item = new CopyItem<CompoundWall>
					{
						Original = cw, New = newWall
					};
					map.CompoundWalls.Add(item);
				}
			}
		}


		/// <summary>
		/// Returns false without writing when CollectInput returns false, otherwise writes the file
		/// and returns true.
		/// </summary>
		public bool ExportDxf(string filePath, IDXFExportControl control)
		{
			// Passes total and selected counts for each element kind before input is collected, in
			// the fixed order piers, piles, vertices, grade beams, walls, areas.
			control.SetInitialCounts(mPiers.Count, mPiles.Count, 
				Vertices.Count(), mGradeBeams.Count, mWalls.Count, 
				Areas.Count(), mPiers.Count(j => j.IsSelected), 
				mPiles.Count(j => j.IsSelected), 
				Vertices.Count(j => j.IsSelected), 
				mGradeBeams.Count(j => j.IsSelected), 
				mWalls.Count(j => j.IsSelected), Areas.Count(j => j.IsSelected));
			if (!control.CollectInput())
			{
				return false;
			}
			// UnitFactor and SwapYandZ are applied to every exported point through Point3DTodxf.
			double scale = control.UnitFactor;
			bool swapYZ = control.SwapYandZ;
			List<IPoint3D> pierPoints = new List<IPoint3D>();
			if (control.ExportPiers)
			{
				IEnumerable<Pier> piers = mPiers;
				// With UseSelectedItems set, only selected items of each enabled kind are
				// exported; a kind whose export flag is off yields an empty list.
				if (control.UseSelectedItems)
				{
					piers = mPiers.Where((Pier j) => j.IsSelected);
				}
				pierPoints.AddRange(piers.Select((Pier j) => Point3DTodxf(j, scale, swapYZ)));
			}
			List<IPoint3D> pilePoints = new List<IPoint3D>();
			if (control.ExportPiles)
			{
				IEnumerable<Pile> piles = mPiles;
				if (control.UseSelectedItems)
				{
					piles = mPiles.Where((Pile j) => j.IsSelected);
				}
				pilePoints.AddRange(piles.Select((Pile j) => Point3DTodxf(j, scale, swapYZ)));
			}
			List<IPoint3D> vertexPoints = new List<IPoint3D>();
			if (control.ExportVertices)
			{
				IEnumerable<IPoint3D> vertices = Vertices;
				if (control.UseSelectedItems)
				{
					vertices = Vertices.Where((Vertex j) => j.IsSelected).ToList();
				}
				vertexPoints.AddRange(vertices.Select((IPoint3D j) => Point3DTodxf(j, scale, swapYZ)));
			}
			List<ILine3D> gradeBeamLines = new List<ILine3D>();
			if (control.ExportGradeBeams)
			{
				IEnumerable<Member> gradeBeams = mGradeBeams;
				if (control.UseSelectedItems)
				{
					gradeBeams = mGradeBeams.Where((Member j) => j.IsSelected).ToList();
				}
				// Each grade beam becomes one straight line between its two converted end nodes.
				foreach (var member in gradeBeams)
				{
					var start = Point3DTodxf(member.Node1, scale, swapYZ);
					var end = Point3DTodxf(member.Node2, scale, swapYZ);
					var line = new Line3D(start, end);
					gradeBeamLines.Add(line);
				}
			}
			List<ILine3D> wallLines = new List<ILine3D>();
			if (control.ExportWalls)
			{
				IEnumerable<Member> walls = mWalls;
				if (control.UseSelectedItems)
				{
					walls = mWalls.Where((Member j) => j.IsSelected).ToList();
				}
				foreach (var wall in walls)
				{
					var start = Point3DTodxf(wall.Node1, scale, swapYZ);
					var end = Point3DTodxf(wall.Node2, scale, swapYZ);
					var line = new Line3D(start, end);
					wallLines.Add(line);
				}
			}
			List<IPolygon3D> areaPolygons = new List<IPolygon3D>();
			List<Tuple<double, IPoint3D>> circles = new List<Tuple<double, IPoint3D>>();
			if (control.ExportAreas)
			{
				IEnumerable<Area> areas = Areas;
				if (control.UseSelectedItems)
				{
					areas = Areas.Where((Area j) => j.IsSelected).ToList();
				}
				foreach (Area area in areas)
				{
					var polygon = new Polygon3D();
					// Circles go out as a radius and centre pair instead of a polygon; the radius
					// is divided by UnitFactor, e.g. 500 with a factor of 1000 gives 0.5.
					if (area.Type == Area.AreaType.Circle)
					{
						var center = Point3DTodxf(area.Centroid, scale, swapYZ);
						circles.Add(new Tuple<double, IPoint3D>(area.Radius / scale, center));
						continue;
					}
					for (int i = 0; i < area.Vertices.Count(); i++)
					{
						var corner = Point3DTodxf(area.Vertices.ElementAt(i), scale, swapYZ);
						// The second argument is true only for the last corner.
						polygon.AddCorner(corner, i == area.Vertices.Count() - 1);
					}
					areaPolygons.Add(polygon);
				}
			}
			// All lists, including empty ones, go to the shared DXFSupport instance in one call,
			// each paired with its layer from the control.
			DXFSupport.Instance.WriteCADFile(filePath, pierPoints, control.PierLayer, pilePoints, control.PileLayer, vertexPoints, control.VertexLayer, gradeBeamLines, control.GradeBeamLayer, wallLines, control.WallLayer, areaPolygons, control.AreaLayer, circles);
			return true;
		}
	}
}
