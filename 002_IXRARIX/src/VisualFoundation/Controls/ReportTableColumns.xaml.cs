/*
 * Shows the columns of the active report's selected table as a checklist the user can tick and
 * reorder. ResetList fills the list with the included columns first, in their current order,
 * followed by the remaining available columns unticked. Ticking a box, or dropping after a reorder
 * drag, sends the ticked columns in list order to the controller through ChangeIncludedColumns.
 * OnChange rebuilds the list when the selected table, report settings, project or window changes,
 * or when a report is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// List entry that pairs one table column with whether it is shown in the report.
    /// </summary>
    public class UITableColumn
    {
        private ITableColumn mColumn;
        private bool mIncluded;

        public UITableColumn(ITableColumn column, bool isIncluded)
        {
            mColumn = column;
            IsIncluded = isIncluded;
        }

        /// <summary>
        /// Newlines in multi-line headers become spaces so each entry fits on one row.
        /// </summary>
        public string Header => mColumn.Header.Replace('\n', ' ');

        public bool IsIncluded
        {
            get => mIncluded;
            set => mIncluded = value;
        }

        public ITableColumn Column => mColumn;
    }

    /// <summary>
    /// Interaction logic for ReportTableColumns.xaml
    /// </summary>
    public partial class ReportTableColumns
    {
        private ListViewDragDropManager<UITableColumn> mIncludedDragDropManager;

        private System.Collections.ObjectModel.ObservableCollection<UITableColumn> mColumns;

        public ReportTableColumns()
        {
            InitializeComponent();

            // Binds the ListView to this control so it can reach Columns; the drag manager handles
            // reordering the rows.
            mTableColumnsList.DataContext = this;
            Columns = new System.Collections.ObjectModel.ObservableCollection<UITableColumn>();
            mIncludedDragDropManager = new ListViewDragDropManager<UITableColumn>(mTableColumnsList);

            mTableColumnsList.DragEnter += OnListViewDragEnter;
            mTableColumnsList.DragLeave += OnListViewDragLeave;
            mTableColumnsList.Drop += OnListViewDrop;
        }

        public void OnChange(Change change)
        {
            //This can fire before the first project is loaded.
            if (VF.Controller.IsProjectOpen)
            {
                IProgramTextReport tr = VF.Controller.ActiveTextReport;
                if (tr == null)
                    return;

                IReportTable table = tr.SelectedTable;
                switch (change.Type)
                {
                    case ChangeType.ReportCreated:
                    case ChangeType.ReportTableSelect:
                    case ChangeType.ReportSettings:
                    case ChangeType.Project:
                    case ChangeType.Window:
                        ResetList(table);
                        break;
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<UITableColumn> Columns
        {
            get => mColumns;
            set => mColumns = value;
        }

        /// <summary>
        /// Rebuilds from scratch: first the included columns in their present order, then each
        /// available column not yet included. With no selected table the list is left empty and the
        /// title reads "None".
        /// </summary>
        private void ResetList(IReportTable table)
        {
            Columns.Clear();
            if (table != null)
            {
                mTableTitle.Content = "Columns to Display:";
                foreach (ITableColumn c in table.IncludedColumns)
                {
                    UITableColumn column = new UITableColumn(c, true);
                    Columns.Add(column);
                }

                foreach (ITableColumn c in table.AvailableColumns)
                {
                    if (!table.IsColumnIncluded(c))
                    {
                        UITableColumn column = new UITableColumn(c, false);
                        Columns.Add(column);
                    }
                }
            }
            else
            {
                mTableTitle.Content = "None";
            }
        }

        /// <summary>
        /// If unticking removed the last included column, nothing is sent and the box is ticked
        /// again, so at least one column stays shown.
        /// </summary>
        private void OnColumnCheck(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                if (ChangeIncludedColumns() == false)
                {
                    cb.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Collects the ticked columns in list order, so the on-screen order becomes the column
        /// order sent. When none are ticked it returns false without notifying the controller.
        /// </summary>
        private bool ChangeIncludedColumns()
        {
            List<ITableColumn> columns = new List<ITableColumn>();
            foreach (UITableColumn uic in Columns)
            {
                if (uic.IsIncluded)
                    columns.Add(uic.Column);
            }

            if (columns.Any())
            {
                VF.Controller.ActiveReportColumnsChanged(columns);
                return true;
            }

            return false;
        }

        private void OnListViewDragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
        }

        private void OnListViewDragLeave(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
        }

        /// <summary>
        /// Only a drop onto this list while the manager reports a drag in progress resends the
        /// columns, which applies the new order.
        /// </summary>
        private void OnListViewDrop(object sender, DragEventArgs e)
        {
            if (e.Effects == DragDropEffects.None)
                return;

            if (sender == mTableColumnsList && mIncludedDragDropManager.IsDragInProgress)
            {
                ChangeIncludedColumns();
            }
        }
    }
}
