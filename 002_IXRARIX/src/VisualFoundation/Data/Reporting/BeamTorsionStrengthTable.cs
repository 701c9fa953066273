/*
 * Reports beam torsion checks as a BeamDesignTable subclass, one row per check. FilteredChecks
 * narrows the shared base helper to Torsion checks for the given case filter. AddRow writes each
 * check's unity demand as Tu, its capacity as ϕTn and its ratio as Unity, with the case, offset,
 * spec reference and details.
 */
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data.Design;
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class BeamTorsionStrengthTable : BeamDesignTable
    {
        public const string TitleString = "Beam Torsional Strength";
        public BeamTorsionStrengthTable()
            : base(TitleString, false)
        {
            // AddRow fills cells by a running index in this order, so the two lists must change
            // together.
            AddTableColumn("Grade Beam", true, false);
            AddTableColumn("Result Case", true, false);
            AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, true, false);
            AddTableColumn("Reference", true, false);
            AddTableColumn("Tu", ETUnit.MOMENT_UNIT, true, false);
            AddTableColumn("ϕTn", ETUnit.MOMENT_UNIT, true, false);
            AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
            AddTableColumn("Details", true, false);
            ResetTableDefaults();
            // Uses the shared unity-based extreme filter, so rows are ranked by the Unity column
            // marked true here.
            ExtremeFilter = ExtremeFilter.UnityDefault;
        }
        public override string Description => "Displays beam torsional (ϕTn vs. Tu) design checks.";
        public override ReportTable CloneDefault() => new BeamTorsionStrengthTable();
        /// <summary>
        /// Only the check type differs from the other beam tables; the case filter is passed
        /// through unchanged.
        /// </summary>
        protected override IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases) =>
            BeamDesignTable.FilteredChecks(beam, filteredCases, CheckType.Torsion);
        protected override void AddRow(DesignMember beam, CheckResult check)
        {
            TableRow tr = AddRow(beam);
            int i = 0;
            tr.AddCell(i++, beam.Name);
            tr.AddCell(i++, BeamDesignTable.ResultCase(check));
            tr.AddCell(i++, BeamDesignTable.Offset(check));
            tr.AddCell(i++, check.Unity.SpecReference);
            // Demand, capacity and ratio land in the Tu, ϕTn and Unity columns by position alone.
            tr.AddCell(i++, check.Unity.Demand);
            tr.AddCell(i++, check.Unity.Capacity);
            tr.AddCell(i++, check.Unity.Ratio);
            tr.AddCell(i++, BeamDesignTable.Details(check));
        }
    }
}
