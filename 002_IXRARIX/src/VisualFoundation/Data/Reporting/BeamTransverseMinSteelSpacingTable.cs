/*
 * Reports beam transverse minimum steel spacing checks, one row per check, as a BeamDesignTable
 * subclass. FilteredChecks narrows the shared base helper to MinTransSpacing checks for the given
 * case filter. AddRow writes each check's unity demand as the actual Spacing and its capacity as
 * the Maximum Permitted Spacing, with the ratio, case, offset, spec reference and details.
 */
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data.Design;
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class BeamTransverseMinSteelSpacingTable : BeamDesignTable
    {
        public const string TitleString = "Beam Transverse Min. Steel Spacing";
        public BeamTransverseMinSteelSpacingTable()
            : base(TitleString, false)
        {
            // AddRow fills cells by a running index in this order, so the two lists must change
            // together.
            AddTableColumn("Beam", true, false);
            AddTableColumn("Result Case", true, false);
            AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, true, false);
            AddTableColumn("Reference", true, false);
            AddTableColumn("Spacing", ETUnit.LENGTH_SMALL_UNIT, true, false);
            AddTableColumn("Maximum Permitted Spacing", ETUnit.LENGTH_SMALL_UNIT, true, false);
            AddTableColumn("Unity", ETUnit.UNITLESS_UNIT, true, true);
            AddTableColumn("Details", true, false);
            ResetTableDefaults();
            // Uses the shared unity-based extreme filter, keyed to the Unity column.
            ExtremeFilter = ExtremeFilter.UnityDefault;
        }
        public override string Description => "Displays beam transverse minimum steel spacing design checks.";
        public override ReportTable CloneDefault() => new BeamTransverseMinSteelSpacingTable();
        /// <summary>
        /// Only the check type differs from the sibling beam tables; the case filter is passed
        /// through unchanged.
        /// </summary>
        protected override IEnumerable<CheckResult> FilteredChecks(DesignMember beam, HashSet<int> filteredCases) =>
            BeamDesignTable.FilteredChecks(beam, filteredCases, CheckType.MinTransSpacing);
        protected override void AddRow(DesignMember beam, CheckResult check)
        {
            TableRow tr = AddRow(beam);
            int i = 0;
            tr.AddCell(i++, beam.Name);
            tr.AddCell(i++, BeamDesignTable.ResultCase(check));
            tr.AddCell(i++, BeamDesignTable.Offset(check));
            tr.AddCell(i++, check.Unity.SpecReference);
            // Here the demand is the bar spacing and the capacity the largest spacing allowed, so
            // a wider spacing raises the demand side.
            tr.AddCell(i++, check.Unity.Demand);
            tr.AddCell(i++, check.Unity.Capacity);
            tr.AddCell(i++, check.Unity.Ratio);
            tr.AddCell(i++, BeamDesignTable.Details(check));
        }
    }
}
