using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Lets the user tick any of a list of items.
    /// </summary>
    public class MultipleSelectDialog : Window
    {
        private readonly List<CheckBox> mBoxes;

        public MultipleSelectDialog(Window owner, string title, List<string> items, List<string> selected)
        {
            var body = new StackPanel { MinWidth = 220 };
            // Items are matched to selected by string equality; a duplicate item gets two boxes.
            mBoxes = items.Select(i => new CheckBox { Content = i, IsChecked = selected.Contains(i), Margin = new Thickness(2) }).ToList();
            mBoxes.ForEach(b => body.Children.Add(b));
            // There is no accept check, so OK with nothing ticked gives an empty list.
            DialogLayout.Setup(this, owner, title, body, null);
        }

        public List<string> SelectedItems => mBoxes.Where(b => b.IsChecked == true).Select(b => (string)b.Content).ToList();
    }
}
