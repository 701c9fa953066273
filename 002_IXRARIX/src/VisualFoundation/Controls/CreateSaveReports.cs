/*
 * Shows a tree of report templates grouped into project, custom and built-in categories, and lets
 * the user create a report from one, save the active report under the typed name in the project or
 * as a style, rename it, or delete an entry. OnChange takes change notices, picks up the active
 * report and rebuilds the tree when the project, window or report creation changes. The Can* flags
 * are computed from the name text box and announced through PropertyChanged by UpdateUI. Tree
 * selection, double click, the remove button and a drag out of the tree all set mSelectedItem,
 * which CreateReport hands to the controller.
 */
#region Using directives

using IXRARIX.Data.Management;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Management;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion // Using directives.

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Interaction logic for CreateSaveReports.xaml
    /// </summary>
    public partial class CreateSaveReports : UserControl, INotifyPropertyChanged
    {
        // Fields...

        private IProgramTextReport mActiveReport;
        /// <summary>
        /// Replaced on each ResetLists only when their source list has items; otherwise the old
        /// instance stays in the field but is no longer added to the tree.
        /// </summary>
        private UIReportCategory mProjectReports;
        private UIReportCategory mCustomerReports;
        private UIReportCategory mIXRARIXReports;
        /// <summary>
        /// The entry CreateReport acts on; null when the tree selection is a category node or
        /// nothing.
        /// </summary>
        private UIReport mSelectedItem;
        /// <summary>
        /// Non-null only while a drag is being tracked: set when the pointer leaves the tree with
        /// the left button held and a selection, cleared on the next mouse down or plain leave.
        /// </summary>
        private UIReport mDraggedItem;

        #region Constructors

        // Construction...

        public CreateSaveReports()
        {
            InitializeComponent();
            // Makes the control its own binding source, so bindings on this control resolve to the
            // Can* and EnableCreate properties.
            DataContext = this;
        }

        #endregion // Constructors

        #region Properties and methods...

        public void OnChange(Change change)
        {
            if (VF.Controller.IsProjectOpen)
            {
                mActiveReport = VF.Controller.ActiveTextReport;
                if (mActiveReport == null)
                    return;

                // Computed from the name as it is now, before the switch below may set it to the
                // active report's name.
                CanSaveAsTemplate = ("Unsaved" != mReportName.Text);
                CanSaveInProject = ("Unsaved" != mReportName.Text);

                // For any other change type the flags above change but are not announced, since
                // UpdateUI is not called.
                switch (change.Type)
                {
                    case ChangeType.ReportCreated:
                    case ChangeType.Project:
                    case ChangeType.Window:
                        ResetLists();
                        mReportName.Text = mActiveReport.Name;
                        UpdateUI();
                        break;
                    case ChangeType.ReportTemplate:
                    case ChangeType.ReportTables:
                        UpdateUI();
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the tree and selection, then adds categories in a fixed order: project and custom
        /// ones only when their lists have entries, the built-in one always, even when empty.
        /// </summary>
        private void ResetLists()
        {
            mReportTree.Items.Clear();
            mSelectedItem = null;
            // Not announced here; each caller runs UpdateUI afterwards.
            CanRename = false;

            if (VF.Controller.ProjectReports.Any())
            {
                mProjectReports = new UIReportCategory(
                    "Project Reports",
                    "Reports that save with your " + VF.FileExtension + " file, so you can get at them later.");

                foreach (ITextReport report in VF.Controller.ProjectReports)
                    mProjectReports.AddStyle(report, Category.ProjectType);

                mProjectReports.IsExpanded = true;
                mReportTree.Items.Add(mProjectReports);
            }

            if (ReportStyleManager.Instance.CustomerList.Any())
            {
                mCustomerReports = new UIReportCategory(
                    "Custom Report Styles",
                    "Report templates saved on this machine in a 'ReportStyles.xml' file. Use them on future projects.");

                foreach (BaseTextReport report in
                    ReportStyleManager.Instance.CustomerList)
                    mCustomerReports.AddStyle(report, Category.CustomerType);

                mCustomerReports.IsExpanded = true;
                mReportTree.Items.Add(mCustomerReports);
            }

            mIXRARIXReports = new UIReportCategory(
                "IXRARIX Report Styles",
                "Built-in report templates that IXRARIX has created for you.");

            foreach (BaseTextReport report in
                ReportStyleManager.Instance.IXRARIXList)
                mIXRARIXReports.AddStyle(report, Category.IXRARIXType);

            mIXRARIXReports.IsExpanded = true;
            mReportTree.Items.Add(mIXRARIXReports);
        }

        /// <summary>
        /// The private setters raise nothing, so a change reaches the bindings only through
        /// UpdateUI.
        /// </summary>
        public bool CanSaveInProject { get; private set; }
        public bool CanSaveAsTemplate { get; private set; }
        public bool CanRename { get; private set; }

        // Event handlers...

        #region Event handlers

        private void UpdateUI()
        {
            // Raises all four names, including the derived EnableCreate, so every bound control
            // re-reads its state at once.
            OnPropertyChanged("CanSaveInProject");
            OnPropertyChanged("CanSaveAsTemplate");
            OnPropertyChanged("CanRename");
            OnPropertyChanged("EnableCreate");
        }

        /// <summary>
        /// Rename is allowed only when the text is not "Unsaved", differs from the active report's
        /// name, and the report is not a built-in style; e.g. active "Sales" with text "Sales 2"
        /// enables it, typing back "Sales" disables it.
        /// </summary>
        private void OnNameChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == mReportName)
            {
                CanSaveAsTemplate = ("Unsaved" != mReportName.Text);
                CanSaveInProject = ("Unsaved" != mReportName.Text);
                CanRename = false;
                if ("Unsaved" != mReportName.Text)
                {
                    IProgramTextReport report = VF.Controller.ActiveTextReport;
                    if (null != report)
                    {
                        if ((report.Name != mReportName.Text) &&
                            (ReportStatus.IXRARIXStyle != report.Status))
                            CanRename = true;
                    }
                }

                UpdateUI();
                e.Handled = true;
            }
        }

        private void OnSaveProjectReport(object sender, RoutedEventArgs e)
        {
            // An empty name passes the "Unsaved" check that enables the button, but is stopped
            // here.
            if (null != VF.Controller.ActiveTextReport &&
                !string.IsNullOrEmpty(mReportName.Text))
                VF.Controller.SaveActiveReportInProject(mReportName.Text);

            e.Handled = true;
        }

        private void OnSaveStyleReport(object sender, RoutedEventArgs e)
        {
            // Short-circuit order means the overwrite prompt appears only when there is an active
            // report and a non-empty name.
            if (null != VF.Controller.ActiveTextReport &&
                !string.IsNullOrEmpty(mReportName.Text) && OKToUpdateStyle())
                VF.Controller.SaveActiveReportAsStyle(mReportName.Text);

            e.Handled = true;
        }

        /// <summary>
        /// True when no style has that name; a custom style of that name needs a Yes (the default
        /// is No), and a built-in style is refused with a warning.
        /// </summary>
        private bool OKToUpdateStyle()
        {
            BaseTextReport report = ReportStyleManager.Instance.FindStyleByName(mReportName.Text);
            if (null != report)
            {
                if (report.IsCustomerStyle)
                {
                    if (MessageBoxResult.No == MessageBox.Show(
                        "Are you sure you want to update the existing report style: '" + report.Name + "'?",
                        Controller.ProductName,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question,
                        MessageBoxResult.No))
                        return false;
                }
                else
                {
                    MessageBox.Show(
                        "You cannot save over an IXRARIX style. Please use a different name or save it as a project report.",
                        Controller.ProductName,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    return false;
                }
            }
            return true;
        }

        private void OnRenameReport(object sender, RoutedEventArgs e)
        {
            IProgramTextReport report = VF.Controller.ActiveTextReport;
            // Same-name requests are dropped, so pressing rename without editing the text does
            // nothing.
            if (null != report && !string.IsNullOrEmpty(mReportName.Text) && report.Name != mReportName.Text)
                VF.Controller.ActiveReportRename(mReportName.Text);

            e.Handled = true;
        }

        /// <summary>
        /// Derived from mSelectedItem, so code that changes the selection raises "EnableCreate"
        /// itself.
        /// </summary>
        public bool EnableCreate
        {
            get { return (null != mSelectedItem); }
        }

        private void OnReportDoubleCLick(object sender, MouseButtonEventArgs e)
        {
            if (mReportTree == sender)
            {
                // Re-reads the tree selection; double-clicking a category node yields null and
                // creates nothing.
                mSelectedItem = mReportTree.SelectedItem as UIReport;
                OnPropertyChanged("EnableCreate");
                CreateReport();
            }

            e.Handled = true;
        }

        private void OnReportSelectedChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            mSelectedItem = mReportTree.SelectedItem as UIReport;
            OnPropertyChanged("EnableCreate");
            e.Handled = true;
        }

        private void OnCreateButton(object sender, RoutedEventArgs e)
        {
            CreateReport();
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing without a selection.
        /// </summary>
        private void CreateReport()
        {
            if (null != mSelectedItem)
                VF.Controller.CreateReport(mSelectedItem.Report);
        }

        private void OnRemoveReport(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                // The button's DataContext is the row's UIReport, which also becomes the selection
                // here without announcing EnableCreate.
                mSelectedItem = button.DataContext as UIReport;
                if (null != mSelectedItem)
                {
                    string type = ((true == mSelectedItem.IsStyle) ? "template" : "project report");
                    if (MessageBoxResult.Yes ==
                        MessageBox.Show(
                            "Are you sure you want to Delete the " + type + ", '" + mSelectedItem.Report.Name + "'?",
                            Controller.ProductName,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Warning,
                            MessageBoxResult.No))
                    {
                        // IsStyle picks both the wording above and which controller removal runs.
                        if (true == mSelectedItem.IsStyle)
                            VF.Controller.RemoveStyle(mSelectedItem.Report);
                        else
                            VF.Controller.RemoveProjectReport(mSelectedItem.Report);
                    }
                }
                e.Handled = true;
            }
        }

        // INotifyPropertyChanged...

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Skips raising when nothing has subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #endregion // Event handlers

        private void OnDoubleClickReport(object sender, MouseButtonEventArgs e)
        {
            // Uses the existing mSelectedItem rather than re-reading the tree, and leaves the
            // event unhandled.
            if (2 == e.ClickCount)
                CreateReport();
        }

        // Provides mouse drag start, which will also create the report...

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // we're just starting mouse down operation...
            mDraggedItem = null;
        }

        private void mReportTree_MouseLeave(object sender, MouseEventArgs e)
        {
            if (MouseButtonState.Pressed == e.LeftButton && null != mSelectedItem)
            {
                // track drag and create a new report on mouse up if in bounds...
                mDraggedItem = mSelectedItem;
                // Capturing the mouse lets the tree receive the button release even after the
                // pointer has moved outside it.
                mReportTree.CaptureMouse();
                Cursor = MainWindow.ReportCursor;
            }
            else
                mDraggedItem = null;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // set cursor back to normal...
            Cursor = Cursors.Arrow;
            // Restores the cursor and capture on every release, whether or not a drag was tracked.
            mReportTree.ReleaseMouseCapture();

            // tracking a drag operation?
            if (null != mDraggedItem)
            {
                // select the preferred tracked report and make a new one...
                mSelectedItem = mDraggedItem;
                // mDraggedItem is not cleared here; the next mouse down or leave resets it.
                CreateReport();
            }
        }
        #endregion // Properties and methods...
    }
}
