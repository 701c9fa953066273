using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// A pop-up text box for several lines of text, opened over a control; when it closes
    /// (Escape, or a click elsewhere) closed is called and Text holds the edited text.
    /// </summary>
    public class MultilinePopup
    {
        private readonly TextBox mTextBox;

        public MultilinePopup(FrameworkElement placementTarget, Size size, string text, EventHandler closed)
        {
            mTextBox = new TextBox
            {
                Text = text ?? "",
                AcceptsReturn = true,
                TextWrapping = TextWrapping.Wrap,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                MinWidth = size.Width,
                MinHeight = size.Height,
                Width = Math.Max(size.Width, placementTarget.ActualWidth),
                Height = size.Height * 3,
            };
            var popup = new Popup
            {
                PlacementTarget = placementTarget,
                Placement = PlacementMode.Center,
                StaysOpen = false,
                Child = mTextBox,
            };
            mTextBox.KeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                    popup.IsOpen = false;
            };
            popup.Closed += closed;
            popup.Opened += (s, e) => mTextBox.Focus();
            popup.IsOpen = true;
        }

        public string Text => mTextBox.Text;
    }
}
