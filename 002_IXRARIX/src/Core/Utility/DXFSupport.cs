/*
 * Reads an ASCII DXF file as a list of group-code and value pairs, then walks the ENTITIES section
 * into Entity records whose curves are already split into straight points. Callers either get
 * these counted per layer or get them sorted into points, segments and polygons. ReadPairs feeds
 * ReadEntities, which passes each entity's pairs to AddEntity, or to AddPolyline for an old-style
 * POLYLINE with its run of VERTEX entities. Both polyline forms end in AddClosedOutline, which
 * keeps only closed outlines. Writing builds a minimal R12 file in memory (header, layer table,
 * entities) and saves it in one call; the class keeps no state and is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Reads the drawing entities of an ASCII DXF file (points, lines, arcs, circles, ellipses,
	/// closed polylines and solids, with their layers) and writes model objects to a DXF file.
	/// Arcs, circles, ellipses and polyline bulges are split into straight segments.
	/// </summary>
	public class DXFSupport
	{
		/// <summary>The number of each kind of entity on one layer of a DXF file.</summary>
		public class CadFileInformation
		{
			public CadFileInformation(string layer)
			{
				Layer = layer;
			}

			public string Layer { get; }
			public int Points { get; internal set; }
			public int Lines { get; internal set; }
			public int Arcs { get; internal set; }
			public int Circles { get; internal set; }
			public int Ellipses { get; internal set; }
			/// <summary>Closed polylines.</summary>
			public int Polylines { get; internal set; }
			public int Solids { get; internal set; }
		}

		enum Kind { Point, Line, Arc, Circle, Ellipse, Polyline, Solid }

		/// <summary>One entity read from the file, its geometry already split into straight pieces.</summary>
		sealed class Entity
		{
			public Kind Kind;
			public string Layer;
			public List<Point3D> Points = new List<Point3D>();
		}

		public static DXFSupport Instance { get; } = new DXFSupport();

		DXFSupport()
		{
		}

		#region Reading

		/// <summary>
		/// The entities of each layer, and the corners of the box around all of them (the origin
		/// for a file without entities).
		/// </summary>
		public void GetCadFileCounts(string filePath, out List<CadFileInformation> layers, out Point3D minimum, out Point3D maximum)
		{
			// Curves are split into 8 pieces here. The box below is taken over those split points,
			// not over the true curves.
			var entities = ReadEntities(filePath, 8);
			layers = new List<CadFileInformation>();
			foreach (var entity in entities)
			{
				// Layers are matched ignoring case, so "Walls" and "WALLS" share one entry, which
				// keeps the spelling met first.
				var info = layers.FirstOrDefault(l => string.Equals(l.Layer, entity.Layer, StringComparison.OrdinalIgnoreCase));
				if (info == null)
					layers.Add(info = new CadFileInformation(entity.Layer));
				switch (entity.Kind)
				{
					case Kind.Point: info.Points++; break;
					case Kind.Line: info.Lines++; break;
					case Kind.Arc: info.Arcs++; break;
					case Kind.Circle: info.Circles++; break;
					case Kind.Ellipse: info.Ellipses++; break;
					case Kind.Polyline: info.Polylines++; break;
					case Kind.Solid: info.Solids++; break;
				}
			}
			var all = entities.SelectMany(e => e.Points).ToList();
			minimum = all.Count == 0 ? new Point3D() : new Point3D(all.Min(p => p.X), all.Min(p => p.Y), all.Min(p => p.Z));
			maximum = all.Count == 0 ? new Point3D() : new Point3D(all.Max(p => p.X), all.Max(p => p.Y), all.Max(p => p.Z));
		}

		/// <summary>
		/// The entities on the given layers (all layers when none are given), each with its layer
		/// name, sorted by use: points go to every point list asked for, lines and arc segments to
		/// every line list asked for, and circles, ellipses, closed polylines and solids become
		/// polygons. Arcs and circles are split into arcCircleSegments pieces.
		/// </summary>
		public void GetCadObjects(string filePath,
			bool pierPoints, out List<Tuple<Point3D, string>> piers,
			bool pilePoints, out List<Tuple<Point3D, string>> piles,
			bool vertexPoints, out List<Tuple<Point3D, string>> vertices,
			bool wallLines, out List<Tuple<Line3D, string>> walls,
			bool gradeBeamLines, out List<Tuple<Line3D, string>> gradeBeams,
			bool wallArcs, out List<Tuple<Line3D, string>> wallArcSegments,
			bool gradeBeamArcs, out List<Tuple<Line3D, string>> gradeBeamArcSegments,
			bool slabCircles, out List<Tuple<Polygon3D, string>> circles,
			bool slabEllipses, out List<Tuple<Polygon3D, string>> ellipses,
			bool slabPolylines, out List<Tuple<Polygon3D, string>> polylines,
			bool slabSolids, out List<Tuple<Polygon3D, string>> solids,
			List<string> layers, int arcCircleSegments)
		{
			// A null or empty layer list keeps every entity. Named layers are compared ignoring
			// case.
			var entities = ReadEntities(filePath, arcCircleSegments)
				.Where(e => layers == null || layers.Count == 0 || layers.Any(l => string.Equals(l, e.Layer, StringComparison.OrdinalIgnoreCase)))
				.ToList();

			// When its flag is false, each helper returns a new empty list, so every out list is
			// non-null.
			List<Tuple<Point3D, string>> Points(bool wanted) =>
				wanted ? entities.Where(e => e.Kind == Kind.Point).Select(e => Tuple.Create(e.Points[0], e.Layer)).ToList() : new List<Tuple<Point3D, string>>();
			// A Line entity gives one segment and an Arc gives arcSegments segments joining its
			// consecutive points. Walls and grade beams both draw on the same Line entities, so
			// asking for both puts each line in both lists; the same holds for the two arc lists.
			List<Tuple<Line3D, string>> Lines(bool wanted, Kind kind) =>
				wanted ? entities.Where(e => e.Kind == kind).SelectMany(e => Segments(e.Points).Select(s => Tuple.Create(s, e.Layer))).ToList() : new List<Tuple<Line3D, string>>();
			List<Tuple<Polygon3D, string>> Polygons(bool wanted, Kind kind) =>
				wanted ? entities.Where(e => e.Kind == kind).Select(e => Tuple.Create(new Polygon3D(e.Points), e.Layer)).ToList() : new List<Tuple<Polygon3D, string>>();

			piers = Points(pierPoints);
			piles = Points(pilePoints);
			vertices = Points(vertexPoints);
			walls = Lines(wallLines, Kind.Line);
			gradeBeams = Lines(gradeBeamLines, Kind.Line);
			wallArcSegments = Lines(wallArcs, Kind.Arc);
			gradeBeamArcSegments = Lines(gradeBeamArcs, Kind.Arc);
			circles = Polygons(slabCircles, Kind.Circle);
			ellipses = Polygons(slabEllipses, Kind.Ellipse);
			polylines = Polygons(slabPolylines, Kind.Polyline);
			solids = Polygons(slabSolids, Kind.Solid);
		}

		/// <summary>
		/// n points give n - 1 segments. A list of fewer than two points gives none.
		/// </summary>
		static IEnumerable<Line3D> Segments(List<Point3D> points)
		{
			for (int i = 1; i < points.Count; i++)
				yield return new Line3D(points[i - 1], points[i]);
		}

		static List<Entity> ReadEntities(string filePath, int arcSegments)
		{
			var pairs = ReadPairs(filePath);
			var entities = new List<Entity>();
			bool inEntities = false;
			int i = 0;
			while (i < pairs.Count)
			{
				var (code, value) = pairs[i];
				if (code != 0)
				{
					i++;
					continue;
				}
				if (value == "SECTION")
				{
					// A section counts as the entities section only when its very next pair is
					// code 2 with ENTITIES. Entities inside HEADER, TABLES or BLOCKS sections are
					// walked over and not read.
					inEntities = i + 1 < pairs.Count && pairs[i + 1].Code == 2 && pairs[i + 1].Value == "ENTITIES";
					i++;
					continue;
				}
				if (value == "ENDSEC" || value == "EOF")
				{
					inEntities = false;
					i++;
					continue;
				}
				// end is the index of the next code-0 pair, so the group holds the entity's own
				// pairs without its type marker.
				int end = i + 1;
				while (end < pairs.Count && pairs[end].Code != 0)
					end++;
				if (inEntities)
				{
					var group = pairs.GetRange(i + 1, end - i - 1);
					if (value == "POLYLINE")
					{
						// the vertices follow as VERTEX entities up to SEQEND
						var vertices = new List<List<(int Code, string Value)>>();
						// Each VERTEX's pairs are collected as a group of their own. The walk
						// stops at the first code-0 pair that is not a VERTEX.
						int next = end;
						while (next < pairs.Count && pairs[next].Code == 0 && pairs[next].Value == "VERTEX")
						{
							int vertexEnd = next + 1;
							while (vertexEnd < pairs.Count && pairs[vertexEnd].Code != 0)
								vertexEnd++;
							vertices.Add(pairs.GetRange(next + 1, vertexEnd - next - 1));
							next = vertexEnd;
						}
						// SEQEND is stepped over so it is not taken for an entity. Its remaining
						// pairs, such as its layer, then have non-zero codes and are skipped one
						// by one by the main loop.
						if (next < pairs.Count && pairs[next].Value == "SEQEND")
							next++;
						AddPolyline(entities, group, vertices, arcSegments);
						// i jumps past the whole polyline, so its vertices are not read again as
						// separate entities.
						i = next;
						continue;
					}
					// Types AddEntity does not know are dropped there without an error.
					AddEntity(entities, value, group, arcSegments);
				}
				i = end;
			}
			return entities;
		}

		static List<(int Code, string Value)> ReadPairs(string filePath)
		{
			// The lines are taken two at a time, code then value, both trimmed. An odd last line
			// is dropped.
			var lines = File.ReadAllLines(filePath);
			if (lines.Length > 0 && lines[0].StartsWith("AutoCAD Binary DXF", StringComparison.Ordinal))
				throw new IXRARIXException("Binary DXF files cannot be read. Save the drawing as an ASCII DXF file.");
			var pairs = new List<(int, string)>(lines.Length / 2);
			for (int i = 0; i + 1 < lines.Length; i += 2)
			{
				if (!int.TryParse(lines[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int code))
					throw new IXRARIXException($"{Path.GetFileName(filePath)} is not a DXF file (line {i + 1}).");
				pairs.Add((code, lines[i + 1].Trim()));
			}
			return pairs;
		}

		/// <summary>
		/// Returns the first pair with the code, parsed in the invariant culture (period as decimal
		/// mark), or the default when the code is absent. A value that is not a number throws.
		/// </summary>
		static double Number(List<(int Code, string Value)> group, int code, double defaultValue = 0.0)
		{
			foreach (var (c, v) in group)
			{
				if (c == code)
					return double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			return defaultValue;
		}

		/// <summary>
		/// Code 8 names the layer. An entity without one goes on layer "0".
		/// </summary>
		static string Layer(List<(int Code, string Value)> group)
		{
			foreach (var (c, v) in group)
			{
				if (c == 8)
					return v;
			}
			return "0";
		}

		/// <summary>
		/// DXF keeps Y and Z at the X code plus 10 and plus 20, so code 10 reads codes 10, 20 and
		/// 30, and code 11 reads 11, 21 and 31. A missing coordinate reads as 0.
		/// </summary>
		static Point3D Point(List<(int Code, string Value)> group, int xCode)
		{
			return new Point3D(Number(group, xCode), Number(group, xCode + 10), Number(group, xCode + 20));
		}

		static void AddEntity(List<Entity> entities, string type, List<(int Code, string Value)> group, int arcSegments)
		{
			var entity = new Entity { Layer = Layer(group) };
			switch (type)
			{
				case "POINT":
					entity.Kind = Kind.Point;
					entity.Points.Add(Point(group, 10));
					break;
				case "LINE":
					entity.Kind = Kind.Line;
					entity.Points.Add(Point(group, 10));
					entity.Points.Add(Point(group, 11));
					break;
				case "ARC":
				{
					entity.Kind = Kind.Arc;
					// The file gives arc angles in degrees. The sweep runs counterclockwise from
					// start to end, and an end at or below the start adds a full turn: start 350
					// and end 10 give a 20 degree sweep, and equal angles give a whole circle.
					double start = Number(group, 50) * System.Math.PI / 180.0;
					double sweep = Number(group, 51) * System.Math.PI / 180.0 - start;
					if (sweep <= 0.0)
						sweep += 2.0 * System.Math.PI;
					var center = Point(group, 10);
					double radius = Number(group, 40);
					// k runs from 0 to arcSegments, so the arc gets arcSegments + 1 points, both
					// ends included, all at the center's Z.
					for (int k = 0; k <= arcSegments; k++)
					{
						double angle = start + sweep * k / arcSegments;
						entity.Points.Add(new Point3D(center.X + radius * System.Math.Cos(angle), center.Y + radius * System.Math.Sin(angle), center.Z));
					}
					break;
				}
				case "CIRCLE":
					entity.Kind = Kind.Circle;
					// The corners come from Polygon3D's radius, count and center constructor and
					// are turned into new Point3D values.
					entity.Points.AddRange(new Polygon3D(Number(group, 40), arcSegments, Point(group, 10)).CornerPoints.Select(p => new Point3D(p)));
					break;
				case "ELLIPSE":
				{
					entity.Kind = Kind.Ellipse;
					var center = Point(group, 10);
					var major = Point(group, 11);
					// Code 11 is the major axis as a vector from the center, code 40 the
					// minor-to-major ratio, and codes 41 and 42 the start and end parameters in
					// radians; the defaults give a full ellipse.
					double ratio = Number(group, 40, 1.0);
					double start = Number(group, 41);
					double end = Number(group, 42, 2.0 * System.Math.PI);
					if (end <= start)
						end += 2.0 * System.Math.PI;
					// A full ellipse gets arcSegments points, since one more would repeat the
					// first. A partial one gets arcSegments + 1 so both ends are included. The
					// 1e-9 margin absorbs rounding in a 2π written to the file.
					bool full = end - start >= 2.0 * System.Math.PI - 1e-9;
					int count = full ? arcSegments : arcSegments + 1;
					for (int k = 0; k < count; k++)
					{
						double t = start + (end - start) * k / arcSegments;
						double c = System.Math.Cos(t), s = System.Math.Sin(t);
						// the minor axis is the major axis turned a quarter turn about Z, scaled by the ratio
						entity.Points.Add(new Point3D(center.X + c * major.X - s * ratio * major.Y,
							center.Y + c * major.Y + s * ratio * major.X, center.Z + c * major.Z));
					}
					break;
				}
				case "SOLID":
				{
					entity.Kind = Kind.Solid;
					// a solid's corners run 1, 2, 4, 3 around its outline; a triangle repeats its third corner
					var p1 = Point(group, 10);
					var p2 = Point(group, 11);
					var p3 = Point(group, 12);
					// A missing fourth corner reads as the third, which makes the solid a
					// triangle.
					var p4 = group.Any(p => p.Code == 13) ? Point(group, 13) : p3;
					entity.Points.Add(p1);
					entity.Points.Add(p2);
					// The fourth corner is added only when it differs from the third, so a
					// triangle gives three points, not a repeated one.
					if (p4.X != p3.X || p4.Y != p3.Y || p4.Z != p3.Z)
						entity.Points.Add(p4);
					entity.Points.Add(p3);
					break;
				}
				case "LWPOLYLINE":
				{
					// Corners are built from the flat run of pairs. Each code 10 starts a corner
					// at the polyline's elevation (code 38), the following 20 sets its Y, and a 42
					// sets its bulge, which stays 0 when absent.
					var corners = new List<(Point3D Point, double Bulge)>();
					double elevation = Number(group, 38);
					foreach (var (c, v) in group)
					{
						double number = c == 10 || c == 20 || c == 42 ? double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture) : 0.0;
						if (c == 10)
							corners.Add((new Point3D(number, 0.0, elevation), 0.0));
						else if (c == 20 && corners.Count > 0)
							corners[corners.Count - 1].Point.Y = number;
						else if (c == 42 && corners.Count > 0)
							corners[corners.Count - 1] = (corners[corners.Count - 1].Point, number);
					}
					// Bit 1 of code 70 marks a closed polyline. The method returns here because
					// AddClosedOutline adds its own entity, so this one must not be added below.
					AddClosedOutline(entities, entity.Layer, ((int)Number(group, 70) & 1) != 0, corners, arcSegments);
					return;
				}
				default:
					return;
			}
			entities.Add(entity);
		}

		static void AddPolyline(List<Entity> entities, List<(int Code, string Value)> group, List<List<(int Code, string Value)>> vertices, int arcSegments)
		{
			// Bit 1 of the flags marks the polyline as closed.
			int flags = (int)Number(group, 70);
			// polygon and polyface meshes are surfaces, not outlines
			if ((flags & (16 | 64)) != 0)
				return;
			// Each vertex gives its point and its bulge, which is 0 when absent.
			var corners = vertices.Select(v => (Point(v, 10), Number(v, 42))).ToList();
			AddClosedOutline(entities, Layer(group), (flags & 1) != 0, corners, arcSegments);
		}

		/// <summary>A closed polyline becomes an outline entity; its bulged sides are split into arc pieces.</summary>
		static void AddClosedOutline(List<Entity> entities, string layer, bool closed, List<(Point3D Point, double Bulge)> corners, int arcSegments)
		{
			if (!closed)
				return;
			var entity = new Entity { Kind = Kind.Polyline, Layer = layer };
			// Each corner is added, then, for a bulged side, the points strictly between it and
			// the next corner. The closing side runs from the last corner back to the first, and
			// the next corner itself ends each arc.
			for (int i = 0; i < corners.Count; i++)
			{
				var (from, bulge) = corners[i];
				var to = corners[(i + 1) % corners.Count].Point;
				entity.Points.Add(from);
				if (bulge == 0.0)
					continue;
				// the bulge is the tangent of a quarter of the side's arc angle, positive counterclockwise
				double sweep = 4.0 * System.Math.Atan(bulge);
				// The chord is measured in XY only; a side whose corners coincide keeps no arc
				// points.
				double chord = System.Math.Sqrt((to.X - from.X) * (to.X - from.X) + (to.Y - from.Y) * (to.Y - from.Y));
				if (chord == 0.0)
					continue;
				// Half the chord equals the radius times the sine of half the sweep. For example,
				// bulge 1 gives a sweep of π (a half circle), so a chord of 2 gives radius 1 and
				// toCenter 0, which puts the center at the chord's midpoint.
				double radius = chord / (2.0 * System.Math.Sin(System.Math.Abs(sweep) / 2.0));
				double toCenter = radius * System.Math.Cos(System.Math.Abs(sweep) / 2.0) * System.Math.Sign(bulge);
				double mx = (from.X + to.X) / 2.0, my = (from.Y + to.Y) / 2.0;
				// The center lies toCenter along the chord's left normal (-dy, dx)/chord from the
				// midpoint. The sign of the bulge picks the side.
				double cx = mx - toCenter * (to.Y - from.Y) / chord;
				double cy = my + toCenter * (to.X - from.X) / chord;
				double start = System.Math.Atan2(from.Y - cy, from.X - cx);
				// The pieces are in proportion to the arc's share of a full turn, rounded up, and
				// are at least one. With arcSegments 16, a half circle gets 8 pieces and 7 inner
				// points.
				int pieces = System.Math.Max(1, (int)System.Math.Ceiling(arcSegments * System.Math.Abs(sweep) / (2.0 * System.Math.PI)));
				for (int k = 1; k < pieces; k++)
				{
					double angle = start + sweep * k / pieces;
					entity.Points.Add(new Point3D(cx + radius * System.Math.Cos(angle), cy + radius * System.Math.Sin(angle), from.Z));
				}
			}
			// Fewer than three points cannot bound an area, so such outlines are dropped.
			if (entity.Points.Count >= 3)
				entities.Add(entity);
		}

		#endregion

		#region Writing

		/// <summary>
		/// Writes an ASCII DXF (R12) file: piers, piles and vertices as points, grade beams and
		/// walls as lines, areas as closed 3D polylines and circular areas as circles on the area
		/// layer, each group on its layer.
		/// </summary>
		public void WriteCADFile(string filePath,
			List<IPoint3D> piers, string pierLayer,
			List<IPoint3D> piles, string pileLayer,
			List<IPoint3D> vertices, string vertexLayer,
			List<ILine3D> gradeBeams, string gradeBeamLayer,
			List<ILine3D> walls, string wallLayer,
			List<IPolygon3D> areas, string areaLayer,
			List<Tuple<double, IPoint3D>> circles)
		{
			// The file is built in memory with CRLF line endings and invariant-culture values,
			// then written in one call that replaces any existing file.
			var text = new StringBuilder();
			void Pair(int code, object value) =>
				text.Append(code.ToString(CultureInfo.InvariantCulture)).Append("\r\n")
					.Append(Convert.ToString(value, CultureInfo.InvariantCulture)).Append("\r\n");
			void Coordinates(int xCode, IPoint3D p)
			{
				Pair(xCode, p.X);
				Pair(xCode + 10, p.Y);
				Pair(xCode + 20, p.Z);
			}

			Pair(0, "SECTION");
			Pair(2, "HEADER");
			Pair(9, "$ACADVER");
			// AC1009 in $ACADVER marks the file as R12.
			Pair(1, "AC1009");
			Pair(0, "ENDSEC");

			// Each layer is declared once, ignoring case and skipping empty names. Code 70 gives
			// the count, and each layer gets colour number 7 and a continuous line type.
			var layers = new[] { pierLayer, pileLayer, vertexLayer, gradeBeamLayer, wallLayer, areaLayer }
				.Where(l => !string.IsNullOrEmpty(l)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
			Pair(0, "SECTION");
			Pair(2, "TABLES");
			Pair(0, "TABLE");
			Pair(2, "LAYER");
			Pair(70, layers.Count);
			foreach (var layer in layers)
			{
				Pair(0, "LAYER");
				Pair(2, layer);
				Pair(70, 0);
				Pair(62, 7);
				Pair(6, "CONTINUOUS");
			}
			Pair(0, "ENDTAB");
			Pair(0, "ENDSEC");

			Pair(0, "SECTION");
			Pair(2, "ENTITIES");
			// Points of all three lists are written the same way, each on its own list's layer.
			foreach (var (points, layer) in new[] { (piers, pierLayer), (piles, pileLayer), (vertices, vertexLayer) })
			{
				foreach (var point in points)
				{
					Pair(0, "POINT");
					Pair(8, layer);
					Coordinates(10, point);
				}
			}
			foreach (var (lines, layer) in new[] { (gradeBeams, gradeBeamLayer), (walls, wallLayer) })
			{
				foreach (var line in lines)
				{
					Pair(0, "LINE");
					Pair(8, layer);
					Coordinates(10, line.StartPoint);
					Coordinates(11, line.EndPoint);
				}
			}
			// Each area is an old-style POLYLINE. Code 66 says vertices follow, flags 1 | 8 make
			// it a closed 3D polyline, each VERTEX carries flag 32, and SEQEND ends the run. This
			// is the form ReadEntities and AddPolyline read back as a closed outline.
			foreach (var area in areas)
			{
				Pair(0, "POLYLINE");
				Pair(8, areaLayer);
				Pair(66, 1);
				Coordinates(10, new Point3D());
				Pair(70, 1 | 8);
				foreach (var corner in area.CornerPoints)
				{
					Pair(0, "VERTEX");
					Pair(8, areaLayer);
					Coordinates(10, corner);
					Pair(70, 32);
				}
				Pair(0, "SEQEND");
				Pair(8, areaLayer);
			}
			// Circles have no layer of their own and go on the area layer. Each tuple holds the
			// radius and then the center.
			foreach (var (radius, center) in circles)
			{
				Pair(0, "CIRCLE");
				Pair(8, areaLayer);
				Coordinates(10, center);
				Pair(40, radius);
			}
			Pair(0, "ENDSEC");
			Pair(0, "EOF");
			File.WriteAllText(filePath, text.ToString());
		}

		#endregion
	}
}
