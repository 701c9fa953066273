using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.UI;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Renames kinds of model objects: the kinds to rename, a prefix and the first number.
    /// </summary>
    public class RenameDialog : Window
    {
        private readonly List<CheckBox> mKinds;
        private readonly TextBox mPrefix = new TextBox { Width = 120 };
        private readonly TextBox mStart = new TextBox { Width = 60, Text = "1" };

        public RenameDialog(Window owner, IEnumerable<string> names)
        {
            var body = new StackPanel();
            body.Children.Add(new TextBlock { Text = "Rename:", FontWeight = FontWeights.Bold });
            // Every kind starts ticked.
            mKinds = names.Select(n => new CheckBox { Content = n, IsChecked = true, Margin = new Thickness(8, 2, 0, 2) }).ToList();
            mKinds.ForEach(k => body.Children.Add(k));
            body.Children.Add(Labelled("Prefix:", mPrefix));
            body.Children.Add(Labelled("Start with number:", mStart));
            DialogLayout.Setup(this, owner, "Rename", body, Accept);
        }

        private static UIElement Labelled(string label, UIElement editor)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 6, 0, 0) };
            row.Children.Add(new TextBlock { Text = label, Width = 120, VerticalAlignment = VerticalAlignment.Center });
            row.Children.Add(editor);
            return row;
        }

        private bool Accept()
        {
            // NumberStyles.Integer allows surrounding spaces and a sign, but not group separators.
            // Text past int.MaxValue fails to parse, negatives are refused, and 0 is allowed.
            if (!int.TryParse(mStart.Text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out int start) || start < 0)
            {
                MessageBox.Show(this, "The first number must be a whole number, 0 or more.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // The number is checked first, so a bad number is reported even when nothing is
            // ticked.
            if (!mKinds.Any(k => k.IsChecked == true))
            {
                MessageBox.Show(this, "Choose what to rename.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            // The prefix may be empty. Data is set only here, so it stays null after Cancel.
            Data = new RenameData(mKinds.Where(k => k.IsChecked == true).Select(k => (string)k.Content), mPrefix.Text.Trim(), start);
            return true;
        }

        /// <summary>
        /// The renaming the user asked for, once OK was pressed.
        /// </summary>
        public RenameData Data { get; private set; }
    }
}
