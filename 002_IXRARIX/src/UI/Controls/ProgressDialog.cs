/*
 * Mirrors a CancelTaskProgress in a small window on top of other windows. The constructor builds
 * the message line and progress bar, and adds a log list and a Cancel button when asked. It then
 * subscribes to the progress's events and shows the current state at once. Each event handler
 * posts its update through the window's Dispatcher, and closing the window unsubscribes both
 * handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Utility;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// Shows the progress of long work, centred over the owner's bounds, with a Cancel button
    /// when the work can be cancelled and, with showLog, the messages the work logs.
    /// </summary>
    public class ProgressDialog : Window
    {
        private readonly CancelTaskProgress mProgress;
        private readonly TextBlock mMessage = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 6) };
        /// <summary>
        /// Maximum 1 lets ProgressFraction be used directly: 0.25 fills a quarter of the bar.
        /// </summary>
        private readonly ProgressBar mBar = new ProgressBar { Height = 18, Maximum = 1 };
        private readonly ListBox mLog;

        public ProgressDialog(CancelTaskProgress progress, Rect ownerBounds, bool canCancel, bool showLog)
        {
            mProgress = progress;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            ShowInTaskbar = false;
            Topmost = true;
            WindowStartupLocation = WindowStartupLocation.Manual;
            // With owner Left 100 and Width 1000, Left is 100 + (1000 − 400) / 2 = 400, which
            // centres the window; Top puts it a third of the way down.
            Left = ownerBounds.Left + (ownerBounds.Width - Width) / 2;
            Top = ownerBounds.Top + ownerBounds.Height / 3;

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(mMessage);
            panel.Children.Add(mBar);
            if (showLog)
            {
                mLog = new ListBox { Height = 120, Margin = new Thickness(0, 6, 0, 0) };
                panel.Children.Add(mLog);
                // OnLogged writes to mLog, so it is subscribed only when the log list exists.
                progress.MessageLogged += OnLogged;
            }
            if (canCancel)
            {
                var cancel = new Button { Content = "Cancel", Width = 75, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
                cancel.Click += (s, e) =>
                {
                    mProgress.Cancel();
                    // Disabling the button after the first click means Cancel is requested only
                    // once.
                    cancel.IsEnabled = false;
                };
                panel.Children.Add(cancel);
            }
            Content = panel;
            progress.ProgressChanged += OnProgressChanged;
            Closed += (s, e) =>
            {
                progress.ProgressChanged -= OnProgressChanged;
                progress.MessageLogged -= OnLogged;
            };
            // Shows the progress's state before any change event arrives.
            Show(mProgress);
        }

        private void OnProgressChanged(object sender, EventArgs e) => Dispatcher.BeginInvoke((Action)(() => Show(mProgress)));

        private void OnLogged(object sender, string message) => Dispatcher.BeginInvoke((Action)(() => mLog.Items.Add(message)));

        private void Show(IEventTaskProgress progress)
        {
            Title = progress.Title;
            mMessage.Text = progress.ProgressMessage;
            mBar.IsIndeterminate = progress.Cycle;
            mBar.Value = progress.ProgressFraction;
        }
    }
}
