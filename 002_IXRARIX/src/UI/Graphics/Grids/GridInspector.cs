/*
 * Shows the project's drawing grids in an inspector and offers a small modal dialog for adding and
 * removing them. Grids are read from GridManager.Manager whenever rows or the dialog list are
 * built, rather than kept here. Row edits go through OnObjectsModified and the dialog's additions
 * and removals through Changed, and both end in the onModified callback given at construction.
 * OnChange lets the owner choose between rebuilding the categories, when the set of grids may
 * differ, and only refreshing the shown values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data;
using IXRARIX.Data.Grids;
using IXRARIX.UI.Inspector;

namespace IXRARIX.UI.Graphics.Grids
{
    /// <summary>
    /// Edits the project's drawing grids, each under its own heading; every edit, addition or
    /// removal is reported through onModified.
    /// </summary>
    public class GridInspector : Inspector.Inspector
    {
        /// <summary>
        /// Called after each change made here, whether a row edit or an addition or removal in the
        /// dialog.
        /// </summary>
        private readonly Action mOnModified;
        /// <summary>
        /// Returned for every category, so all grid headings open or stay closed together.
        /// </summary>
        private readonly bool mStartExpanded;

        public GridInspector(Action onModified, bool startExpanded)
        {
            mOnModified = onModified;
            mStartExpanded = startExpanded;
        }

        protected override IEnumerable<UIObject> Objects => GridManager.Manager.Grids;

        public override string Heading => "Grids";

        /// <summary>
        /// Each grid's rows edit that grid alone.
        /// </summary>
        protected override List<IXRARIXPropertyInfo> InspectorItems()
            => GridManager.Manager.Grids.SelectMany(g => g.BrowsableProperties())
                .Select(p => (IXRARIXPropertyInfo)new IXRARIXPropertyInfoCollection(ShowDialog, OnObjectsModified, p)).ToList();

        protected override bool CategoryStartsExpanded(string categoryName) => mStartExpanded;

        public override void OnObjectsModified()
        {
            // The base handling runs first, and the owner is told only after it.
            base.OnObjectsModified();
            mOnModified();
        }

        /// <summary>
        /// A project change may bring other grids; any other change only shows the values again.
        /// </summary>
        public void OnChange(bool projectChanged)
        {
            if (projectChanged)
                OnCategoriesInvalid();
            else
                Refresh();
        }

        /// <summary>
        /// Lets the user add grids or remove the chosen one.
        /// </summary>
        public void AddOrRemoveGrids()
        {
            var list = new ListBox { Width = 220, Height = 160 };
            // Show replaces the items with the grid names in the manager's order, which lets
            // Remove map the list's selected index straight back to Grids.
            void Show() => list.ItemsSource = GridManager.Manager.Grids.Select(g => g.Name).ToList();
            var add = new Button { Content = "Add", Width = 75, Margin = new Thickness(0, 0, 0, 6) };
            add.Click += (s, e) =>
            {
                GridManager.Manager.Add();
                Show();
                Changed();
            };
            var remove = new Button { Content = "Remove", Width = 75 };
            remove.Click += (s, e) =>
            {
                // With nothing selected SelectedIndex is -1, and the click does nothing.
                if (list.SelectedIndex < 0)
                    return;
                GridManager.Manager.Remove(GridManager.Manager.Grids[list.SelectedIndex]);
                Show();
                Changed();
            };
            var buttons = new StackPanel { Margin = new Thickness(8, 0, 0, 0) };
            buttons.Children.Add(add);
            buttons.Children.Add(remove);
            // IsDefault and IsCancel let Enter and Escape press Close as well.
            var close = new Button { Content = "Close", Width = 75, IsCancel = true, IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            var body = new DockPanel { Margin = new Thickness(10) };
            // Docking order matters: Close, added first, takes the whole bottom row, the buttons
            // take the right of what is left, and the list, added last, fills the rest.
            DockPanel.SetDock(close, Dock.Bottom);
            DockPanel.SetDock(buttons, Dock.Right);
            body.Children.Add(close);
            body.Children.Add(buttons);
            body.Children.Add(list);
            Show();
            var window = new Window
            {
                Title = "Grids",
                Content = body,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = Application.Current?.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            close.Click += (s, e) => window.Close();
            // Modal, so this method returns only once the window has closed.
            window.ShowDialog();
        }

        private void Changed()
        {
            // Categories are rebuilt rather than refreshed, since the set of grids, and so of
            // headings, has changed.
            OnCategoriesInvalid();
            mOnModified();
        }
    }
}
