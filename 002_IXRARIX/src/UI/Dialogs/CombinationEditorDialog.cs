using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.Load;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// The building-code combination editor: the building codes and, for the chosen code, its
    /// combination equations, one a line, to change, add or remove. OK saves them to the customer's
    /// data folder.
    /// </summary>
    public class CombinationEditorDialog : Window
    {
        private readonly Dictionary<string, TextBox> mEquations;

        public CombinationEditorDialog(Window owner)
        {
            var codes = BuildingCodes.Combos;
            // One editor per building code is built up front, so switching codes keeps unsaved
            // edits, and OK saves every code's text, not just the one shown.
            mEquations = codes.Names.ToDictionary(n => n, n => new TextBox
            {
                Width = 420, Height = 360, AcceptsReturn = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Text = string.Join(Environment.NewLine, codes.BuildingCode(n).EquationTexts),
            });
            var list = new ListBox { Width = 200, Height = 360, Margin = new Thickness(0, 0, 8, 0), ItemsSource = mEquations.Keys.ToList() };
            var editor = new ContentControl();
            list.SelectionChanged += (s, e) => editor.Content = list.SelectedItem == null ? null : mEquations[(string)list.SelectedItem];
            // This fires SelectionChanged, which puts the first code's equations in the editor.
            list.SelectedIndex = 0;

            var body = new DockPanel();
            DockPanel.SetDock(list, Dock.Left);
            body.Children.Add(list);
            body.Children.Add(editor);
            DialogLayout.Setup(this, owner, "Building Code Combinations", body, Accept);
        }

        private bool Accept()
        {
            string error = BuildingCodes.SaveEquations(mEquations.ToDictionary(p => p.Key,
                p => p.Value.Text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray()));
            // Returning false keeps the dialog open so the equations can be corrected.
            if (error != null)
                MessageBox.Show(this, error, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            return error == null;
        }
    }
}
