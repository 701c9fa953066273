/*
 * Carries the outcome of an analysis through the pipeline. It holds either an error with an empty
 * result list, or a list of result cases with the default task info. Attaching a log builds a new
 * object rather than changing this one, and the new object shares the same result list.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Pipeline;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Data
{
    public class AnalysisResult : IPipelineResult
    {
        private readonly TaskInfo mTaskInfo;
        private readonly IReadOnlyList<ResultCase> mResults;

        public AnalysisResult(PipelineError error)
        {
            Debugging.AssertObject(error, "error sent to AnalysisResult");
            mTaskInfo = new TaskInfo(error);
            mResults = ImmutableList<ResultCase>.Empty;
        }

        public AnalysisResult(IEnumerable<ResultCase> results)
        {
            Debugging.AssertObject(results, "results sent to AnalysisResult");
            mTaskInfo = TaskInfo.Default;
            // ToImmutableList takes a snapshot of the sequence, so later changes to the caller's
            // collection do not reach Results.
            mResults = results.ToImmutableList();
        }

        /// <summary>
        /// Used by WithLog. It keeps the result list as is and replaces the task info with one that
        /// carries the log.
        /// </summary>
        private AnalysisResult(AnalysisResult toCopy, PipelineLog log)
        {
            mTaskInfo = toCopy.TaskInfo.WithLog(log);
            mResults = toCopy.Results;
        }

        public TaskInfo TaskInfo => mTaskInfo;

        public IReadOnlyList<ResultCase> Results => mResults;

        IPipelineResult IPipelineResult.WithLog(PipelineLog log) => new AnalysisResult(this, log);
    }
}
