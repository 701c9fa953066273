/*
 * Shows the active text report's case selections and per-type model filters as editable
 * properties, with display names, categories and descriptions taken from attributes, for a
 * property-style editor. Getters read live from VF.Controller.ActiveTextReport. Every setter sends
 * its change through VF.Controller instead of writing the report directly, and only when the value
 * actually differs. The two case selections work differently: OnChange copies them into local
 * lists, they are shown as read-only summary text, and ShowDialog edits them through a
 * multi-select table and hands the resulting list to the controller. EnumConverter and Visible
 * tell the host which labels to show for the filter enums and which rows to hide.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
using System.Windows;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Dialogs;
using System.Linq;
using IXRARIX.Data.Report;
using System.Windows.Forms;
using IXRARIX.VisualFoundation.Data.Reporting;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// UIReportFilter, a filter pseudo-object for the Plate/Wall/Office applications.
    /// </summary>
    /// <remarks>
    /// Not a Singleton, although there is only one such logical object, and that object
    /// only makes sense in the context of a document/active project environment.
    /// <para>
    /// The alternative Singleton pattern is more of recipe for disaster in such UI classes.
    /// </para>
    /// </remarks>
    public class UIReportFilter : UIObject
    {
        /// <summary>
        /// Cached copies of the report's service and result case name filters. Following the
        /// property descriptions, an empty list means all cases are reported. These copies go stale
        /// if the report changes elsewhere, until OnChange runs again.
        /// </summary>
        private List<string> mServiceCaseList;
        private List<string> mResultCaseList;
        /// <summary>
        /// One table shared by all instances. EnumConverter returns it for each of the seven filter
        /// properties, so each of them gets the same three labels mapped to ModelObjectFilter
        /// values.
        /// </summary>
        private static readonly Dictionary<string, Enum> mDataFilterMap = new Dictionary<string, Enum>
        {
            {"All", ModelObjectFilter.ShowAll},
            {"Selected", ModelObjectFilter.ShowSelected},
            {"Named", ModelObjectFilter.ShowNameMatch}
        };


        public UIReportFilter()
        {
            // Fills the case caches at once, so an active text report must already exist when this
            // object is created; the summary getters depend on these lists being set.
            OnChange();
        }

        public void OnChange()
        {
            // ToList makes fresh snapshots, so later edits to the report's own case filters are
            // not seen here until this runs again.
            mServiceCaseList = Report.ServiceCaseNameFilter.ToList();
            mResultCaseList = Report.ResultCaseNameFilter.ToList();
        }

        /// <summary>
        /// Resolved on every access, so the filter getters follow a newly activated report at once,
        /// while the cached case lists do not.
        /// </summary>
        IProgramTextReport Report => VF.Controller.ActiveTextReport;

        [DialogControl]
        [DisplayName("Service Cases")]
        [Category("Report Settings")]
        [Description("Which non-empty service cases should be included? Affects load tables. Select none to insure 'All' are reported.")]
        public string ServiceCaseList
        {
            get
            {
                // Summary text for the editor row: no names gives "All", one name shows that name,
                // and three names give "3 Service Cases".
                if (mServiceCaseList.Count == 0)
                    return "All";
                if (mServiceCaseList.Count == 1)
                    return mServiceCaseList[0];
                return $"{mServiceCaseList.Count} Service Cases";
            }
        }

        [DialogControl]
        [DisplayName("Result Cases")]
        [Category("Report Settings")]
        [Description("Which result cases should be included? Sort to help with selection in dialog. Select none to insure that 'All' are reported.")]
        public string ResultCaseList
        {
            get
            {
                // Same summary rule as ServiceCaseList, with "Result Cases" as the suffix for two
                // or more names.
                if (mResultCaseList.Count == 0)
                    return "All";
                if (mResultCaseList.Count == 1)
                    return mResultCaseList[0];
                return $"{mResultCaseList.Count} Result Cases";
            }
        }

        [DisplayName("Slab Filter")]
        [Category("Model Filters")]
        [Description("Choose whether to show all, selected, or name-matched slabs in the report.")]
        public ModelObjectFilter AreaFilter
        {
            // Reads the current setting from the report each time; nothing is cached for the model
            // filters.
            get => Report.Filter<Area>();
            set
            {
                // Compares against the live value, so assigning the same filter again makes no
                // controller call.
                if (AreaFilter != value)
                {
                    VF.Controller.ActiveReportChangeFilter<Area>(value);
                }
            }
        }

        [DisplayName("Slab Prefix")]
        [Category("Model Filters")]
        [Description("Name filter is case-sensitive.")]
        public string AreaPrefix
        {
            // String inequality is ordinal and case-sensitive, so a change in letter case alone
            // still counts as a change and goes to the controller.
            get => Report.NameFilterString<Area>();
            set
            {
                if (AreaPrefix != value)
                {
                    VF.Controller.ActiveReportChangePrefix<Area>(value);
                }
            }
        }

        [DisplayName("Plate Filter")]
        [Category("Model Filters")]
        [Description("Choose whether to show all or selected plates in the report.")]
        public ModelObjectFilter PlateFilter
        {
            get => Report.Filter<Plate>();
            set
            {
                if (PlateFilter != value)
                {
                    VF.Controller.ActiveReportChangeFilter<Plate>(value);
                }
            }
        }

        [DisplayName("Plate Prefix")]
        [Category("Model Filters")]
        [Description("Name filter is case-sensitive.")]
        public string PlatePrefix
        {
            get => Report.NameFilterString<Plate>();
            set
            {
                if (PlatePrefix != value)
                {
                    VF.Controller.ActiveReportChangePrefix<Plate>(value);
                }
            }
        }

        [DisplayName("Pile Filter")]
        [Category("Model Filters")]
        [Description("Choose whether to show all, selected, or name-matched Piles in the report.")]
        public ModelObjectFilter PileFilter
        {
            get => Report.Filter<Pile>();
            set
            {
                if (PileFilter != value)
                {
                    VF.Controller.ActiveReportChangeFilter<Pile>(value);
                }
            }
        }

        [DisplayName("Pile Prefix")]
        [Category("Model Filters")]
        [Description("Name filter is case-sensitive.")]
        public string PilePrefix
        {
            get => Report.NameFilterString<Pile>();
            set
            {
                if (PilePrefix != value)
                {
                    VF.Controller.ActiveReportChangePrefix<Pile>(value);
                }
            }
        }

        [DisplayName("Pier Filter")]
        [Category("Model Filters")]
        [Description("Choose whether to show all, selected, or name-matched Piers in the report.")]
        public ModelObjectFilter ColumnFilter
        {
            // Pier settings are exposed under Column names. EnumConverter and Visible switch on
            // nameof of these properties, so renaming one means updating those switches too.
            get => Report.Filter<Pier>();
            set
            {
                if (ColumnFilter != value)
                {
                    VF.Controller.ActiveReportChangeFilter<Pier>(value);
                }
            }
        }

        [DisplayName("Pier Prefix")]
        [Category("Model Filters")]
        [Description("Name filter is case-sensitive.")]
        public string ColumnPrefix
        {
            get => Report.NameFilterString<Pier>();
            set
            {
                if (ColumnPrefix != value)
                {
                    VF.Controller.ActiveReportChangePrefix<Pier>(value);
                }
            }
        }

        [DisplayName("Wall Filter")]
        [Category("Model Filters")]
        [Description("Choose whether to show all, selected, or name-matched walls in the report.")]
        public ModelObjectFilter WallFilter
        {
            get => Report.Filter<Wall>();
            set
            {
                if (WallFilter != value)
                {
                    VF.Controller.ActiveReportChangeFilter<Wall>(value);
                }
            }
        }

        [DisplayName("Wall Prefix")]
        [Category("Model Filters")]
        [Description("Name filter is case-sensitive.")]
        public string WallPrefix
        {
            get => Report.NameFilterString<Wall>();
            set
            {
                if (WallPrefix != value)
                {
                    VF.Controller.ActiveReportChangePrefix<Wall>(value);
                }
            }
        }

        [DisplayName("Grade Beam Filter")]
        [Category("Model Filters")]
        [Description("Choose whether to show all, selected, or name-matched grade beams in the report.")]
        public ModelObjectFilter GradeBeamFilter
        {
            get => Report.Filter<GradeBeam>();
            set
            {
                if (GradeBeamFilter != value)
                {
                    VF.Controller.ActiveReportChangeFilter<GradeBeam>(value);
                }
            }
        }

        [DisplayName("Grade Beam Prefix")]
        [Category("Model Filters")]
        [Description("Name filter is case-sensitive.")]
        public string GradeBeamPrefix
        {
            get => Report.NameFilterString<GradeBeam>();
            set
            {
                if (GradeBeamPrefix != value)
                {
                    VF.Controller.ActiveReportChangePrefix<GradeBeam>(value);
                }
            }
        }

        [DisplayName("Vertex Filter")]
        [Category("Model Filters")]
        [Description("Choose whether to show all or selected vertices in the report.")]
        public ModelObjectFilter VertexFilter
        {
            get => Report.Filter<Vertex>();
            set
            {
                if (VertexFilter != value)
                {
                    VF.Controller.ActiveReportChangeFilter<Vertex>(value);
                }
            }
        }

        [DisplayName("Vertex Prefix")]
        [Category("Model Filters")]
        [Description("Name filter is case-sensitive.")]
        public string VertexPrefix
        {
            get => Report.NameFilterString<Vertex>();
            set
            {
                if (VertexPrefix != value)
                {
                    VF.Controller.ActiveReportChangePrefix<Vertex>(value);
                }
            }
        }

        /// <summary>
        /// Returns the shared label table for the seven ModelObjectFilter properties and defers to
        /// UIObject for any other name, including the prefix and case-list properties.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(AreaFilter):
                case nameof(PlateFilter):
                case nameof(WallFilter):
                case nameof(PileFilter):
                case nameof(ColumnFilter):
                case nameof(GradeBeamFilter):
                case nameof(VertexFilter):
                    return mDataFilterMap;
            }
            return base.EnumConverter(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // With no project open, every property is hidden, the case lists included.
            if (VF.Controller.IsProjectOpen)
            {
                switch (propertyName)
                {
                    case nameof(PlatePrefix):
                        // A prefix row appears only when the project has at least one object of
                        // that type and its filter is set to ShowNameMatch, so choosing "Named" in
                        // the filter row is what reveals the prefix field. Plates are counted
                        // through Project.Model, while the other types come straight from Project.
                        return VF.Controller.Project.Model.Plates.Any() && ModelObjectFilter.ShowNameMatch == Report.Filter<Plate>();
                    case nameof(WallPrefix):
                        return VF.Controller.Project.Walls.Any() && ModelObjectFilter.ShowNameMatch == Report.Filter<Wall>();
                    case nameof(PilePrefix):
                        return VF.Controller.Project.Piles.Any() && ModelObjectFilter.ShowNameMatch == Report.Filter<Pile>();
                    case nameof(ColumnPrefix):
                        return VF.Controller.Project.Piers.Any() && ModelObjectFilter.ShowNameMatch == Report.Filter<Pier>();
                    case nameof(GradeBeamPrefix):
                        return VF.Controller.Project.GradeBeams.Any() && ModelObjectFilter.ShowNameMatch == Report.Filter<GradeBeam>();
                    case nameof(VertexPrefix):
                        return VF.Controller.Project.Vertices.Any() && ModelObjectFilter.ShowNameMatch == Report.Filter<Vertex>();
                    case nameof(AreaPrefix):
                        return VF.Controller.Project.Areas.Any() && ModelObjectFilter.ShowNameMatch == Report.Filter<Area>();
                    case nameof(PlateFilter):
                        // A filter row needs only a non-empty collection of its type, whatever the
                        // current filter value.
                        return VF.Controller.Project.Model.Plates.Any();
                    case nameof(PileFilter):
                        return VF.Controller.Project.Piles.Any();
                    case nameof(ColumnFilter):
                        return VF.Controller.Project.Piers.Any();
                    case nameof(WallFilter):
                        return VF.Controller.Project.Walls.Any();
                    case nameof(GradeBeamFilter):
                        return VF.Controller.Project.GradeBeams.Any();
                    case nameof(VertexFilter):
                        return VF.Controller.Project.Vertices.Any();
                    case nameof(AreaFilter):
                        return VF.Controller.Project.Areas.Any();
                }
                // Any other property, such as the two case lists, stays visible while a project is
                // open.
                return true;
            }
            return false;
        }

        public override void ShowDialog(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ServiceCaseList):

                    // Returns without opening anything when there is no active text report. The
                    // branches otherwise end with break, and an unrecognised property name does
                    // nothing.
                    if (Report == null)
                        return;

                    // The cached mServiceCaseList object itself goes to the dialog, and that same
                    // object is later passed to the controller, so whatever the list holds after
                    // the dialog closes is what gets applied.
                    var dialog = new MultipleSelectionTableDialog(
                        "Select Load Cases",
                        "Select load cases to report:",
                        new ServiceCaseTable(),
                        mServiceCaseList);
                    // ShowDialog returns a nullable bool; a null result counts as Cancel, and only
                    // true applies the selection.
                    if (dialog.ShowDialog() ?? false)
                        VF.Controller.ActiveReportServiceCaseFilter(mServiceCaseList);
                    break;
                case nameof(ResultCaseList):

                    if (Report == null)
                        return;

                    // Mirrors the service case branch, using the result case table and list.
                    var otherdialog = new MultipleSelectionTableDialog(
                        "Select Result Cases",
                        "Select result cases to report:",
                        new ResultCaseTable(),
                        mResultCaseList);
                    if (otherdialog.ShowDialog() ?? false)
                        VF.Controller.ActiveReportResultCaseFilter(mResultCaseList);
                    break;
            }
        }
    }
}
