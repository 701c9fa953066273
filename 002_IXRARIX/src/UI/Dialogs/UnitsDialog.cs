using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Core.Units;
using IXRARIX.Core.Units.Support;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Chooses the unit style and the decimal places values are shown with; the table shows the
    /// unit of each quantity in the chosen style.
    /// </summary>
    public class UnitsDialog : Window
    {
        private readonly ComboBox mStyles = new ComboBox { Width = 160 };
        private readonly ComboBox mDecimals = new ComboBox { Width = 60 };
        private readonly ListView mUnits = new ListView { Height = 260 };

        private UnitsDialog()
        {
            foreach (var name in Unit.UnitStyleNames)
                mStyles.Items.Add(name);
            for (int i = 0; i <= DisplayPrecision.MaxDecimals; i++)
                mDecimals.Items.Add(i);
            mStyles.SelectedItem = Unit.UnitStyle;
            mDecimals.SelectedItem = Unit.DisplayDecimalPlaces;
            string original = Unit.UnitStyle;
            mStyles.SelectionChanged += (s, e) =>
            {
                Unit.UnitStyle = (string)mStyles.SelectedItem;
                ShowUnits();
            };
            Closed += (s, e) =>
            {
                if (DialogResult != true)
                    Unit.UnitStyle = original;
            };

            var view = new GridView();
            view.Columns.Add(new GridViewColumn { Header = "Quantity", DisplayMemberBinding = new System.Windows.Data.Binding("Item1"), Width = 200 });
            view.Columns.Add(new GridViewColumn { Header = "Unit", DisplayMemberBinding = new System.Windows.Data.Binding("Item2"), Width = 100 });
            mUnits.View = view;

            var body = new StackPanel();
            body.Children.Add(Row("Unit style:", mStyles));
            body.Children.Add(Row("Decimal places:", mDecimals));
            body.Children.Add(mUnits);
            DialogLayout.Setup(this, Application.Current?.MainWindow, "Units", body, Accept);
            ShowUnits();
        }

        private static UIElement Row(string label, UIElement editor)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 6) };
            row.Children.Add(new TextBlock { Text = label, Width = 100, VerticalAlignment = VerticalAlignment.Center });
            row.Children.Add(editor);
            return row;
        }

        /// <summary>
        /// Lists each quantity with its unit in the style in use; choosing a style puts it in use
        /// at once, and Cancel goes back to the one in use before.
        /// </summary>
        private void ShowUnits()
        {
            mUnits.ItemsSource = Enum.GetValues(typeof(ETUnit)).Cast<ETUnit>().Where(u => u != ETUnit.UNITLESS_UNIT)
                .Select(u => Tuple.Create(Core.Utility.EnumHelpers.GetNiceName(u), Unit.showUnit(u))).ToList();
        }

        private bool Accept()
        {
            Unit.DisplayDecimalPlaces = (int)mDecimals.SelectedItem;
            return true;
        }

        public static void ShowUnitsDialog() => new UnitsDialog().ShowDialog();
    }
}
