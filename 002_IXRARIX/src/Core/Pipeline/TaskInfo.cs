using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace IXRARIX.Core.Pipeline
{
	/// <summary>
	/// The outcome of one pipeline task: its status, the error that stopped it, its warnings and
	/// its log. Immutable; the With... methods return changed copies.
	/// </summary>
	public class TaskInfo
	{
		private static readonly TaskInfo sDefault = new TaskInfo(null, TaskStatus.Completed, null, ImmutableList<string>.Empty, null);

		private readonly TaskName? mName;
		private readonly TaskStatus mStatus;
		private readonly PipelineError mError;
		private readonly ImmutableList<string> mWarnings;
		private readonly PipelineLog mLog;

		private TaskInfo(TaskName? name, TaskStatus status, PipelineError error, ImmutableList<string> warnings, PipelineLog log)
		{
			mName = name;
			mStatus = status;
			mError = error;
			mWarnings = warnings;
			mLog = log;
		}

		/// <summary>
		/// A task that stopped with the given error.
		/// </summary>
		public TaskInfo(PipelineError error)
			: this(null, TaskStatus.Error, error, ImmutableList<string>.Empty, null)
		{
		}

		/// <summary>
		/// The named task before it has run.
		/// </summary>
		public TaskInfo(TaskName name)
			: this(name, TaskStatus.NotStarted, null, ImmutableList<string>.Empty, null)
		{
		}

		/// <summary>
		/// A task that completed with no error, warning or log.
		/// </summary>
		public static TaskInfo Default => sDefault;

		public TaskStatus Status => mStatus;

		public PipelineError Error => mError;

		public bool HasError => mError != null;

		/// <summary>
		/// The error's heading and details, one per line; for a task not yet run, says so; otherwise
		/// null.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				if (mError != null)
				{
					return string.Join(Environment.NewLine, new[] { mError.Heading }.Concat(mError.Details));
				}

				return mStatus == TaskStatus.NotStarted ? (mName.HasValue ? mName.Value + " has not run." : "The task has not run.") : null;
			}
		}

		public IReadOnlyList<string> Warnings => mWarnings;

		/// <summary>
		/// Null until a log is attached with WithLog.
		/// </summary>
		public PipelineLog Log => mLog;

		public TaskInfo WithError(string message)
		{
			return new TaskInfo(mName, TaskStatus.Error, message, mWarnings, mLog);
		}

		public TaskInfo WithWarning(string warning)
		{
			return new TaskInfo(mName, mStatus, mError, mWarnings.Add(warning), mLog);
		}

		public TaskInfo WithLog(PipelineLog log)
		{
			return new TaskInfo(mName, mStatus, mError, mWarnings, log);
		}
	}
}
