/*
 * Builds a per-region flexure report. Every flexure check from the plate designs is expanded for
 * each reinforcement layer and both directions, then filtered to the requested result
 * combinations. The checks are grouped by plan point and sorted by X. Each named boundary then
 * gathers the grouped points inside its polygon, and for each layer and direction keeps the
 * governing check. The result is one Row per region, layer and direction that has any check.
 * Boundaries can also be written to and read back from a binary stream.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;

using System.Linq;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Reporting;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
	public class FlexureByRegion
	{
		public sealed class Row
		{
			public int ID { get; }
			public string Region { get; }
			public string Location { get; }
			public FlexureInfo Info { get; }

			/// <summary>
			/// Null whenever Info is null.
			/// </summary>
			public PlateFlexureCheck Check => Info?.Check;

			public Row(int id, string region, string location, FlexureInfo info)
			{
				ID = id;
				Region = region;
				Location = location;
				Info = info;
			}

			public bool Equals(Row other)
			{
				// Info is compared through FlexureInfo's == operator, so two distinct but equal
				// infos still match.
				return other != null && ID == other.ID && Region == other.Region && Location == other.Location && Info == other.Info;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as Row);
			}

			/// <summary>
			/// Location is also compared by Equals, so equal rows always hash alike.
			/// </summary>
			public override int GetHashCode()
			{
				return Location.GetHashCode();
			}

			public override string ToString()
			{
				// Dereferences both Check and Info, so it needs a Row with Info set. GenerateRows
				// drops rows whose Info is null.
				return new[] {ID.ToString(), Region, Check.Combination, Location, Check.Mu.ToString(), Check.Phi.ToString(),
					Check.d.ToString(), Check.AsFlexRequired.ToString(),
					Check.AsMinRequired.ToString(), Check.AsRequired.ToString(), Check.AsProvided.ToString(), Info.DisplayBars,
					Check.Unity.ToString()}.Enumerate()
					.Map(data => string.Join("\t",  data));
			}
		}

		public sealed class FlexureInfo
		{
			public PlateFlexureCheck Check { get; }
			public SlabRebarSet Reinforcement { get; }

			public string DisplayBars { get; }

			public bool PositiveM { get; }
			public bool IsXDirection { get; }

			public FlexureInfo(PlateFlexureCheck check, SlabRebarSet reinforcement, bool positiveM, bool isX, string error)
			{
				Check = check;
				Reinforcement = reinforcement;
				PositiveM = positiveM;
				IsXDirection = isX;
				// When the design has no reinforcement set, the caller's error text is shown in
				// place of bar text.
				DisplayBars = Reinforcement?.Text(true) ?? error;
			}

			public bool Equals(FlexureInfo other)
			{
				// Reinforcement itself is not compared, only its display text.
				return other != null && PositiveM == other.PositiveM &&
					IsXDirection == other.IsXDirection &&
					DisplayBars == other.DisplayBars && Check == other.Check;
			}

			public override bool Equals(object obj)
			{
				return Equals(obj as FlexureInfo);
			}

			public override int GetHashCode()
			{
				// Uses only PositiveM, which Equals also compares. This keeps hashing consistent
				// with equality, but many entries share a hash.
				return PositiveM.GetHashCode();
			}

			public static bool operator ==(FlexureInfo a, FlexureInfo b)
			{
				// Also covers both sides being null. The casts to object below keep the null
				// checks from calling this operator again.
				if (ReferenceEquals(a, b))
					return true;
				if ((object) a == null || (object) b == null)
					return false;

				return a.Equals(b);
			}

			public static bool operator !=(FlexureInfo a, FlexureInfo b)
			{
				return !(a == b);
			}
		}

		public class NamedBoundary : IBoundsProvider
		{
			public int ID { get; }
			public string Name { get; }
			public IPolygon3D Boundary => mBoundary;
			public IBox3D Bounds => mBoundary.Bounds;
			private readonly Polygon3D mBoundary;
			public NamedBoundary(string name, IPolygon3D boundary, int id)
			{
				ID = id;
				Name = name;
				mBoundary = new Polygon3D(boundary);
			}

			public void Write(BinaryWriter stream)
			{
				// The version is written both before and after the fields so the reader can check
				// the start and the end of the record.
				const int VERSION = 20170209;
				stream.Write(VERSION);
				stream.Write(ID);
				stream.Write(Name);
				mBoundary.Write(stream);
				stream.Write(VERSION);
			}

			public NamedBoundary(BinaryReader stream)
			{
				// Must read in exactly the order Write writes: version, ID, name, polygon,
				// version.
				int check = ReadFile.CheckVersion(stream, nameof(NamedBoundary), 20170209);
				ID = stream.ReadInt32();
				Name = stream.ReadString();
				mBoundary = new Polygon3D();
				mBoundary.Read(stream);
				ReadFile.DoubleCheckVersion(stream, check);
			}
		}

		public class Input
		{
			public IReadOnlyList<NamedBoundary> Boundaries { get; }
			public IReadOnlyList<PlateDesign> DesignChecks { get; }
			public IReadOnlyList<string> DesiredResultCases { get; }
			public bool UseOneLayer { get; }

			public Input(IEnumerable<NamedBoundary> boundaries, IEnumerable<PlateDesign> checks,
				IEnumerable<string> resultCases,
				bool useOneLayer)
			{
				// Materialized once, so HasData and GenerateRows can each enumerate the same
				// contents without re-running caller queries.
				Boundaries = boundaries.ToImmutableArray();
				DesignChecks = checks.ToImmutableArray();
				DesiredResultCases = resultCases.ToImmutableArray();
				UseOneLayer = useOneLayer;
			}
		}

		public static IEnumerable<Row> GenerateRows(Input input)
		{
			return GenerateRows(input, Locations(input));
		}

		private static IReadOnlyList<CheckLocation> Locations(Input input)
		{
			// Grouping needs every entry, so the lazy query is run once here.
			var info = AllFlexureInfo(input).ToArray();

			return GroupAndOrder(info);
		}

		private static IEnumerable<Row> GenerateRows(Input input, IReadOnlyList<CheckLocation> locations)
		{

			// ToList builds the rows once rather than on every enumeration of the result.
			return input.Boundaries.SelectMany(bnd => RowsForBoundary(input, locations, bnd)).ToList();
		}

		public static bool HasData(Input input)
		{
			// AllFlexureInfo is lazy, so Any stops at the first check that passes the result-case
			// filter.
			return input.Boundaries.Any() && AllFlexureInfo(input).Any();
		}

		private static IEnumerable<FlexureInfo> AllFlexureInfo(Input input)
		{
			return AllFlexureInfo(input.DesignChecks, input.UseOneLayer, input.DesiredResultCases);
		}

		private static IEnumerable<FlexureInfo> AllFlexureInfo(IEnumerable<PlateDesign> checks, bool useOneLayer, IEnumerable<string> resultCases)
		{
			// Uses the default ordinal, case-sensitive string comparer. An empty case list filters
			// out every check.
			var caseHash = new HashSet<string>(resultCases);
			// The outer loop runs over layers, and the inner loop over X then Y.
			var filtered = Mats(useOneLayer)
				.SelectMany(isPostiveM => (new[] {true, false}).Enumerate().SelectMany(isX => ChecksByDemand(checks, isPostiveM, isX)))
				.Where(i => FilterByResultCase(caseHash, i.Check));
			return filtered;
		}

		private class CheckLocation : IBoundsProvider
		{
			public IPoint3D Location { get; }
			public IReadOnlyList<FlexureInfo> Checks { get; }
			public IBox3D Bounds { get; }
			public CheckLocation(IPoint3D location, IEnumerable<FlexureInfo> checks)
			{
				Location = location;
				Checks = checks.ToImmutableArray();
				Bounds = new ImmutableBox(location);
			}
		}

		private class CompareChecks : IComparer<FlexureInfo>
		{
			private static readonly CompareChecks s_instance = new CompareChecks();
			public static CompareChecks Instance => s_instance;
			private CompareChecks(){}

			public int Compare(FlexureInfo x, FlexureInfo y)
			{
				// A null entry sorts below any non-null one.
				if (ReferenceEquals(x, y))
					return 0;
				if (x == null)
					return -1;
				if (y == null)
					return 1;
				var xFlex = x.Check;
				var yFlex = y.Check;
				var sortByAs = xFlex.AsRequired.CompareTo(yFlex.AsRequired);
				// Required steel decides first, and absolute moment breaks ties. For example, with
				// equal AsRequired, Mu of -50 outranks Mu of 40.
				return sortByAs == 0 ? Math.Abs(xFlex.Mu).CompareTo(Math.Abs(yFlex.Mu)) : sortByAs;
			}
		}

		private class Compare : IEqualityComparer<IPoint3D>
		{
			public static readonly Compare Instance = new Compare();

			public bool Equals(IPoint3D x, IPoint3D y)
			{
				// Z is ignored, so checks stacked at the same plan point share a group. X and Y
				// must agree within 1e-10.
				return EquD(x.X, y.X) && EquD(x.Y, y.Y);
			}

			private static bool EquD(double a, double b)
			{
				var diff = a - b;
				return diff < 0.0000000001 && diff > -0.0000000001;
			}

			public int GetHashCode(IPoint3D obj)
			{
				// Hashes on X only, scaled and truncated: X = 1.234567 gives 123456. Points
				// sharing X fall back to Equals.
				return (int) (obj.X * 100000);
			}
		}

		private static IReadOnlyList<CheckLocation> GroupAndOrder(IEnumerable<FlexureInfo> info)
		{
			return
				info.GroupBy(i => i.Check.Point, Compare.Instance)
					.Select(g => new CheckLocation(g.Key, g))
					.OrderBy(i => i.Location.X).ToArray();
		}

		private static IEnumerable<Row> RowsForBoundary(Input input, IEnumerable<CheckLocation> cases,
			NamedBoundary bnd)
		{
			var min = bnd.Bounds.MinimumPoint.X;
			// Skips locations more than 0.1 left of the boundary's minimum X, then keeps only
			// locations whose point the polygon contains. Locations outside the polygon map to
			// null and are removed before their checks are flattened.
			var checksOnEdge = SpacialComparison.Iterate(bnd, cases.SkipWhile(c => c.Location.X < min - 0.1), Cartesian.X, 0.1,
					(NamedBoundary b, CheckLocation p) => b.Boundary.IsPointContained(p.Location, true) ? p : null)
				.Where(c => c != null).SelectMany(r => r.Checks).ToArray();
			return RowsForBoundary(input, bnd.ID, bnd.Name, bnd.Boundary, checksOnEdge);
		}


		private static IEnumerable<Row> RowsForBoundary(Input input, int id, string region, IPolygon3D boundary, IEnumerable<FlexureInfo> checks)
		{
			// Row order is layer, then X, then Y. Rows are dropped when the region has no check
			// for that combination.
			return Mats(input.UseOneLayer).SelectMany(isPostiveM => (new[] {true, false}).Enumerate()
				.Select(isX => BuildRow(input, id, region, boundary, isPostiveM, isX, checks)))
				.Where(row => row?.Info != null);
		}

		private static Row BuildRow(Input input, int id, string region, IPolygon3D boundary, bool isPositiveM,
			bool isXDirection, IEnumerable<FlexureInfo> checks)
		{
			return new Row(id, region, Location(input, isPositiveM, isXDirection), Max(input, boundary, isPositiveM, isXDirection, checks));
		}

		private static string Location(Input input, bool isPositiveM, bool isX)
		{
			return LayerName(input, isPositiveM) + " " + DirectionName(isX);
		}

		private static string LayerName(Input input, bool isPositiveM)
		{
			// With two layers, positive moment maps to Top and negative to Bottom. So isPositiveM
			// false with isX true gives the location Bottom X.
			return input.UseOneLayer ? "Single" : (isPositiveM ? "Top" : "Bottom");
		}

		private static string DirectionName(bool isX)
		{
			return isX ? "X" : "Y";
		}

		private static IEnumerable<bool> Mats(bool useOneLayer)
		{
			// Positive moment, the Top or Single layer, is always produced. Negative moment is
			// added only when two layers are used.
			yield return true;
			if (!useOneLayer)
				yield return false;
		}

		private static FlexureInfo Max(Input input, IPolygon3D boundary, bool positiveM, bool xDirection, IEnumerable<FlexureInfo> info)
		{
			// Yields null when no check matches the layer and direction. Otherwise it yields the
			// entry that CompareChecks ranks highest.
			return info.Where(i => i.PositiveM == positiveM && i.IsXDirection == xDirection).Map(checks => !checks.Any() ? null : checks.MaxBy(c => c, CompareChecks.Instance));
		}

		private static bool FilterByResultCase(HashSet<string> DesiredResultCases, PlateFlexureCheck info)
		{
			// Matches on the check's Combination name only.
			return DesiredResultCases.Contains(info.Combination);
		}

		private static IEnumerable<FlexureInfo> ChecksByDemand(IEnumerable<PlateDesign> designChecks, bool positiveM, bool xDirection)
		{
			// Each location check of a design is paired with that design's moment steel for the
			// same layer and direction. The design's reinforcing text serves as fallback display
			// text.
			return designChecks.SelectMany(check => check.FlexureByLocation(positiveM, xDirection)
				.Select(flexure => new FlexureInfo(flexure, check.MomentSteel(positiveM, xDirection), positiveM, xDirection, check.ReinforcingText(positiveM, xDirection))));
		}
	}
}
