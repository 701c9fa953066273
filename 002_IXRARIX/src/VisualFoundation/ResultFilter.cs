/*
 * Holds the display settings for analysis results in the foundation view as one shared instance.
 * These settings cover which result case is shown, whether displaced and undisplaced shapes and
 * loads are drawn, which element types appear, and which slab, grade beam and pile quantities,
 * legends, labels and color bands apply. OnChange and InitializeResultCases rebuild the list of
 * selectable result cases from the open project, and the selection is kept only while it is still
 * in that list. Visible decides which settings the property grid offers and which result objects
 * get drawn, based on the project's results and the other settings. Write and Read persist the
 * settings in a fixed field order guarded by version numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;


using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;

using IXRARIX.Data;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Meshing;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System.Collections.Immutable;
using IXRARIX.Core.Engineering.Results;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// Gets its property-grid and change plumbing from BaseFilter. The settings normally live in
    /// the one instance returned by Filter, while copies made with the copy constructor carry the
    /// same field values.
    /// </summary>
    public class ResultFilter : BaseFilter
    {
        #region Data
        /// <summary>
        /// The selected case can still hold a value after the option list is cleared, but
        /// VisibleResultCase reports only a case that is present in mResultCases.
        /// </summary>
        ResultCase mVisibleResultCase = null;
        /// <summary>
        /// Holds one entry per project result, labelled with its FullName. It is readonly so that
        /// bindings to VisibleResultCaseOptions keep the same collection while it is cleared and
        /// refilled.
        /// </summary>
        readonly ObservableCollection<DisplayRC<ResultCase>> mResultCases = new ObservableCollection<DisplayRC<ResultCase>>();
        bool mShowUnDisplaced;
        bool mShowDisplaced;
        double mDisplacementFactor = 0.1;
        bool mShowLoads = true;
        bool mShowGradeBeams = true;
        bool mShowWalls = true;
        bool mShowSlab = true;
        bool mShowSlabShrink;
        bool mShowPiles = true;
        /// <summary>
        /// The enum fields are written to the stream as integers, so the order of each enum's
        /// members fixes what saved data means.
        /// </summary>
        SlabResultType mSlabResult = SlabResultType.Bearing;
        bool mSlabResultLegend = true;

        GradeBeamResultType mGradeBeamResult = GradeBeamResultType.Mz;
        bool mGradeBeamExtremeLabels = true;
        bool mGradeBeamResultLegend = true;
        bool mUseGradeBeamColorBands = false;
        /// <summary>
        /// Each band count defaults to 3, the lower end of the range declared on the public
        /// band-count properties.
        /// </summary>
        int mGradeBeamResultColorBands = 3;

        /// <summary>
        /// The pile and area-side band settings are copied by CopyFilter and persisted by Write and
        /// Read like the other settings.
        /// </summary>
        bool mUsePileColorBands = false;
        int mPileResultColorBands = 3;

        bool mUseSlabColorBands = false;
        int mSlabResultColorBands = 3;

        bool mUseAreaSideColorBands = false;
        int mAreaSideResultColorBands = 3;

        bool mShowGradeBeamShrink;

        PileResultType mPileResult = PileResultType.Force;
        bool mPileExtremeLabels = true;
        bool mPileResultLegend = true;

        #endregion Data

        #region Constructors

        /// <summary>
        /// Private, so outside code gets a default-valued instance only through Filter.
        /// </summary>
        ResultFilter()
        {}

        /// <summary>
        /// The base class copies its own state first, then CopyFilter copies every field declared
        /// here.
        /// </summary>
        public ResultFilter(ResultFilter f) : base(f) { CopyFilter(f); }

        /// <summary>
        /// Copies every setting field, including the selected case, but not mResultCases. A copy
        /// made through the constructor therefore starts with an empty option list, and
        /// ReplaceFilter keeps the shared instance's existing list.
        /// </summary>
        void CopyFilter(ResultFilter f)
        {
            mVisibleResultCase = f.mVisibleResultCase;
            mShowUnDisplaced = f.mShowUnDisplaced;
            mShowDisplaced = f.mShowDisplaced;
            mDisplacementFactor = f.mDisplacementFactor;
            mShowLoads = f.mShowLoads;
            mShowGradeBeams = f.mShowGradeBeams;
            mShowWalls = f.mShowWalls;
            mShowSlab = f.mShowSlab;
            mShowSlabShrink = f.mShowSlabShrink;
            mShowPiles = f.mShowPiles;
            mSlabResult = f.mSlabResult;
            mSlabResultLegend = f.mSlabResultLegend;
            mGradeBeamResult = f.mGradeBeamResult;
            mGradeBeamExtremeLabels = f.mGradeBeamExtremeLabels;
            mGradeBeamResultLegend = f.GradeBeamResultLegend;
            mUseGradeBeamColorBands = f.mUseGradeBeamColorBands;
            mGradeBeamResultColorBands = f.mGradeBeamResultColorBands;
            mUsePileColorBands = f.mUsePileColorBands;
            mPileResultColorBands = f.mPileResultColorBands;
            mUseSlabColorBands = f.mUseSlabColorBands;
            mSlabResultColorBands = f.mSlabResultColorBands;
            mUseAreaSideColorBands = f.mUseAreaSideColorBands;
            mAreaSideResultColorBands = f.mAreaSideResultColorBands;
            mShowGradeBeamShrink = f.mShowGradeBeamShrink;
            mPileResult = f.mPileResult;
            mPileExtremeLabels = f.mPileExtremeLabels;
            mPileResultLegend = f.mPileResultLegend;
        }
        #endregion Constructors

        /// <summary>
        /// Overwrites the shared instance's settings with those of filter, then raises one filter
        /// change through the base class instead of one per field. It uses mInstance directly, so
        /// Filter must have been read since the last ResetInstance.
        /// </summary>
        public static void ReplaceFilter(ResultFilter filter)
        {
            mInstance.CopyFilter(filter);
            mInstance.OnFilterPropertyChanged("PlateResultType", typeof(ResultFilter));
        }

        #region  Singleton Access

        static ResultFilter mInstance = null;
        [Browsable(false)]
        public static ResultFilter Filter
        {
            // Creates the instance on first access, and again after ResetInstance has set it to
            // null.
            get
            {
                if ( mInstance == null)
                {
                    mInstance = new ResultFilter();
                }
                return mInstance; 
            }
        }

         
        /// <summary>
        /// Detaches and empties the current option list before dropping the instance, so the next
        /// Filter access yields fresh defaults.
        /// </summary>
        public  static void ResetInstance()
        {
            mInstance?.ClearResults();
            mInstance = null;
        }
        #endregion 

        public void InitializeResultCases()
        {
            ClearResults();
            // With no open project, the list stays empty and mVisibleResultCase is left as it was.
            if ( !VF.Controller.IsProjectOpen )
            {
                return;
            }
            // Builds one entry per project result, in the project's order, with FullName as the
            // label shown to the user.
            mResultCases.AddRange(VF.Controller.Project.Results.Select(r => new DisplayRC<ResultCase>(r, r.FullName)));
            // Keeps the previous selection if that case (compared with ==) is among the new
            // entries, otherwise falls back to the first entry, or null when there are no results.
            // For example, with results A and B and B selected, B stays selected; if B was
            // removed, A becomes selected. The field is set directly, so no VisibleResultCase
            // change is raised here.
            if (!mResultCases.Any(c => c.Case == mVisibleResultCase))
            {
                mVisibleResultCase = mResultCases.FirstOrDefault()?.Case;
            }
        }

        /// <summary>
        /// Sets each entry's Case to null before emptying the collection, so DisplayRC objects
        /// still held elsewhere no longer point at a ResultCase.
        /// </summary>
        void ClearResults()
        {
            foreach ( var c in mResultCases)
            {
                c.Case = null;
            }
            mResultCases.Clear();
        }

        #region Change

        /// <summary>
        /// Structural, analysis and project changes rebuild the case list. Name-filter changes
        /// re-announce the matching Show property so that element type is redrawn, and a closed
        /// project empties the list.
        /// </summary>
        public void OnChange(Change change)
        {
            if (VF.Controller.IsProjectOpen)
            {
                // A window change counts only when it is not a FilterChange, so editing a filter
                // does not rebuild the list and re-pick the selection.
                if( change.Type == ChangeType.AnalysisDone || change.DeleteAnalysisResults || change.Type == ChangeType.Project || change.Type == ChangeType.Data || (change.Type == ChangeType.Window && !(change is FilterChange)))
                {
                    InitializeResultCases();
                }
                else if (change is FilterChange)
                {
                    // Each name filter maps to the Show property of the element type it affects;
                    // other filter properties cause no action here.
                    if ( ((FilterChange)change).ChangedProperty == "GradeBeamNameFilter" )
                    {
                        OnFilterPropertyChanged("ShowGradeBeams", typeof(ResultFilter));
                    }
                    else if (((FilterChange)change).ChangedProperty == "PileNameFilter")
                    {
                        OnFilterPropertyChanged("ShowPiles", typeof(ResultFilter));
                    }
                    else if (((FilterChange)change).ChangedProperty == "SlabNameFilter")
                    {
                        OnFilterPropertyChanged("ShowSlab", typeof(ResultFilter));
                    }
                }
            }
            else
            {
                // With no project open, every change just empties the option list.
                ClearResults();
            }
        }
        #endregion Change

        #region Result Properties

        [Browsable(false)]
        public ObservableCollection<DisplayRC<ResultCase>> VisibleResultCaseOptions => mResultCases;
        /// <summary>
        /// Looks up the entry whose Case is the selected case. It returns null when the list has
        /// been cleared or the selection is no longer offered.
        /// </summary>
        [Browsable(false)]
        public DisplayRC<ResultCase> VisibleDisplayRC
        {
            // c?.Case keeps a null entry in the collection from throwing during the search.
            get { return mResultCases.FirstOrDefault(c => c?.Case == mVisibleResultCase); }
            // Goes through VisibleResultCase, so the same membership and null checks apply to
            // selections made by entry.
            set { VisibleResultCase = value?.Case; }
        }

        [Browsable(false)]
        public ResultCase VisibleResultCase
        {
            // Reads through the list rather than the field, so a case that is no longer offered
            // reads as null.
            get { return VisibleDisplayRC?.Case; }
            set
            {
                // A null value is ignored, so the selection cannot be cleared through this setter.
                if (value != null)
                {
                    // Accepts only cases currently offered, and raises a change only on a real
                    // switch of case.
                    if (mResultCases.Select(c => c.Case).Contains(value) && mVisibleResultCase != value)
                    {
                        mVisibleResultCase = value;
                        OnFilterPropertyChanged("VisibleResultCase", typeof(ResultFilter));
                    }
                }
            }
        }
        [Description("Show or hide undisplaced shape")]
        [Category("Results")]
        [DisplayName("Overlay Undisplaced")]
        public bool ShowUnDisplaced
        {
            get { return mShowUnDisplaced; }
            set
            {
                // As in every setter of this class, the notification is raised only when the
                // stored value actually changes, so assigning the same value does nothing.
                if (mShowUnDisplaced != value)
                {
                    mShowUnDisplaced = value;
                    OnFilterPropertyChanged("ShowUnDisplaced", typeof(ResultFilter));
                }
            }

        }

        [Description("Show or hide displaced shape")]
        [Category("Results")]
        [DisplayName("Displaced")]
        public bool ShowDisplaced
        {
            get { return mShowDisplaced; }
            set
            {
                if (mShowDisplaced != value)
                {
                    mShowDisplaced = value;
                    OnFilterPropertyChanged("ShowDisplaced", typeof(ResultFilter));
                }
            }
        }

        [Description("Displacements will be amplified in the display such that the maximum displacement used will be this factor times the structure width/depth/height.")]
        [Category("Results")]
        [DisplayName("Factor")]
        [Units(Core.Units.ETUnit.UNITLESS_UNIT, Core.Units.ETUnitRange.ANY_VALUE)]
        public double DisplacementFactor
        {
            get { return mDisplacementFactor; }
            set
            {
                if (mDisplacementFactor != value)
                {
                    mDisplacementFactor = value;
                    OnFilterPropertyChanged("DisplacementFactor", typeof(ResultFilter));
                }
            }
        }

        /// <summary>
        /// The grid offers this switch only while the undisplaced overlay is on, per Visible.
        /// </summary>
        [Description("Show or hide contributing loads.")]
        [DisplayName("Show Loads")]
        [Category("Results")]
        public bool ShowLoads
        {
            get { return mShowLoads; }
            set
            {
                if (mShowLoads != value)
                {
                    mShowLoads = value;
                    OnFilterPropertyChanged("ShowLoads", typeof(ResultFilter));
                }
            }
        }

        /// <summary>
        /// ShowGradeBeams, ShowSlab and ShowPiles also gate their result categories: turning one
        /// off hides that whole group of result settings in Visible.
        /// </summary>
        [Description("Show or hide grade beams in the graphic view.  Shift+Click to \r\nonly show grade beams.")]
        [DisplayName("Grade Beams")]
        [BooleanText("Shown", "Hidden")]
        [Category("Show or Hide Deformed")]
        public bool ShowGradeBeams
        {
            get { return mShowGradeBeams; }
            set
            {
                if (mShowGradeBeams != value)
                {
                    mShowGradeBeams = value;
                    OnFilterPropertyChanged("ShowGradeBeams", typeof(ResultFilter));
                }
            }
        }

        /// <summary>
        /// Offered only when some result holds a member result whose Member source is Wall; unlike
        /// the other Show switches, it gates no result category.
        /// </summary>
        [Description("Show or hide walls in the graphic view.  Shift+Click to \r\nonly show walls.")]
        [BooleanText("Shown", "Hidden")]
        [DisplayName("Walls")]
        [Category("Show or Hide Deformed")]
        public bool ShowWalls
        {
            get { return mShowWalls; }
            set
            {
                if (mShowWalls != value)
                {
                    mShowWalls = value;
                    OnFilterPropertyChanged("ShowWalls", typeof(ResultFilter));
                }
            }
        }

        [Description("Show or hide slab results in the graphic view.  Shift+Click to \r\nonly show slabs.")]
        [DisplayName("Slab")]
        [BooleanText("Shown", "Hidden")]
        [Category("Show or Hide Deformed")]
        public bool ShowSlab
        {
            get { return mShowSlab; }
            set
            {
                if (mShowSlab != value)
                {
                    mShowSlab = value;
                    OnFilterPropertyChanged("ShowSlab", typeof(ResultFilter));
                }
            }
        }

        [Description("Show or hide piles in the graphic view.  Shift+Click to \r\nonly show piles.")]
        [DisplayName("Piles")]
        [BooleanText("Shown", "Hidden")]
        [Category("Show or Hide Deformed")]
        public bool ShowPiles
        {
            get { return mShowPiles; }
            set
            {
                if (mShowPiles != value)
                {
                    mShowPiles = value;
                    OnFilterPropertyChanged("ShowPiles", typeof(ResultFilter));
                }
            }
        }

        #endregion 

        /// <summary>
        /// Maps the labels shown to the user to enum values, and EnumConverter hands it out for
        /// SlabResult. Saved data stores the integer, not these keys.
        /// </summary>
        public static readonly Dictionary<string, Enum> mSlabResultConverter = new Dictionary<string, Enum>
        {
            { "None",SlabResultType.None }, {"dz (local)", SlabResultType.dz }, { "MX (global)", SlabResultType.MX }, { "MY (global)", SlabResultType.MY },
            { "MXY (global)", SlabResultType.MXY },
            { "VX (global)", SlabResultType.VX }, { "VY (global)", SlabResultType.VY }, { "Bearing", SlabResultType.Bearing }
        };

        /// <summary>
        /// MXY comes after Bearing, so the integers stored for the earlier members keep their
        /// meaning. New members must likewise be appended, not inserted.
        /// </summary>
        public enum SlabResultType { None, dz, MX, MY, VX, VY, Bearing, MXY }

        #region Slab Results
        [DisplayName("Result Type")]
        [Category("Slab Results")]
        public SlabResultType SlabResult
        {
            get
            {
                return mSlabResult;
            }
            set
            {
                if (mSlabResult != value)
                {
                    mSlabResult = value;
                    OnFilterPropertyChanged("SlabResult");
                }
            }
        }

        [DisplayName("Legend")]
        [Category("Slab Results")]
        public bool SlabResultLegend
        {
            get { return mSlabResultLegend; }
            set
            {
                if (mSlabResultLegend != value)
                {
                    mSlabResultLegend = value;
                    OnFilterPropertyChanged("SlabResultLegend");
                }
            }
        }
        [DisplayName("Element Boundaries")]
        [BooleanText("Yes", "No")]
        [Category("Slab Results")]
        [Description("Draws slab elements slightly smaller so that you can see \r\nall sides of the element.  This may help you to see holes in the mesh more easily.")]
        public bool ShowSlabShrink
        {
            get { return mShowSlabShrink; }
            set
            {
                if (mShowSlabShrink != value)
                {
                    mShowSlabShrink = value;
                    OnFilterPropertyChanged("ShowSlabShrink", typeof(ResultFilter));
                }
            }
        }

        [Category("Slab Results")]
        [DisplayName("Color Bands")]
        [Description("Use distinct color bands for color display of slab results.")]
        public bool UseSlabResultColorBands
        {
            get { return mUseSlabColorBands; }
            set
            {
                if (mUseSlabColorBands != value)
                {
                    mUseSlabColorBands = value;
                    OnFilterPropertyChanged("UseSlabResultColorBands");
                }
            }
        }

        /// <summary>
        /// The setter stores any int; the 3 to 10 range comes only from the attribute, and Read
        /// stores whatever integer the stream holds.
        /// </summary>
        [Category("Slab Results")]
        [Description("The number of color bands to use.")]
        [DisplayName("# Color Bands")]
        [IntValueRange(minimum: 3, maximum: 10)]
        public int SlabResultColorBands
        {
            get { return mSlabResultColorBands; }
            set
            {
                if (mSlabResultColorBands != value)
                {
                    mSlabResultColorBands = value;
                    OnFilterPropertyChanged("SlabResultColorBands");
                }
            }
        }

        /// <summary>
        /// Fixed text for a dialog control; ShowDialog answers this property name with usage
        /// instructions.
        /// </summary>
        [Description("Drag your mouse with left button down to get a moment/shear diagram for slab results.")]
        [DialogControl]
        [DisplayName("Slab M/V Diagrams")]
        [Category("Slab Results")]
        public string MomentShearDiagramButton => "Instructions";

        /// <summary>
        /// Finds the first plate result of the selected case whose model object contains pt, then
        /// samples it at pt's X and Y. Returns null when no case is selected or no plate result
        /// contains the point.
        /// </summary>
        public IPlateResultLocation VisiblePlateResultAtPoint(IPoint3D pt)
        {
            var r = VisibleResultCase?.PlateResults.FirstOrDefault(pr => pr.ModelObject.IsPointContained(pt));
            if (r == null)
            {
                return null;
            }
            return r.ResultAtPoint(pt.X, pt.Y);
        }
        #endregion
        #region Grade Beam Results
        public enum GradeBeamResultType { None, Dz, Vy, Mz, Mx }
        [DisplayName("Result Type")]
        [Category("Grade Beam Results")]
        public GradeBeamResultType GradeBeamResult
        {
            // Reports None while the grade beam result category is hidden, but keeps the stored
            // choice, which Write still saves. The empty property name matches no case in
            // Visible's property switch, so only the category check and base.Visible decide.
            get
            {
                if (!Visible("", "Grade Beam Results"))
                {
                    return GradeBeamResultType.None;
                }
                return mGradeBeamResult;
            }
            set
            {
                if (mGradeBeamResult != value)
                {
                    mGradeBeamResult = value;
                    OnFilterPropertyChanged("GradeBeamResult");
                }
            }
        }

        [DisplayName("Color Bands")]
        [Category("Grade Beam Results")]
        [Description("Use distinct color bands for color display of grade beam results.")]
        public bool UseGradeBeamResultColorBands
        {
            get { return mUseGradeBeamColorBands; }
            set
            {
                if (mUseGradeBeamColorBands != value)
                {
                    mUseGradeBeamColorBands = value;
                    OnFilterPropertyChanged("UseGradeBeamResultColorBands");
                }
            }
        }

        [Description("The number of color bands to use.")]
        [Category("Grade Beam Results")]
        [DisplayName("# Color Bands")]
        [IntValueRange(minimum: 3, maximum: 10)]
        public int GradeBeamResultColorBands
        {
            get { return mGradeBeamResultColorBands; }
            set
            {
                if (mGradeBeamResultColorBands != value)
                {
                    mGradeBeamResultColorBands = value;
                    OnFilterPropertyChanged("GradeBeamResultColorBands");
                }
            }
        }

        [DisplayName("Extreme Labels")]
        [Category("Grade Beam Results")]
        public bool GradeBeamResultExtremeLabels
        {
            get
            {
                return mGradeBeamExtremeLabels;
            }
            set
            {
                if (mGradeBeamExtremeLabels != value)
                {
                    mGradeBeamExtremeLabels = value;
                    OnFilterPropertyChanged("GradeBeamResultExtremeLabels");
                }
            }
        }
        [DisplayName("Legend")]
        [Category("Grade Beam Results")]
        public bool GradeBeamResultLegend
        {
            get
            {
                return mGradeBeamResultLegend;
            }
            set
            {
                if (mGradeBeamResultLegend != value)
                {
                    mGradeBeamResultLegend = value;
                    OnFilterPropertyChanged("GradeBeamResultLegend");
                }
            }
        }

        [Description("Pulls grade beams back to show ends")]
        [Browsable(false)]
        [Category("Grade Beam Results")]
        [DisplayName("Shrink")]
        [BooleanText("Yes", "No")]
        public bool ShowGradeBeamShrink
        {
            get { return mShowGradeBeamShrink; }
            set
            {
                if (mShowGradeBeamShrink != value)
                {
                    mShowGradeBeamShrink = value;
                    OnFilterPropertyChanged("ShowGradeBeamShrink", typeof(ResultFilter));
                }
            }
        }
        #endregion

        /// <summary>
        /// Label map for GradeBeamResult; the Mx member is labelled as the torsion moment.
        /// </summary>
        public static readonly Dictionary<string, Enum> mGradeBeamResultConverter = new Dictionary<string, Enum>
        {
            { "None",GradeBeamResultType.None }, { "Grade Beam Dz, displacement", GradeBeamResultType.Dz }, { "Grade Beam Vy, shear force", GradeBeamResultType.Vy }, { "Grade Beam Mz, moment", GradeBeamResultType.Mz }, { "Grade Beam Torsion, moment", GradeBeamResultType.Mx }
        };

        public static readonly Dictionary<string, Enum> mPileResultConverter = new Dictionary<string, Enum>
        {
            { "None", PileResultType.None }, { "Axial Force", PileResultType.Force }, { "Displacement", PileResultType.Displacement }
        };

        /// <summary>
        /// Write stores these values as integers, so the member order is part of the saved layout.
        /// </summary>
        public enum PileResultType { None, Force, Displacement }
        #region Pile Results

        [DisplayName("Label Values")]
        [Category("Pile Results")]
        public bool PileResultExtremeLabels
        {
            get { return mPileExtremeLabels; }
            set
            {
                if (mPileExtremeLabels != value)
                {
                    mPileExtremeLabels = value;
                    OnFilterPropertyChanged("PileResultExtremeLabels");
                }
            }
        }

        #endregion

        #region Visible
        /// <summary>
        /// With a project open, a category check runs first and can hide a whole group, then a
        /// property-specific rule may decide, and any name not matched falls through to the base
        /// class. With no project open, the base class alone decides.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (VF.Controller.IsProjectOpen)
            {
                switch (categoryName)
                {
                    case "Slab Results":
                        // For example, a project whose results contain no plate results hides
                        // every Slab Results property, even with ShowSlab on.
                        if (!mShowSlab || !VF.Controller.Project.Results.Any(r => r.PlateResults.Count() > 0))
                        {
                            return false;
                        }
                        break;
                    case "Grade Beam Results":
                        if (!mShowGradeBeams || !VF.Controller.Project.Results.Any(r => r.MemberResults.Count() > 0))
                        {
                            return false;
                        }
                        break;
                    case "Pile Results":
                        if (!mShowPiles || !VF.Controller.Project.Results.Any(r => r.PileResults.Count() > 0))
                        {
                            return false;
                        }
                        break;
                }

                switch (propertyName)
                {
                    case "ResultCase":
                        return true;
                    case "ShowDisplaced":
                        return VisibleResultCase != null;
                    case "DisplacementFactor":
                        return VisibleResultCase != null && mShowDisplaced;
                    case "ShowLoads":
                        return ShowUnDisplaced;
                    case "ShowSlab":
                        // Offered only when some result case has a plate result on a MeshedPlate.
                        return VF.Controller.Project.Results.Any(r => r.PlateResults.Any(nr => nr.ModelObject is MeshedPlate));
                    case "ShowGradeBeams":
                        // Counts only members whose source is GradeBeam; wall members are tested
                        // in the next case.
                        return VF.Controller.Project.Results.Any(r => r.MemberResults.Any(mr => mr.DataObject is Member && ((Member)mr.DataObject).Source == MemberSource.GradeBeam));
                    case "ShowWalls":
                        return VF.Controller.Project.Results.Any(r => r.MemberResults.Any(mr => mr.DataObject is Member && ((Member)mr.DataObject).Source == MemberSource.Wall));
                    case "ShowPiles":
                        return VF.Controller.Project.Results.Any(r => r.PileResults.Count() > 0);
                    case "UseSlabResultColorBands":
                        // Band settings appear only once a result quantity is chosen, and the band
                        // count only once banding is on. For example, SlabResult = Bearing with
                        // banding off shows Color Bands but not # Color Bands.
                        return mSlabResult != SlabResultType.None;
                    case "SlabResultColorBands":
                        return mSlabResult != SlabResultType.None && mUseSlabColorBands;
                    case "ShowGradeBeamShrink":
                        return mShowGradeBeams;
                    case "GradeBeamResultDisplay":
                    case "GradeBeamResultExtremeLabels":
                        return mGradeBeamResult != GradeBeamResultType.None;
                    case "UseGradeBeamResultColorBands":
                        return mGradeBeamResult != GradeBeamResultType.None;
                    case "GradeBeamResultColorBands":
                        return mGradeBeamResult != GradeBeamResultType.None && mUseGradeBeamColorBands;
                    case "PileResultDisplay":
                    case "PileResultExtremeLabels":
                        return mPileResult != PileResultType.None;
                    case "UsePileResultColorBands":
                        return mPileResult != PileResultType.None;
                    case "PileResultColorBands":
                        return mPileResult != PileResultType.None && mUsePileColorBands;

                    case "SlabResultLegend":
                        // These two rules read the shared Filter instance rather than this object.
                        // They also need at least one area or grade beam in the project.
                        return Filter.SlabResult != SlabResultType.None && VF.Controller.Project.Areas.Count() >= 1;
                    case "GradeBeamResultLegend":
                        return Filter.GradeBeamResult != GradeBeamResultType.None && VF.Controller.Project.GradeBeams.Count() >= 1;
                }
            }
            return base.Visible(propertyName, categoryName);
        }
        #endregion
        /// <summary>
        /// Supplies label-to-enum maps for the grid; any other property name falls back to the base
        /// class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "SlabResult": return mSlabResultConverter;
                case "GradeBeamResult": return mGradeBeamResultConverter;
                default: return base.EnumConverter(propertyName);
            }
        }

        #region Filter Override 
        /// <summary>
        /// Data that is not a Result passes. A Result is judged by the model filter's name rules
        /// applied to its underlying data object, so result display follows the model's name
        /// filters.
        /// </summary>
        public override bool PassesNameFilter(IBaseData data)
        {
            var o = data as Result;
            return o == null || ModelFilter.Filter.PassesNameFilter(o.DataObject);
        }

        /// <summary>
        /// A result is drawn only if it belongs to the selected case and the base filter also
        /// accepts it; with no selected case, nothing passes.
        /// </summary>
        public override bool Visible(IBaseData dataObj)
        {
            return dataObj is Result && mVisibleResultCase != null && mVisibleResultCase.Contains((Result)dataObj) && base.Visible(dataObj);
        }
        #endregion Filter Override 

        #region Dialog

        /// <summary>
        /// Shows the drawing instructions for the diagram control, and still lets the base class
        /// handle the same name.
        /// </summary>
        public override void ShowDialog(string propertyName)
        {
            if (propertyName == "MomentShearDiagramButton")
            {
                MessageBox.Show("To draw moment and shear diagrams, drag the mouse across the results view with left button down.  The line may be drawn either vertically or horizontally.", "VisualFoundation", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            base.ShowDialog(propertyName);
        }
        #endregion Dialog

        #region IReadWrite
        /// <summary>
        /// Writes a version marker, the base state, this class's fields in a fixed order, and the
        /// marker again. Read must consume them in the same order, so any field added here needs a
        /// matching versioned read.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20170918);// VAResultFilter::mcurrentVersion

            base.Write(stream);
            stream.Write(mShowDisplaced);
            stream.Write(mDisplacementFactor);
            stream.Write(mShowWalls);
            stream.Write(mShowGradeBeams);
            stream.Write(mShowPiles);
            stream.Write(mShowUnDisplaced);
            stream.Write(mShowLoads);
            stream.Write((Int32)mSlabResult);
            stream.Write(mSlabResultLegend);
            stream.Write((Int32)mGradeBeamResult);
            stream.Write(mGradeBeamExtremeLabels);
            stream.Write(mGradeBeamResultLegend);
            stream.Write((Int32)mPileResult);
            stream.Write(mPileExtremeLabels);
            stream.Write(mPileResultLegend);
            // mShowSlab follows the pile settings directly; the extra boolean that Read skips for
            // layouts before 20170914 is not written.
            stream.Write(mShowSlab);
            stream.Write(mShowGradeBeamShrink);
            stream.Write(mShowSlabShrink);
            stream.Write(mUseGradeBeamColorBands);
            stream.Write(mGradeBeamResultColorBands);
            stream.Write(mUseSlabColorBands);
            stream.Write(mSlabResultColorBands);
            stream.Write(mUsePileColorBands);
            stream.Write(mPileResultColorBands);
            stream.Write(mUseAreaSideColorBands);
            stream.Write(mAreaSideResultColorBands);
            stream.Write(20170918);// VAResultFilter::mcurrentVersion
        }


        /// <summary>
        /// CheckVersion returns the stored version, which selects which optional groups are
        /// present. Fields whose group is absent keep their current values rather than being reset
        /// to defaults.
        /// </summary>
        public override void Read(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "VAResultFilter", 20170918);
            base.Read(stream);
            mShowDisplaced = stream.ReadBoolean();
            mDisplacementFactor = stream.ReadDouble();
            mShowWalls = stream.ReadBoolean();
            // Layouts before 20170914 stored one extra boolean here; it is read and discarded so
            // the following reads stay aligned.
            if (version < 20170914)
            {
                var b = stream.ReadBoolean();
            }

            mShowGradeBeams = stream.ReadBoolean();
            mShowPiles = stream.ReadBoolean();
            // Traced for a block with version 20150513: this group is read, and the legacy and
            // pre-20170914 booleans are consumed and discarded. The groups for 20150928 and later
            // are not read, so ShowSlab, both shrink flags and all color band settings keep their
            // existing values.
            if (version >= 20150513)
            {
                mShowUnDisplaced = stream.ReadBoolean();
                mShowLoads = stream.ReadBoolean();
                // Casts the stored integer back using the same member order that Write used.
                mSlabResult = (SlabResultType)stream.ReadInt32();
                mSlabResultLegend = stream.ReadBoolean();
                mGradeBeamResult = (GradeBeamResultType)stream.ReadInt32();
                mGradeBeamExtremeLabels = stream.ReadBoolean();
                mGradeBeamResultLegend = stream.ReadBoolean();
                // Layouts before the current one held eight booleans here that are now read and
                // discarded.
                if (version < 20170918)
                {
                    stream.ReadBoolean();
                    stream.ReadBoolean();
                    stream.ReadBoolean();
                    stream.ReadBoolean();
                    stream.ReadBoolean();
                    stream.ReadBoolean();
                    stream.ReadBoolean();
                    stream.ReadBoolean();
                }

                mPileResult = (PileResultType)stream.ReadInt32();
                mPileExtremeLabels = stream.ReadBoolean();
                mPileResultLegend = stream.ReadBoolean();
            }
            if (version >= 20150928)
            {
                // Another discarded boolean that only layouts before 20170914 contain, placed
                // ahead of ShowSlab.
                if (version < 20170914)
                {
                    Boolean show = stream.ReadBoolean();
                }
                mShowSlab = stream.ReadBoolean();
            }
            if (version >= 20151008)
            {
                mShowGradeBeamShrink = stream.ReadBoolean();
                mShowSlabShrink = stream.ReadBoolean();
            }
            // The band settings are read in the same order Write emits them: grade beam, slab,
            // pile, then area side.
            if (version >= 20160210)
            {
                mUseGradeBeamColorBands = stream.ReadBoolean();
                mGradeBeamResultColorBands = stream.ReadInt32();
                mUseSlabColorBands = stream.ReadBoolean();
                mSlabResultColorBands = stream.ReadInt32();
                mUsePileColorBands = stream.ReadBoolean();
                mPileResultColorBands = stream.ReadInt32();
                mUseAreaSideColorBands = stream.ReadBoolean();
                mAreaSideResultColorBands = stream.ReadInt32();
            }
            // Pairs with the trailing marker that Write emits after the last field.
            ReadFile.DoubleCheckVersion(stream, version);
            // Announces the change only after every field is loaded, so listeners never see a
            // partly read filter.
            OnPropertyChanged("");
        }
        #endregion IReadWrite

    }

}
