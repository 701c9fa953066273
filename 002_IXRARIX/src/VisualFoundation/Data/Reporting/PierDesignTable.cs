/*
 * Assembles the detailed pier design report from candidate sub-tables. There is one parameters
 * table per pier with parameters, an error table and a warning table covering all piers, and one
 * strength table for each distinct kind of check found across the piers. Each candidate is
 * generated against the report, and only those with generated rows are kept. UpdateSubTables then
 * reconciles the kept tables with the existing sub-tables, using the equality test passed to it.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Results;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Reporting.PilesAndPiers;
using IXRARIX.VisualFoundation.Data.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using UIPier = IXRARIX.VisualFoundation.Data.Design.UIDesignPier;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    public class PierDesignTable : BaseReportTable
    {
        public const string TitleString = "Pier Design";

        public PierDesignTable() : base(TitleString, TableGroup.Design)
        {
            base.EchoInput = false;
            // Copies the unity default into a builder, changes it to per-object scope that
            // includes only extreme rows, then freezes it back into an immutable filter.
            var extrem = ExtremeFilter.UnityDefault.ToBuilder();
            extrem.ScopeType = Scope.ByObject;
            extrem.IncludedRows = Included.Extreme;
            this.ExtremeFilter = extrem.ToImmutable();
        }

        public override string Description => "Displays detailed pier design checks.";

        public override ReportTable CloneDefault()
        {
            return new PierDesignTable();
        }

        public override Type DataType => typeof(Pier);

        public override bool CouldShowExtremesOnly => true;

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            return project.Piers.Any();
        }

        public override bool IsAvailableDesignTable(DesignViewResult designType, ReinforcingPatternBoundary pattern)
        {
            return true;
        }

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            string element = "Pier";
            // For errors, null entries are skipped and the rest are joined one per line, so a pier
            // with no non-null errors gives null. Warnings are joined as they are. Generate runs
            // on each table before HaveGeneratedRows is read.
            var tables = GetParamaters()
                        .Append<ReportTable>(new MessageTable<DesignPier>(element, "Error", r => r.DesignPiers,
                                    p => p?.Check?.Errors.Where(e => e != null).Any() ?? false ? String.Join(Environment.NewLine, p.Check.Errors.Where(e => e != null)) : null,
                                    this))
                        .Append(new MessageTable<DesignPier>(element, "Warning", r => r.DesignPiers,
                                    p => p?.Check?.Warnings?.Any() ?? false ? String.Join(Environment.NewLine, p.Check.Warnings) : null,
                                    this))
                        .Concat(GetChecks())
                        .TeeSequence(t => t.Generate(report))
                        .Where(t => t.HaveGeneratedRows);
            // Two tables match only when both are SubTable instances and EqualTable reports them
            // equal for this report; any other pair never matches.
            return UpdateSubTables(report, testOnly, tables,
                            (_a, _b) => _a is SubTable a && _b is SubTable b && a.EqualTable(report, b));

            // Gathers every check result from all piers and keeps one template per check type, as
            // judged by EqualCheckType. For example, three piers that each have a shear check and
            // a flexure check give two strength tables, and each of those tables reads the checks
            // of every pier.
            IEnumerable<IXRARIX.VisualFoundation.Data.Reporting.PilesAndPiers.StrengthTable<DesignPier>> GetChecks()
            {
                return report.DesignPiers.SelectMany(p => p?.Check?.Checks ?? Enumerable.Empty<CheckResult>())
                        .DistinctBy(result => result, EqualCheckType.Instance)
                        .Select(template => new PilesAndPiers.StrengthTable<DesignPier>(element, r => r.DesignPiers,
                        p => p?.Check?.Checks ?? Enumerable.Empty<CheckResult>(), this, template));
            }

            // Piers without parameters get no table; the material is null when the design pier has
            // no underlying Pier.
            IEnumerable<ParametersTable> GetParamaters()
            {
                return report.DesignPiers.Where(p => p?.Parameters != null)
                        .Select(pier => new ParametersTable(this, pier, pier.Parameters, new UIPier(pier), pier.Pier?.Material));
            }
        }
    }
}
