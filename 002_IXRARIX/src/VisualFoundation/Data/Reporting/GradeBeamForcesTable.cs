/*
 * Produces a report table of internal forces sampled at evenly spaced points along each grade
 * beam, for every result case. The traversal is the same as in the displacements table: result
 * cases first, then their member results filtered to the report's grade beams, then one row per
 * sample location counted by MemberResultLocations. GenerateRow reads axial force, shear, moment
 * and torsion at each ratio. The cell order there must follow the seven columns declared in the
 * constructor.
 */
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Results;
using System.Linq;
using System;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    internal class GradeBeamForcesTable : BaseReportTable
    {
        public const string TitleString = "Grade Beam Forces";

        public GradeBeamForcesTable() : base(TitleString, TableGroup.Results, true)
        {
            AddTableColumn("Grade Beam", visible: true, detail: false);
            AddTableColumn("Result Case", visible: true, detail: false);
            AddTableColumn("Offset", ETUnit.LENGTH_LARGE_UNIT, visible: true, detail: false);
            AddTableColumn("Axial", ETUnit.FORCE_UNIT, visible: true);
            AddTableColumn("Shear", ETUnit.FORCE_UNIT, visible: true);
            AddTableColumn("Moment", ETUnit.MOMENT_UNIT, visible: true);
            // Torsion is added with visible false, so it begins hidden, but GenerateRow still
            // fills its cell.
            AddTableColumn("Torsion", ETUnit.MOMENT_UNIT, visible: false);
            ResetTableDefaults();
        }

        public override string Description => "Displays many rows per grade beam (at offsets along length), per result case with member local forces.";

        public override ReportTable CloneDefault() => new GradeBeamForcesTable();

        public override Type DataType => typeof(Structure.GradeBeam);

        public override bool UsesMemberResultLocations => true;

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool anyRows = false;

            foreach (ResultCase resultCase in report.ResultCases)
            {
                foreach (MemberResult memberResult in resultCase.MemberResults)
                {
                    if (report.GradeBeams.Contains(memberResult.DataObject))
                    {
                        // The loop runs MemberResultLocations times per beam and result case, so 3
                        // cases, 2 matching beams and 5 locations yield 30 rows.
                        for (int i = 0; i < MemberResultLocations; i++)
                        {
                            if (testOnly)
                                return true;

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
            // Offset is the beam length scaled by the ratio; for example, 0.5 on a 12-unit beam
            // gives 6.
            row.AddCell(col++, result.ModelObject.Length * ratio);
            row.AddCell(col++, result.ValueAtRatio(MemberForce.Fx, ratio));
            row.AddCell(col++, result.ValueAtRatio(MemberForce.Vy, ratio));
            row.AddCell(col++, result.ValueAtRatio(MemberForce.Mz, ratio));
            row.AddCell(col++, result.ValueAtRatio(MemberForce.Mx, ratio));
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Results.Any(rc => rc.MemberResults.Any());
        }
    }
}
