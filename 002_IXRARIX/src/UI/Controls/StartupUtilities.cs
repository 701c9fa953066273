using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.UI.Controls
{
    public static class StartupUtilities
    {
        /// <summary>
        /// A button that opens a project file on the start screen.
        /// </summary>
        public class ExampleButton : Button
        {
            public ExampleButton(RecentFileItem item)
            {
                Item = item;
            }

            public RecentFileItem Item { get; }
        }

        /// <summary>
        /// The start screen's tile of one example project: a button named after the file.
        /// </summary>
        public static Grid CreateGrid(RecentFileItem item, RoutedEventHandler click)
        {
            var button = new ExampleButton(item)
            {
                Content = new TextBlock { Text = Path.GetFileNameWithoutExtension(item.FilePath), TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center },
                ToolTip = item.FilePath,
                Width = 120,
                Height = 60,
            };
            button.Click += click;
            var grid = new Grid { Margin = new Thickness(0, 0, 6, 6) };
            grid.Children.Add(button);
            return grid;
        }
    }
}
