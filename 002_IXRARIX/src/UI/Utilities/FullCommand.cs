using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// A routed command as the ribbon shows it: label, hot keys, tool tip and a large and a small
    /// image given by pack URI.
    /// </summary>
    public class FullCommand : RoutedUICommand
    {
        private readonly string mLargeImage;
        private readonly string mSmallImage;

        public FullCommand(string text, string name, Type ownerType, InputGestureCollection gestures,
                           string toolTipTitle, string toolTipDescription, string largeImage, string smallImage)
            : base(text, name, ownerType, gestures)
        {
            ToolTipTitle = toolTipTitle;
            ToolTipDescription = toolTipDescription;
            mLargeImage = largeImage;
            mSmallImage = smallImage;
        }

        public string ToolTipTitle { get; }

        public string ToolTipDescription { get; }

        public ImageSource LargeImage => new BitmapImage(new Uri(mLargeImage));

        public ImageSource SmallImage => new BitmapImage(new Uri(mSmallImage));

        /// <summary>
        /// Runs the command on target when the key event matches one of its gestures and it can
        /// run there; the event is then handled.
        /// </summary>
        public void HandleIf(IInputElement target, KeyEventArgs e)
        {
            if (e.Handled || !InputGestures.Cast<InputGesture>().Any(g => g.Matches(target, e)))
                return;
            if (CanExecute(null, target))
            {
                Execute(null, target);
                e.Handled = true;
            }
        }
    }
}
