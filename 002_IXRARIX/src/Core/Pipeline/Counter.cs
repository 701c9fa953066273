using System;

namespace IXRARIX.Core.Pipeline
{
	/// <summary>
	/// Counts the items of one step of a task, reporting the fraction done to the progress and
	/// checking for cancellation at each item.
	/// </summary>
	public class Counter
	{
		private readonly TaskProgress mProgress;
		private readonly Action mCheckForCancel;
		private string mMessage;
		private int mTotal;
		private int mDone;

		public Counter(TaskProgress progress, Action checkForCancel)
		{
			mProgress = progress;
			mCheckForCancel = checkForCancel;
		}

		public void Reset(string message, int total)
		{
			mMessage = message;
			mTotal = total;
			mDone = 0;
			mProgress.ReportProgress(message, 0.0);
		}

		public void CheckIn()
		{
			mCheckForCancel?.Invoke();
			mDone++;
			mProgress.ReportProgress(mMessage, mTotal > 0 ? (double)mDone / mTotal : 1.0);
		}
	}
}
