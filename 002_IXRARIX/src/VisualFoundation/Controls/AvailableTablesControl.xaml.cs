/*
 * Builds a tree of report tables that can be added to the active report, sorted into seven groups.
 * ResetLists empties the groups and walks every table the TableFactory lists. The TableListFilter
 * setting decides which tables are listed; each listed table goes into a group and is marked by
 * whether it would produce rows for the active report. OnChange calls ResetLists on project,
 * window and report changes, and the filter's inspector is given ResetLists as its callback.
 * Selecting an item records it, and a double-click or a left-button drag then asks the controller
 * to add that item's table to the active report.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Data;
using IXRARIX.Data.Report;
using IXRARIX.Data.UI;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Stability;
using IXRARIX.VisualFoundation.Graphics;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Properties;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Interaction logic for AvailableTablesControl.xaml
    /// </summary>
    public partial class AvailableTablesControl
    {
        /// <summary>
        /// Inspector-editable filter with one shared instance; its ShowType decides whether tables
        /// that would produce no rows are left out of the tree.
        /// </summary>
        private class TableListFilter : UIObject
        {
            private static readonly TableListFilter Singleton = new TableListFilter();
            public enum ShowSelection
            {
                All,
                WithData
            }

            /// <summary>
            /// Maps the labels shown in the inspector to ShowSelection values; EnumConverter
            /// returns this map for ShowType.
            /// </summary>
            private static readonly IReadOnlyDictionary<string, Enum> ShowMap = new Dictionary<string, Enum>
            {
                {"All", ShowSelection.All},
                {"Tables With Data", ShowSelection.WithData},
            };

            [System.ComponentModel.Browsable(false)]
            public static TableListFilter Instance => Singleton;

            private TableListFilter()
            {
                // Starts as WithData, so until the user changes the filter only tables that pass
                // the row checks in ResetLists are listed.
                ShowType = ShowSelection.WithData;
            }

            [System.ComponentModel.Browsable(false)]
            public bool ShowAll => ShowType == ShowSelection.All;

            [System.ComponentModel.Browsable(false)]
            public ShowSelection ShowType { get; set; }

            /// <summary>
            /// Supplies the label map for ShowType and defers to the base class for any other
            /// property name.
            /// </summary>
            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if (propertyName == "ShowType")
                    return ShowMap;
                return base.EnumConverter(propertyName);
            }
        }

        /// <summary>
        /// Static, so every instance of this control shares these same group objects; ResetLists
        /// adds them to the tree once and refills them on each call.
        /// </summary>
        private static UIReportGroup mProjectGroup, mModelGroup, mLoadGroup, mStabilityGroup, mResultGroup, mDesignGroup, mGraphicsGroup;
        /// <summary>
        /// Set from the tree selection; drag start and double-click both read it.
        /// </summary>
        private UIReportTableItem mSelectedAvailableItem;
        /// <summary>
        /// Non-null only from the drag start in mouse move until the next mouse up.
        /// </summary>
        private UIReportTableItem mDraggedItem;
        private ScrollViewer m_scrollViewer;
        /// <summary>
        /// Position of the last left-button press relative to this control; the drag threshold is
        /// measured from here.
        /// </summary>
        private Point mLastMouseDown;

        static AvailableTablesControl()
        {
            mProjectGroup = new UIReportGroup("Project Tables", TableGroup.Project, true);
            mModelGroup = new UIReportGroup("Structure Tables", TableGroup.Model, false);
            mLoadGroup = new UIReportGroup("Load Tables", TableGroup.Loads, false);
            // The Stability group carries TableGroup.Design, so its Image takes the Design branch,
            // which shows the stability icon when all its items contain StabilityResult.
            mStabilityGroup = new UIReportGroup("Stability Tables", TableGroup.Design, false);
            mResultGroup = new UIReportGroup("Result Tables", TableGroup.Results, false);
            mDesignGroup = new UIReportGroup("Design Tables", TableGroup.Design, false);
            mGraphicsGroup = new UIReportGroup("Graphics", TableGroup.Graphic, false);
        }

        public AvailableTablesControl()
        {
            InitializeComponent();

            mTreeView.SelectedItemChanged += OnAvailableTableSelectedItemChanged;
            mTreeView.MouseDoubleClick += OnAvailableTableDoubleClick;

            // The tree stays empty here; it is first filled when ResetLists runs from OnChange or
            // from the filter inspector.
            SetTableListInspector();
        }

        private void SetTableListInspector()
        {
            // Wraps the singleton filter and passes ResetLists to the inspector as its callback.
            mTableListInspector.Inspector = new NotifyInspector((TableListFilter.Instance), ResetLists);
            mTableListInspector.NameWidth = mTableListInspector.NameWidth*2.5;
        }

        private void ResetLists()
        {
            // Without an open project or an active text report nothing happens, and the tree keeps
            // whatever it showed before.
            if (VF.Controller.IsProjectOpen)
            {
                IProgramTextReport tr = VF.Controller.ActiveTextReport;
                if (tr == null)
                    return;

                // Groups are added to the tree only once; later calls just empty and refill them,
                // so the tree keeps the same bound objects.
                if (mTreeView.Items.Count == 0)
                {
                    mTreeView.Items.Add(mProjectGroup);

                    mTreeView.Items.Add(mModelGroup);

                    mTreeView.Items.Add(mLoadGroup);

                    mTreeView.Items.Add(mStabilityGroup);

                    mTreeView.Items.Add(mResultGroup);

                    mTreeView.Items.Add(mDesignGroup);

                    mTreeView.Items.Add(mGraphicsGroup);
                }

                mProjectGroup.Reset();
                mModelGroup.Reset();
                mLoadGroup.Reset();
                mStabilityGroup.Reset();
                mResultGroup.Reset();
                mDesignGroup.Reset();
                mGraphicsGroup.Reset();

                // A new report with SystemReport status over the current project; ReportTables are
                // asked about it, rather than the active report, whether they would produce rows.
                TextReport tr2 = new TextReport(VF.Controller.Project, ReportStatus.SystemReport);
                IReadOnlyList<IReportTable> tables = TableFactory.Instance.Tables;

                foreach (IReportTable t in tables)
                {
                    // Decides whether the table is listed at all. ReportTables are checked against
                    // tr2 and GraphicTables against the active report. Any other table type is
                    // listed only when ShowAll is set.
                    bool useTr2Check = false;
                    if (t is ReportTable)
                    {
                        useTr2Check = ((ReportTable) t).WouldGenerateRows(tr2);
                    }
                    else if (t is GraphicTable)
                    {
                        useTr2Check = t.WouldGenerateRows(tr);
                    }

                    if (TableListFilter.Instance.ShowAll)
                    {
                        useTr2Check = true;
                    }

                    if (useTr2Check)
                    {
                        // Apart from listing, hasData records whether the table would produce rows
                        // for the active report; items without data are shown grey with an
                        // empty-note title.
                        bool hasData = t.WouldGenerateRows(tr);

                        // Any table that contains StabilityResult goes to the Stability group,
                        // whatever its own Group value is.
                        if (t.TableContains(typeof (StabilityResult), false))
                            mStabilityGroup.Add(t, hasData);
                        else
                        {
                            // A Group value that matches none of these cases leaves the table out
                            // of the tree.
                            switch(t.Group)
                            {
                                case TableGroup.Project:
                                    mProjectGroup.Add(t, hasData);
                                    break;

                                case TableGroup.Model:
                                    mModelGroup.Add(t, hasData);
                                    break;

                                case TableGroup.Loads:
                                    mLoadGroup.Add(t, hasData);
                                    break;

                                case TableGroup.Results:
                                    mResultGroup.Add(t, hasData);
                                    break;

                                case TableGroup.Design:
                                    mDesignGroup.Add(t, hasData);
                                    break;

                                case TableGroup.Graphic:
                                    // The factory's clipboard entry is replaced by a new
                                    // ClipboardGraphics holding the image now on the clipboard, so
                                    // each reset picks up the latest clipboard contents.
                                    if (t is ClipboardGraphics)
                                        mGraphicsGroup.Add(new ClipboardGraphics(TabbedWindowFrame.ClippedImageName + "(clipboard)", Clipboard.GetImage()), hasData);
                                    else
                                        mGraphicsGroup.Add(t, hasData);
                                    break;
                            }
                        }
                    }
                }

                // Each group gets the ShouldExpand result for its group type; the Stability group
                // uses the Design type.
                mProjectGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Project));
                mModelGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Model));
                mLoadGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Loads));
                mStabilityGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Design));
                mResultGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Results));
                mDesignGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Design));
                mGraphicsGroup.RestoreExpandedState(ShouldExpand(tr, TableGroup.Graphic));
            }
        }

        /// <summary>
        /// Returns true whenever the filter is WithData. With ShowAll it returns true only if some
        /// factory table of that group would produce rows for the active report. For example, with
        /// ShowAll set and no Loads table producing rows, the Loads group gets false.
        /// </summary>
        private static bool ShouldExpand(IProgramTextReport tr, TableGroup groupType)
        {
            return !TableListFilter.Instance.ShowAll || TableFactory.Instance.Tables.Where(t => t.Group == groupType).Any(t => t.WouldGenerateRows(tr));
        }

        /// <summary>
        /// Rebuilds the lists for project, window, report-table, report-settings and report-created
        /// changes; other change types, and a missing active report, are ignored.
        /// </summary>
        public void OnChange(Change change)
        {
            if (VF.Controller.IsProjectOpen)
            {
                if (VF.Controller.ActiveTextReport == null)
                    return;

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

        /// <summary>
        /// Lazily finds the ScrollViewer as the first child of the tree's first visual child and
        /// caches it; it stays null if that child is not a ScrollViewer.
        /// </summary>
        private ScrollViewer TreeViewScrollViewer
        {
            get
            {
                if (m_scrollViewer == null)
                {
                    DependencyObject border = VisualTreeHelper.GetChild(mTreeView, 0);
                    if (border != null)
                    {
                        m_scrollViewer = VisualTreeHelper.GetChild(border, 0) as ScrollViewer; ;
                    }
                }
                return m_scrollViewer;
            }
        }

        /// <summary>
        /// A drag starts once the left button has moved more than 10 units horizontally or
        /// vertically from the last press. The pointer must also be left of the viewport width,
        /// unless the vertical scrollbar is hidden, so dragging the scrollbar does not start one.
        /// Example: a press at (50,40) and a move to (55,52) differ by 12 in Y, so a drag starts if
        /// an item is selected. Capturing the mouse keeps mouse-up coming to the tree even when the
        /// button is released outside it.
        /// </summary>
        private void OnAvailableTableMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point mousePosition = e.GetPosition(this);
                if ((TreeViewScrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden || mousePosition.X < TreeViewScrollViewer.ViewportWidth) &&
                    (Math.Abs(mousePosition.X - mLastMouseDown.X) > 10.0 ||
                     Math.Abs(mousePosition.Y - mLastMouseDown.Y) > 10.0))
                {
                    if (mSelectedAvailableItem != null)
                    {
                        mDraggedItem = mSelectedAvailableItem;
                        Cursor = mDraggedItem.Cursor;
                        mTreeView.CaptureMouse();
                    }
                }
            }
            else
            {
                // Moving with the left button up cancels any pending drag.
                mDraggedItem = null;
            }
        }

        private void OnAvailableTableMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                mLastMouseDown = e.GetPosition(this);
            }
        }

        /// <summary>
        /// Ends a drag by releasing capture and restoring the arrow cursor. It then adds the
        /// dragged table to the active report wherever the button was released.
        /// </summary>
        private void OnAvailableTableMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mDraggedItem != null)
            {
                mTreeView.ReleaseMouseCapture();
                Cursor = Cursors.Arrow;
                Point p = e.GetPosition(this);
                if ((mDraggedItem != null && p.X > ActualWidth && p.Y >= 0.0 &&
                     p.Y <= ActualHeight) ||
                    mDraggedItem != null)
                {
                    //If we end up here, it's an add operation
                    IReportTable table = mDraggedItem.Table;

                    // The insert position comes from the active ReportView's TableAtMousePosition;
                    // -1 is passed when the active view is not a ReportView.
                    ReportView reportView = ((MainWindow) Application.Current.MainWindow).TabbedWindowFrame.ActiveView as ReportView;
                    int mouseColumnPosition = -1;
                    if (reportView != null)
                    {
                        mouseColumnPosition = reportView.TableAtMousePosition;
                    }

                    VF.Controller.ActiveReportAddTable(table, mouseColumnPosition);
                }
            }
            // Cleared in every case, so a later mouse up without a new drag adds nothing.
            mDraggedItem = null;
        }

        /// <summary>
        /// Adds the selected table at position -1 and marks the event handled. Because selecting a
        /// group header clears the selection, double-clicking a header adds nothing.
        /// </summary>
        private void OnAvailableTableDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (mSelectedAvailableItem != null)
            {
                VF.Controller.ActiveReportAddTable(mSelectedAvailableItem.Table, -1);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only table items count as a selection; choosing a group header leaves the selection
        /// null.
        /// </summary>
        private void OnAvailableTableSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            e.Handled = true;
            mSelectedAvailableItem = null;
            UIReportTableItem item = mTreeView.SelectedItem as UIReportTableItem;
            if (item == null)
                return;

            mSelectedAvailableItem = item;
        }

        /// <summary>
        /// Copies the collapse of any tree item, including nested ones reached through the routed
        /// event's OriginalSource, onto its bound item's IsExpanded.
        /// </summary>
        private void OnCollapsed(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = e.OriginalSource as TreeViewItem;
            if (tvi != null)
            {
                TreeViewItemBase tvib = tvi.DataContext as TreeViewItemBase;
                if (tvib != null)
                {
                    tvib.IsExpanded = false;
                }
            }
        }
    }

    public partial class UIReportGroup : TreeViewItemBase
    {
        private string mName;
        private System.Collections.ObjectModel.ObservableCollection<UIReportTableItem> mItems;
        private TableGroup mGroup;

        /// <summary>
        /// expand sets the initial IsExpanded; only the Project group is created expanded.
        /// </summary>
        public UIReportGroup(string name, TableGroup group, bool expand = false)
        {
            mItems = new System.Collections.ObjectModel.ObservableCollection<UIReportTableItem>();
            mName = name;
            mGroup = group;
            IsExpanded = expand;
        }

        /// <summary>
        /// Empties the items only; the group's IsExpanded is left as it was.
        /// </summary>
        public void Reset()
        {
            mItems.Clear();
        }

        public string Name => mName;

        /// <summary>
        /// Icon resource path chosen by group type; Model and any unmatched group fall back to the
        /// model-view icon.
        /// </summary>
        public string Image
        {
            get
            {
                switch (mGroup)
                {
                    case TableGroup.Project:
                        return "/VisualFoundation;component/Resources/project-group.png";
                    case TableGroup.Loads:
                        return "/VisualFoundation;component/Resources/loadgroup.png";
                    case TableGroup.Results:
                        return "/VisualFoundation;component/Resources/resultview.png";
                    case TableGroup.Design:
                        // All is true for an empty list, so a Design-type group with no items
                        // shows the stability icon.
                        return mItems.All(t =>
                                                t.Table.TableContains(typeof(
                                                    StabilityResult), false))
                                                            ? "/VisualFoundation;component/Resources/stabilityreportitems.png"
                                                            : "/VisualFoundation;component/Resources/designview.png";
                    case TableGroup.Graphic:
                        return "/VisualFoundation;component/Resources/membergraph.png";
                }
                return "/VisualFoundation;component/Resources/modelview.png";
            }
        }

        public TableGroup Group => mGroup;

        public System.Collections.ObjectModel.ObservableCollection<UIReportTableItem> ReportItems => mItems;

        /// <summary>
        /// Wraps the table in a new item on each call; adding the same table twice lists it twice.
        /// </summary>
        public void Add(IReportTable table, bool hasData)
        {
            UIReportTableItem item = new UIReportTableItem(table, hasData);
            mItems.Add(item);
        }
    }

    /// <summary>
    /// Tree leaf that wraps one report table; hasData is fixed at construction and drives the
    /// title, text colour and icon.
    /// </summary>
    public class UIReportTableItem : TreeViewItemBase
    {
        private readonly IReportTable mTable;

        private readonly bool mHasRows;
        private static readonly SolidColorBrush mBlackBrush = new SolidColorBrush(Colors.Black);
        private static readonly SolidColorBrush mGrayBrush = new SolidColorBrush(Colors.Gray);

        public UIReportTableItem(IReportTable table, bool hasData)
        {
            mTable = table;
            mHasRows = hasData;
            SetupCursor();
        }

        private static Cursor mCursor;

        /// <summary>
        /// The drag cursor is built once from the GenMesh resource bytes and shared by every item.
        /// </summary>
        private void SetupCursor()
        {
            if (mCursor == null)
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream(Resources.GenMesh);
                mCursor = new System.Windows.Input.Cursor(ms);
            }
        }

        public IReportTable Table => mTable;

        /// <summary>
        /// Example: a table titled "Loads" with no rows is shown as "Loads (Empty, Check Filters)".
        /// </summary>
        public string Title => mHasRows ? mTable.Title : $"{mTable.Title} (Empty, Check Filters)";

        public string Description => mTable.Description;

        public SolidColorBrush TextBrush => mHasRows ? mBlackBrush : mGrayBrush;

        public string Image => mHasRows ? "pack://application:,,,/VisualFoundation;component/Resources/Reports/reporttable.png" : "pack://application:,,,/VisualFoundation;component/Resources/Reports/reporttable_gray.png";

        public Cursor Cursor => mCursor;
    }
}
