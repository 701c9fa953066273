/*
 * Lists one row per pile per result case, giving the pile's axial force and displacement.
 * GenerateTable reads the report's piles once. For each result case it then keeps only the pile
 * results whose PileName matches the name of one of those piles. GenerateRow writes four cells in
 * the column order set by the constructor, and the table is offered only when some result case in
 * the project holds pile results.
 */
using IXRARIX.Data.Report;
using IXRARIX.Core.Units;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using System.Linq;
using System;
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    internal class PileResultTable : BaseReportTable
    {
        public const string TitleString = "Pile Results";

        public PileResultTable() : base(TitleString, TableGroup.Results, true)
        {
            AddTableColumn("Pile", visible: true, detail: false);
            AddTableColumn("Result Case", visible: true, detail: false);
            AddTableColumn("Axial", ETUnit.FORCE_UNIT, visible: true);
            AddTableColumn("Displacement", ETUnit.LENGTH_SMALL_UNIT, visible: true);
            ResetTableDefaults();
        }

        public override string Description => "Displays one row per pile per result case with all pile results.";

        public override ReportTable CloneDefault() => new PileResultTable();

        public override Type DataType => typeof(Pile);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {            
            bool anyRows = false;

            IEnumerable<Pile> piles = report.Piles;
            foreach (ResultCase resultCase in report.ResultCases)
            {
                foreach (var result in resultCase.PileResults)
                {
                    // Matching is by name rather than by object, so a result counts whenever any
                    // report pile has the same name; the is-Pile pattern only checks that
                    // FirstOrDefault found something.
                    if (piles.FirstOrDefault(x => x.Name == result.PileName) is Pile)
                    {
                        // Test mode stops at the first match, before any row is added.
                        if (testOnly)
                            return true;

                        GenerateRow(resultCase.FullName, result);

                        anyRows = true;
                    }
                }
            }
            return anyRows;
        }

        private void GenerateRow(string rcName, PileResult result)
        {
            TableRow row = AddRow(result.ModelObject);

            int col = 0;
            row.AddCell(col++, result.PileName);
            row.AddCell(col++, rcName);
            row.AddCell(col++, result.Force);
            row.AddCell(col++, result.Displacement);
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Results.Any(rc => rc.PileResults.Any());
        }
    }
}
