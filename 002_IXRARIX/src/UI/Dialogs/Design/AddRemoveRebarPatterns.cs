using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Plates.Concrete.Database;

namespace IXRARIX.UI.Dialogs.Design
{
    /// <summary>
    /// Chooses the slab bar patterns the design searches, from the pattern database; each shows
    /// its steel area per unit width.
    /// </summary>
    public class AddRemoveRebarPatterns : Window
    {
        private readonly List<(SlabRebarSet Pattern, CheckBox Box)> mRows;

        private AddRemoveRebarPatterns(IEnumerable<SlabRebarSet> current, Func<double, string> showQuantity)
        {
            // A pattern starts ticked when current holds it, by SlabRebarSet's own equality.
            var chosen = current.ToList();
            var panel = new StackPanel();
            // Rows follow the database order, so Chosen returns patterns in that order, whatever
            // the order of current.
            mRows = SlabRebarPatterns.DB.Patterns.Select(p => (p, new CheckBox
            {
                Content = p.Text() + "   (" + showQuantity(p.AreaPerInch) + ")",
                IsChecked = chosen.Contains(p),
                Margin = new Thickness(2),
            })).ToList();
            mRows.ForEach(r => panel.Children.Add(r.Box));
            var body = new ScrollViewer { Content = panel, MaxHeight = 420, MinWidth = 260, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            DialogLayout.Setup(this, Application.Current?.MainWindow, "Rebar Patterns", body, () =>
            {
                // OK is refused with nothing ticked, so Show never returns an empty list; it
                // returns null only on cancel.
                if (Chosen.Any())
                    return true;
                MessageBox.Show(this, "Choose at least one pattern.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            });
        }

        private List<SlabRebarSet> Chosen => mRows.Where(r => r.Box.IsChecked == true).Select(r => r.Pattern).ToList();

        /// <summary>
        /// The patterns chosen; null when cancelled.
        /// </summary>
        public static List<SlabRebarSet> Show(IEnumerable<SlabRebarSet> current, Func<double, string> showQuantity)
        {
            var dialog = new AddRemoveRebarPatterns(current, showQuantity);
            // Chosen is read after the window has closed; the check boxes still hold their state.
            return dialog.ShowDialog() == true ? dialog.Chosen : null;
        }
    }
}
