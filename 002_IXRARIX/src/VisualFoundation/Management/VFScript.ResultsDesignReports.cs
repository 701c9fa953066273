/*
 * Exposes script-callable queries over the project's analysis results, plus commands that edit
 * design piles, piers and the active text report. Result lookups start from GetResults, which
 * throws when there are no results, and GetResultCase, which finds a case by full name ignoring
 * letter case. Returned values are converted from internal units to the current display units, and
 * inputs are converted the other way through Conv and ConvLL. Design edits build a copy of the
 * found object, change the copy, and pass the original/copy pair to the controller as a
 * ModificationSet, which returns "Modified" or "Failed". Most public members call CheckCancel
 * first, so a pending cancellation stops the script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.Data.Management;
using IXRARIX.Design.Members.Concrete;
using Column = IXRARIX.Design.Members.Concrete.Column;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Management
{
	public partial class VFScript : IScript
	{
		#region Slab Results
		/// <summary>
		/// Takes the Max or Min of the selected range in each result case, then reduces across
		/// cases. For example, case maxima of 3 and 7 with max true give 7. GetResults has already
		/// thrown if there are no cases.
		/// </summary>
		private double ProjectPlateResult(bool max, Func<ResultCase, ResultRange> func, ETUnit unit)
		{
			var all = GetResults().Select(x => max ? func(x).Max : func(x).Min);
			var result = max ? all.MaxOrZero() : all.MinOrZero();

			return Unit.ConvertToCurrent(result, unit);
		}
		/// <summary>
		/// These overloads read one case's precomputed plate extremes over the whole model, not per
		/// slab. The unit argument decides how the raw value is converted for display.
		/// </summary>
		public double MomentX(string result, bool max) => CasePlateResult(result, max, e => e.MomentX, ETUnit.LINEAR_MOMENT_UNIT);
		public double MomentY(string result, bool max) => CasePlateResult(result, max, e => e.MomentY, ETUnit.LINEAR_MOMENT_UNIT);
		public double MomentXY(string result, bool max) => CasePlateResult(result, max, e => e.MomentXY, ETUnit.LINEAR_MOMENT_UNIT);
		public double ShearX(string result, bool max) => CasePlateResult(result, max, e => e.ShearX, ETUnit.LINEAR_FORCE_UNIT);
		public double ShearY(string result, bool max) => CasePlateResult(result, max, e => e.ShearY, ETUnit.LINEAR_FORCE_UNIT);
		public double Bearing(string result, bool max) => CasePlateResult(result, max, e => e.Bearing, ETUnit.PRESSURE_UNIT);

		private double CasePlateResult(string resultCase, bool wantMax, Func<PlateExtremes, ResultRange> func, ETUnit unit)
		{
			// An unknown case name raises ArgumentException with the standard "Could not find"
			// message.
			var rc = GetResultCase(resultCase) ?? throw new ArgumentException(CouldntFind(resultCase));
			var extremes = func(rc.Extremes.Plates);
			return Unit.ConvertToCurrent(wantMax ? extremes.Max : extremes.Min, unit);
		}

		/// <summary>
		/// Overloads without a case name search every result case, so the value is an envelope over
		/// all cases.
		/// </summary>
		public double SlabDisplacement(string slab, bool max) => SlabPlateResult(slab, max, e => e.DisplacementZ, ETUnit.LENGTH_SMALL_UNIT);
		public double SlabMomentX(string slab, bool max) => SlabPlateResult(slab, max, e => e.MomentX, ETUnit.LINEAR_MOMENT_UNIT);
		public double SlabMomentY(string slab, bool max) => SlabPlateResult(slab, max, e => e.MomentY, ETUnit.LINEAR_MOMENT_UNIT);
		public double SlabMomentXY(string slab, bool max) => SlabPlateResult(slab, max, e => e.MomentXY, ETUnit.LINEAR_MOMENT_UNIT);
		public double SlabShearX(string slab, bool max) => SlabPlateResult(slab, max, e => e.ShearX, ETUnit.LINEAR_FORCE_UNIT);
		public double SlabShearY(string slab, bool max) => SlabPlateResult(slab, max, e => e.ShearY, ETUnit.LINEAR_FORCE_UNIT);
		public double SlabBearing(string slab, bool max) => SlabPlateResult(slab, max, e => e.Bearing, ETUnit.PRESSURE_UNIT);

		/// <summary>
		/// Flattens the plate results of every case into one sequence before filtering by slab.
		/// </summary>
		private double SlabPlateResult(string slab, bool wantMax, Func<PlateExtremes, ResultRange> func, ETUnit unit) => SlabPlateResult(slab, GetResults().SelectMany(x => x.PlateResults), wantMax, func, unit);
		public double SlabDisplacement(string slab, string @case, bool max) => SlabPlateResult(slab, @case, max, e => e.DisplacementZ, ETUnit.LENGTH_SMALL_UNIT);
		public double SlabMomentX(string slab, string @case, bool max) => SlabPlateResult(slab, @case, max, e => e.MomentX, ETUnit.LINEAR_MOMENT_UNIT);
		public double SlabMomentY(string slab, string @case, bool max) => SlabPlateResult(slab, @case, max, e => e.MomentY, ETUnit.LINEAR_MOMENT_UNIT);
		public double SlabMomentXY(string slab, string @case, bool max) => SlabPlateResult(slab, @case, max, e => e.MomentXY, ETUnit.LINEAR_MOMENT_UNIT);
		public double SlabShearX(string slab, string @case, bool max) => SlabPlateResult(slab, @case, max, e => e.ShearX, ETUnit.LINEAR_FORCE_UNIT);
		public double SlabShearY(string slab, string @case, bool max) => SlabPlateResult(slab, @case, max, e => e.ShearY, ETUnit.LINEAR_FORCE_UNIT);
		public double SlabBearing(string slab, string @case, bool max) => SlabPlateResult(slab, @case, max, e => e.Bearing, ETUnit.PRESSURE_UNIT);

		/// <summary>
		/// Narrows the search to one named case, then uses the same per-slab worker as the all-case
		/// overload.
		/// </summary>
		private double SlabPlateResult(string slab, string @case, bool wantMax, Func<PlateExtremes, ResultRange> func, ETUnit unit)
		{
			var rc = GetResultCase(@case) ?? throw new ArgumentException(CouldntFind(@case));
			return SlabPlateResult(slab, rc.PlateResults, wantMax, func, unit);
		}

		/// <summary>
		/// Shared worker: it finds the slab, keeps only plate results whose model object is a
		/// MeshedPlate belonging to it, and takes the extremes of that subset.
		/// </summary>
		private double SlabPlateResult(string slabName, IEnumerable<PlateResult> all, bool wantMax, Func<PlateExtremes, ResultRange> func, ETUnit unit)
		{
			CheckCancel();

			// A slab name that is not found throws, rather than returning zero.
			var slab = FindSlab(slabName) ?? throw new ArgumentException(CouldntFind(slabName));
			// Results are matched on the plates meshed from the slab (named after it, e.g. A001-P12).
			var results = all.Where(x => (x.ModelObject as MeshedPlate)?.BelongsTo(slab) ?? false).ToArray();

			// A slab with no matching plate results throws here, whereas the pile queries return 0
			// in the same situation.
			if (!results.Any()) throw new ArgumentException("No results found for " + slabName + ".");

			// PlateExtremes is built from the filtered results only, so the range covers just this
			// slab's plates.
			var extremes = func(new PlateExtremes(results));

			return Unit.ConvertToCurrent(wantMax ? extremes.Max : extremes.Min, unit);
		}

		/// <summary>
		/// Point overloads return one force component at a plan location, read through the
		/// PlateGlobalForce indexer.
		/// </summary>
		public double MomentX(string result, double x, double y) => GlobalForceAt(result, x, y, PlateGlobalForce.MomentX);
		public double MomentY(string result, double x, double y) => GlobalForceAt(result, x, y, PlateGlobalForce.MomentY);
		public double MomentXY(string result, double x, double y) => GlobalForceAt(result, x, y, PlateGlobalForce.MomentXY);
		public double ShearX(string result, double x, double y) => GlobalForceAt(result, x, y, PlateGlobalForce.ShearX);
		public double ShearY(string result, double x, double y) => GlobalForceAt(result, x, y, PlateGlobalForce.ShearY);

		/// <summary>
		/// Bearing reads BearingPressure directly instead of going through the PlateGlobalForce
		/// indexer, and converts it as a pressure.
		/// </summary>
		public double Bearing(string result, double x, double y)
		{
			var r = PlateResultAt(result, x, y);
			return Unit.ConvertToCurrent(r.BearingPressure, ETUnit.PRESSURE_UNIT);
		}

		private double GlobalForceAt(string result, double x, double y, PlateGlobalForce force)
		{
			var r = PlateResultAt(result, x, y);
			// force.Unit() picks the display unit that matches the requested component, for
			// example a moment unit or a shear unit.
			return Unit.ConvertToCurrent(r[force], force.Unit());
		}

		/// <summary>
		/// Converts x and y from display large-length units to internal units, then asks each plate
		/// result in order for an exact-location value. The first non-null answer wins. If none is
		/// found, it throws and reports the coordinates as the caller gave them.
		/// </summary>
		private IPlateResultLocation PlateResultAt(string result, double x, double y)
		{
			var r = GetResultCase(result) ?? throw new ArgumentException(CouldntFind(result));

			var internalX = ConvLL(x);
			var internalY = ConvLL(y);

			var @at = r.PlateResults
				.Select(e => e.AtExactLocation(internalX, internalY))
				.FirstOrDefault(e => e != null);

			return @at ?? throw new ArgumentException($"No results at ({x}, {y})");
		}
		#endregion

		#region Pile Results
		/// <summary>
		/// Envelope of pile force over every result case. If no case has results for the pile, it
		/// returns 0 rather than throwing.
		/// </summary>
		public double PileResult(string pile, bool max)
		{
			CheckCancel();

			var p = FindPile(pile) ?? throw new ArgumentException(CouldntFind(pile));
			// Matches on the found pile's stored Name, not on the caller's text, which may differ
			// in letter case. The comparison here is exact.
			var vals = GetResults().SelectMany(x => x.PileResults).Where(x => x.PileName == p.Name).ToList();

			if (!vals.Any()) return 0;

			var forces = vals.Select(x => x.Force);

			return Unit.ConvertToCurrent(max ? forces.Max() : forces.Min(), ETUnit.FORCE_UNIT);
		}

		/// <summary>
		/// Takes the first force recorded for the pile in one case, or 0 if that case has none.
		/// </summary>
		public double PileResult(string result, string pile)
		{
			CheckCancel();

			var p = FindPile(pile) ?? throw new ArgumentException(CouldntFind(pile));
			var r = GetResultCase(result) ?? throw new ArgumentException(CouldntFind(result));
			var val = r.PileResults.FirstOrDefault(x => x.PileName == p.Name);

			if (val == null) return 0;

			return Unit.ConvertToCurrent(val.Force, ETUnit.FORCE_UNIT);
		}
		#endregion

		#region GetResults
		/// <summary>
		/// SameName compares using invariant culture and ignores letter case.
		/// </summary>
		private ResultCase GetResultCase(string name) => GetResults().MatchOneOrDefault(x => SameName(x.FullName, name));

		private IEnumerable<ResultCase> GetResults()
		{
			CheckCancel();

			var results = VF.Controller.Project.Results;

			// Throwing here on null or empty means callers never reduce over an empty set of
			// cases.
			if (results == null || !results.Any()) throw new InvalidOperationException("No results are available.");

			return results;
		}
		#endregion

		#region Analysis
		/// <summary>
		/// Waits, as the other steps do, for the pipeline's design step (see VF.GetDesignLock).
		/// </summary>
		public Task<string> Design() => Analyze(VF.Controller.GetDesignLock, () => null);
		#endregion

		#region Geotechnical Pile Capacity
		/// <summary>
		/// Replaces the soil capacity of a design pile. An unknown pile returns a message string
		/// instead of throwing.
		/// </summary>
		public string PileGeotechnicalCapacity(string pile, double tension, double compression, bool atServiceLevel)
		{
			CheckCancel();
			var p = Find(pile, Project.Design.DesignPiles);

			if (p == null) return CouldntFind(pile);

			// The edit is made on a copy, so the project's pile is unchanged unless the controller
			// accepts the modification set.
			var copy = new DesignPile(p);

			// Tension and compression are converted from the current display units to internal
			// force units before they are stored. The check level is set to Service when
			// atServiceLevel is true and to Strength otherwise.
			copy.SoilCapacity = p.SoilCapacity
				.WithTension(Conv(ETUnit.FORCE_UNIT, tension))
				.WithCompression(Conv(ETUnit.FORCE_UNIT, compression))
				.WithLevel(atServiceLevel ? GeotechCheckLevel.Service : GeotechCheckLevel.Strength);


			// The set pairs the original with its edited copy, so the controller can identify what
			// changed.
			var mods = ModificationSet.Create(p, copy);
			var success = VF.Controller.ModifyDesignPiles(mods);

			return success ? "Modified" : "Failed";
		}
		#endregion

		#region Pile Reinforcement
		/// <summary>
		/// Builds the bar pattern first, so invalid input is reported before any lookup. Piles are
		/// searched before piers, so a name that matches both updates the pile.
		/// </summary>
		public string SetRectangularReinforcement(string item, int izCount, int iyCount, string longSize, double longFy, double confSpacing, string confSize, double confFy)
		{
			CheckCancel();

			var s = BuildRect(izCount, iyCount, longSize, longFy, confSpacing, confSize, confFy);

			// The builder's validation or parse error is returned to the caller as the message.
			if (s.Error != null) return s.Error;

			var pile = Find(item, Project.Design.DesignPiles);
			if (pile != null) return SetPileBars(s, pile);

			var pier = Find(item, Project.Design.DesignPiers);
			if (pier != null) return SetPierBars(s, pier);

			return CouldntFind(item);
		}

		/// <summary>
		/// Same flow as the rectangular version, but for a round bar layout with an optional
		/// spiral.
		/// </summary>
		public string SetRoundReinforcement(string item, int longCount, string longSize, double longFy, double confSpacing, string confSize, double confFy, bool confSpiral)
		{
			CheckCancel();

			var s = BuildRound(longCount, longSize, longFy, confSpacing, confSize, confFy, confSpiral);

			if (s.Error != null) return s.Error;

			var pile = Find(item, Project.Design.DesignPiles);
			if (pile != null) return SetPileBars(s, pile);

			var pier = Find(item, Project.Design.DesignPiers);
			if (pier != null) return SetPierBars(s, pier);

			return CouldntFind(item);
		}

		/// <summary>
		/// Replaces only the column reinforcement. The other concrete parameters are carried over
		/// through the builder.
		/// </summary>
		private static string SetPierBars(Return<IColumnReinforcement> bars, DesignPier pier)
		{
			var parameters = new ConcreteParametersBuilder(pier.Parameters);
			parameters.ColumnReinforcement = bars.Item;
			var copy = new DesignPier(pier);

			copy.Parameters = parameters;

			var mods = ModificationSet.Create(pier, copy);
			var success = VF.Controller.ModifyDesignPiers(mods);

			return success ? "Modified" : "Failed";
		}

		private static string SetPileBars(Return<IColumnReinforcement> bars, DesignPile pile)
		{
			// Pile parameters are cast to ConcreteParametersBuilder before being copied; after
			// that, the flow is the same as SetPierBars.
			var parameters = new ConcreteParametersBuilder(pile.Parameters as ConcreteParametersBuilder);
			parameters.ColumnReinforcement = bars.Item;
			var copy = new DesignPile(pile);

			copy.Parameters = parameters;

			var mods = ModificationSet.Create(pile, copy);
			var success = VF.Controller.ModifyDesignPiles(mods);

			return success ? "Modified" : "Failed";
		}

		/// <summary>
		/// Starts from a preset rectangular pattern and overrides every property. Stresses are
		/// converted with the stress unit and spacing with the small-length unit. An unparseable
		/// bar size returns its "Could not find" message through the string-to-Return conversion.
		/// </summary>
		public Return<IColumnReinforcement> BuildRect(int izCount, int iyCount, string longSize, double longFy, double confSpacing, string confSize, double confFy)
		{
			CheckCancel();

			var ls = Rebar.Parse(longSize);
			if (ls == null) return CouldntFind(longSize);

			var cs = Rebar.Parse(confSize);
			if (cs == null) return CouldntFind(confSize);

			var s = Column.RectangularPattern.FourNumberSixes
				.WithZCount(izCount)
				.WithYCount(iyCount)
				.WithBarSize(ls.Value)
				.WithMainFy(Conv(ETUnit.STRESS_UNIT, longFy))
				.WithConfinementSpacing(Conv(ETUnit.LENGTH_SMALL_UNIT, confSpacing))
				.WithConfinementSize(cs.Value)
				.WithConfinementFy(Conv(ETUnit.STRESS_UNIT, confFy));

			// Validation runs only after every property has been set, so it checks the finished
			// pattern.
			var error = s.Error();
			if (error != null) return error;

			return new Return<IColumnReinforcement>(s);
		}

		/// <summary>
		/// Round counterpart of BuildRect. The spiral flag is applied before the bar count and
		/// sizes.
		/// </summary>
		public Return<IColumnReinforcement> BuildRound(int longCount, string longSize, double longFy, double confSpacing, string confSize, double confFy, bool confSpiral)
		{
			CheckCancel();

			var ls = Rebar.Parse(longSize);
			if (ls == null) return CouldntFind(longSize);

			var cs = Rebar.Parse(confSize);
			if (cs == null) return CouldntFind(confSize);

			var s = Column.RoundPattern.SixNumberFours
				.WithSpiralConfinement(confSpiral)
				.WithCount(longCount)
				.WithBarSize(ls.Value)
				.WithMainFy(Conv(ETUnit.STRESS_UNIT, longFy))
				.WithConfinementSpacing(Conv(ETUnit.LENGTH_SMALL_UNIT, confSpacing))
				.WithConfinementSize(cs.Value)
				.WithConfinementFy(Conv(ETUnit.STRESS_UNIT, confFy));

			var error = s.Error();
			if (error != null) return error;

			return new Return<IColumnReinforcement>(s);
		}
		#endregion

		#region Reports
		/// <summary>
		/// Finds the table by exact full name. If the report already includes it, that copy is
		/// removed first, so adding it again at position -1 does not create a duplicate.
		/// </summary>
		public string AddTable(string title)
		{
			CheckCancel();
			var table = VF.Controller.ActiveTextReport.AvailableTables.FirstOrDefault(x => x.GetFullName() == title);

			if (table == null) return CouldntFind(title);

			var existing = VF.Controller.ActiveTextReport.IncludedTables.FirstOrDefault(x => x.GetFullName() == title);

			if (existing != null) VF.Controller.ActiveReportRemoveTable(existing);

			if (VF.Controller.ActiveReportAddTable(table, -1)) return title + " added to report.";

			return "Failed to add " + title + " to report.";
		}

		/// <summary>
		/// The table is selected before the range check, so an invalid fraction still leaves it as
		/// the active table.
		/// </summary>
		public string SetTableWidth(string title, double fraction)
		{
			CheckCancel();
			if (!VF.Controller.SetActiveReportTable(title)) return CouldntFind(title);

			if (fraction <= 0 || fraction > 1) return "fraction must be between 0 and 1.";

			// Picks the width closest to fraction. For example, 0.6 is 0.4 from Full, about 0.067
			// from TwoThirds, 0.1 from Half and about 0.267 from Third, so TwoThirds is chosen.
			var best = new[]
				{
					(TableWidthType.Full, 1.0),
					(TableWidthType.TwoThirds, 2.0 / 3.0),
					(TableWidthType.Half, 0.5),
					(TableWidthType.Third, 1.0 / 3.0),
				}.MinBy(x => Math.Abs(fraction - x.Item2)).Item1;

			if (!VF.Controller.ActiveReportWidthType(best)) return "Change failed";

			return title + " width changed to " + best.GetNiceName();
		}

		/// <summary>
		/// Captures the current view under the given title and adds it through the same call used
		/// for tables.
		/// </summary>
		public string AddGraphicToReport(string title)
		{
			CheckCancel();

			var graphic = mUI.GetCurrentGraphic(title);

			if (graphic == null) return "Failed to capture current graphics.";

			if (!VF.Controller.ActiveReportAddTable(graphic, -1)) return "Failed";

			return "Added";
		}

		/// <summary>
		/// Export returns whatever message the UI produces for the path.
		/// </summary>
		public string ExportReport(string path)
		{
			CheckCancel();
			return mUI.ExportReport(path);
		}
		#endregion

		#region Helper Functions
		/// <summary>
		/// These helpers convert script inputs from display units to internal units.
		/// </summary>
		private static double ConvLL(double a) => Conv(ETUnit.LENGTH_LARGE_UNIT, a);
		private static double Conv(ETUnit u, double a) => Unit.ToInternal(u, a);
		private static Location Conv(Location loc) => loc == null ? null : new Location(ConvLL(loc.X), ConvLL(loc.Y));
		private static bool SameName(BaseData a, string b) => SameName(a.Name, b);
		private static bool SameName(string a, string b) => string.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);

		/// <summary>
		/// Without a cancellation source (mCancel is null), this does nothing. Otherwise it throws
		/// OperationCanceledException once cancellation has been requested.
		/// </summary>
		private void CheckCancel()
		{
			// The field is read once into a local, so the null check and the token access use the
			// same object.
			var c = mCancel;

			if (c == null) return;

			c.Token.ThrowIfCancellationRequested();
		}

		private static string CouldntFind(string name) => "Could not find " + name + ".";
		/// <summary>
		/// Projects the items to their names in the same order.
		/// </summary>
		private static List<string> List(IReadOnlyList<BaseData> items) => items.Select(x => x.Name).ToList();
		#endregion
	}
}
