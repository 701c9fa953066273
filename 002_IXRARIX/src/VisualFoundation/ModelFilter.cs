/*
 * Holds the display settings that decide which model objects, labels and loads the model graphic
 * views draw, exposed as property-grid rows through category, display-name and description
 * attributes. A shared instance is reached through Filter, and ReplaceFilter copies another
 * filter's settings into it so anything bound to that object keeps working. Each setter stores its
 * field only when the value differs and then raises change notices, sometimes under several names
 * because the load getters combine several flags. OnChange rebuilds the ordered service case list
 * from the open project. Visible picks which grid rows appear, PassesNameFilter routes each object
 * to its type's name filter, and Write and Read serialize every setting in one fixed order.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.VisualFoundation
{
    /// <summary>
    /// Provides filtering used in the Model Displays.  Has a singleton pattern, so only one exists
    /// at a time ... the View classes use it to determine if an object should be drawn at all.  Any
    /// graphic property (color, etc.) is not managed here
    /// </summary>
    public class ModelFilter : BaseFilter
    {
        /// <summary>
        /// Written before and after the settings in Write and handed to ReadFile.CheckVersion in
        /// Read. Read compares the version found in the file with fixed thresholds to decide which
        /// legacy values to skip and which newer fields to expect. Any change to the field order in
        /// Write needs a new value here and a matching branch in Read, or files saved under the old
        /// layout are read out of step.
        /// </summary>
        private const int ModelFilterVersion = 20241001;

        /// <summary>
        /// Flags that no constructor sets start false by C# default, so every label and detail
        /// switch begins off. The constructors turn on only the object-level switches, the column
        /// and dimension lines, the vertices and the load switches.
        /// </summary>
        private bool mShowGradeBeams;
        private bool mShowGradeBeamName;
        /// <summary>
        /// Each per-type name filter is created in both constructors, consulted by
        /// PassesNameFilter, exposed as text through its NameFilter property and saved through its
        /// own Write and Read.
        /// </summary>
        private NameFilter mGradeBeamNameFilter;
        private bool mShowGradeBeamShape;
        private bool mShowGradeBeamMaterial;
        private bool mShowGradeBeamOrientation;
        private bool mShowGradeBeamLength;
        private bool mShowGradeBeamWeight;
        private bool mShowGradeBeamShrink;
        private bool mShowPiles;
        private bool mShowPileName;
        private NameFilter mPileNameFilter;
        private bool mShowPileShape;
        private bool mShowPiers;
        private bool mShowPierName;
        private NameFilter mPierNameFilter;
        private bool mShowPierShape;
        private bool mShowWalls;
        private bool mShowWallName;
        private NameFilter mWallNameFilter;
        private bool mShowWallThickness;
        private bool mShowWallMaterial;
        private bool mShowWallArea;
        private bool mShowWallWeight;
        private bool mShowWallShrink;
        private bool mShowCompoundWalls;
        private bool mShowCompoundWallName;
        private NameFilter mCompoundWallNameFilter;
        private bool mShowCompoundWallThickness;
        private bool mShowCompoundWallMaterial;
        private bool mShowCompoundWallArea;
        private bool mShowCompoundWallWeight;
        private bool mShowCompoundWallShrink;
        private bool mShowColumnLines;
        private bool mShowDimensionLines;
        private bool mShowAreas;
        private bool mShowAreaName;
        private NameFilter mAreaNameFilter;
        private bool mShowAreaThickness;
        private bool mShowAreaMaterial;
        private bool mShowAreaArea;
        private bool mShowAreaWeight;
        private bool mShowAreaSubgradeModulus;
        private bool mShowAreaShrink;
        private bool mShowAreaVertices;
        private bool mShowAreaVertexNames;
        /// <summary>
        /// Tested in PassesNameFilter for Vertex objects and saved right after the vertex flags.
        /// </summary>
        private NameFilter mVertexNameFilter;
        private bool mShowMeshedPlates;
        private bool mShowLoads;
        private bool mShowPierLoads;
        private bool mShowGradeBeamLoads;
        private bool mShowWallLoads;
        private bool mShowAreaLoads;
        private bool mShowLoadValues;
        /// <summary>
        /// When true, the per-type load getters stop requiring their object type to be shown.
        /// TriggerHiddenLoads rewrites it with its own current value to force the load notices to
        /// fire again.
        /// </summary>
        private bool mLoadsOnHiddenObjects;
        /// <summary>
        /// Snap counts are held as int but exposed as double through the SnapPoints properties,
        /// which truncate on set. All three start from Preferences.DefaultSnapPoints.
        /// </summary>
        private int mGradeBeamSnaps;
        private int mWallSnaps;
        private int mAreaSnaps;
        /// <summary>
        /// Holds the ID of the chosen service case rather than a reference, so the choice survives
        /// OnChange clearing and refilling mServiceCases. The constructors and ResetVisibleCase
        /// assign -2, and VisibleServiceCase looks the ID up in the current list on every read.
        /// </summary>
        private int mVisibleServiceCase;
        /// <summary>
        /// Readonly, so the collection handed out by VisibleLoadCaseOptions is the same object for
        /// the life of the instance. OnChange clears and refills it in place, and bound views
        /// follow through the ObservableCollection notices rather than needing a new reference.
        /// </summary>
        private readonly ObservableCollection<LoadCase> mServiceCases;
        /// <summary>
        /// Starts at the DrawMode value numbered zero. It is saved as an int and cast back in Read.
        /// </summary>
        private DrawMode mDrawMode;
        /// <summary>
        /// Backing field for the shared instance. Filter creates it lazily, ReplaceFilter
        /// overwrites its contents and ResetInstance drops it.
        /// </summary>
        private static ModelFilter mInstance;

        /// <summary>
        /// we really want this to act like a singleton.  This is the instance
        /// of the singleton, use Filter to get to it.
        /// </summary>
        private ModelFilter() : base()
        {
            //set the defaults
            mShowGradeBeams = true;
            // The name filters must exist before PassesNameFilter, Write or Read run, because each
            // of those calls straight into them without a null test.
            mGradeBeamNameFilter = new NameFilter();
            mShowPiles = true;
            mPileNameFilter = new NameFilter();
            mShowPiers = true;
            mPierNameFilter = new NameFilter();
            mShowWalls = true;
            mWallNameFilter = new NameFilter();
            mShowCompoundWalls = true;
            mCompoundWallNameFilter = new NameFilter();
            mShowColumnLines = true;
            mShowDimensionLines = true;
            mShowAreas = true;
            mAreaNameFilter = new NameFilter();
            mShowAreaVertices = true;
            mVertexNameFilter = new NameFilter();
            mShowLoads = true;
            mShowPierLoads = true;
            mShowGradeBeamLoads = true;
            mShowWallLoads = true;
            mShowAreaLoads = true;
            // The preference is read once, at construction. A later change to the preference
            // leaves the counts in an existing instance as they were.
            mGradeBeamSnaps = Preferences.DefaultSnapPoints.IntValue;
            mWallSnaps = Preferences.DefaultSnapPoints.IntValue;
            mAreaSnaps = Preferences.DefaultSnapPoints.IntValue;
            // -2 marks that no case is chosen yet. The OnChange call at the end of this
            // constructor replaces it with the first listed case's ID when a project is open and
            // has service cases.
            mVisibleServiceCase = -2;
            mServiceCases = new ObservableCollection<LoadCase>();
            // Running OnChange here fills mServiceCases at once, so the first Filter read after a
            // project opens already has its case list. With no project open, the list is simply
            // cleared and stays empty.
            OnChange(new Change(ChangeType.Project));
        }

        /// <summary>
        /// makes a copy of another modelfilter.  You have to do this rather than "copy" because the 
        /// manipulators are bound to the instance.
        /// </summary>
        /// <param name="f"></param>
        public ModelFilter(ModelFilter f) : base(f)
        {
            //set the defaults
            mShowGradeBeams = true;
            // These defaults match the private constructor's. CopyFilter then overwrites every one
            // of these fields with f's values; mServiceCases is the one field set here that
            // CopyFilter leaves untouched.
            mGradeBeamNameFilter = new NameFilter();
            mShowPiles = true;
            mPileNameFilter = new NameFilter();
            mShowPiers = true;
            mPierNameFilter = new NameFilter();
            mShowWalls = true;
            mWallNameFilter = new NameFilter();
            mShowCompoundWalls = true;
            mCompoundWallNameFilter = new NameFilter();
            mShowColumnLines = true;
            mShowDimensionLines = true;
            mShowAreas = true;
            mAreaNameFilter = new NameFilter();
            mShowAreaVertices = true;
            mVertexNameFilter = new NameFilter();
            mShowLoads = true;
            mShowPierLoads = true;
            mShowGradeBeamLoads = true;
            mShowWallLoads = true;
            mShowAreaLoads = true;
            mGradeBeamSnaps = Preferences.DefaultSnapPoints.IntValue;
            mWallSnaps = Preferences.DefaultSnapPoints.IntValue;
            mAreaSnaps = Preferences.DefaultSnapPoints.IntValue;
            mVisibleServiceCase = -2;
            // Unlike the private constructor, no OnChange call follows. A copy's case list
            // therefore stays empty until OnChange is called on it, and only the chosen case ID is
            // carried over by CopyFilter.
            mServiceCases = new ObservableCollection<LoadCase>();
            //copy the values passed
            CopyFilter(f);
        }

        /// <summary>
        /// copies a filter - can't just say mFilter = filter because we are bound to the instance
        /// </summary>
        /// <param name="f"></param>
        void CopyFilter(ModelFilter f)
        {
            // Assigns every setting field from f, including the draw mode and the chosen case ID,
            // but not mServiceCases, which is readonly. It raises no change notices; callers that
            // need the UI refreshed, such as ReplaceFilter, raise them afterwards. A setting added
            // to the class needs a line here as well as in Write and Read, or copies keep the
            // constructor's default for it.
            this.mShowGradeBeams = f.mShowGradeBeams;
            this.mShowGradeBeamName = f.mShowGradeBeamName;
            this.mGradeBeamNameFilter = f.mGradeBeamNameFilter;
            this.mShowGradeBeamShape = f.mShowGradeBeamShape;
            this.mShowGradeBeamMaterial = f.mShowGradeBeamMaterial;
            this.mShowGradeBeamOrientation = f.mShowGradeBeamOrientation;
            this.mShowGradeBeamLength = f.mShowGradeBeamLength;
            this.mShowGradeBeamWeight = f.mShowGradeBeamWeight;
            this.mShowGradeBeamShrink = f.mShowGradeBeamShrink;
            this.mShowPiles = f.mShowPiles;
            this.mShowPileName = f.mShowPileName;
            this.mPileNameFilter = f.mPileNameFilter;
            this.mShowPileShape = f.mShowPileShape;
            this.mShowPiers = f.mShowPiers;
            this.mShowPierName = f.mShowPierName;
            this.mPierNameFilter = f.mPierNameFilter;
            this.mShowPierShape = f.mShowPierShape;
            this.mShowWalls = f.mShowWalls;
            this.mShowWallName = f.mShowWallName;
            this.mWallNameFilter = f.mWallNameFilter;
            this.mShowWallThickness = f.mShowWallThickness;
            this.mShowWallMaterial = f.mShowWallMaterial;
            this.mShowWallArea = f.mShowWallArea;
            this.mShowWallWeight = f.mShowWallWeight;
            this.mShowWallShrink = f.mShowWallShrink;
            this.mShowCompoundWalls = f.mShowCompoundWalls;
            this.mShowCompoundWallName = f.mShowCompoundWallName;
            this.mCompoundWallNameFilter = f.mCompoundWallNameFilter;
            this.mShowCompoundWallThickness = f.mShowCompoundWallThickness;
            this.mShowCompoundWallMaterial = f.mShowCompoundWallMaterial;
            this.mShowCompoundWallArea = f.mShowCompoundWallArea;
            this.mShowCompoundWallWeight = f.mShowCompoundWallWeight;
            this.mShowCompoundWallShrink = f.mShowCompoundWallShrink;
            this.mShowColumnLines = f.mShowColumnLines;
            this.mShowDimensionLines = f.mShowDimensionLines;
            this.mShowAreas = f.mShowAreas;
            this.mShowAreaName = f.mShowAreaName;
            this.mAreaNameFilter = f.mAreaNameFilter;
            this.mShowAreaThickness = f.mShowAreaThickness;
            this.mShowAreaMaterial = f.mShowAreaMaterial;
            this.mShowAreaArea = f.mShowAreaArea;
            this.mShowAreaWeight = f.mShowAreaWeight;
            this.mShowAreaSubgradeModulus = f.mShowAreaSubgradeModulus;
            this.mShowAreaShrink = f.mShowAreaShrink;
            this.mShowAreaVertices = f.mShowAreaVertices;
            this.mShowAreaVertexNames = f.mShowAreaVertexNames;
            this.mVertexNameFilter = f.mVertexNameFilter;
            this.mShowMeshedPlates = f.mShowMeshedPlates;
            this.mShowLoads = f.mShowLoads;
            this.mShowPierLoads = f.mShowPierLoads;
            this.mShowGradeBeamLoads = f.mShowGradeBeamLoads;
            this.mShowWallLoads = f.mShowWallLoads;
            this.mShowAreaLoads = f.mShowAreaLoads;
            this.mShowLoadValues = f.mShowLoadValues;
            this.mLoadsOnHiddenObjects = f.mLoadsOnHiddenObjects;
            this.mGradeBeamSnaps = f.mGradeBeamSnaps;
            this.mWallSnaps = f.mWallSnaps;
            this.mAreaSnaps = f.mAreaSnaps;
            // Only the ID crosses over. Whether a case with that ID exists in this instance's own
            // list is settled by the next OnChange or VisibleServiceCase lookup.
            this.mVisibleServiceCase = f.mVisibleServiceCase;
            this.mDrawMode = f.mDrawMode;
        }

        /// <summary>
        /// Copies filter into the existing shared instance instead of swapping mInstance, so
        /// handlers and bindings attached to that object stay valid. mInstance is dereferenced
        /// directly, so Filter must already have created it.
        /// </summary>
        public static void ReplaceFilter(ModelFilter filter)
        {
            mInstance.CopyFilter(filter);

            // After the bulk copy, only these notices go out: ShowAreas here and, through
            // LoadPropertyChanged, the five load names. Other properties changed by CopyFilter are
            // not announced at this point.
            mInstance.OnFilterPropertyChanged(nameof(ShowAreas), typeof(string));
            mInstance.LoadPropertyChanged();
        }

        /// <summary>
        /// singleton
        /// </summary>
        [Browsable(false)]
        public static ModelFilter Filter
        {
            get
            {
                // The first read constructs the instance, which also loads the service cases
                // through OnChange. Every later read returns that same object until ResetInstance
                // clears it.
                if (mInstance == null)
                {
                    mInstance = new ModelFilter();
                }
                return mInstance;
            }
        }

        public static void ResetInstance()
        {
            if (mInstance != null)
            {
                // The list is emptied before the reference is dropped, so any view still bound to
                // the old VisibleLoadCaseOptions collection shows no cases. The next Filter read
                // builds a new instance with fresh defaults.
                mInstance.mServiceCases.Clear();
                mInstance = null;
            }
        }

        /// <summary>
        /// Force the model or results filter to default to displaying the first service case found when next displayed
        /// </summary>
        public void ResetVisibleCase()
        {
            // VisibleServiceCase then looks up ID -2 until OnChange next runs for a Data or
            // Project change. If no listed case has that ID, OnChange picks the first case in its
            // ordered list.
            mVisibleServiceCase = -2;
        }

        #region Show or Hide

        /// <summary>
        /// should we show column lines
        /// </summary>
        [Category("Show or Hide"), DisplayName("Column Lines"), Description("Show or hide column lines in the graphic view."), BooleanText("Shown", "Hidden")]
        public bool ShowColumnLines
        {
            get { return mShowColumnLines; }
            set
            {
                // Both line setters also announce ShowColumnLinesOrDimensionLines, because that
                // read-only property is derived from these two flags and raises no notice of its
                // own.
                if (mShowColumnLines != value)
                {
                    mShowColumnLines = value;
                    OnFilterPropertyChanged("ShowColumnLines");
                    OnFilterPropertyChanged("ShowColumnLinesOrDimensionLines");
                }
            }
        }

        /// <summary>
        /// should we show dimension lines
        /// </summary>
        [Category("Show or Hide"), DisplayName("Dimension Lines"), Description("Show or hide dimension lines in the graphic view."), BooleanText("Shown", "Hidden")]
        public bool ShowDimensionLines
        {
            get { return mShowDimensionLines; }
            set
            {
                if (mShowDimensionLines != value)
                {
                    mShowDimensionLines = value;
                    OnFilterPropertyChanged("ShowDimensionLines");
                    OnFilterPropertyChanged("ShowColumnLinesOrDimensionLines");
                }
            }
        }

        /// <summary>
        /// should we show one of the dimension line
        /// </summary>
        [Browsable(false)]
        public bool ShowColumnLinesOrDimensionLines
        {
            // True when either kind of line is on. For example, column lines off and dimension
            // lines on gives true; only both off gives false.
            get { return ShowColumnLines || ShowDimensionLines; }
        }

        /// <summary>
        /// should we show grade beams
        /// </summary>
        [Category("Show or Hide"), DisplayName("Grade Beams"), Description("Show or hide grade beams in the graphic view.  Shift+Click to only \r\nshow grade beams."), BooleanText("Shown", "Hidden")]
        public bool ShowGradeBeams
        {
            get { return mShowGradeBeams; }
            set
            {
                // ShowGradeBeamLoads is announced as well because its getter requires
                // mShowGradeBeams unless loads on hidden objects are allowed. Hiding beams can
                // therefore hide their loads without the load flag changing.
                if (mShowGradeBeams != value)
                {
                    mShowGradeBeams = value;
                    OnFilterPropertyChanged("ShowGradeBeams");
                    OnFilterPropertyChanged("ShowGradeBeamLoads");
                }
            }
        }

        /// <summary>
        /// should we show piers
        /// </summary>
        [Category("Show or Hide"), DisplayName("Piers"), Description("Show or hide piers in the graphic view.  Shift+Click to only \r\nshow piers."), BooleanText("Shown", "Hidden")]
        public bool ShowPiers
        {
            get { return mShowPiers; }
            set
            {
                if (mShowPiers != value)
                {
                    mShowPiers = value;
                    OnFilterPropertyChanged("ShowPiers");
                }
            }
        }

        /// <summary>
        /// should we show piles
        /// </summary>
        [Category("Show or Hide"), DisplayName("Piles"), Description("Show or hide piles in the graphic view.  Shift+Click to only \r\nshow piles."), BooleanText("Shown", "Hidden")]
        public bool ShowPiles
        {
            get { return mShowPiles; }
            set
            {
                if (mShowPiles != value)
                {
                    mShowPiles = value;
                    OnFilterPropertyChanged("ShowPiles");
                }
            }
        }

        /// <summary>
        /// should we show walls
        /// </summary>
        [Category("Show or Hide"), DisplayName("Walls"), Description("Show or hide walls in the graphic view.  Shift+Click to \r\nonly show walls."), BooleanText("Shown", "Hidden")]
        public bool ShowWalls
        {
            get { return mShowWalls; }
            set
            {
                if (mShowWalls != value)
                {
                    mShowWalls = value;
                    // Walls and compound walls both also announce ShowWallPressure and
                    // ShowWallThermal, so any listener keyed to those names re-reads when either
                    // wall kind is shown or hidden.
                    OnFilterPropertyChanged("ShowWalls");
                    OnFilterPropertyChanged("ShowWallPressure");
                    OnFilterPropertyChanged("ShowWallThermal");
                }
            }
        }

        /// <summary>
        /// should we show compound walls
        /// </summary>
        [Category("Show or Hide"), DisplayName("Compound Walls"), Description("Show or hide compound wall groups in the graphic view.  Shift+Click to \r\nonly show walls."), BooleanText("Shown", "Hidden")]
        public bool ShowCompoundWalls
        {
            get { return mShowCompoundWalls; }
            set
            {
                if (mShowCompoundWalls != value)
                {
                    mShowCompoundWalls = value;
                    OnFilterPropertyChanged("ShowCompoundWalls");
                    OnFilterPropertyChanged("ShowWallPressure");
                    OnFilterPropertyChanged("ShowWallThermal");
                }
            }
        }

        /// <summary>
        /// should we show area boundaries
        /// </summary>
        [Category("Show or Hide"), DisplayName("Slabs"), Description("Show or hide slab boundaries in the graphic view.  Shift+Click to only \r\nshow areas."), BooleanText("Shown", "Hidden")]
        public bool ShowAreas
        {
            get { return mShowAreas; }
            set
            {
                if (mShowAreas != value)
                {
                    mShowAreas = value;
                    OnFilterPropertyChanged("ShowAreas");
                }
            }
        }

        #endregion Show or Hide

        #region Load Filtering

        /// <summary>
        /// should we show loads
        /// </summary>
        [Category("Show or Hide"), DisplayName("Loads"), Description("Show or hide loads in the graphic view and filter options for loads."), BooleanText("Shown", "Hidden")]
        public bool ShowLoads
        {
            get { return mShowLoads; }
            set
            {
                // Goes through LoadPropertyChanged because each per-type load getter ANDs in
                // mShowLoads. Turning loads off changes what all four return even though their own
                // fields are untouched.
                if (mShowLoads != value)
                {
                    mShowLoads = value;
                    LoadPropertyChanged();
                }
            }
        }

        /// <summary>
        /// private method for triggering all the load properties to update every time any load
        /// property has been updated
        /// </summary>
        private void LoadPropertyChanged()
        {
            // Announces the master load switch and the four per-type load properties together. It
            // is used by the ShowLoads setter, by TriggerHiddenLoads through ShowLoads, and by
            // ReplaceFilter.
            OnFilterPropertyChanged("ShowLoads");
            OnFilterPropertyChanged("ShowAreaLoads");
            OnFilterPropertyChanged("ShowPierLoads");
            OnFilterPropertyChanged("ShowWallLoads");
            OnFilterPropertyChanged("ShowGradeBeamLoads");
        }

        #endregion Load Filtering

        #region Grade Beam Filtering

        /// <summary>
        /// should we show grade beam names
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("Name"), Description("Displays grade beam names.  Hint: Good names make it easier to keep \r\ntrack of results.  There are also powerful name filtering options available."), BooleanText("Shown", "Hidden")]
        public bool ShowGradeBeamName
        {
            get { return mShowGradeBeamName; }
            set
            {
                if (mShowGradeBeamName != value)
                {
                    mShowGradeBeamName = value;
                    OnFilterPropertyChanged("ShowGradeBeamName");
                }
            }
        }

        /// <summary>
        /// gets or sets the grade beam name filter
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("  Name Filter"), Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        public string GradeBeamNameFilter
        {
            get { return mGradeBeamNameFilter.FilterString; }
            set
            {
                // The change test compares against FilterString, the same value the getter
                // returns, so assigning the current text again does nothing. After SetFilter,
                // TriggerHiddenLoads is passed the current hidden-loads flag. That leaves the
                // settings as they were but re-raises the load notices, so loads on objects the
                // new filter shows or hides are redrawn.
                if (mGradeBeamNameFilter.FilterString != value)
                {
                    mGradeBeamNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("GradeBeamNameFilter");
                    TriggerHiddenLoads(mLoadsOnHiddenObjects);
                }
            }
        }

        /// <summary>
        /// should we show grade beam shape names
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("Shape"), Description("Displays the name of the grade beam shape.  For example, W12x14 or SS2x4."), BooleanText("Shown", "Hidden")]
        public bool ShowGradeBeamShape
        {
            get { return mShowGradeBeamShape; }
            set
            {
                if (mShowGradeBeamShape != value)
                {
                    mShowGradeBeamShape = value;
                    OnFilterPropertyChanged("ShowGradeBeamShape");
                }
            }
        }

        /// <summary>
        /// should we show grade beam materials
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("Material"), Description("Displays the material name.  Steel, Wood, Concrete, \r\nAluminum, Masonry, or Other."), BooleanText("Shown", "Hidden")]
        public bool ShowGradeBeamMaterial
        {
            get { return mShowGradeBeamMaterial; }
            set
            {
                if (mShowGradeBeamMaterial != value)
                {
                    mShowGradeBeamMaterial = value;
                    OnFilterPropertyChanged("ShowGradeBeamMaterial");
                }
            }
        }

        /// <summary>
        /// should we show grade beam lenghts
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("Length"), Description("Displays the length of each grade beam as a numeric label."), BooleanText("Shown", "Hidden")]
        public bool ShowGradeBeamLength
        {
            get { return mShowGradeBeamLength; }
            set
            {
                if (mShowGradeBeamLength != value)
                {
                    mShowGradeBeamLength = value;
                    OnFilterPropertyChanged("ShowGradeBeamLength");
                }
            }
        }

        /// <summary>
        /// should we show grade beam weights
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("Weight"), Description("Displays a weight value on each grade beam."), BooleanText("Shown", "Hidden")]
        public bool ShowGradeBeamWeight
        {
            get { return mShowGradeBeamWeight; }
            set
            {
                if (mShowGradeBeamWeight != value)
                {
                    mShowGradeBeamWeight = value;
                    OnFilterPropertyChanged("ShowGradeBeamWeight");
                }
            }
        }

        /// <summary>
        /// should nodes be shrunk to reveal ends (mostly for display purposes)
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("Shrink"), Description("Pulls grade beam back to show end points"), BooleanText("Yes", "No")]
        public bool ShowGradeBeamShrink
        {
            get { return mShowGradeBeamShrink; }
            set
            {
                if (mShowGradeBeamShrink != value)
                {
                    mShowGradeBeamShrink = value;
                    OnFilterPropertyChanged("ShowGradeBeamShrink");
                }
            }
        }

        /// <summary>
        /// gets or sets the number of snap points along each grade beam
        /// </summary>
        [Category("Grade Beam Details"), DisplayName("Snap Points"), Description("The count of evenly spaced internal points that may be snapped to."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 10)]
        public double GradeBeamSnapPoints
        {
            get { return mGradeBeamSnaps; }
            set
            {
                // The property is double for the grid's Units editor, but the count is stored as
                // int. The cast truncates toward zero, so 3.9 stores 3, and setting 3.4 while 3 is
                // stored raises no notice. The 0 to 10 range lives in the Units attribute; the
                // setter does no clamping of its own.
                if (mGradeBeamSnaps != (int)value)
                {
                    mGradeBeamSnaps = (int)value;
                    OnFilterPropertyChanged("GradeBeamSnapPoints");
                }
            }
        }

        #endregion Grade Beam Filtering

        #region Pile Filtering

        /// <summary>
        /// should we show pile names
        /// </summary>
        [Category("Pile Details"), DisplayName("Name"), Description("Displays pile names.  Hint: Good names make it \r\neasier to keep track of results.  There are also powerful name filtering options available."), BooleanText("Shown", "Hidden")]
        public bool ShowPileName
        {
            get { return mShowPileName; }
            set
            {
                if (mShowPileName != value)
                {
                    mShowPileName = value;
                    OnFilterPropertyChanged("ShowPileName");
                }
            }
        }

        /// <summary>
        /// gets or sets the pile name filter
        /// </summary>
        [Category("Pile Details"), DisplayName("  Name Filter"), Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        public string PileNameFilter
        {
            get { return mPileNameFilter.FilterString; }
            set
            {
                // Follows the grade beam pattern: compare the text, rebuild through SetFilter,
                // announce, then refresh the loads through TriggerHiddenLoads.
                if (mPileNameFilter.FilterString != value)
                {
                    mPileNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("PileNameFilter");
                    TriggerHiddenLoads(mLoadsOnHiddenObjects);
                }
            }
        }

        /// <summary>
        /// should we show pile shape names
        /// </summary>
        [Category("Pile Details"), DisplayName("Shape"), Description("Displays the name of the pile shape."), BooleanText("Shown", "Hidden")]
        public bool ShowPileShape
        {
            get { return mShowPileShape; }
            set
            {
                if (mShowPileShape != value)
                {
                    mShowPileShape = value;
                    OnFilterPropertyChanged("ShowPileShape");
                }
            }
        }

        #endregion Pile Filtering

        #region Pier Filtering

        /// <summary>
        /// should we show pier names
        /// </summary>
        [Category("Pier Details"), DisplayName("Name"), Description("Displays pier names.  Hint: Good names make it \r\neasier to keep track of results.  There are also powerful name filtering options available."), BooleanText("Shown", "Hidden")]
        public bool ShowPierName
        {
            get { return mShowPierName; }
            set
            {
                if (mShowPierName != value)
                {
                    mShowPierName = value;
                    OnFilterPropertyChanged("ShowPierName");
                }
            }
        }

        /// <summary>
        /// gets or sets the pier name filter
        /// </summary>
        [Category("Pier Details"), DisplayName("  Name Filter"), Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        public string PierNameFilter
        {
            get { return mPierNameFilter.FilterString; }
            set
            {
                // The pier filter text is compared, rebuilt and announced in the same way,
                // followed by the same load refresh.
                if (mPierNameFilter.FilterString != value)
                {
                    mPierNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("PierNameFilter");
                    TriggerHiddenLoads(mLoadsOnHiddenObjects);
                }
            }
        }

        /// <summary>
        /// should we show pier shape names
        /// </summary>
        [Category("Pier Details"), DisplayName("Shape"), Description("Displays the name of the pier shape."), BooleanText("Shown", "Hidden")]
        public bool ShowPierShape
        {
            get { return mShowPierShape; }
            set
            {
                if (mShowPierShape != value)
                {
                    mShowPierShape = value;
                    OnFilterPropertyChanged("ShowPierShape");
                }
            }
        }
        #endregion Pier Filtering

        #region Wall Filtering

        /// <summary>
        /// should we show wall names
        /// </summary>
        [Category("Wall Details"), DisplayName("Name"), Description("Displays wall names on each and every wall.  This can get \r\nugly very quickly if you have a lot of walls.  Hint: With walls it is very good to use the Model | Rename \r\nfunction to name walls systematically.  Select walls and name them in groups, such as W for wall, B for base, \r\netc.  This will help you filter the display and locate results."), BooleanText("Shown", "Hidden")]
        public bool ShowWallName
        {
            get { return mShowWallName; }
            set
            {
                if (mShowWallName != value)
                {
                    mShowWallName = value;
                    OnFilterPropertyChanged("ShowWallName");
                }
            }
        }

        /// <summary>
        /// gets or sets the wall name filter
        /// </summary>
        [Category("Wall Details"), DisplayName("  Name Filter"), Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        public string WallNameFilter
        {
            get { return mWallNameFilter.FilterString; }
            set
            {
                // Changing wall name filtering can hide walls that carry loads, so the load
                // refresh follows the notice here too.
                if (mWallNameFilter.FilterString != value)
                {
                    mWallNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("WallNameFilter");
                    TriggerHiddenLoads(mLoadsOnHiddenObjects);
                }
            }
        }

        /// <summary>
        /// should we show wall thickness values
        /// </summary>
        [Category("Wall Details"), DisplayName("Thickness"), Description("Displays the wall thickness value in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowWallThickness
        {
            get { return mShowWallThickness; }
            set
            {
                if (mShowWallThickness != value)
                {
                    mShowWallThickness = value;
                    OnFilterPropertyChanged("ShowWallThickness");
                }
            }
        }

        /// <summary>
        /// should we show wall materials
        /// </summary>
        [Category("Wall Details"), DisplayName("Material"), Description("Displays the material of wall elements.  Steel, Wood, \r\nConcrete, Aluminum, Masonry, or Other."), BooleanText("Shown", "Hidden")]
        public bool ShowWallMaterial
        {
            get { return mShowWallMaterial; }
            set
            {
                if (mShowWallMaterial != value)
                {
                    mShowWallMaterial = value;
                    OnFilterPropertyChanged("ShowWallMaterial");
                }
            }
        }

        /// <summary>
        /// should we show area (should be in square whatever units)
        /// </summary>
        [Category("Wall Details"), DisplayName("Area"), Description("Displays labels showing the surface area of each wall element."), BooleanText("Shown", "Hidden")]
        public bool ShowWallArea
        {
            get { return mShowWallArea; }
            set
            {
                if (mShowWallArea != value)
                {
                    mShowWallArea = value;
                    OnFilterPropertyChanged("ShowWallArea");
                }
            }
        }

        /// <summary>
        /// should we show it
        /// </summary>
        [Category("Wall Details"), DisplayName("Weight"), Description("Displays the weight of each wall element in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowWallWeight
        {
            get { return mShowWallWeight; }
            set
            {
                if (mShowWallWeight != value)
                {
                    mShowWallWeight = value;
                    OnFilterPropertyChanged("ShowWallWeight");
                }
            }
        }

        /// <summary>
        /// should nodes be shrunk to reveal ends (mostly for display purposes)
        /// </summary>
        [Category("Wall Details"), DisplayName("Shrink"), Description("Draws wall elements slightly smaller so that you can see \r\nall sides of the wall.  This may help you to see holes in the mesh more easily, or to work with end points\r\nwithout selecting wall."), BooleanText("Yes", "No")]
        public bool ShowWallShrink
        {
            get { return mShowWallShrink; }
            set
            {
                if (mShowWallShrink != value)
                {
                    mShowWallShrink = value;
                    OnFilterPropertyChanged("ShowWallShrink");
                }
            }
        }

        /// <summary>
        /// gets or sets the number of snap points along each wall
        /// </summary>
        [Category("Wall Details"), DisplayName("Snap Points"), Description("The count of evenly spaced internal points that may be snapped to."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 10)]
        public double WallSnapPoints
        {
            get { return mWallSnaps; }
            set
            {
                // Same truncating int cast as the grade beam snap count: 2.7 stores 2 and raises a
                // notice only if 2 was not already stored.
                if (mWallSnaps != (int)value)
                {
                    mWallSnaps = (int)value;
                    OnFilterPropertyChanged("WallSnapPoints");
                }
            }
        }
        #endregion Wall Filtering

        #region Compound Wall Filtering

        /// <summary>
        /// should we show compound wall names
        /// </summary>
        [Category("Compound Wall Details"), DisplayName("Name"), Description("Displays compound wall names on each and every wall.  This can get \r\nugly very quickly if you have a lot of compound walls.  Hint: With compound walls it is very good to use the Model | Rename \r\nfunction to name compound walls systematically.  Select compound walls and name them in groups, such as W for wall, B for base, \r\netc.  This will help you filter the display and locate results."), BooleanText("Shown", "Hidden")]
        public bool ShowCompoundWallName
        {
            get { return mShowCompoundWallName; }
            set
            {
                if (mShowCompoundWallName != value)
                {
                    mShowCompoundWallName = value;
                    OnFilterPropertyChanged("ShowCompoundWallName");
                }
            }
        }

        /// <summary>
        /// gets or sets the compound wall name filter
        /// </summary>
        [Category("Compound Wall Details"), DisplayName("  Name Filter"), Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        public string CompoundWallNameFilter
        {
            get { return mCompoundWallNameFilter.FilterString; }
            set
            {
                // Compound walls keep their own filter, separate from plain walls, and
                // PassesNameFilter consults it before the wall filter.
                if (mCompoundWallNameFilter.FilterString != value)
                {
                    mCompoundWallNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("CompoundWallNameFilter");
                    TriggerHiddenLoads(mLoadsOnHiddenObjects);
                }
            }
        }

        /// <summary>
        /// should we show compound wall thickness values
        /// </summary>
        [Category("Compound Wall Details"), DisplayName("Thickness"), Description("Displays the compound wall thickness value in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowCompoundWallThickness
        {
            get { return mShowCompoundWallThickness; }
            set
            {
                if (mShowCompoundWallThickness != value)
                {
                    mShowCompoundWallThickness = value;
                    OnFilterPropertyChanged("ShowCompoundWallThickness");
                }
            }
        }

        /// <summary>
        /// should we show compound wall materials
        /// </summary>
        [Category("Compound Wall Details"), DisplayName("Material"), Description("Displays the material of compound wall elements.  Steel, Wood, \r\nConcrete, Aluminum, Masonry, or Other."), BooleanText("Shown", "Hidden")]
        public bool ShowCompoundWallMaterial
        {
            get { return mShowCompoundWallMaterial; }
            set
            {
                if (mShowCompoundWallMaterial != value)
                {
                    mShowCompoundWallMaterial = value;
                    OnFilterPropertyChanged("ShowCompoundWallMaterial");
                }
            }
        }

        /// <summary>
        /// should we show area (should be in square whatever units)
        /// </summary>
        [Category("Compound Wall Details"), DisplayName("Area"), Description("Displays labels showing the surface area of each compound wall element."), BooleanText("Shown", "Hidden")]
        public bool ShowCompoundWallArea
        {
            get { return mShowCompoundWallArea; }
            set
            {
                if (mShowCompoundWallArea != value)
                {
                    mShowCompoundWallArea = value;
                    OnFilterPropertyChanged("ShowCompoundWallArea");
                }
            }
        }

        /// <summary>
        /// should we show it
        /// </summary>
        [Category("Compound Wall Details"), DisplayName("Weight"), Description("Displays the weight of each compound wall element in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowCompoundWallWeight
        {
            get { return mShowCompoundWallWeight; }
            set
            {
                if (mShowCompoundWallWeight != value)
                {
                    mShowCompoundWallWeight = value;
                    OnFilterPropertyChanged("ShowCompoundWallWeight");
                }
            }
        }
        #endregion Compound Wall Filtering

        #region Slab Filtering

        /// <summary>
        /// should we show area names
        /// </summary>
        [Category("Slab Details"), DisplayName("Name"), Description("Displays area names on each area."), BooleanText("Shown", "Hidden")]
        public bool ShowAreaName
        {
            get { return mShowAreaName; }
            set
            {
                if (mShowAreaName != value)
                {
                    mShowAreaName = value;
                    OnFilterPropertyChanged("ShowAreaName");
                }
            }
        }

        /// <summary>
        /// gets or sets the area name filter
        /// </summary>
        [Category("Slab Details"), DisplayName("  Name Filter"), Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
        public string AreaNameFilter
        {
            get { return mAreaNameFilter.FilterString; }
            set
            {
                // Area name filtering follows the same compare, rebuild, announce and load-refresh
                // sequence as the other name filters.
                if (mAreaNameFilter.FilterString != value)
                {
                    mAreaNameFilter.SetFilter(value);
                    OnFilterPropertyChanged("AreaNameFilter");
                    TriggerHiddenLoads(mLoadsOnHiddenObjects);
                }
            }
        }

        /// <summary>
        /// should we show area thickness values
        /// </summary>
        [Category("Slab Details"), DisplayName("Thickness"), Description("Displays area thickness values in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowAreaThickness
        {
            get { return mShowAreaThickness; }
            set
            {
                if (mShowAreaThickness != value)
                {
                    mShowAreaThickness = value;
                    OnFilterPropertyChanged("ShowAreaThickness");
                }
            }
        }

        /// <summary>
        /// should we show area materials
        /// </summary>
        [Category("Slab Details"), DisplayName("Material"), Description("Displays material of area elements.  Steel, Wood, Concrete, \r\nAluminum, Masonry, or Other."), BooleanText("Shown", "Hidden")]
        public bool ShowAreaMaterial
        {
            get { return mShowAreaMaterial; }
            set
            {
                if (mShowAreaMaterial != value)
                {
                    mShowAreaMaterial = value;
                    OnFilterPropertyChanged("ShowAreaMaterial");
                }
            }
        }

        /// <summary>
        /// should we show area (should be in square whatever units)
        /// </summary>
        [Category("Slab Details"), DisplayName("Area"), Description("Displays labels showing the surface area of each area."), BooleanText("Shown", "Hidden")]
        public bool ShowAreaArea
        {
            get { return mShowAreaArea; }
            set
            {
                if (mShowAreaArea != value)
                {
                    mShowAreaArea = value;
                    OnFilterPropertyChanged("ShowAreaArea");
                }
            }
        }

        /// <summary>
        /// should we show it
        /// </summary>
        [Category("Slab Details"), DisplayName("Weight"), Description("Displays the weight of each area in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowAreaWeight
        {
            get { return mShowAreaWeight; }
            set
            {
                if (mShowAreaWeight != value)
                {
                    mShowAreaWeight = value;
                    OnFilterPropertyChanged("ShowAreaWeight");
                }
            }
        }

        /// <summary>
        /// Show subgrade modulus labels on each area.
        /// </summary>
        [Category("Slab Details"), DisplayName("Subgrade Modulus"), Description("Displays the subgrade modulus of each area in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowAreaSubgradeModulus
        {
            get { return mShowAreaSubgradeModulus; }
            set
            {
                if (ShowAreaSubgradeModulus != value)
                {
                    mShowAreaSubgradeModulus = value;
                    OnFilterPropertyChanged("ShowAreaSubgradeModulus");
                }
            }
        }

        /// <summary>
        /// should nodes be shrunk to reveal ends (mostly for display purposes)
        /// </summary>
        [Category("Slab Details"), DisplayName("Shrink"), Description("Draws slab areas slightly smaller so that you can see all sides of \r\nthe area.  This may help you to see holes in the mesh more easily, or to work with vertices without selecting areas."), BooleanText("Yes", "No")]
        public bool ShowAreaShrink
        {
            get { return mShowAreaShrink; }
            set
            {
                if (mShowAreaShrink != value)
                {
                    mShowAreaShrink = value;
                    OnFilterPropertyChanged("ShowAreaShrink");
                }
            }
        }

        /// <summary>
        /// gets or sets the number of snap points along each area side
        /// </summary>
        [Category("Slab Details"), DisplayName("Snap Points"), Description("The count of evenly spaced internal points along each side that may be snapped to."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0, 10)]
        public double AreaSnapPoints
        {
            get { return mAreaSnaps; }
            set
            {
                // Stored as the truncated int, so values between two whole numbers land on the
                // lower one.
                if (mAreaSnaps != (int)value)
                {
                    mAreaSnaps = (int)value;
                    OnFilterPropertyChanged("AreaSnapPoints");
                }
            }
        }

        #endregion Area Filtering

        #region Vertex Filtering 

        /// <summary>
        /// gets or sets whether to show area vertices.
        /// </summary>
        [Category("Show or Hide"), DisplayName("Vertices"), Description("Draws area vertices."), BooleanText("Yes", "No")]
        public bool ShowAreaVertices
        {
            get { return mShowAreaVertices; }
            set
            {
                // Visible makes the ShowAreaVertexNames row follow this value, so turning vertices
                // off also drops the vertex-names row from the grid.
                if (mShowAreaVertices != value)
                {
                    mShowAreaVertices = value;
                    OnFilterPropertyChanged("ShowAreaVertices");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to show vertex names.
        /// </summary>
        [Category("Vertex Details"), DisplayName("  Names"), Description("Shows area vertex names."), BooleanText("Yes", "No")]
        public bool ShowAreaVertexNames
        {
            get { return mShowAreaVertexNames; }
            set
            {
                if (mShowAreaVertexNames != value)
                {
                    mShowAreaVertexNames = value;
                    OnFilterPropertyChanged("ShowAreaVertexNames");
                }
            }
        }

        #endregion Vertex Filtering

        #region Plate Filtering

        /// <summary>
        /// should we show plates
        /// </summary>
        [Category("Show or Hide"), DisplayName("Meshed Plates"), Description("Displays plate mesh on each area."), BooleanText("Shown", "Hidden")]
        public bool ShowMeshedPlates
        {
            get { return mShowMeshedPlates; }
            set
            {
                // Visible offers this row only when some area in the project has AutoMeshPlates
                // set.
                if (mShowMeshedPlates != value)
                {
                    mShowMeshedPlates = value;
                    OnFilterPropertyChanged("ShowMeshedPlates");
                }
            }
        }
        #endregion

        #region Load Filtering

        /// <summary>
        /// should we show pier forces
        /// </summary>
        [Category("Load Details"), DisplayName("Pier Loads"), Description("Displays pier forces and moments in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowPierLoads
        {
            // The getter combines three conditions, while the setter stores only mShowPierLoads.
            // With the pier flag on, loads on, piers hidden and hidden-object loads off, it
            // returns false; turning LoadsOnHiddenObjects on makes it true with no change to this
            // field. Because the setter compares against the raw field, assigning true when the
            // getter reads false but the field is already true raises nothing.
            get { return mShowPierLoads && mShowLoads && (mShowPiers || mLoadsOnHiddenObjects); }
            set
            {
                if (mShowPierLoads != value)
                {
                    mShowPierLoads = value;
                    OnFilterPropertyChanged("ShowPierLoads");
                }
            }
        }

        /// <summary>
        /// should we show grade beam loads
        /// </summary>
        [Category("Load Details"), DisplayName("Grade Beam Loads"), Description("Displays grade beam loads in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowGradeBeamLoads
        {
            // Gated the same way as pier loads, by the master load switch and by whether grade
            // beams are shown or hidden-object loads are allowed.
            get { return mShowGradeBeamLoads && mShowLoads && (mShowGradeBeams || mLoadsOnHiddenObjects); }
            set
            {
                if (mShowGradeBeamLoads != value)
                {
                    mShowGradeBeamLoads = value;
                    OnFilterPropertyChanged("ShowGradeBeamLoads");
                }
            }
        }

        /// <summary>
        /// should we show wall loads
        /// </summary>
        [Category("Load Details"), DisplayName("Wall Loads"), Description("Displays wall loads \r\nin the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowWallLoads
        {
            // Wall loads follow mShowWalls only, not mShowCompoundWalls, for the visible-object
            // test.
            get { return mShowWallLoads && mShowLoads && (mShowWalls || mLoadsOnHiddenObjects); }
            set
            {
                if (mShowWallLoads != value)
                {
                    mShowWallLoads = value;
                    OnFilterPropertyChanged("ShowWallLoads");
                }
            }
        }

        /// <summary>
        /// should we show area loads
        /// </summary>
        [Category("Load Details"), DisplayName("Area Loads"), Description("Displays area loads in the Model view."), BooleanText("Shown", "Hidden")]
        public bool ShowAreaLoads
        {
            // With areas hidden and hidden-object loads off, this reads false even while both load
            // flags are on.
            get { return mShowAreaLoads && mShowLoads && (mShowAreas || mLoadsOnHiddenObjects); }
            set
            {
                if (mShowAreaLoads != value)
                {
                    mShowAreaLoads = value;
                    OnFilterPropertyChanged("ShowAreaLoads");
                }
            }
        }

        /// <summary>
        /// should we show load magnitudes
        /// </summary>
        [Category("Load Details"), DisplayName("Show Values"), Description("Controls whether or not load magnitudes are shown along with \r\nthe load arrows in the Model view.  By turning this option off, you can unclutter a view with many loads in it, \r\nwhile still being able to select and edit the loads graphically."), BooleanText("Yes", "No")]
        public bool ShowLoadValues
        {
            get { return mShowLoadValues; }
            set
            {
                if (mShowLoadValues != value)
                {
                    mShowLoadValues = value;
                    OnFilterPropertyChanged("ShowLoadValues");
                }
            }
        }

        /// <summary>
        /// should we show loads on hidden objects
        /// </summary>
        [Category("Load Details"), DisplayName("On Hidden Objects"), Description("Select this option if you want to see all the loads in a load \r\ncase, even if the loaded objects (piers, grade beams, or walls) are not visible.  The default option is to show only \r\nloads on visible objects."), BooleanText("Yes", "No")]
        public bool LoadsOnHiddenObjects
        {
            get { return mLoadsOnHiddenObjects; }
            set
            {
                // Announces every name whose getter reads this flag. It also announces
                // ShowSettlements and ShowGradeBeamUniform for any listener keyed to them.
                if (mLoadsOnHiddenObjects != value)
                {
                    mLoadsOnHiddenObjects = value;
                    OnFilterPropertyChanged("LoadsOnHiddenObjects");
                    OnFilterPropertyChanged("ShowPierLoads");
                    OnFilterPropertyChanged("ShowSettlements");
                    OnFilterPropertyChanged("ShowGradeBeamUniform");
                    OnFilterPropertyChanged("ShowGradeBeamLoads");
                    OnFilterPropertyChanged("ShowWallLoads");
                    OnFilterPropertyChanged("ShowAreaLoads");
                }
            }
        }

        /// <summary>
        /// kick the load viewing in or out, but don't affect the property. 
        /// </summary>
        /// <param name="value"></param>
        private void TriggerHiddenLoads(bool value)
        {
            // Does nothing outside the model view. Otherwise it switches ShowLoads off and back to
            // its saved value around a rewrite of the hidden-loads flag. With loads on, the first
            // assignment changes the field and fires the five load notices, the flag is rewritten
            // and announced, and restoring true fires the five again. With loads off, both
            // assignments are no-ops and only the LoadsOnHiddenObjects notice fires.
            if (BaseGraphics.ActiveViewType != GraphicMode.Model) { return; }

            bool show = ShowLoads;
            ShowLoads = false;
            // Written to the field directly, skipping the property setter and its equality test,
            // so the notice on the next line fires even when the value is unchanged.
            mLoadsOnHiddenObjects = value;
            OnFilterPropertyChanged("LoadsOnHiddenObjects");
            ShowLoads = show;
        }

        #endregion Load Filtering

        /// <summary>
        /// placement or select mode
        /// </summary>
        [Browsable(false)]
        public DrawMode DrawMode
        {
            get { return mDrawMode; }
            set
            {
                // Browsable(false) keeps it out of the grid, but it is still copied, saved and
                // read with the other settings.
                if (mDrawMode != value)
                {
                    mDrawMode = value;
                    OnFilterPropertyChanged("DrawMode");
                }
            }
        }

        /// <summary>
        /// handle change events
        /// </summary>
        /// <param name="change"></param>
        public void OnChange(Change change)
        {
            // The case list is rebuilt only for Data or Project changes while a project is open.
            // Other change types leave it as it is, and a closed project empties it.
            if (VF.Controller.IsProjectOpen)
            {
                if (change.Type == ChangeType.Data || change.Type == ChangeType.Project)
                {
                    //get the service cases
                    mServiceCases.Clear();

                    //we want the non-empty cases first
                    foreach (ServiceCase sc in VF.Controller.Project.ServiceCases)
                    {
                        // Two passes over the same project list put non-empty cases first and
                        // empty ones after, each group keeping project order. For example, cases A
                        // empty, B and C with loads give the order B, C, A.
                        if (!sc.IsEmpty)
                        {
                            mServiceCases.Add(sc);
                        }
                    }
                    foreach (ServiceCase sc in VF.Controller.Project.ServiceCases)
                    {
                        if (sc.IsEmpty)
                        {
                            mServiceCases.Add(sc);
                        }
                    }

                    // The chosen case is kept if its ID is still in the rebuilt list. IDs are
                    // compared rather than objects, so a new case object with the same ID stays
                    // selected.
                    LoadCase l = mServiceCases.FirstOrDefault(c => c != null && c.ID == mVisibleServiceCase);
                    if (l == null)
                    {
                        // Otherwise fall back to the first listed case, which is the first
                        // non-empty one whenever any exists. With no cases at all, the ID stays -2
                        // and VisibleServiceCase returns null from the empty list.
                        mVisibleServiceCase = -2;
                        l = mServiceCases.FirstOrDefault();
                        if (l != null)
                        {
                            mVisibleServiceCase = l.ID;
                        }
                    }
                }
            }
            else
            {
                mServiceCases.Clear();
            }
        }

        /// <summary>
        /// Gets the service case options available for use to display
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<LoadCase> VisibleLoadCaseOptions
        {
            // Returns the live list rather than a copy, so it reflects each OnChange rebuild and
            // empties on ResetInstance.
            get { return mServiceCases; }
        }

        /// <summary>
        /// Gets or sets the currently visible service case
        /// </summary>
        [Browsable(false)]
        public LoadCase VisibleServiceCase
        {
            get
            {
                // The stored ID is looked up on each read, so this returns null whenever no case
                // in the current list has that ID, for example on a copy before OnChange has run
                // on it.
                return mServiceCases.FirstOrDefault(c => c != null && c.ID == mVisibleServiceCase);
            }
            set
            {
                // Null, a case not in the current list and the case already shown are all ignored
                // without an exception. Only a real switch is stored and announced.
                if (value != null && mServiceCases.Contains(value) && mVisibleServiceCase != value.ID)
                {
                    mVisibleServiceCase = value.ID;
                    OnFilterPropertyChanged("VisibleServiceCase");
                }
            }
        }

        /// <summary>
        /// should this property be visible in the platewise
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override bool Visible(string propertyName, string categoryName)
        {
            // Decides whether a property row appears in the grid for the open project. The
            // category tests come first and mostly return at once. Load Details returns only when
            // loads cannot be shown and otherwise falls through to the per-property switch below.
            // Rows that no branch decides go to base.Visible, and with no project open nothing is
            // shown.
            if (VF.Controller.IsProjectOpen)
            {
                if (categoryName == "Grade Beam Details")
                {
                    // A detail category shows only when the project has at least one object of
                    // that type and the type itself is shown. Hiding grade beams therefore hides
                    // every Grade Beam Details row at once.
                    return VF.Controller.Project.GradeBeams.Count() > 0 && mShowGradeBeams;
                }
                else if (categoryName == "Pile Details")
                {
                    return VF.Controller.Project.Piles.Count() > 0 && mShowPiles;
                }
                else if (categoryName == "Pier Details")
                {
                    return VF.Controller.Project.Piers.Count() > 0 && mShowPiers;
                }
                else if (categoryName == "Wall Details")
                {
                    return VF.Controller.Project.Walls.Count() > 0 && mShowWalls;
                }
                else if (categoryName == "Compound Wall Details")
                {
                    return VF.Controller.Project.CompoundWalls.Count() > 0 && mShowCompoundWalls;
                }
                else if (propertyName == nameof(ShowMeshedPlates))
                {
                    // These property-name tests run before the Slab Details, Load Details and
                    // Drawing tests, so they decide these rows first.
                    return VF.Controller.Project.Areas.Any(a => a.AutoMeshPlates);
                }
                else if (propertyName == nameof(ShowAreaVertices))
                {
                    return VF.Controller.Project.Model.Vertices.Count() > 0;
                }
                else if (propertyName == nameof(ShowAreaVertexNames) || propertyName == "VertexNameFilter")
                {
                    // The vertex-name rows track the vertex switch, so they disappear when
                    // vertices are hidden.
                    return ShowAreaVertices;
                }
                else if (categoryName == "Slab Details")
                {
                    // When no area auto-meshes plates, the thickness, material and weight rows are
                    // withheld. The remaining slab rows, and these three once some area meshes,
                    // show when areas exist and are shown. For example, two areas, neither
                    // meshing, with ShowAreas on: the Name and Area rows show, but Thickness does
                    // not.
                    if (!VF.Controller.Project.Areas.Any(a => a.AutoMeshPlates))
                    {
                        if (propertyName == nameof(ShowAreaThickness) || propertyName == nameof(ShowAreaMaterial) || propertyName == nameof(ShowAreaWeight))
                        {
                            return false;
                        }
                    }
                    return VF.Controller.Project.Areas.Count() > 0 && mShowAreas;
                }
                else if (categoryName == "Load Details")
                {
                    // Load detail rows are hidden when there is no chosen case, the chosen case
                    // has no loads, loads are switched off, or the view is not the model view.
                    // Otherwise control falls through to the per-property switch.
                    if (VisibleServiceCase == null || VisibleServiceCase.LoadCount == 0 || !mShowLoads || BaseGraphics.ActiveViewType != GraphicMode.Model)
                    {
                        return false;
                    }
                }
                else if (categoryName == "Drawing")
                {
                    // Rows in the Drawing category appear only in the model view.
                    return BaseGraphics.ActiveViewType == GraphicMode.Model;
                }

                //first check if is the Show Loads and we are not in the model view - don't allow this as load filtering options won't work
                if (propertyName == nameof(ShowLoads) && BaseGraphics.ActiveViewType != GraphicMode.Model)
                {
                    // ShowLoads is withheld outside the model view even though it sits in Show or
                    // Hide. This test must run before the switch, which would otherwise offer it
                    // whenever the chosen case has loads.
                    return false;
                }

                switch (propertyName)
                {
                    case nameof(ShowGradeBeams):
                        // Each object-level switch appears only when the project has objects of
                        // that kind, so a project with no piles shows no Piles row.
                        return VF.Controller.Project.GradeBeams.Count() > 0;
                    case nameof(ShowPiles):
                        return VF.Controller.Project.Piles.Count() > 0;
                    case nameof(ShowPiers):
                        return VF.Controller.Project.Piers.Count() > 0;
                    case nameof(ShowWalls):
                        return VF.Controller.Project.Walls.Count() > 0;
                    case nameof(ShowCompoundWalls):
                        return VF.Controller.Project.CompoundWalls.Count() > 0;
                    case nameof(ShowAreas):
                        return VF.Controller.Project.Areas.Count() > 0;
                    case nameof(ShowLoads):
                    case nameof(ShowPierLoads):
                    case "ShowSettlements":
                    case nameof(ShowGradeBeamLoads):
                    case nameof(ShowWallLoads):
                    case nameof(ShowAreaLoads):
                    case "ShowGeneratedLoads":
                    case nameof(ShowLoadValues):
                    case nameof(LoadsOnHiddenObjects):
                        {
                            // Every load row needs a chosen case with at least one load. Past that
                            // point, ShowLoads is always offered.
                            if (VisibleServiceCase == null) { return false; }
                            if (VisibleServiceCase.LoadCount <= 0) { return false; }
                            if (propertyName == nameof(ShowLoads)) { return true; }

                            switch (propertyName)
                            {
                                case nameof(ShowPierLoads):
                                    // Per-type load rows also need the type shown and at least one
                                    // load of that type in the case. Grade beam and wall loads are
                                    // told apart by the Source of the loaded member's element.
                                    if (!mShowPiers) { return false; }
                                    return VisibleServiceCase.PierLoads.Any();
                                case nameof(ShowGradeBeamLoads):
                                    if (!mShowGradeBeams) { return false; }
                                    return VisibleServiceCase.MemberLoads.Any(ml => ml.Element.Source == MemberSource.GradeBeam);
                                case nameof(ShowWallLoads):
                                    if (!mShowWalls) { return false; }
                                    return VisibleServiceCase.MemberLoads.Any(ml => ml.Element.Source == MemberSource.Wall);
                                case nameof(ShowAreaLoads):
                                case "ShowGeneratedLoads":
                                    // The area and generated load rows depend only on the case
                                    // having area loads, not on whether areas are shown.
                                    return VisibleServiceCase.AreaLoads.Count() > 0;
                                case nameof(ShowLoadValues):
                                    return true;
                                case nameof(LoadsOnHiddenObjects):
                                    return true;
                            }

                            // A load-group name that the inner switch does not match, such as
                            // ShowSettlements, ends up hidden here.
                            return false;
                        }
                }

            }
            else
            {
                return false;
            }

            // Rows no branch above decided, including Load Details rows outside the switch, defer
            // to the base filter.
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// delegate function used to see if a load case should be shown based on results selection
        /// </summary>
        /// <param name="dataObj"></param>
        /// <returns></returns>
        private bool isCaseVisible(BaseData dataObj)
        {
            // In the model view, a load is visible only when its parent is the chosen service
            // case, compared by reference. In the results view, it is visible when the visible
            // result case depends on the load's parent. Other views and non-Load objects give
            // false.
            Load l = dataObj as Load;
            if (l == null) { return false; }

            if (BaseGraphics.ActiveViewType == GraphicMode.Model)
            {
                return l.Parent == VisibleServiceCase;
            }
            else
            {
                if (BaseGraphics.ActiveViewType == GraphicMode.Results)
                {
                    // ResultFilter supplies the results view's chosen case. With none chosen, no
                    // load passes.
                    ResultCase r = ResultFilter.Filter.VisibleResultCase;
                    return r != null && r.DependsOn(l.Parent);
                }
                else //unsupported
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// should this category be initially expanded in the PropertyGrid
        /// </summary>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public override bool CategoryStartsExpanded(string categoryName)
        {
            // Seven detail categories start collapsed. Any other category, such as Show or Hide,
            // takes the base filter's answer.
            if (categoryName == "Grade Beam Details")
            {
                return false;
            }
            else if (categoryName == "Pile Details")
            {
                return false;
            }
            else if (categoryName == "Pier Details")
            {
                return false;
            }
            else if (categoryName == "Wall Details")
            {
                return false;
            }
            else if (categoryName == "Compound Wall Details")
            {
                return false;

            }
            else if (categoryName == "Slab Details")
            {
                return false;
            }
            else if (categoryName == "Load Details")
            {
                return false;
            }
            else
            {
                return base.CategoryStartsExpanded(categoryName);
            }
        }

        /// <summary>
        /// Only VisibleServiceCaseName gets choices: every service case name in project order,
        /// empty cases included and without the non-empty-first ordering OnChange uses. Any other
        /// property, or no open project, gets a new empty list.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (VF.Controller.IsProjectOpen && propertyName == "VisibleServiceCaseName")
            {
                return VF.Controller.Project.ServiceCases.Select(s => s.Name).ToList();
            }
            return new List<string>();
        }

        #region Name Filtering

        /// <summary>
        /// Routes each object to the name filter for its type. Loads and any type not listed always
        /// pass, so name filtering never hides a load directly.
        /// </summary>
        public override bool PassesNameFilter(IBaseData data)
        {
            if (data is Load)
            {
                return true;
            }
            else if (data is Pile p)
            {
                return mPileNameFilter.IsMatch(data.Name);
            }
            else if (data is Pier p1)
            {
                return mPierNameFilter.IsMatch(data.Name);
            }
            else if (data is Member m)
            {
                // The CompoundWall test must stay ahead of the Source test, because a compound
                // wall is also a Member and would otherwise be judged by the grade beam or wall
                // filter.
                if (data is CompoundWall cw)
                {
                    return mCompoundWallNameFilter.IsMatch(data.Name);
                }
                else if (m.Source == MemberSource.GradeBeam)
                {
                    return mGradeBeamNameFilter.IsMatch(data.Name);
                }
                else
                {
                    // Any member whose Source is not GradeBeam is judged by the wall filter.
                    return mWallNameFilter.IsMatch(data.Name);
                }
            }
            else if (data is Area)
            {
                return mAreaNameFilter.IsMatch(data.Name);
            }
            else if (data is Vertex)
            {
                return mVertexNameFilter.IsMatch(data.Name);
            }
            else
            {
                return true;
            }
        }

        #endregion Name Filtering

        /// <summary>
        /// saves to the file
        /// </summary>
        /// <param name="stream"></param>
		public override void Write(BinaryWriter stream)
        {
            // The field order here is the file format: Read must consume the same values in the
            // same order. The version value brackets the block at both ends, and the base filter's
            // data follows the leading copy. Column and dimension lines sit after the pile fields
            // and the compound wall fields come last, and Read mirrors that order.
            stream.Write(ModelFilterVersion);
            base.Write(stream);
            stream.Write(mShowGradeBeams);
            stream.Write(mShowGradeBeamName);
            // Name filters serialize themselves, so their byte layout is owned by NameFilter.Write
            // and NameFilter.Read.
            mGradeBeamNameFilter.Write(stream);
            stream.Write(mShowGradeBeamShape);
            stream.Write(mShowGradeBeamMaterial);
            stream.Write(mShowGradeBeamOrientation);
            stream.Write(mShowGradeBeamLength);
            stream.Write(mShowGradeBeamWeight);
            stream.Write(mShowGradeBeamShrink);
            stream.Write(mShowPiles);
            stream.Write(mShowPileName);
            mPileNameFilter.Write(stream);
            stream.Write(mShowPileShape);
            stream.Write(mShowColumnLines);
            stream.Write(mShowDimensionLines);
            stream.Write(mShowPiers);
            stream.Write(mShowPierName);
            mPierNameFilter.Write(stream);
            stream.Write(mShowPierShape);
            stream.Write(mShowWalls);
            stream.Write(mShowWallName);
            mWallNameFilter.Write(stream);
            stream.Write(mShowWallThickness);
            stream.Write(mShowWallMaterial);
            stream.Write(mShowWallArea);
            stream.Write(mShowWallWeight);
            stream.Write(mShowWallShrink);
            stream.Write(mShowAreas);
            stream.Write(mShowAreaName);
            mAreaNameFilter.Write(stream);
            stream.Write(mShowAreaThickness);
            stream.Write(mShowAreaMaterial);
            stream.Write(mShowAreaArea);
            stream.Write(mShowAreaWeight);
            stream.Write(mShowAreaSubgradeModulus);           
            stream.Write(mShowAreaShrink);
            stream.Write(mShowAreaVertices);
            stream.Write(mShowAreaVertexNames);
            mVertexNameFilter.Write(stream);
            stream.Write(mShowMeshedPlates);
            stream.Write(mShowLoads);
            stream.Write(mShowPierLoads);
            stream.Write(mShowGradeBeamLoads);
            stream.Write(mShowWallLoads);
            stream.Write(mShowAreaLoads);
            stream.Write(mShowLoadValues);
            stream.Write(mLoadsOnHiddenObjects);
            // Snap counts go out as Int32, and the chosen case goes out as its ID, not as a
            // reference to the case.
            stream.Write(mGradeBeamSnaps);
            stream.Write(mWallSnaps);
            stream.Write(mAreaSnaps);           
            stream.Write(mVisibleServiceCase);
            // DrawMode goes out as its int value and is cast back in Read, so changing the enum's
            // numbering changes what saved files load as.
            stream.Write((int)mDrawMode);
            stream.Write(mShowCompoundWalls);
            stream.Write(mShowCompoundWallName);
            mCompoundWallNameFilter.Write(stream);
            stream.Write(mShowCompoundWallThickness);
            stream.Write(mShowCompoundWallMaterial);
            stream.Write(mShowCompoundWallArea);
            stream.Write(mShowCompoundWallWeight);
            stream.Write(mShowCompoundWallShrink);
            // This trailing copy of the version is the closing marker that Read reaches just
            // before its DoubleCheckVersion call.
            stream.Write(ModelFilterVersion);
        }

        /// <summary>
        /// reads from the file
        /// </summary>
        /// <param name="stream"></param>
		public override void Read(BinaryReader stream)
        {
            // CheckVersion yields the version stored in the file, and the branches below compare
            // it with fixed thresholds. Fields are read in Write's order. For older files, a few
            // obsolete values are read into locals and discarded only to keep the stream aligned,
            // and newer fields are skipped or given defaults.
            int version = ReadFile.CheckVersion(stream, "VAModelFilter", ModelFilterVersion);

            base.Read(stream);
            mShowGradeBeams = stream.ReadBoolean();
            mShowGradeBeamName = stream.ReadBoolean();
            mGradeBeamNameFilter.Read(stream);
            mShowGradeBeamShape = stream.ReadBoolean();
            mShowGradeBeamMaterial = stream.ReadBoolean();
            mShowGradeBeamOrientation = stream.ReadBoolean();
            mShowGradeBeamLength = stream.ReadBoolean();
            mShowGradeBeamWeight = stream.ReadBoolean();
            mShowGradeBeamShrink = stream.ReadBoolean();
            if (version < 20160715)
            {
                // The value is read and thrown away. Skipping the read would shift every later
                // field by one byte for files older than this threshold.
                bool showTops = stream.ReadBoolean();
            }
            mShowPiles = stream.ReadBoolean();
            mShowPileName = stream.ReadBoolean();
            mPileNameFilter.Read(stream);
            mShowPileShape = stream.ReadBoolean();
            mShowColumnLines = stream.ReadBoolean();
            mShowDimensionLines = stream.ReadBoolean();
            mShowPiers = stream.ReadBoolean();
            mShowPierName = stream.ReadBoolean();
            mPierNameFilter.Read(stream);
            mShowPierShape = stream.ReadBoolean();
            mShowWalls = stream.ReadBoolean();
            mShowWallName = stream.ReadBoolean();
            mWallNameFilter.Read(stream);
            mShowWallThickness = stream.ReadBoolean();
            mShowWallMaterial = stream.ReadBoolean();
            mShowWallArea = stream.ReadBoolean();
            mShowWallWeight = stream.ReadBoolean();
            mShowWallShrink = stream.ReadBoolean();
            if (version < 20160715)
            {
                bool showBottoms = stream.ReadBoolean();
            }
            if (version < 20170914) //fully removed in this version
            {
                // Older files carry a block of node settings: two booleans, a name filter and
                // another boolean. Each is read, the filter into a throwaway NameFilter, so the
                // area fields that follow line up.
                bool showNodes = stream.ReadBoolean();
                bool showNodeNames = stream.ReadBoolean();
                NameFilter ShowNodeNames = new NameFilter();
                ShowNodeNames.Read(stream);
                bool showSupports = stream.ReadBoolean();
            }
            mShowAreas = stream.ReadBoolean();
            mShowAreaName = stream.ReadBoolean();
            mAreaNameFilter.Read(stream);
            mShowAreaThickness = stream.ReadBoolean();
            mShowAreaMaterial = stream.ReadBoolean();
            mShowAreaArea = stream.ReadBoolean();
            mShowAreaWeight = stream.ReadBoolean();
            // Files before this threshold have no subgrade modulus flag, so nothing is read and
            // the flag starts false.
            mShowAreaSubgradeModulus = version >= 20190923 ? stream.ReadBoolean() : false;
            mShowAreaShrink = stream.ReadBoolean();
            mShowAreaVertices = stream.ReadBoolean();
            mShowAreaVertexNames = stream.ReadBoolean();
            mVertexNameFilter.Read(stream);
            mShowMeshedPlates = stream.ReadBoolean();
            mShowLoads = stream.ReadBoolean();
            mShowPierLoads = stream.ReadBoolean();
            mShowGradeBeamLoads = stream.ReadBoolean();
            mShowWallLoads = stream.ReadBoolean();
            mShowAreaLoads = stream.ReadBoolean();
            mShowLoadValues = stream.ReadBoolean();
            mLoadsOnHiddenObjects = stream.ReadBoolean();
            mGradeBeamSnaps = stream.ReadInt32();
            mWallSnaps = stream.ReadInt32();
            mAreaSnaps = stream.ReadInt32();
            // The stored case ID is taken as is. VisibleServiceCase returns null until the list
            // holds a case with that ID, and OnChange replaces the ID with the first case's if it
            // is absent.
            mVisibleServiceCase = stream.ReadInt32();
            mDrawMode = (DrawMode)stream.ReadInt32();
            if (version < 20241001)
            {
                // Older files hold one extra boolean after the draw mode that current files lack.
                // Reading it only below the current version keeps both layouts aligned.
                bool wasDataView = stream.ReadBoolean();
            }
            if (version >= 20180518)
            {
                // Files before this threshold lack the compound wall block. Those fields then keep
                // the values this instance already had, such as the constructor's true for
                // ShowCompoundWalls.
                mShowCompoundWalls = stream.ReadBoolean();
                mShowCompoundWallName = stream.ReadBoolean();
                mCompoundWallNameFilter.Read(stream);
                mShowCompoundWallThickness = stream.ReadBoolean();
                mShowCompoundWallMaterial = stream.ReadBoolean();
                mShowCompoundWallArea = stream.ReadBoolean();
                mShowCompoundWallWeight = stream.ReadBoolean();
                mShowCompoundWallShrink = stream.ReadBoolean();
            }
            //reading done - do double check
            ReadFile.DoubleCheckVersion(stream, version);

            //make sure the UI is updated with final values
            OnPropertyChanged("");
        }
    }
}
