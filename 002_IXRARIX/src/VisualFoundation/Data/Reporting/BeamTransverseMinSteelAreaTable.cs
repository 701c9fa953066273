/*
 * Reports beam transverse minimum steel area checks, one row per check, as a BeamDesignTable
 * subclass. FilteredChecks narrows the shared base helper to MinTransArea checks for the given
 * case filter. AddRow writes each check's unity demand as Av/s Required and its capacity as Av/s
 * Provided, with the ratio, case, offset, spec reference and details.
 */
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data.Design;
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class BeamTransverseMinSteelAreaTable : BeamDesignTable
    {
        public const string TitleString = "Beam Transverse Min. Steel Area";
        public BeamTransverseMinSteelAreaTable()
            : base(TitleString, false)
        {
            // AddRow fills cells by a running index in this order, so the two lists must change
            // together.
            AddTableColumn("Beam", true, false);
            AddTableColumn("Result Case", true, false);
            AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, true, false);
            AddTableColumn("Reference", true, false);
            // Av/s is a bar area per unit spacing, which reduces to a length, so both Av/s columns
            // use the small length unit.
            AddTableColumn("Av/s Required", ETUnit.LENGTH_SMALL_UNIT, true, false);
            AddTableColumn("Av/s Provided", ETUnit.LENGTH_SMALL_UNIT, true, false);
            AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
            AddTableColumn("Details", true, false);
            ResetTableDefaults();
            // Uses the shared unity-based extreme filter, keyed to the Unity column.
            ExtremeFilter = ExtremeFilter.UnityDefault;
        }
        public override string Description => "Displays beam transverse minimum steel area design checks.";
        public override ReportTable CloneDefault() => new BeamTransverseMinSteelAreaTable();
        /// <summary>
        /// Only the check type differs from the sibling beam tables; the case filter is passed
        /// through unchanged.
        /// </summary>
        protected override IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases) =>
            BeamDesignTable.FilteredChecks(beam, filteredCases, CheckType.MinTransArea);
        protected override void AddRow(DesignMember beam, CheckResult check)
        {
            TableRow tr = AddRow(beam);
            int i = 0;
            tr.AddCell(i++, beam.Name);
            tr.AddCell(i++, BeamDesignTable.ResultCase(check));
            tr.AddCell(i++, BeamDesignTable.Offset(check));
            tr.AddCell(i++, check.Unity.SpecReference);
            // Demand is the required Av/s and Capacity the provided Av/s, placed in columns by
            // position alone.
            tr.AddCell(i++, check.Unity.Demand);
            tr.AddCell(i++, check.Unity.Capacity);
            tr.AddCell(i++, check.Unity.Ratio);
            tr.AddCell(i++, BeamDesignTable.Details(check));
        }
    }
}
