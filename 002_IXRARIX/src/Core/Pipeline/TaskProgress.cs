namespace IXRARIX.Core.Pipeline
{
	/// <summary>
	/// Progress of a running task: a title, a message, the fraction done (or a cycling indicator
	/// when the amount of work is unknown), and messages for the task's log. A worker thread
	/// writes it while others read it, so every change is made under a lock.
	/// </summary>
	public abstract class TaskProgress
	{
		private readonly object mLock = new object();
		private string mTitle;
		private string mMessage;
		private double mFraction;
		private bool mCycle;
		private bool mIsOpen;

		public string Title
		{
			get { lock (mLock) return mTitle; }
		}

		public string ProgressMessage
		{
			get { lock (mLock) return mMessage; }
			set
			{
				lock (mLock) mMessage = value;
				OnChanged();
			}
		}

		/// <summary>
		/// From 0 (nothing done) to 1 (all done).
		/// </summary>
		public double ProgressFraction
		{
			get { lock (mLock) return mFraction; }
			set
			{
				lock (mLock) mFraction = Clamp(value);
				OnChanged();
			}
		}

		/// <summary>
		/// True while the task cannot say how far along it is.
		/// </summary>
		public bool Cycle
		{
			get { lock (mLock) return mCycle; }
			set
			{
				lock (mLock) mCycle = value;
				OnChanged();
			}
		}

		/// <summary>
		/// True from StartNew until Reset.
		/// </summary>
		public bool IsOpen
		{
			get { lock (mLock) return mIsOpen; }
		}

		/// <summary>
		/// Adds a message to the task's log; reads back the last one.
		/// </summary>
		public string LogMessage
		{
			get { lock (mLock) return mLastLogged; }
			set
			{
				lock (mLock) mLastLogged = value;
				OnLogged(value);
			}
		}

		private string mLastLogged;

		public void StartNew(string title)
		{
			lock (mLock)
			{
				mTitle = title;
				mMessage = title;
				mFraction = 0.0;
				mCycle = false;
				mIsOpen = true;
			}
			OnChanged();
		}

		public void ReportProgress(string message, double fraction)
		{
			lock (mLock)
			{
				mMessage = message;
				mFraction = Clamp(fraction);
			}
			OnChanged();
		}

		public void Reset()
		{
			lock (mLock)
			{
				mTitle = null;
				mMessage = null;
				mFraction = 0.0;
				mCycle = false;
				mIsOpen = false;
			}
			OnChanged();
		}

		protected abstract void OnChanged();

		protected abstract void OnLogged(string message);

		private static double Clamp(double fraction) => fraction < 0.0 ? 0.0 : (fraction > 1.0 ? 1.0 : fraction);
	}
}
