using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using IXRARIX.Data;

namespace IXRARIX.UI.Inspector
{
    /// <summary>
    /// A property grid: the rows of an Inspector under expandable category headers, each with its
    /// name on the left and an editor for its value on the right.
    /// </summary>
    public class InspectorControl : UserControl
    {
        public static ETColorTheme ProgramDefaultColorTheme { get; set; }

        private readonly StackPanel mPanel = new StackPanel();
        private readonly List<RowView> mRows = new List<RowView>();
        private readonly List<(string Name, Expander Expander)> mCategories = new List<(string, Expander)>();
        private readonly Dictionary<string, bool> mExpanded = new Dictionary<string, bool>();
        private readonly Dictionary<RowView, string> mErrors = new Dictionary<RowView, string>();
        private Inspector mInspector;
        private double mNameWidth = 120;
        private bool mRebuildPending;

        public InspectorControl()
        {
            Content = mPanel;
        }

        public Inspector Inspector
        {
            get => mInspector;
            set
            {
                if (mInspector != null)
                {
                    mInspector.ValuesChanged -= OnValuesChanged;
                    mInspector.ItemsChanged -= OnItemsChanged;
                }
                mInspector = value;
                mExpanded.Clear();
                if (mInspector != null)
                {
                    mInspector.ValuesChanged += OnValuesChanged;
                    mInspector.ItemsChanged += OnItemsChanged;
                }
                Rebuild();
            }
        }

        /// <summary>
        /// The width of the column of property names.
        /// </summary>
        public double NameWidth
        {
            get => mNameWidth;
            set
            {
                mNameWidth = value;
                foreach (var row in mRows)
                    row.Name.Width = value;
            }
        }

        /// <summary>
        /// The entries the user typed that could not be taken, as "name: reason".
        /// </summary>
        public List<string> ErrorList => mErrors.Select(e => e.Key.Info.DisplayName + ": " + e.Value).ToList();

        private Brush HeaderBrush => ProgramDefaultColorTheme == ETColorTheme.GrayTheme ? Brushes.LightGray : SystemColors.ControlBrush;

        private void OnItemsChanged()
        {
            // Rows are rebuilt once the current input event is done, since the change may come
            // from an editor that the rebuild removes.
            if (mRebuildPending)
                return;
            mRebuildPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)Rebuild);
        }

        private void OnValuesChanged(string propertyName)
        {
            foreach (var row in mRows.Where(r => propertyName == null || r.Info.ID == propertyName))
            {
                mErrors.Remove(row);
                row.Update();
            }
            UpdateVisibility();
        }

        private void Rebuild()
        {
            mRebuildPending = false;
            foreach (var category in mCategories)
                mExpanded[category.Name] = category.Expander.IsExpanded;
            mPanel.Children.Clear();
            mRows.Clear();
            mCategories.Clear();
            mErrors.Clear();
            if (mInspector == null)
                return;
            var items = mInspector.Items;
            foreach (var name in mInspector.CategoryOrder(items.Select(i => i.Category)))
            {
                var grid = new Grid();
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                foreach (var info in items.Where(i => i.Category == name))
                {
                    var row = new RowView(this, info);
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Grid.SetRow(row.Name, grid.RowDefinitions.Count - 1);
                    Grid.SetRow(row.Editor, grid.RowDefinitions.Count - 1);
                    Grid.SetColumn(row.Editor, 1);
                    grid.Children.Add(row.Name);
                    grid.Children.Add(row.Editor);
                    mRows.Add(row);
                }
                if (!mExpanded.TryGetValue(name, out bool expanded))
                    expanded = mInspector.StartsExpanded(name);
                var expander = new Expander
                {
                    Header = new TextBlock { Text = name, FontWeight = FontWeights.Bold },
                    Background = HeaderBrush,
                    IsExpanded = expanded,
                    Content = new Border { Background = SystemColors.WindowBrush, Child = grid },
                };
                mCategories.Add((name, expander));
                mPanel.Children.Add(expander);
            }
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            foreach (var row in mRows)
                row.SetVisible(row.Info.IsVisible);
            foreach (var category in mCategories)
            {
                bool any = mRows.Any(r => r.Info.Category == category.Name && r.Info.IsVisible);
                category.Expander.Visibility = any ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hands a new value to the row; a refused value stays in the editor and is listed in
        /// ErrorList.
        /// </summary>
        private void Commit(RowView row, object value)
        {
            try
            {
                row.Info.SetValue(value);
                mErrors.Remove(row);
            }
            catch (Exception ex)
            {
                SetError(row, (ex.InnerException ?? ex).Message);
                return;
            }
            // A collection row reports the modification itself, which shows the new values.
            if (!(row.Info is IXRARIXPropertyInfoCollection))
                mInspector?.Refresh();
        }

        private void SetError(RowView row, string error)
        {
            mErrors[row] = error;
            row.ShowError(error);
        }

        private void OpenDialog(RowView row)
        {
            row.Info.ShowDialog();
            mInspector?.Refresh();
        }

        /// <summary>
        /// The name and the editor of one row.
        /// </summary>
        private sealed class RowView
        {
            private readonly InspectorControl mOwner;
            private TextBox mText;
            private ComboBox mCombo;
            private CheckBox mCheck;
            private TextBlock mDialogText;

            public RowView(InspectorControl owner, IXRARIXPropertyInfo info)
            {
                mOwner = owner;
                Info = info;
                Name = new TextBlock
                {
                    Text = info.DisplayName,
                    Width = owner.NameWidth,
                    Margin = new Thickness(12, 2, 4, 2),
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    ToolTip = string.IsNullOrEmpty(info.Description) ? null : info.Description,
                };
                Editor = MakeEditor();
                Editor.Margin = new Thickness(2);
                Update();
            }

            public IXRARIXPropertyInfo Info { get; }
            public TextBlock Name { get; }
            public FrameworkElement Editor { get; }

            public void SetVisible(bool visible)
            {
                var visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                Name.Visibility = visibility;
                Editor.Visibility = visibility;
            }

            private FrameworkElement MakeEditor()
            {
                if (Info.IsDialogControl)
                {
                    var button = new Button { Content = "...", Width = 24, IsEnabled = !Info.IsPropertyReadOnly };
                    button.Click += (s, e) => mOwner.OpenDialog(this);
                    mDialogText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
                    var panel = new DockPanel();
                    DockPanel.SetDock(button, Dock.Right);
                    panel.Children.Add(button);
                    panel.Children.Add(mDialogText);
                    return panel;
                }
                if (Info.PropertyType == typeof(bool) && !Info.IsPropertyReadOnly)
                {
                    mCheck = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
                    mCheck.Click += (s, e) => mOwner.Commit(this, mCheck.IsChecked == true);
                    return mCheck;
                }
                if ((Info.DropDownOptions != null || Info.IsStringComboBox) && !Info.IsPropertyReadOnly)
                {
                    mCombo = new ComboBox();
                    mCombo.SelectionChanged += (s, e) =>
                    {
                        if (mCombo.IsDropDownOpen || mCombo.IsKeyboardFocusWithin)
                        {
                            if (mCombo.SelectedItem is string text && !Equals(text, Info.GetValue()?.ToString()))
                                mOwner.Commit(this, text);
                        }
                    };
                    return mCombo;
                }
                mText = new TextBox { IsReadOnly = Info.IsPropertyReadOnly };
                if (Info.IsPropertyReadOnly)
                    mText.Background = SystemColors.ControlBrush;
                mText.LostKeyboardFocus += (s, e) => TakeText();
                mText.KeyDown += OnKeyDown;
                return mText;
            }

            private void OnKeyDown(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Enter)
                {
                    TakeText();
                    if (UIObject.TreatEnterAsTab.BoolValue)
                        mText.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape)
                {
                    Update();
                    e.Handled = true;
                }
            }

            private void TakeText()
            {
                if (Info.IsPropertyReadOnly)
                    return;
                string text = mText.Text.Trim();
                if (text == (Info.GetValue()?.ToString() ?? ""))
                    return;
                if (Info.HasUnits && !string.IsNullOrEmpty(Info.UnitLabel) && text.EndsWith(Info.UnitLabel))
                    text = text.Substring(0, text.Length - Info.UnitLabel.Length).Trim();
                var type = Nullable.GetUnderlyingType(Info.PropertyType) ?? Info.PropertyType;
                if (type == typeof(double))
                {
                    double value = Info.Parse(text, out string error);
                    if (error != null)
                        mOwner.SetError(this, error);
                    else
                        mOwner.Commit(this, value);
                }
                else if (type == typeof(int))
                {
                    var range = Info.IntRange;
                    if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value))
                        mOwner.SetError(this, "'" + text + "' is not a whole number.");
                    else if (range != null && (value < range.Minimum || value > range.Maximum))
                        mOwner.SetError(this, $"{value} is outside {range.Minimum} to {range.Maximum}.");
                    else
                        mOwner.Commit(this, value);
                }
                else
                    mOwner.Commit(this, text);
            }

            public void ShowError(string error)
            {
                var editor = (Control)mText ?? mCombo ?? (Control)mCheck;
                if (editor == null)
                    return;
                editor.BorderBrush = Brushes.Red;
                editor.ToolTip = error;
            }

            /// <summary>
            /// Shows the row's current value.
            /// </summary>
            public void Update()
            {
                var value = Info.GetValue();
                if (mDialogText != null)
                    mDialogText.Text = value?.ToString() ?? "";
                if (mCheck != null)
                {
                    var raw = Info.GetRawValue();
                    mCheck.IsChecked = raw is bool b ? b : (bool?)null;
                    mCheck.Content = Info.DisplayBoolean();
                }
                if (mCombo != null)
                {
                    var options = Info.DropDownOptions?.Keys.ToList() ?? Info.StringDropDownOptions?.ToList() ?? new List<string>();
                    if (!options.SequenceEqual(mCombo.Items.Cast<object>().Select(o => o.ToString())))
                    {
                        mCombo.Items.Clear();
                        options.ForEach(o => mCombo.Items.Add(o));
                    }
                    mCombo.SelectedItem = value?.ToString();
                }
                if (mText != null)
                {
                    mText.Text = value?.ToString() ?? "";
                    mText.ClearValue(Control.BorderBrushProperty);
                    mText.ToolTip = Info.HasUnits ? Info.UnitLabel : null;
                }
            }
        }
    }
}
