/*
 * Builds a single-cell report table, with column headers hidden, that holds the text of the
 * project's analysis log. GenerateTable does its work only when IsAvailableForProject finds a log.
 * Content then joins a heading picked by Heading, a blank line and the log section into one
 * string, writing each as separate lines.
 */
using IXRARIX.Data.Report;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    class AnalysisLogTable : BaseReportTable
    {
        public const string TitleString = "Analysis Log";
        public AnalysisLogTable() : base(TitleString, TableGroup.Results)
        {
            AddTableColumn(TitleString, true);
            ResetTableDefaults();
            ShowColumnHeaders = false;
        }

        public override string Description => "Message log created during analysis.";

        public override ReportTable CloneDefault() => new AnalysisLogTable();

        public override Type DataType => typeof(string);

        protected override bool GenerateTable(IProgramTextReport report, bool testOnly)
        {
            // haveData stays false when the project has no analysis log, so the table counts as
            // empty.
            bool haveData = false;
            if (IsAvailableForProject(report.Project))
            {
                haveData = true;
                // Test mode only asks whether data exists, so it returns before any row is added.
                if (testOnly)
                    return true;

                // The whole log goes into cell 0, the one column the constructor adds.
                TableRow row = AddRow();
                row.AddCell(0, Content(report.Project.AnalysisInfo));
            }

            return haveData;
        }

        private static string Content(TaskInfo info)
        {
            var sb = new StringBuilder();

            foreach (var line in Heading(info))
                sb.AppendLine(line);

            sb.AppendLine();

            foreach (var line in Log(info))
                sb.AppendLine(line);

            return sb.ToString();
        }

        private static IEnumerable<string> Heading(TaskInfo info)
        {
            // An error outranks warnings, and warnings outrank success, so exactly one heading
            // branch is used.
            if (info.Error != null)
                return ErrorHeading(info.Error);
            else if (info.Warnings.Any())
                return WarningHeading(info);
            else
                return SuccessHeading(info);
        }

        private static IEnumerable<string> ErrorHeading(PipelineError error)
        {
            return error.Heading.cons(error.Details);
        }

        private static IEnumerable<string> WarningHeading(TaskInfo info)
        {
            return "Analysis Finished with Warnings".cons(info.Warnings);
        }

        private static IEnumerable<string> SuccessHeading(TaskInfo info)
        {
            return MoreLinq.SequenceOne("Analysis Succeeded.");
        }

        private static IEnumerable<string> Log(TaskInfo info)
        {
            // Entries come out in the reverse of their stored order in info.Log.
            var entries = info.Log.Select(entry => entry.Text).Reverse();
            return "Log:".cons(entries);
        }

        public override bool IsAvailableForProject(IReadOnlyProject project)
        {
            // The null-conditional chain yields false for a null project, a missing AnalysisInfo
            // or a missing Log, instead of throwing.
            return project?.AnalysisInfo?.Log != null;
        }
    }
}
