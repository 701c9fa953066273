/*
 * Immutable pipeline result that collects stability items together with task information. Each
 * With method returns a new summary carrying the added item, error or log and leaves the original
 * unchanged, so callers must use the returned instance. A shared empty summary with default task
 * information is built once in the static constructor, and the error constructor starts a summary
 * with no items.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Pipeline;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Stability
{
    public class StabilitySummary : IPipelineResult
    {
        private readonly TaskInfo _taskInfo;
        private readonly ImmutableList<IStabilityItem> _items;

        private static readonly StabilitySummary _empty;

        public TaskInfo TaskInfo => _taskInfo;

        public ImmutableList<IStabilityItem> Items => _items;

        public static StabilitySummary Empty => _empty;

        public StabilitySummary(PipelineError error)
            : this(ImmutableList<IStabilityItem>.Empty, new TaskInfo(error))
        {
        }

        public StabilitySummary WithItem(IStabilityItem item) =>
            new StabilitySummary(Items.Add(item), TaskInfo);

        public StabilitySummary WithError(string errorMsg) =>
            new StabilitySummary(Items, TaskInfo.WithError(errorMsg));

        public StabilitySummary WithLog(PipelineLog log) =>
            new StabilitySummary(Items, TaskInfo.WithLog(log));

        /// <summary>
        /// Forwards the interface call so that pipeline code receives a StabilitySummary.
        /// </summary>
        IPipelineResult IPipelineResult.WithLog(PipelineLog log) =>
            WithLog(log);

        private StabilitySummary(IEnumerable<IStabilityItem> items, TaskInfo info)
        {
            _items = items.ToImmutableList();
            _taskInfo = info;
        }

        static StabilitySummary()
        {
            _empty = new StabilitySummary(ImmutableList<IStabilityItem>.Empty, TaskInfo.Default);
        }
    }
}
