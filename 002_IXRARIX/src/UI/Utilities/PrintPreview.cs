/*
 * A control holding one bitmap: ShowPreview stores it and shows it scaled uniformly on a white
 * card. The Print button, or ShowPreview with justPrint, opens the print dialog and prints the
 * stored bitmap scaled to the printable area. Close Preview only collapses the control and keeps
 * the bitmap.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// Shows a picture of the view as it will print, with buttons to print it or go back.
    /// </summary>
    public class PrintPreview : UserControl
    {
        private readonly Image mImage = new Image { Stretch = Stretch.Uniform, Margin = new Thickness(20) };
        /// <summary>
        /// Kept so Print can reach the latest page; it stays null until ShowPreview runs, and until
        /// then Print does nothing.
        /// </summary>
        private BitmapSource mBitmap;

        public PrintPreview()
        {
            var print = new Button { Content = "Print...", Margin = new Thickness(4), Padding = new Thickness(10, 2, 10, 2) };
            print.Click += (s, e) => Print();
            var close = new Button { Content = "Close Preview", Margin = new Thickness(4), Padding = new Thickness(10, 2, 10, 2) };
            close.Click += (s, e) => Visibility = Visibility.Collapsed;
            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            bar.Children.Add(print);
            bar.Children.Add(close);
            var panel = new DockPanel { Background = Brushes.Gray };
            DockPanel.SetDock(bar, Dock.Top);
            panel.Children.Add(bar);
            panel.Children.Add(new Border { Background = Brushes.White, Margin = new Thickness(20), Child = mImage });
            Content = panel;
        }

        /// <summary>
        /// Shows the page, or with justPrint sends it to the printer at once.
        /// </summary>
        public void ShowPreview(RenderTargetBitmap bmp, bool justPrint)
        {
            mBitmap = bmp;
            mImage.Source = bmp;
            if (justPrint)
                Print();
        }

        private void Print()
        {
            if (mBitmap == null)
                return;
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
                return;
            var page = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            // A new Image is measured and arranged by hand because it is never placed in a window,
            // and without layout it would have no size to print at.
            var image = new Image { Source = mBitmap, Stretch = Stretch.Uniform };
            image.Measure(page);
            image.Arrange(new Rect(page));
            dialog.PrintVisual(image, "Print");
        }
    }
}
