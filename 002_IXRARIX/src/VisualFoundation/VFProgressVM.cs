using System;
using System.ComponentModel;
using System.Windows;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// The progress of the background work for a progress bar and its text: it follows one task's
    /// progress and tells its bindings whenever the task reports.
    /// </summary>
    public class VFProgressVM : INotifyPropertyChanged
    {
        private IEventTaskProgress mTask;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Follows task from now on; null shows no progress.
        /// </summary>
        public void SetTask(IEventTaskProgress task)
        {
            if (mTask != null)
                mTask.ProgressChanged -= OnProgressChanged;
            mTask = task;
            if (mTask != null)
                mTask.ProgressChanged += OnProgressChanged;
            OnProgressChanged(this, EventArgs.Empty);
        }

        public string Message => mTask?.ProgressMessage;

        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        public double Percent => 100.0 * (mTask?.ProgressFraction ?? 0.0);

        /// <summary>
        /// The task cannot tell how far it is, so the bar only shows that it runs.
        /// </summary>
        public bool IsIndeterminate => mTask?.Cycle ?? false;

        public Visibility Visibility => mTask?.IsOpen == true ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// Tasks report from their own threads; the bindings read the values on the UI thread.
        /// </summary>
        private void OnProgressChanged(object sender, EventArgs e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
    }
}
