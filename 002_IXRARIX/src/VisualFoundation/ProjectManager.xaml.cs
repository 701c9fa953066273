/*
 * Hosts a side panel whose tabs and filter inspectors change with the current graphic mode. The
 * constructor attaches inspectors to the shared model, result and design filters and to a
 * per-instance member graph filter. OnChange is the single entry point for change notifications:
 * it records a mode switch, forwards the change to every filter and child control, then picks a
 * tab to select. The visibility properties are re-read by listeners of PropertyChanged whenever
 * the cached mode or certain filter flags change. If the selected tab becomes hidden,
 * OnItemVisibilityChanged moves the selection to a per-mode fallback index.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Graphics.Grids;
using IXRARIX.UI.Inspector;
using IXRARIX.VisualFoundation.Controls;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Graphics;
using IXRARIX.VisualFoundation.Inspectors;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation;

public partial class ProjectManager : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Cached mode that every visibility property reads; it starts as Model and changes only in
    /// OnChange.
    /// </summary>
    private GraphicMode mCurrentGraphicMode;

    private readonly MemberGraphFilter mMemberGraphFilter;

    public ProjectManager(MemberView mgView, Action<Change> changeMessage)
    {
        mCurrentGraphicMode = GraphicMode.Model;
        // DataContext is set to this control before InitializeComponent, so any bindings created
        // there resolve against its own properties.
        DataContext = this;
        InitializeComponent();

        // These inspectors wrap the shared Filter objects, and the same objects are notified and
        // refreshed in the *FilterChange methods below.
        mModelFilterInspector.Inspector = new SingleInspector(ModelFilter.Filter);
        mResultFilterInspector.Inspector = new SingleInspector(ResultFilter.Filter);
        mDesignFilterInspector.Inspector = new SingleInspector(DesignFilter.Filter);

        // Unlike the three shared filters, this filter is built per instance from the supplied
        // view.
        mMemberGraphFilter = new MemberGraphFilter(mgView);

        mMemberGraphFilterInspector.Inspector = new SingleInspector(mMemberGraphFilter);

        // When the grid is edited, a Window change is sent through the caller's callback and the
        // controller is flagged as modified.
        mGridInspector.Inspector = new GridInspector((Action)delegate
        {
            changeMessage(new Change(ChangeType.Window));
            VF.Controller.SetModificationWarning();
        }, true);
    }

    internal void OnChange(Change change)
    {
        // The mode is updated only by a ViewTypeChange whose Mode differs from the cached one.
        // Every mode-dependent property is then raised so listeners read it again. Other changes,
        // or the same mode repeated, skip this block.
        if (change is ViewTypeChange viewTypeChange && mCurrentGraphicMode != viewTypeChange.Mode)
        {
            mCurrentGraphicMode = viewTypeChange.Mode;
            OnPropertyChanged("ModifyVis");
            OnPropertyChanged("ModelFilterName");
            OnPropertyChanged("ModelFilterVis");
            OnPropertyChanged("ResultFilterVis");
            OnPropertyChanged("ResultsVis");
            OnPropertyChanged("DesignFilterVis");
            OnPropertyChanged("ReportFilterVis");
            OnPropertyChanged("MemberGraphFilterVis");
            OnPropertyChanged("DesignVis");
            OnPropertyChanged("GridVis");
        }

        // The order matters: the cached mode is already updated, so ReportViewChange sees the new
        // mode. Tab selection runs last, after all children have processed the change.
        ModelFilterChange(change);
        ResultFilterChange(change);
        mModifyControl.OnChange(change);
        mResultControl.OnChange(change);
        mDesignControl.OnChange(change);
        // The grid inspector receives only whether this is a Project change.
        GridInspector.OnChange(change.Type == ChangeType.Project);
        DesignFilterChange(change);
        ReportViewChange(change);
        MemberGraphFilterChange(change);

        SetSelectedTab(change);
    }

    private void SetSelectedTab(Change change)
    {
        // Reads BaseGraphics.ActiveViewType, not mCurrentGraphicMode. In Results mode, and for any
        // unlisted mode, the selected tab is left unchanged.
        switch (BaseGraphics.ActiveViewType)
        {
            case GraphicMode.Model:
                if (ChangeType.Selection == change.Type)
                {
                    mTabControl.SelectedIndex = 0;
                }

                break;
            case GraphicMode.Results:
                break;
            case GraphicMode.Design:
                if (ChangeType.Selection == change.Type)
                {
                    // If the control is in no tab, IndexOf gives -1, which clears the selection in
                    // WPF.
                    mTabControl.SelectedIndex = IndexOf(mDesignControl);
                }

                break;
            case GraphicMode.ReportView:
            {
                IProgramTextReport activeTextReport = VF.Controller.ActiveTextReport;
                if (change.Type == ChangeType.ReportCreated)
                {
                    // A new report with no included tables opens the available tables tab, and
                    // break leaves the switch. Otherwise the report filter tab is chosen, and that
                    // includes the case where there is no active report.
                    if (activeTextReport != null && !activeTextReport.IncludedTables.Any())
                    {
                        mTabControl.SelectedIndex = IndexOf(mAvailableTablesControl);
                        break;
                    }

                    mTabControl.SelectedIndex = IndexOf(mReportFilterInspector);
                }
                else if (change.Type == ChangeType.ReportTableSelect)
                {
                    // Selecting a table switches tabs only if the active report actually has a
                    // selected table.
                    if (activeTextReport?.SelectedTable != null)
                    {
                        mTabControl.SelectedIndex = IndexOf(mSelectedTableInspector);
                    }
                }
                else if (change is ViewTypeChange viewTypeChange && viewTypeChange.PreviousMode != GraphicMode.ReportView)
                {
                    // Entering ReportView from another mode opens the available tables tab. A
                    // ViewTypeChange that stays in ReportView leaves the tab alone.
                    mTabControl.SelectedIndex = IndexOf(mAvailableTablesControl);
                }

                break;
            }
        }
    }

    private void ModelFilterChange(Change change)
    {
        ModelFilter.Filter.OnChange(change);
        mModelFilterInspector.Inspector.Refresh();
    }

    private void ResultFilterChange(Change change)
    {
        ResultFilter.Filter.OnChange(change);
        mResultFilterInspector.Inspector.Refresh();
        // ModelFilterVis depends on ResultFilter's ShowUnDisplaced flag, so it is raised again
        // here, after the filter has absorbed the change.
        if (change is FilterChange filterChange && filterChange.ChangedProperty == "ShowUnDisplaced")
        {
            OnPropertyChanged("ModelFilterVis");
        }
    }

    private void DesignFilterChange(Change change)
    {
        DesignFilter.Filter.OnChange(change);
        mDesignFilterInspector.Inspector.Refresh();
        // The same applies to ShowModel, which controls ModelFilterVis in Design mode.
        if (change is FilterChange filterChange && filterChange.ChangedProperty == "ShowModel")
        {
            OnPropertyChanged("ModelFilterVis");
        }
    }

    private void MemberGraphFilterChange(Change change)
    {
        mMemberGraphFilter.OnChange(change);
        mMemberGraphFilterInspector.Inspector.Refresh();
    }

    private void ReportViewChange(Change change)
    {
        // The report controls receive changes only while the cached mode is ReportView.
        if (GraphicMode.ReportView == mCurrentGraphicMode)
        {
            mAvailableTablesControl.OnChange(change);
            mReportFilterInspector.OnChange(change);
            mSelectedTableInspector.OnChange(change);
            mCreateSaveReports.OnChange(change);
        }
    }

    /// <summary>
    /// Linear search for the tab whose Content is this exact object, compared by reference. It
    /// returns -1 if none matches.
    /// </summary>
    private int IndexOf(object o)
    {
        for (int i = 0; i < mTabControl.Items.Count; i++)
        {
            if (mTabControl.Items[i] is TabItem tabItem && tabItem.Content == o)
            {
                return i;
            }
        }

        return -1;
    }

    /*
     * Editing and viewing visibilities
     */

    public Visibility ModifyVis => mCurrentGraphicMode switch
    {
        GraphicMode.Model => Visibility.Visible,
        _ => Visibility.Collapsed,
    };

    /// <summary>
    /// The grid tab follows the same rule as ModifyVis and is visible only in Model mode.
    /// </summary>
    public Visibility GridVis => mCurrentGraphicMode switch
    {
        GraphicMode.Model => Visibility.Visible,
        _ => Visibility.Collapsed,
    };

    /// <summary>
    /// Header text: "Filter" in Model mode, where this is the only filter, and "Model Filter" in
    /// every other mode.
    /// </summary>
    public string ModelFilterName => mCurrentGraphicMode switch
    {
        GraphicMode.Model => "Filter",
        _ => "Model Filter",
    };

    /// <summary>
    /// Example: in Results mode with ShowUnDisplaced true, the tab is visible. In Design mode with
    /// ShowModel false, it is collapsed. ReportView and MemberGraph always collapse it.
    /// </summary>
    public Visibility ModelFilterVis => mCurrentGraphicMode switch
    {
        GraphicMode.Model => Visibility.Visible,
        GraphicMode.Results when ResultFilter.Filter.ShowUnDisplaced => Visibility.Visible,
        GraphicMode.Design when DesignFilter.Filter.ShowModel => Visibility.Visible,
        _ => Visibility.Collapsed,
    };

    /// <summary>
    /// ResultFilterVis and ResultsVis apply the identical Results-only rule.
    /// </summary>
    public Visibility ResultFilterVis
    {
        get
        {
            if (mCurrentGraphicMode == GraphicMode.Results)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
    }

    public Visibility ResultsVis
    {
        get
        {
            if (mCurrentGraphicMode == GraphicMode.Results)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
    }

    public Visibility DesignVis
    {
        get
        {
            if (mCurrentGraphicMode == GraphicMode.Design)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
    }

    public Visibility DesignFilterVis
    {
        get
        {
            if (mCurrentGraphicMode == GraphicMode.Design)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
    }

    public Visibility ReportFilterVis
    {
        get
        {
            if (mCurrentGraphicMode == GraphicMode.ReportView)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Visible only in MemberGraph mode, where the member graph filter inspector applies.
    /// </summary>
    public Visibility MemberGraphFilterVis
    {
        get
        {
            if (mCurrentGraphicMode == GraphicMode.MemberGraph)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
    }

    public GridInspector GridInspector
    {
        get
        {
            // This cast relies on the inspector assigned in the constructor. Assigning an
            // inspector of another type would make this getter throw.
            return (GridInspector)mGridInspector.Inspector;
        }
    }

    private void OnItemVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Acts only when the tab being hidden, whether Collapsed or Hidden, is the one currently
        // selected. Hiding an unselected tab changes nothing.
        if (sender is TabItem tabItem && tabItem.Visibility != Visibility.Visible && tabItem.Parent is TabControl tabControl && tabControl.SelectedItem == tabItem)
        {
            // -1 means no fallback, which is the case for any mode the switch does not list.
            int num = -1;
            switch (mCurrentGraphicMode)
            {
                case GraphicMode.Model:
                    num = 0;
                    break;
                case GraphicMode.Results:
                    num = 1;
                    break;
                case GraphicMode.Design:
                    num = 2;
                    break;
                case GraphicMode.ReportView:
                    num = 6;
                    break;
                case GraphicMode.MemberGraph:
                    num = 10;
                    break;

            }

            // Bounds check: a fallback such as 10 is ignored when the control has fewer than 11
            // tabs.
            if (num >= 0 && num < tabControl.Items.Count)
            {
                tabControl.SelectedIndex = num;
            }
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string info)
    {
        // The null-conditional skips raising the event when there are no subscribers.
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
    }
}
