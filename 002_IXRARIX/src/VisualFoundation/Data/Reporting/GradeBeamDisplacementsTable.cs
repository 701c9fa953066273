/*
 * Builds a report table of vertical displacement sampled at evenly spaced points along each grade
 * beam, for every result case. GenerateTable walks the result cases, then each case's member
 * results, and keeps those whose data object is among the report's grade beams. For each kept
 * result it calls GenerateRow once per sample location, passing a length ratio that runs from 0 to
 * 1. The sample count comes from MemberResultLocations, which this table opts into, and the cell
 * order in GenerateRow must match the four columns added in the constructor.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Results;
using System.Linq;
using System;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    internal class GradeBeamDisplacementsTable : BaseReportTable
    {
        public const string TitleString = "Grade Beam Displacements";

        public GradeBeamDisplacementsTable() : base(TitleString, TableGroup.Results, true)
        {
            AddTableColumn("Grade Beam", visible: true, detail: false);
            AddTableColumn("Result Case", visible: true, detail: false);
            AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, visible: true, detail: false);
            AddTableColumn("Displacement", ETUnit.LENGTH_SMALL_UNIT, visible: true);
            ResetTableDefaults();
        }

        public override string Description => "Displays many rows per grade beam (at offsets along length), per result case with member local displacements.";

        public override ReportTable CloneDefault() => new GradeBeamDisplacementsTable();

        public override Type DataType => typeof(Structure.GradeBeam);

        public override bool UsesMemberResultLocations => true;

        /// <summary>
        /// In test mode the method returns true at the first qualifying sample and adds no row, so
        /// callers can ask whether the table would have content; otherwise it returns whether at
        /// least one row was added.
        /// </summary>
        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool anyRows = false;
            foreach (ResultCase resultCase in report.ResultCases)
            {
                foreach (MemberResult memberResult in resultCase.MemberResults)
                {
                    if (report.GradeBeams.Contains(memberResult.DataObject))
                    {
                        for (int i = 0; i < MemberResultLocations; i++)
                        {
                            if (testOnly)
                                return true;

                            // The ratio covers both beam ends: with MemberResultLocations of 5, i
                            // = 0..4 gives 0, 0.25, 0.5, 0.75 and 1.
                            GenerateRow(resultCase.FullName, memberResult, (double)i / (double)(MemberResultLocations - 1));

                            anyRows = true;
                        }
                    }
                }
            }
            return anyRows;
        }

        private void GenerateRow(string rcName, MemberResult result, double ratio)
        {
            TableRow row = AddRow(result.ModelObject);

            int col = 0;
            row.AddCell(col++, result.MemberName);
            row.AddCell(col++, rcName);
            // Offset turns the ratio back into a distance along the beam, so ratio 0.25 on a
            // 20-unit beam gives 5.
            row.AddCell(col++, ratio * result.ModelObject.Length);
            row.AddCell(col++, result.ValueAtRatio(MemberDisplacement.GlobalDZ, ratio));
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Results.Any(rc => rc.MemberResults.Any());
        }
    }
}
