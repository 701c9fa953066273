/*
 * Lists the tables included in the active report and lets the user reorder them by drag and drop,
 * remove one by button or Delete key, remove all, or reverse their order. Each edit is sent to
 * VF.Controller, and the list is rebuilt from report.IncludedTables when OnChange gets a relevant
 * change type. ListViewDragDropManager works on the bound ObservableCollection, and the Drop
 * handler sends that collection's order to the controller. DisplayTable wraps each table to add an
 * "(Empty)" suffix to titles that would produce no rows.
 */
#region Using directives

using IXRARIX.Data.Report;
using IXRARIX.Data.UI;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#endregion // Using directives.

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Interaction logic for IncludedTablesControl.xaml
    /// </summary>
    public partial class IncludedTablesControl : UserControl
    {
        // Fields...
        private ListViewDragDropManager<DisplayTable> mIncludedDragDropManager;

        #region Constructors

        public IncludedTablesControl()
        {
            InitializeComponent();
            Loaded += OnWindowLoaded;
            // OnListViewDrop checks this manager's IsDragInProgress to accept only drags it
            // started on this list.
            mIncludedDragDropManager = new ListViewDragDropManager<DisplayTable>(mIncludedTablesList, true, false);
            mIncludedTablesList.Drop += OnListViewDrop;
        }

        #endregion // Constructors

        #region Private methods

        private void ResetLists()
        {
            // Starts from an empty collection, so the list shows nothing when no project is open
            // or no report is active.
            mIncludedTablesList.ItemsSource = new ObservableCollection<DisplayTable>();
            if (VF.Controller.IsProjectOpen)
            {
                IProgramTextReport report = VF.Controller.ActiveTextReport;
                if (null == report)
                    return;

                // Builds a fresh collection on each reset, so the drag manager and drop handler
                // always see the current ItemsSource.
                mIncludedTablesList.ItemsSource =
                    new ObservableCollection<DisplayTable>(
                        from t in report.IncludedTables
                        select new DisplayTable(t));
            }
        }

        #endregion // Private methods

        #region Properties and methods

        // Event handlers...

        #region Event handlers...

        public void OnChange(Change change)
        {
            if (VF.Controller.IsProjectOpen)
            {
                if (VF.Controller.ActiveTextReport == null)
                    return;

                // Template-only changes are ignored here, since they leave the table list
                // unchanged.
                switch (change.Type)
                {
                    case ChangeType.Project:
                    case ChangeType.Window:
                    case ChangeType.ReportTables:
                    case ChangeType.ReportSettings:
                    case ChangeType.ReportCreated:
                        ResetLists();
                        break;
                }
            }
        }

        // Removes a table from the active report...

        private void RemoveReport(DisplayTable table)
        {
            // The table is null when the selected item or button context is not a DisplayTable.
            if (null != table && null != table.Table)
                VF.Controller.ActiveReportRemoveTable(table.Table);
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (null == VF.Controller.ActiveTextReport)
                return;

            // Subscribed only when a report is active at load; if none is active then, the Delete
            // key does nothing for this instance.
            KeyUp += OnKeyUp;
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (null != mIncludedTablesList.SelectedItem)
            {
                // Delete removes only the single selected table, through the same path as the row
                // button.
                if (Key.Delete == e.Key)
                    RemoveReport(mIncludedTablesList.SelectedItem as DisplayTable);
            }
        }

        private void OnRemoveTable(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                // The clicked button's DataContext is its row's item; IndexOf returns -1 if it is
                // no longer in the list.
                var obj = (sender as FrameworkElement).DataContext;
                int ndx = mIncludedTablesList.Items.IndexOf(obj);
                if (ndx >= 0)
                    RemoveReport(mIncludedTablesList.Items[ndx] as DisplayTable);
            }
        }

        #region List drag drop

 
        // Pass the rearranged table order on to the active report...

        private void OnListViewDrop(object sender, DragEventArgs e)
        {
            // Drops the drag manager marked as having no effect send nothing to the controller.
            if (e.Effects == DragDropEffects.None)
                return;

            if (sender == mIncludedTablesList && mIncludedDragDropManager.IsDragInProgress)
            {
                if (mIncludedTablesList.ItemsSource is ObservableCollection<DisplayTable> objects)
                {
                    // Sends the tables in the collection's current order; the controller then
                    // raises the change that rebuilds the list.
                    VF.Controller.ActiveReportRearrangeTables((from o in objects
                                                               select o.Table).ToList());
                }
            }
        }

        #endregion // List drag drop

        #region Context menus

        private void OnIncludedTablesContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // A new menu is built on every opening and assigned to the control itself, then opened
            // right away.
            this.ContextMenu = new ContextMenu();
            var allMainMenus = this.ContextMenu;

            allMainMenus.Items.Clear();

            MenuItem menuRemoveAllTables = new MenuItem();
            menuRemoveAllTables.Header = "Remove All Tables";
            menuRemoveAllTables.Click += OnRemoveAllTables;
            allMainMenus.Items.Add(menuRemoveAllTables);

            MenuItem menuReverseTableOrder = new MenuItem();
            menuReverseTableOrder.Header = "Reverse Table Order";
            menuReverseTableOrder.Click += OnReverseTableOrder;
            allMainMenus.Items.Add(menuReverseTableOrder);             

            this.ContextMenu.IsOpen = true;
            this.ContextMenu.StaysOpen = true;            
        }

        private void OnRemoveAllTables(object sender, RoutedEventArgs e)
        {
            // An empty order means no tables remain included.
            VF.Controller.ActiveReportRearrangeTables(new List<IReportTable>());
        }

        private void OnReverseTableOrder(object sender, RoutedEventArgs e)
        {
            IProgramTextReport report = VF.Controller.ActiveTextReport;
            if (null == report)
                return;            

            // Copies IncludedTables before reversing, so the report's own collection is not
            // reordered in place; A, B, C is sent as C, B, A.
            var reverseList = new List<IReportTable>(report.IncludedTables);
            reverseList.Reverse();
            VF.Controller.ActiveReportRearrangeTables(reverseList);
        }

        #endregion // Context menus

        #region Expand/Collapse

        private void OnCollapsed(object sender, RoutedEventArgs e)
        {
            // Copies a tree item's collapse back to its view model's IsExpanded so the two stay in
            // step.
            var source = e.OriginalSource as TreeViewItem;

            if (null != source)
            {
                TreeViewItemBase item = source.DataContext as TreeViewItemBase;
                if (null != item)
                    item.IsExpanded = false;
            }
        }

        private void mIncludedTablesList_DragOver(object sender, DragEventArgs e)
        {
            var myListView = sender as ListView;
            // Position is measured against the sender but scrolling uses the ScrollViewer inside
            // mIncludedTablesList, so this assumes the sender is that list.
            var myListViewScrollViewer = FindVisualChild<ScrollViewer>(mIncludedTablesList);

            // Define the threshold distance from the top and bottom of the ListView
            double scrollThreshold = 10.0;

            // Get the current position of the dragged item
            double mousePosition = e.GetPosition(myListView).Y;

            // Define scroll offset
            double scrollOffset = 3;

            // Check if the mouse is within the threshold distance from the top
            if (mousePosition < scrollThreshold)
            {
                // Scroll up by adjusting the VerticalOffset of the ScrollViewer
                myListViewScrollViewer.ScrollToVerticalOffset(myListViewScrollViewer.VerticalOffset - scrollOffset);
            }
            // Check if the mouse is within the threshold distance from the bottom
            else if (mousePosition > myListView.ActualHeight - scrollThreshold)
            {
                // Scroll down by adjusting the VerticalOffset of the ScrollViewer
                myListViewScrollViewer.ScrollToVerticalOffset(myListViewScrollViewer.VerticalOffset + scrollOffset);
            }
        }

        #endregion // Expand/Collapse

        /// <summary>This returns the first child item of the desired type below a parent dependency object.</summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first in child order: each child is tested, then searched through, before its
            // next sibling; null when nothing matches.
            for (int counter = 0; counter < VisualTreeHelper.GetChildrenCount(obj); counter++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, counter);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null) 
                        return childOfChild;
                }
            }
            return null;
        }
        #endregion // Event handlers...

        #endregion // Properties and methods

        #region DisplayTable class

        /// <summary>
        /// Holds one report table and adds a display title for the list rows.
        /// </summary>
        private class DisplayTable
        {
            private readonly IReportTable mTable;

            public IReportTable Table
            {
                get { return mTable; }
            }

            public DisplayTable(IReportTable table)
            {
                mTable = table;
            }

            public string Title
            {
                get
                {
                    // Evaluated on every read against the current active report, e.g. "Sales" with
                    // no rows shows as "Sales (Empty)".
                    return (Table.Title +
                        (Table.WouldGenerateRows(VF.Controller.ActiveTextReport) ? "" : " (Empty)"));
                }
            }
        }
        #endregion // DisplayTable class
    }
}
