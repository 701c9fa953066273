/*
 * Defines two design tables that turn a project's stability checks into rows, one table for
 * sliding and one for uplift, and holds two static type lists. Each table's GenerateTable walks
 * the project's Stability items and keeps those that are StabilityResult. It passes every check of
 * those items to GenerateRow, which applies the report's case and equation filters. GenerateRow
 * then writes cells by a running index in the same order the constructor added the columns. The
 * testOnly flag turns generation into a probe that answers whether data exists without adding
 * rows.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using System.Linq;
using System;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Writes one row for each stability check that passes the report filters. The row shows the
    /// sliding force against the total resistance and its friction, passive, additional and pile
    /// parts, followed by the actual, allowable and unity values.
    /// </summary>
    public class SlidingStabilityTable : BaseReportTable
    {
        public SlidingStabilityTable() : base(TitleString, TableGroup.Design) {
            // Eleven columns are added here, and GenerateRow fills them by a running index, so
            // adding, removing or reordering a column needs the same change there.
            AddTableColumn("Combination Name", true);
            AddTableColumn("Effective Equation", false, false);
            AddTableColumn("Sliding Force", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Resisting Force: Total", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Resisting Force: Friction", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Resisting Force: Passive", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Resisting Force: Additional", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Resisting Force: Piles", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Actual \nSafety Factor", Core.Units.ETUnit.UNITLESS_UNIT, true, true);
            AddTableColumn("Allowable \nSafety Factor", Core.Units.ETUnit.UNITLESS_UNIT, true, false);
            AddTableColumn("Unity (Allowable Safety Factor/Actual Safety Factor)", Core.Units.ETUnit.UNITLESS_UNIT, false, true);
            ResetTableDefaults();
        }

        public const string TitleString = "Sliding Stability";
        public override string Description => "Displays one row per combination case with sliding stability results.";

        public override ReportTable CloneDefault() => new SlidingStabilityTable();
        public override Type DataType => typeof(VisualFoundation.Data.Stability.StabilityResult);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool haveData = false;
            // Stability must be non-null at this point; the null test lives in
            // IsAvailableForProject, not here.
            foreach (var item in report.Project.Stability)
            {
                if (item is VisualFoundation.Data.Stability.StabilityResult sr)
                {
                    // In test mode the first StabilityResult is enough to answer true, before any
                    // of its checks reach the case and equation filters in GenerateRow.
                    if (testOnly) return true;
                    foreach (var check in sr.Checks)
                    {
                        // haveData is passed by ref so GenerateRow can set it once a check
                        // survives the filters; nothing ever resets it to false.
                        GenerateRow(check, report, ref haveData, testOnly);
                        if (testOnly && haveData)
                            return true;
                    }
                }
            }
            return haveData;
        }

        private void GenerateRow(VisualFoundation.Data.Stability.StabilityCheck item, IProgramTextReport report, ref bool haveData, bool testOnly)
        {
            // A check is skipped when the report hides its combination name or when its
            // combination type is not an equation used for stability; either way haveData is left
            // as it was.
            if (report.ShowResultCase(item.FCInfo.CombinationName))
            {
                if (!report.EquationUsedForStability(item.FCInfo.CombinationType))
                    return;
                haveData = true;
                if (testOnly)
                    return;
                TableRow row = AddRow();
                // Cell positions follow the constructor: 0 name, 1 equation, 2 to 7 the six
                // forces, 8 actual factor, 9 allowable factor, 10 unity.
                int i = 0;
                row.AddCell(i++, item.FCInfo.CombinationName);
                row.AddCell(i++, item.FCInfo.EffectiveEquation);
                row.AddCell(i++, item.Sliding.Applied);
                row.AddCell(i++, item.Sliding.Resistance);
                row.AddCell(i++, item.Sliding.ResistanceFriction);
                row.AddCell(i++, item.Sliding.ResistancePassive);
                row.AddCell(i++, item.Sliding.ResistanceAdditional);
                row.AddCell(i++, item.Sliding.ResistancePileLateral);
                // A factor of safety above 1e20 is written as 100, but the unity cell still
                // divides by the raw factor, so an allowable 1.5 over an actual 1e21 gives about
                // 1.5e-21.
                row.AddCell(i++, item.Sliding.FactorOfSafety > 1e20 ? 100 : item.Sliding.FactorOfSafety);
                double requiredFOS = report.Project.Criteria.SlidingSafetyFactor;
                row.AddCell(i++, requiredFOS);
                // Unity is allowable over actual. With an allowable 1.5 and an actual 2.0 the cell
                // is 0.75, while an actual 1.2 gives 1.25, above 1. An actual of 0 gives an
                // infinite double rather than an exception.
                row.AddCell(i++, requiredFOS / item.Sliding.FactorOfSafety);
            }
        }

        /// <summary>
        /// True when Stability is non-null and holds at least one StabilityResult; items of other
        /// types are ignored here and in GenerateTable.
        /// </summary>
        public override bool IsAvailableForProject(IReadOnlyProject project)
            => project.Stability != null && project.Stability.Any(si => si is VisualFoundation.Data.Stability.StabilityResult);
    }

    /// <summary>
    /// Same filtering and row logic as SlidingStabilityTable, narrowed to seven columns: the uplift
    /// force, a single resisting force and the uplift safety factors.
    /// </summary>
    public class UpliftStabilityTable : BaseReportTable
    {
        public UpliftStabilityTable() : base(TitleString, TableGroup.Design) {
            AddTableColumn("Combination Name", true);
            AddTableColumn("Effective Equation", false, false);
            AddTableColumn("Uplift Force", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Resisting Force", Core.Units.ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Actual \nSafety Factor", Core.Units.ETUnit.UNITLESS_UNIT, true, true);
            AddTableColumn("Allowable \nSafety Factor", Core.Units.ETUnit.UNITLESS_UNIT, true, false);
            AddTableColumn("Unity (Allowable Safety Factor/Actual Safety Factor)", Core.Units.ETUnit.UNITLESS_UNIT, false, true);
            ResetTableDefaults();
        }

        public const string TitleString = "Uplift Stability";
        public override string Description => "Displays one row per combination case with uplift stability results.";

        public override ReportTable CloneDefault() => new UpliftStabilityTable();
        public override Type DataType => typeof(VisualFoundation.Data.Stability.StabilityResult);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool haveData = false;
            foreach (var item in report.Project.Stability)
            {
                if (item is VisualFoundation.Data.Stability.StabilityResult sr)
                {
                    // Same test-mode shortcut as the sliding table: any StabilityResult answers
                    // true without running the filters.
                    if (testOnly) return true;
                    foreach (var check in sr.Checks)
                    {
                        GenerateRow(check, report, ref haveData, testOnly);
                        if (haveData && testOnly)
                            return true;
                    }
                }
            }
            return haveData;
        }

        private void GenerateRow(VisualFoundation.Data.Stability.StabilityCheck item, IProgramTextReport report, ref bool haveData, bool testOnly)
        {
            if (report.ShowResultCase(item.FCInfo.CombinationName))
            {
                if (!report.EquationUsedForStability(item.FCInfo.CombinationType))
                    return;
                haveData = true;
                if (testOnly)
                    return;
                TableRow row = AddRow();
                // Cells run 0 name, 1 equation, 2 uplift force, 3 resisting force, 4 actual
                // factor, 5 allowable factor, 6 unity, matching the constructor's column order.
                int i = 0;
                row.AddCell(i++, item.FCInfo.CombinationName);
                row.AddCell(i++, item.FCInfo.EffectiveEquation);
                row.AddCell(i++, item.Uplift.Applied);
                // Resistance is shown as a magnitude, so a stored -250 appears as 250. The
                // factor-of-safety and unity cells use the Uplift values unchanged.
                row.AddCell(i++, Math.Abs(item.Uplift.Resistance));
                row.AddCell(i++, item.Uplift.FactorOfSafety > 1e20 ? 100 : item.Uplift.FactorOfSafety);
                // The allowable factor comes from the uplift criterion, not the sliding one. Unity
                // divides it by the actual factor, so an allowable 2.0 over an actual 1.6 gives
                // 1.25.
                double requiredFOS = report.Project.Criteria.UpliftSafetyFactor;
                row.AddCell(i++, requiredFOS);
                row.AddCell(i++, requiredFOS / item.Uplift.FactorOfSafety);
            }
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
            => project.Stability != null && project.Stability.Any(si => si is VisualFoundation.Data.Stability.StabilityResult);
    }

    /// <summary>
    /// Only static members, holding two type lists and no per-instance state.
    /// </summary>
    public class ReportTypeDefinitions
    {
        /// <summary>
        /// Eleven model element and load types, held in one static array that every user of the
        /// field shares.
        /// </summary>
        internal static Type[] FilterTypes = new[] {
            typeof (Area),
            typeof (Vertex),
            typeof (Plate),
            typeof (GradeBeam),
            typeof (Wall),
            typeof (CompoundWall),
            typeof (Pile),
            typeof (Pier),
            typeof (AreaLoad),
            typeof (MemberLoad),
            typeof (PierLoad),
        };

        /// <summary>
        /// Sixty-two report table types, including AnalysisLogTable, StaticsCheckTable,
        /// SlidingStabilityTable and UpliftStabilityTable. readonly fixes the array reference, not
        /// the entries in it.
        /// </summary>
        public static readonly Type[] TableTypes = new[] {
            typeof (TableOfContentsTable),
            typeof (ClipboardGraphics),
            typeof (ProjectSettingsTable),
            typeof (WarningsTable),
            typeof (ServiceCaseTable),
            typeof (FactoredCombinationTable),
            typeof (ModelSummaryTable),
            typeof (VertexTable),
            typeof (AreaTable),
            typeof (GradeBeamTable),
            typeof (WallTable),
            typeof (CompoundWallTable),
            typeof (PierTable),
            typeof (PileTable),
            typeof (UniformAreaLoadTable),
            typeof (LinearAreaLoadTable),
            typeof (GradeBeamLoadTable),
            typeof (WallLoadTable),
            typeof (CompoundWallLoadTable),
            typeof (PierLoadTable),
            typeof (ResultCaseTable),
            typeof (AnalysisLogTable),
            typeof (StaticsCheckTable),
            typeof (PlateBearingPressuresSummaryTable),
            typeof (PlateBearingPressuresTable),
            typeof (PlateGlobalForcesTable),
            typeof (GradeBeamForcesTable),
            typeof (GradeBeamDisplacementsTable),
            typeof (PierResultTable),
            typeof (PileResultTable),
            typeof (SlidingStabilityTable),
            typeof (UpliftStabilityTable),
            typeof (OverturningStabilityTable),
            typeof (DesignSummaryTable),
            typeof (DesignSettingsTable),
            typeof (PlateDesignErrors),
            typeof (SlabTopXFlexureDesignTable),
            typeof (SlabTopYFlexureDesignTable),
            typeof (SlabBottomXFlexureDesignTable),
            typeof (SlabBottomYFlexureDesignTable),
            typeof (SlabSingleXFlexureDesignTable),
            typeof (SlabSingleYFlexureDesignTable),
            typeof (AreaFlexureDesignTable),
            typeof (ColumnLineFlexureDesignTable),
            typeof (SlabShearDesignTable),
            typeof (PunchingShearDesignTable),
            typeof (BearingDesignTable),
            typeof (BearingDesignBySlabTable),
            typeof (BeamDesignSummaryTable),
            typeof (BeamLimitStateSummaryTable),
            typeof (BeamDesignParametersTable),
            typeof (BeamFlexureDesignTable),
            typeof (BeamShearDesignTable),
            typeof (BeamTorsionStrengthTable),
            typeof (BeamMinSteelTable),
            typeof (BeamTransverseMinSteelAreaTable),
            typeof (BeamTransverseMinSteelSpacingTable),
            typeof (PierDesignSummaryTable),
            typeof (PierDesignTable),
            typeof (PileDesignSummaryTable),
            typeof (PileDesignTable),
            typeof (PierAndPileInteraction),
        };
    }
}
