/*
 * Builds the application's preference tree: the constructor hands the product name, major version
 * and "Preferences" to the base store, then fills seven named categories. Each Setup helper
 * registers preference objects kept as static fields, some on other classes such as Model,
 * BaseTextReport, ReportTable, ProgramColors and GridManager, and some declared at the bottom of
 * this class. Because these objects are static, every Preferences instance registers the same
 * shared objects. Code such as GraphicSizes therefore reads the current value straight from the
 * static field. Categories are created in a fixed order, and only the Colors category is sorted
 * after it is filled.
 */
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Data.Grids;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.Report;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Structure;
using Model = IXRARIX.VisualFoundation.Data.Structure.Model;
using UserPreferences = IXRARIX.Data.Preferences.UserPreferences;


namespace IXRARIX.VisualFoundation.Data
{
    public class Preferences : UserPreferences
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Constructs a <c>UserPreferences</c> object with a specific name and
        ///   major version number.  This allows program to segment their saved preferences
        ///   among different versions, and also to use a custom storage name that is
        ///   different from the application name.
        /// </summary>
        /// <param name="productName"> Name to use when saving the preferences file to disk </param>
        /// <param name="majorVersion"> Version number to use </param>
        public Preferences(string productName, string majorVersion)
            : base(productName, majorVersion, "Preferences")
        {
            // Runs after the base constructor, so every category and preference is registered by
            // the time the object exists.
            InitializeCategories();
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Each category is created and then filled at once, with its Setup helper receiving the
        /// category just returned by AddCategory; the order of these pairs is the order in which
        /// categories are added.
        /// </summary>
        private void InitializeCategories()
        {
            IPreferenceCategory cat = AddCategory("Project");
            SetupProjectPreferences(cat);

            cat = AddCategory("Data");
            SetupDataPreferences(cat);

            cat = AddCategory("Fonts");
            SetupFontPreferences(cat);

            cat = AddCategory("Reports");
            SetupReportPreferences(cat);

            cat = AddCategory("Concrete");
            SetupConcretePreferences(cat);

            cat = AddCategory("Graphics");
            SetupGraphicPreferences(cat);

            cat = AddCategory("Colors");
            SetupColorPreferences(cat);
        }

        private void SetupProjectPreferences(IPreferenceCategory p)
        {
            // Project-level settings come from three different classes: the history file count,
            // the startup dialog flag declared below, and the Enter-as-Tab behaviour of UIObject.
            p.AddPreference(HistoryFiles.HistoryFileCount);
            p.AddPreference(ShowStartupScreen);
            p.AddPreference(UIObject.TreatEnterAsTab);
        }

        private void SetupDataPreferences(IPreferenceCategory d)
        {
            // Naming rules for new grade beams, walls and areas, all held as static preferences on
            // the structure Model.
            d.AddPreference(Model.NameGradeBeamsByOrientation);
            d.AddPreference(Model.DefaultGradeBeamNamePrefix);
            d.AddPreference(Model.NameWallsByOrientation);
            d.AddPreference(Model.DefaultWallNamePrefix);
            d.AddPreference(Model.DefaultAreaNamePrefix);
        }

        private void SetupFontPreferences(IPreferenceCategory f)
        {
            // The graphic and plot fonts are declared in this class, while the page, table,
            // extremes, header and footer fonts belong to BaseTextReport.
            f.AddPreference(GraphicTitleFont);
            f.AddPreference(GraphicLabelFont);
            f.AddPreference(BaseTextReport.PageTitleFont);
            f.AddPreference(BaseTextReport.TableTitleFont);
            f.AddPreference(BaseTextReport.TableTextFont);
            f.AddPreference(BaseTextReport.ExtremesFont);
            f.AddPreference(BaseTextReport.HeaderFont);
            f.AddPreference(BaseTextReport.FooterFont);
            f.AddPreference(PlotTitleFont);
            f.AddPreference(PlotGraphTitleFont);
            f.AddPreference(PlotDataFont);
        }

        private void SetupGraphicPreferences(IPreferenceCategory g)
        {
            // View behaviour: the size option, picture view mode, and the nudge, pan and zoom
            // steps declared below.
            g.AddPreference(DefaultGraphicSizes);
            g.AddPreference(ShowPictureView);
            g.AddPreference(GraphicRotationAngle);
            g.AddPreference(GraphicPanPercentage);
            g.AddPreference(GraphicZoomFactor);
            // The second argument attaches descriptive text to the preference; the zero it
            // mentions is the lower end of the 0 to 10 range declared on DefaultSnapPoints.
            g.AddPreference(DefaultSnapPoints, "Helps you sketch members to 1/4, or 1/10 points, for example. \r\nSet to 0 to disable the feature in the filter settings.");
            // Print resolution is given the same kind of descriptive text as the snap points
            // entry.
            g.AddPreference(GraphicPrintResolution, "Set the DPI (dots per inch) precision to be used when displaying\r\ngraphics views on your printer or when placing graphics information\r\non the clipboard.");
        }

        private void SetupReportPreferences(IPreferenceCategory r)
        {
            // Report settings are split between ReportTable (member offsets, page limit) and
            // BaseTextReport (custom image, header height, column justification).
            r.AddPreference(ReportTable.DefaultMemberOffsetsCount);
            r.AddPreference(BaseTextReport.CustomImageFilePath);
            r.AddPreference(BaseTextReport.CustomImageAlignment);
            r.AddPreference(ReportTable.DefaultMaximumPageCount, "The number of pages allowed in a report before a warning and truncation occurs.");
            r.AddPreference(BaseTextReport.HeaderHeight);
            r.AddPreference(BaseTextReport.ColumnJustificationText);
            r.AddPreference(BaseTextReport.ColumnJustificationPhysical);
        }
        private void SetupConcretePreferences(IPreferenceCategory c)
        {
            // Default design values for concrete strength and slab reinforcement cover and layers.
            c.AddPreference(ConcreteParameters.DefaultFy);
            c.AddPreference(SlabReinforcement.DefaultTopCover);
            c.AddPreference(SlabReinforcement.DefaultBottomCover);
            c.AddPreference(SlabReinforcement.DefaultBarLayers);
        }

        private void SetupColorPreferences(IPreferenceCategory c)
        {
            // Colors for the window, axes, selection, grids, each kind of structural member, loads
            // and report tables.
            c.AddPreference(ProgramColors.WindowBackgroundPreference);
            c.AddPreference(ProgramColors.AxisXColorPreference);
            c.AddPreference(ProgramColors.AxisYColorPreference);
            c.AddPreference(ProgramColors.AxisZColorPreference);
            c.AddPreference(ProgramColors.SelectedMaterialColorPreference);
            c.AddPreference(ProgramColors.HighlightedColorPreference);
            c.AddPreference(GridManager.GridHighlightColorPreference);
            c.AddPreference(GridManager.GridLineColorPreference);
            c.AddPreference(ProgramColors.AreaHoleColorPreference);
            c.AddPreference(ProgramColors.PileColorPreference);
            c.AddPreference(ProgramColors.ColumnColorPreference);
            c.AddPreference(ProgramColors.ColumnLineColorPreference);
            c.AddPreference(ProgramColors.SlabColorPreference);
            c.AddPreference(ProgramColors.GradeBeamColor);
            c.AddPreference(ProgramColors.GradeBeamWallIntersectionColor);
            c.AddPreference(ProgramColors.MeshedPlateColorPreference);
            c.AddPreference(ProgramColors.MeshedSupportColorPreference);
            c.AddPreference(ProgramColors.WallColorPreference);
            c.AddPreference(ProgramColors.VertexColorPreference);
            c.AddPreference(ProgramColors.AreaLoadColorPreference);
            c.AddPreference(ProgramColors.GeneratedLoadColorPreference);
            c.AddPreference(ProgramColors.FullFoundationLoadColorPreference);
            c.AddPreference(ProgramColors.MemberLoadColorPreference);
            c.AddPreference(ProgramColors.MemberLoadSelectionColorPreference);
            c.AddPreference(ProgramColors.PierLoadColorPreference);
            c.AddPreference(ProgramColors.PileReactionColorPreference);
            c.AddPreference(ProgramColors.TableHeaderBackgroundColorPreference);
            c.AddPreference(ProgramColors.ExtremeValueColorPreference);
            c.AddPreference(ProgramColors.ColumnMaximumBackgroundColorPreference);
            c.AddPreference(ProgramColors.ColumnMinimumBackgroundColorPreference);
            // Sorting happens after every entry is added, so the final order in this category
            // follows Sort's comparison rather than the order listed above; no other category is
            // sorted.
            c.Sort();
        }

        #endregion

        #region Public Static Fields

		#region Font
		/// <summary>
		/// Each font preference takes a display name, a default font (family, point size, style)
		/// and a final flag whose meaning lies in FontPreference.
		/// </summary>
		public static readonly FontPreference GraphicLabelFont = new FontPreference("Graphic Labels", new IXRARIX.Data.Annotations.IXRARIXFont("Arial", 10, IXRARIX.Data.Annotations.IXRARIXFontStyle.Regular), false);
		public static readonly FontPreference PlotTitleFont = new FontPreference("Plot Titles", new IXRARIX.Data.Annotations.IXRARIXFont("Arial", 11, IXRARIX.Data.Annotations.IXRARIXFontStyle.Regular), false);
		public static readonly FontPreference PlotGraphTitleFont = new FontPreference("Plot Graph Titles", new IXRARIX.Data.Annotations.IXRARIXFont("Arial", 10, IXRARIX.Data.Annotations.IXRARIXFontStyle.Bold), false);
		public static readonly FontPreference PlotDataFont = new FontPreference("Plot Data", new IXRARIX.Data.Annotations.IXRARIXFont("Arial", 10, IXRARIX.Data.Annotations.IXRARIXFontStyle.Regular), false);
		public static readonly FontPreference GraphicTitleFont = new FontPreference("Graphic Titles", new IXRARIX.Data.Annotations.IXRARIXFont("Arial", 12, IXRARIX.Data.Annotations.IXRARIXFontStyle.Bold), false);


		#endregion
	
        #region Misc
        /// <summary>
        /// The member values 0, 1 and 2 double as option indices for DefaultGraphicSizes.
        /// </summary>
        public enum Sizes
        {
            Small,
            Normal,
            Large
        }

        /// <summary>
        /// The option list is the enum names in declaration order (Small, Normal, Large), and the
        /// default index is (int)Sizes.Normal, which is 1. Reordering or inserting enum members
        /// would shift what stored indices mean.
        /// </summary>
        public static readonly OptionPreference DefaultGraphicSizes = new OptionPreference("Graphic Sizes", (int)Sizes.Normal, System.Enum.GetNames(typeof(Sizes)));
        /// <summary>
        /// Casting CurrentOption back to Sizes works only because the option index and the enum
        /// value coincide. For example, index 2 gives Large.
        /// </summary>
        public static Sizes GraphicSizes
        {
            get { return (Sizes)Preferences.DefaultGraphicSizes.CurrentOption; }
        }
        /// <summary>
        /// Stored in radians: the default of 10 degrees is about 0.1745, with bounds of 1 and 45
        /// degrees converted the same way and tagged with the angle unit.
        /// </summary>
        public static readonly PhysicalPreference GraphicRotationAngle = new PhysicalPreference("Rotation Nudge Angle", 10 * MathUtils.DegToRad, Core.Units.ETUnit.ANGLE_UNIT, 1 * MathUtils.DegToRad, 45 * MathUtils.DegToRad);
        /// <summary>
        /// Held as a unitless fraction rather than a whole percent: 0.1 by default, bounded by 0.01
        /// and 0.5.
        /// </summary>
        public static readonly PhysicalPreference GraphicPanPercentage = new PhysicalPreference("Pan Percentage", 0.1, Core.Units.ETUnit.UNITLESS_UNIT, 0.01, 0.5);
        /// <summary>
        /// The lower bound of 1.01 keeps the factor above 1; the default is 1.2 and the upper bound
        /// is 2.0.
        /// </summary>
        public static readonly PhysicalPreference GraphicZoomFactor = new PhysicalPreference("Zoom Factor", 1.2, Core.Units.ETUnit.UNITLESS_UNIT, 1.01, 2.0);

        public static readonly BoolPreference ShowPictureView = new BoolPreference("Picture view mode", true, BoolPreference.Display.YesNo);
        public static readonly BoolPreference ShowStartupScreen = new BoolPreference("Show Startup Dialog", true, BoolPreference.Display.YesNo);
        /// <summary>
        /// Integer preference with a default of 0, bounded by 0 and 10.
        /// </summary>
        public static readonly IntPreference DefaultSnapPoints = new IntPreference("Default Snap Points", 0, 0, 10);
        #endregion
        #endregion
    }
}
