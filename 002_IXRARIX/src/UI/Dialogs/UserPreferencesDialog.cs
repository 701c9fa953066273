using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IXRARIX.Core.Units;
using IXRARIX.Data.Preferences;
using IXRARIX.UI.Utilities;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// Edits the user's preferences and the program settings, a tab per category. Edits apply at
    /// once; Cancel puts every value back. updateColors is called after each edit and, when it
    /// reports that the colours changed (a new colour scheme), the shown values are read again.
    /// </summary>
    public class UserPreferencesDialog : Window
    {
        /// <summary>
        /// Each item's value text as the dialog opened. Cancel writes these back, and OK compares
        /// against them to set HasChanged.
        /// </summary>
        private readonly Dictionary<IPreferenceItem, string> mOriginal = new Dictionary<IPreferenceItem, string>();
        /// <summary>
        /// One refresher per editor. Changed runs all of them after any edit, since a reset or a
        /// new colour scheme can change values other than the one edited.
        /// </summary>
        private readonly List<Action> mShowValues = new List<Action>();
        private readonly Func<bool> mUpdateColors;

        public UserPreferencesDialog(string title, UserPreferences prefs, UserPreferences settings, Func<bool> updateColors)
        {
            mUpdateColors = updateColors;
            var tabs = new TabControl { Width = 520, Height = 420 };
            // settings may be null; a category without preferences gets no tab.
            foreach (var category in prefs.Categories.Concat(settings?.Categories ?? Enumerable.Empty<IPreferenceCategory>()).Where(c => c.HasPreferences))
            {
                var grid = new Grid { Margin = new Thickness(6) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(220) });
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                foreach (var item in category.Preferences)
                {
                    mOriginal[item] = item.ValueText;
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    var name = new TextBlock { Text = item.Name, ToolTip = item.ToolTip, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 2, 6, 2) };
                    var editor = Editor(item);
                    editor.Margin = new Thickness(0, 2, 0, 2);
                    Grid.SetRow(name, grid.RowDefinitions.Count - 1);
                    Grid.SetRow(editor, grid.RowDefinitions.Count - 1);
                    Grid.SetColumn(editor, 1);
                    grid.Children.Add(name);
                    grid.Children.Add(editor);
                }
                var reset = new Button { Content = "Reset Defaults", HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(6), Padding = new Thickness(8, 2, 8, 2) };
                var resetCategory = category;
                reset.Click += (s, e) =>
                {
                    // A reset changes values without going through the editors, so Changed shows
                    // them again.
                    resetCategory.ResetDefaults();
                    Changed();
                };
                var page = new DockPanel();
                DockPanel.SetDock(reset, Dock.Bottom);
                page.Children.Add(reset);
                page.Children.Add(new ScrollViewer { Content = grid, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
                tabs.Items.Add(new TabItem { Header = category.Name, Content = page });
            }
            DialogLayout.Setup(this, Application.Current?.MainWindow, title, tabs, null);
            // Only OK sets DialogResult to true. Closing any other way restores every value that
            // differs, then calls updateColors once so the colours follow.
            Closed += (s, e) =>
            {
                if (DialogResult == true)
                    HasChanged = mOriginal.Any(p => p.Key.ValueText != p.Value);
                else
                {
                    foreach (var pair in mOriginal.Where(p => p.Key.ValueText != p.Value))
                        pair.Key.SetValue(pair.Value);
                    mUpdateColors?.Invoke();
                }
            };
        }

        /// <summary>
        /// True when OK was pressed with some value changed.
        /// </summary>
        public bool HasChanged { get; private set; }

        private void Changed()
        {
            // The result of updateColors is not used here: every editor is refreshed after each
            // change.
            mUpdateColors?.Invoke();
            mShowValues.ForEach(show => show());
        }

        private FrameworkElement Editor(IPreferenceItem item)
        {
            switch (item)
            {
                case IBoolPreference flag:
                {
                    var box = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
                    mShowValues.Add(() => box.IsChecked = flag.BoolValue);
                    box.Click += (s, e) =>
                    {
                        flag.BoolValue = box.IsChecked == true;
                        Changed();
                    };
                    box.IsChecked = flag.BoolValue;
                    return box;
                }
                case IOptionPreference option:
                {
                    var combo = new ComboBox { ItemsSource = option.Options };
                    mShowValues.Add(() => combo.SelectedIndex = option.CurrentOption);
                    // The index is set before the handler is attached, so the initial selection
                    // does not call SetValue.
                    combo.SelectedIndex = option.CurrentOption;
                    combo.SelectionChanged += (s, e) =>
                    {
                        // Refreshing sets SelectedIndex again and raises this event; the
                        // comparison with CurrentText keeps that from setting the value again and
                        // calling Changed in a loop.
                        if (combo.SelectedItem is string text && text != option.CurrentText && option.SetValue(text))
                            Changed();
                    };
                    return combo;
                }
                case IColorPreference color:
                {
                    var button = new Button { Width = 60, HorizontalAlignment = HorizontalAlignment.Left };
                    void Show() => button.Background = new SolidColorBrush(ColorUtility.ToMediaColor(color.ColorValue));
                    mShowValues.Add(Show);
                    button.Click += (s, e) =>
                    {
                        // The colour crosses between the three colour types as a single ARGB
                        // integer, so alpha is kept both ways.
                        using var dialog = new System.Windows.Forms.ColorDialog { Color = System.Drawing.Color.FromArgb(color.ColorValue.ToArgb()), FullOpen = true };
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            color.ColorValue = IXRARIXColor.FromArgb(dialog.Color.ToArgb());
                            Changed();
                        }
                    };
                    Show();
                    return button;
                }
                default:
                {
                    var text = new TextBox();
                    // A physical preference shows its unit beside the box and as a tooltip; other
                    // text items show none.
                    var unit = item is IPhysicalPreference physical ? Unit.showUnit(physical.UnitType) : "";
                    if (unit.Length > 0)
                        text.ToolTip = unit;
                    mShowValues.Add(() =>
                    {
                        text.Text = item.ValueText;
                        text.ClearValue(Control.BorderBrushProperty);
                    });
                    text.Text = item.ValueText;
                    // A value is committed when focus leaves the box. Unchanged text is skipped.
                    // Refused text gets a red border, which stays until the values are next shown
                    // again.
                    text.LostKeyboardFocus += (s, e) =>
                    {
                        if (text.Text == item.ValueText)
                            return;
                        if (item.SetValue(text.Text))
                            Changed();
                        else
                            text.BorderBrush = Brushes.Red;
                    };
                    if (unit.Length == 0)
                        return text;
                    var panel = new DockPanel();
                    var label = new TextBlock { Text = unit, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
                    DockPanel.SetDock(label, Dock.Right);
                    panel.Children.Add(label);
                    panel.Children.Add(text);
                    return panel;
                }
            }
        }
    }
}
