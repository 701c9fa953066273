using System;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// A tool window that tells when its content comes into view, so it can catch up on changes
    /// made while it was hidden.
    /// </summary>
    public class DockingToolWindow : ToolWindow
    {
        public event EventHandler MadeVisible;

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            MadeVisible?.Invoke(this, EventArgs.Empty);
        }
    }
}
