/*
 * Reports, for each result case, how closely the applied loads balance the support reactions in
 * the DZ, RX and RY degrees of freedom. GenerateTable writes one row per result case that carries
 * a statics check: its name, a status, and then four numbers for each degree of freedom. Status
 * and GetMaxError are public statics. They reduce a check to its largest percent error and turn
 * that into "OK" or an error message. Both use the same dofsToCheck list that sets the order of
 * the row cells.
 */
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Data.Report;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class StaticsCheckTable : BaseReportTable
    {
        public StaticsCheckTable() : base(TitleString, TableGroup.Results) {
            // Fourteen columns: name, status, then Applied, Reaction, Balance and %Error for FZ,
            // MX and MY in turn, the same order as dofsToCheck, which GenerateTable uses to fill
            // the cells.
            AddTableColumn("Result Case Name", true);
            AddTableColumn("Status", true);
            AddTableColumn("Applied FZ", ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Reaction FZ", ETUnit.FORCE_UNIT, true, false);
            AddTableColumn("Balance FZ", ETUnit.FORCE_UNIT, false, false);
            AddTableColumn("%Error FZ", ETUnit.UNITLESS_UNIT, false, false);
            AddTableColumn("Applied MX", ETUnit.MOMENT_UNIT, true, false);
            AddTableColumn("Reaction MX", ETUnit.MOMENT_UNIT, true, false);
            AddTableColumn("Balance MX", ETUnit.MOMENT_UNIT, false, false);
            AddTableColumn("%Error MX", ETUnit.UNITLESS_UNIT, false, false);
            AddTableColumn("Applied MY", ETUnit.MOMENT_UNIT, true, false);
            AddTableColumn("Reaction MY", ETUnit.MOMENT_UNIT, true, false);
            AddTableColumn("Balance MY", ETUnit.MOMENT_UNIT, false, false);
            AddTableColumn("%Error MY", ETUnit.UNITLESS_UNIT, false, false);
            ResetTableDefaults();
        }

        public const string TitleString = "Statics Check Information";
        public override Type DataType => typeof(string);
        public override string Description => "Displays information about the applied forces and moments versus the support reactions.";

        public override ReportTable CloneDefault() => new StaticsCheckTable();

        public override bool IsAvailableForProject(IReadOnlyProject project)
            => project.Results != null;

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            bool haveData = false;
            if (report.Project.Results != null)
            {
                // The foreach casts each item to ResultCase, so an item of another type throws
                // InvalidCastException; cases whose StaticsCheck is null add no row.
                foreach (VisualFoundation.Data.Results.ResultCase c in report.Project.Results)
                {
                    FEA.Results.StaticsCheck sc = c.StaticsCheck;
                    if (sc != null)
                    {
                        if (testOnly)
                            return true;
                        TableRow row = AddRow();
                        int i = 0;
                        row.AddCell(i++, c.FullName);
                        row.AddCell(i++, Status(sc));
                        // Four cells per degree of freedom, so the block for entry k of
                        // dofsToCheck starts at column 2 + 4k: 2 for DZ, 6 for RX, 10 for RY.
                        foreach (GlobalDOF dof in dofsToCheck)
                        {
                            row.AddCell(i++, sc.Applied(dof));
                            row.AddCell(i++, sc.Reaction(dof));
                            row.AddCell(i++, sc.Balance(dof));
                            row.AddCell(i++, sc.PercentError(dof));
                        }
                        haveData = true;
                    }
                }
            }
            return haveData;
        }

        public static string Status(FEA.Results.StaticsCheck sc)
        {
            double error = GetMaxError(sc, out GlobalDOF maxDOF);
            // The largest percent error is compared with 5.0. An error of 4.9 gives OK, while 5.0
            // or more gives an error text naming the degree of freedom, such as RX.
            return (error < 5.0)
                ? "OK"
                : $"Error: {Unit.show(ETUnit.UNITLESS_UNIT, error, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT)}% ({maxDOF})";
        }

        static readonly IEnumerable<GlobalDOF> dofsToCheck = new List<GlobalDOF> {
            GlobalDOF.DZ,
            GlobalDOF.RX,
            GlobalDOF.RY
        };

        public static double GetMaxError(FEA.Results.StaticsCheck sc, out GlobalDOF maxDOF)
        {
            double maxError = 0.0;
            // maxDOF starts at DZ so it is set even when no error exceeds zero. The strict
            // comparison keeps the earlier entry on ties, so errors of 6 for DZ and 6 for RX
            // report DZ. When every error is 0 or negative, the result is 0 and DZ, and Status
            // shows OK.
            maxDOF = dofsToCheck.First();
            foreach (GlobalDOF dof in dofsToCheck)
            {
                double thisError = sc.PercentError(dof);
                if (thisError > maxError)
                {
                    maxError = thisError;
                    maxDOF = dof;
                }
            }
            return maxError;
        }
    }
}
