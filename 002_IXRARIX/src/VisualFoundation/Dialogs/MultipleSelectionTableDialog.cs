/*
 * Lets the user pick rows of a report table and returns their names in the caller's list. The
 * constructor puts the table into a new system TextReport and shows its rows in a read-only
 * DataGrid with full-row, extended selection. It preselects every row whose first column appears
 * in originalSelection. OK rewrites that same list in place with the first-column values of the
 * selected rows, so the caller sees the result through the list it passed in. Cancel leaves the
 * list untouched.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Data.Reporting;

namespace IXRARIX.VisualFoundation.Dialogs
  {
  /// <summary>
  /// Interaction logic for MultipleSelectionTableDialog.xaml
  /// </summary>
  public partial class MultipleSelectionTableDialog : Window
    {
    private IXRARIX.Data.Report.BaseTextReport mReport;
    private IXRARIX.Data.Report.ReportTable mTable;
    private List<string> mOriginalSelection;

    public MultipleSelectionTableDialog(string title, string instructions, IXRARIX.Data.Report.ReportTable table, List<string> originalSelection)
      {
      IXRARIX.Core.Utility.Debugging.AssertString(title, "title must be provided");
      IXRARIX.Core.Utility.Debugging.AssertString(instructions, "instructions must be provided");
      IXRARIX.Core.Utility.Debugging.AssertObject(table, "table must be provided");
      IXRARIX.Core.Utility.Debugging.AssertObject(originalSelection, "original selection list must be provided");
      IXRARIX.Core.Utility.Debugging.AssertCondition(VF.Controller.IsProjectOpen, "Project must be open");

      InitializeComponent();

      // The owner is always the application's main window, not one supplied by the caller.
      Owner = Application.Current.MainWindow;
      this.Title = title;
      this.mInstructions.Content = instructions;

      // Make a report to hold the table.  Only one report table allowed, so create a new report here in case
      // there's already one there.
      mReport = new TextReport(VF.Controller.Project, IXRARIX.Data.Report.ReportStatus.SystemReport);
      this.mTable = table;
      mReport.SetSingleTable(table, true);

      // now generate the table.
      IXRARIX.Core.Utility.Debugging.CheckCondition(mTable.HaveGeneratedRows);

      this.mOriginalSelection = originalSelection;

      this.mDataGrid.SelectionMode = DataGridSelectionMode.Extended;
      this.mDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
      this.mDataGrid.IsReadOnly = true;

      // Selected rows keep a light green highlight when the grid loses focus, so the preselection
      // stays visible.
      mDataGrid.Resources.Add(SystemColors.InactiveSelectionHighlightBrushKey, Brushes.LightGreen);
      // assume first column is the name
      this.mDataGrid.ItemsSource = mTable.AsDataTable(false, int.MaxValue).DefaultView;

      // Matching uses the first cell's string value. Rows whose first cell is empty or not a
      // string are never preselected, and a name shared by several rows selects all of them.
      foreach (var item in (mDataGrid.ItemsSource as System.Data.DataView))
        {
        var rowView = item as System.Data.DataRowView;
        if (rowView != null)
          {
          var name = rowView.Row.ItemArray[0] as string;
          if (! string.IsNullOrEmpty(name))
            {
            if (mOriginalSelection.Contains(name))
              {
              mDataGrid.SelectedItems.Add(rowView); //-V3066
              }
            }
          }
        }
      }

    private void OKClick(object sender, RoutedEventArgs e)
      {
      // This clears and refills the list object the caller passed in. Selected rows whose first
      // cell is not a string are skipped.
      mOriginalSelection.Clear();
      foreach (var item in mDataGrid.SelectedItems)
        {
        var rowView = item as System.Data.DataRowView;
        if (rowView != null)
          {
          var name = rowView.Row.ItemArray[0] as string;
          if (name != null)
            {
            mOriginalSelection.Add(name);
            }
          }
        }

      DialogResult = true;
      this.Close();
      }

    private void CancelClick(object sender, RoutedEventArgs e)
      {
      DialogResult = false;
      this.Close();
      }
    }
  }
