using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IXRARIX.UI.Controls
{
    /// <summary>
    /// A line of error text above a dialog's content; it takes no room while it has no text.
    /// </summary>
    public class ErrorPane : TextBlock
    {
        static ErrorPane()
        {
            TextProperty.OverrideMetadata(typeof(ErrorPane), new FrameworkPropertyMetadata(string.Empty,
                (d, e) => ((ErrorPane)d).Visibility = string.IsNullOrEmpty((string)e.NewValue) ? Visibility.Collapsed : Visibility.Visible));
        }

        public ErrorPane()
        {
            Foreground = Brushes.Red;
            TextWrapping = TextWrapping.Wrap;
            Visibility = Visibility.Collapsed;
        }
    }
}
