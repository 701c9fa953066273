using System;

namespace IXRARIX.Core.Utility
{
	/// <summary>
	/// Progress of a task that the user may cancel while CanCancel is true. The task calls
	/// ThrowIfCanceled at its checkpoints.
	/// </summary>
	public class CancelTaskProgress : EventTaskProgress
	{
		private volatile bool mCanCancel;
		private volatile bool mCancelRequested;

		/// <summary>
		/// Setting it to true clears a request left from an earlier task.
		/// </summary>
		public bool CanCancel
		{
			get => mCanCancel;
			set
			{
				if (value)
				{
					mCancelRequested = false;
				}
				mCanCancel = value;
			}
		}

		/// <summary>
		/// Asks the task to stop; ignored while CanCancel is false.
		/// </summary>
		public void Cancel()
		{
			if (mCanCancel)
			{
				mCancelRequested = true;
			}
		}

		public void ThrowIfCanceled()
		{
			if (mCancelRequested)
			{
				throw new OperationCanceledException("The task was cancelled.");
			}
		}
	}
}
