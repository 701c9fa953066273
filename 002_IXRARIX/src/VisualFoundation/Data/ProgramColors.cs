/*
 * Holds the program's drawing and table colors as named color preferences with built-in defaults,
 * plus a color-scheme option that chooses how they are adjusted. UpdateProgramColors compares the
 * scheme stored in ThemePreference with the last one it applied. When they differ, it either
 * restores the defaults or lightens or darkens the colors in place. The ColorHelp extension
 * methods do the lightening and darkening by passing each color through the WinForms ControlPaint
 * helpers. The last applied scheme is kept in a private static field, so the colors change only
 * when UpdateProgramColors is called after the preference has changed.
 */
using System.Drawing;
using System.Windows.Forms;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Preferences;

namespace IXRARIX.VisualFoundation.Data
{
    /// <summary>
    /// Used to define defaults where the colors are used. In particular we define the colors used
    /// for drawing.
    /// </summary>
    public class ProgramColors
    {
        #region Fields
        /// <summary>
        /// Each field pairs a display name with a default color, and ResetDefault on that field
        /// restores this default. WindowBackground, Full Foundation Load and Skip Punching Shear
        /// are not named in ResetDefaults or in either theme method, so they keep their values when
        /// the scheme switches.
        /// </summary>
        public static readonly ColorPreference WindowBackgroundPreference = new ColorPreference("Window Background", IXRARIXColor.White);
        public static readonly ColorPreference AxisXColorPreference = new ColorPreference("X Axis", IXRARIXColor.DarkRed);
        public static readonly ColorPreference AxisYColorPreference = new ColorPreference("Y Axis", IXRARIXColor.DarkGreen);
        public static readonly ColorPreference AxisZColorPreference = new ColorPreference("Z Axis", IXRARIXColor.DarkBlue);
        public static readonly ColorPreference AdornerColorPreference = new ColorPreference("Adorner", IXRARIXColor.Black);
        public static readonly ColorPreference SelectedMaterialColorPreference = new ColorPreference("Selected Items", IXRARIXColor.MediumVioletRed);
        public static readonly ColorPreference HighlightedColorPreference = new ColorPreference("Highlight Color", IXRARIXColor.Teal);
        public static readonly ColorPreference GridHighlightColorPreference = new ColorPreference("Grid Highlight", IXRARIXColor.LightGray);
        public static readonly ColorPreference GridLineColorPreference = new ColorPreference("Grid Line", IXRARIXColor.Green);
        /// <summary>
        /// An alpha of 255 makes the color opaque, and equal red, green and blue channels of 240
        /// give a light gray.
        /// </summary>
        public static readonly ColorPreference AreaHoleColorPreference = new ColorPreference("Slab Hole", IXRARIXColor.FromArgb(255, 240, 240, 240));
        public static readonly ColorPreference PileColorPreference = new ColorPreference("Pile", IXRARIXColor.DeepSkyBlue);
        public static readonly ColorPreference ColumnColorPreference = new ColorPreference("Column", IXRARIXColor.Chartreuse);
        public static readonly ColorPreference ColumnLineColorPreference = new ColorPreference("Column Line", IXRARIXColor.Green);
        public static readonly ColorPreference SlabColorPreference = new ColorPreference("Slab", IXRARIXColor.Gray);
        public static readonly ColorPreference GradeBeamColor = new ColorPreference("Grade Beam", IXRARIXColor.Blue);
        public static readonly ColorPreference GradeBeamWallIntersectionColor = new ColorPreference("Grade Beam/Wall Intersection", IXRARIXColor.Gray);
        public static readonly ColorPreference MeshedPlateColorPreference = new ColorPreference("Meshed Plate", IXRARIXColor.Black);
        public static readonly ColorPreference MeshedSupportColorPreference = new ColorPreference("Meshed Support", IXRARIXColor.Black);
        public static readonly ColorPreference PunchingShearColorPreference = new ColorPreference("Punching Shear", IXRARIXColor.GreenYellow);
        public static readonly ColorPreference PunchingGroupShearColorPreference = new ColorPreference("Punching Shear Group", IXRARIXColor.Orange);
        public static readonly ColorPreference SkipPunchingShearColorPreference = new ColorPreference("Skip Punching Shear", IXRARIXColor.Aquamarine);
        public static readonly ColorPreference VertexColorPreference = new ColorPreference("Vertex", IXRARIXColor.Green);
        public static readonly ColorPreference WallColorPreference = new ColorPreference("Wall", IXRARIXColor.Red);


        /// <summary>
        /// Load colors; Area and Member loads share Green with Pier load by default.
        /// </summary>
        public static readonly ColorPreference AreaLoadColorPreference = new ColorPreference("Slab Load", IXRARIXColor.Green);
        public static readonly ColorPreference FullFoundationLoadColorPreference = new ColorPreference("Full Foundation Load", IXRARIXColor.DarkGreen);
        public static readonly ColorPreference GeneratedLoadColorPreference = new ColorPreference("Generated Slab Load", IXRARIXColor.Gray);
        public static readonly ColorPreference MemberLoadColorPreference = new ColorPreference("Member Load", IXRARIXColor.Green);
        public static readonly ColorPreference MemberLoadSelectionColorPreference = new ColorPreference("Member Load Selection", IXRARIXColor.Yellow);
        public static readonly ColorPreference PierLoadColorPreference = new ColorPreference("Column Load", IXRARIXColor.Green);

        /// <summary>
        /// Colors for result tables: header background, extreme values, and the backgrounds that
        /// mark column maxima and minima.
        /// </summary>
        public static readonly ColorPreference PileReactionColorPreference = new ColorPreference("Pile Reaction", IXRARIXColor.Black);
        public static readonly ColorPreference TableHeaderBackgroundColorPreference = new ColorPreference("Table Header Background", IXRARIXColor.Silver);
        public static readonly ColorPreference ExtremeValueColorPreference = new ColorPreference("Table Extreme", IXRARIXColor.Black);
        public static readonly ColorPreference ColumnMaximumBackgroundColorPreference = new ColorPreference("Table Max Background", IXRARIXColor.Tomato);
        public static readonly ColorPreference ColumnMinimumBackgroundColorPreference = new ColorPreference("Table Min Background", IXRARIXColor.LightSkyBlue);

        /// <summary>
        /// The option list is built from the Theme names in declaration order, and default index 0
        /// is "Default". A stored index therefore maps to a Theme by a plain cast, so inserting or
        /// reordering Theme members changes how saved indices are read.
        /// </summary>
        public static readonly OptionPreference ThemePreference = new OptionPreference("Color Scheme", 0, System.Enum.GetNames(typeof(Theme)));

        public enum Theme
        {
            Default, Light, Dark, Custom
        }
        /// <summary>
        /// Reads the preference's current option index and casts it to Theme, for example index 2
        /// gives Dark.
        /// </summary>
        public static Theme CurrentTheme
        {
            get { return (Theme)ProgramColors.ThemePreference.CurrentOption; }
        }

        /// <summary>
        /// The scheme last applied by UpdateProgramColors. It starts at Default, so a saved Default
        /// scheme changes nothing on the first update, while a saved Light, Dark or Custom scheme
        /// is applied then.
        /// </summary>
        private static Theme mInternalTheme = Theme.Default;
        #endregion

        #region Methods
        /// <summary>
        /// Returns true only when the stored scheme differs from the one last applied, after acting
        /// on it. For example, if the preference is switched from Default to Dark, the first call
        /// runs SetupDarkTheme and returns true, and a second call returns false.
        /// </summary>
        public static bool UpdateProgramColors()
        {
            if (mInternalTheme != CurrentTheme)
            {
                mInternalTheme = CurrentTheme;
                switch (mInternalTheme)
                {
                    case Theme.Default:
                    // Sharing the label with Default means any cast value outside the four
                    // members, such as index 7, also resets to defaults.
                    default:
                        ResetDefaults();
                        break;
                    case Theme.Light:
                        SetupLightTheme();
                        break;
                    case Theme.Dark:
                        SetupDarkTheme();
                        break;
                    // Custom leaves every color at its current value but still counts as a change,
                    // so the method returns true.
                    case Theme.Custom:
                        break;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the scheme option to "Default" by name, but it does not update mInternalTheme. If
        /// this is called directly while Light was the last applied scheme, the next
        /// UpdateProgramColors sees a mismatch and resets again.
        /// </summary>
        public static void ResetDefaults()
        {
            ThemePreference.SetValue("Default");
            AxisXColorPreference.ResetDefault();
            AxisYColorPreference.ResetDefault();
            AxisZColorPreference.ResetDefault();
            AdornerColorPreference.ResetDefault();
            SelectedMaterialColorPreference.ResetDefault();
            HighlightedColorPreference.ResetDefault();
            GridHighlightColorPreference.ResetDefault();
            GridLineColorPreference.ResetDefault();
            AreaHoleColorPreference.ResetDefault();
            AreaLoadColorPreference.ResetDefault();
            PileColorPreference.ResetDefault();
            ColumnColorPreference.ResetDefault();
            SlabColorPreference.ResetDefault();
            GradeBeamColor.ResetDefault();
            GradeBeamWallIntersectionColor.ResetDefault();
            MeshedPlateColorPreference.ResetDefault();
            MeshedSupportColorPreference.ResetDefault();
            WallColorPreference.ResetDefault();
            PunchingShearColorPreference.ResetDefault();
            PunchingGroupShearColorPreference.ResetDefault();
            VertexColorPreference.ResetDefault();
            PileColorPreference.ResetDefault();
            ColumnColorPreference.ResetDefault();
            ColumnLineColorPreference.ResetDefault();
            GeneratedLoadColorPreference.ResetDefault();
            MemberLoadColorPreference.ResetDefault();
            MemberLoadSelectionColorPreference.ResetDefault();
            PierLoadColorPreference.ResetDefault();
            PileReactionColorPreference.ResetDefault();
            TableHeaderBackgroundColorPreference.ResetDefault();
            ExtremeValueColorPreference.ResetDefault();
            ColumnMaximumBackgroundColorPreference.ResetDefault();
            ColumnMinimumBackgroundColorPreference.ResetDefault();
        }

        /// <summary>
        /// Lightens the colors' current values rather than their defaults. Going from Dark straight
        /// to Light therefore lightens colors that are already darkened, while passing through
        /// Default first restores the defaults.
        /// </summary>
        static void SetupLightTheme()
        {
            AxisXColorPreference.LightenColor();
            AxisYColorPreference.LightenColor();
            AxisZColorPreference.LightenColor();
            AdornerColorPreference.LightenColor();
            SelectedMaterialColorPreference.LightenColor();
            HighlightedColorPreference.LightenColor();
            GridHighlightColorPreference.LightenColor();
            GridLineColorPreference.LightenColor();
            AreaHoleColorPreference.LightenColor();
            AreaLoadColorPreference.LightenColor();
            PileColorPreference.LightenColor();
            ColumnColorPreference.LightenColor();
            SlabColorPreference.LightenColor();
            GradeBeamColor.LightenColor();
            GradeBeamWallIntersectionColor.LightenColor();
            MeshedPlateColorPreference.LightenColor();
            MeshedSupportColorPreference.LightenColor();
            WallColorPreference.LightenColor();
            PunchingShearColorPreference.LightenColor();
            PunchingGroupShearColorPreference.LightenColor();
            VertexColorPreference.LightenColor();
            PileColorPreference.LightenColor();
            ColumnColorPreference.LightenColor();
            ColumnLineColorPreference.LightenColor();
            GeneratedLoadColorPreference.LightenColor();
            MemberLoadColorPreference.LightenColor();
            MemberLoadSelectionColorPreference.LightenColor();
            PierLoadColorPreference.LightenColor();
            PileReactionColorPreference.LightenColor();
            TableHeaderBackgroundColorPreference.LightenColor();
            ExtremeValueColorPreference.LightenColor();
            ColumnMaximumBackgroundColorPreference.LightenColor();
            ColumnMinimumBackgroundColorPreference.LightenColor();
        }

        /// <summary>
        /// Darkens the current values the same way, so its result depends on which scheme was
        /// applied before it.
        /// </summary>
        static void SetupDarkTheme()
        {
            AxisXColorPreference.DarkenColor();
            AxisYColorPreference.DarkenColor();
            AxisZColorPreference.DarkenColor();
            AdornerColorPreference.DarkenColor();
            SelectedMaterialColorPreference.DarkenColor();
            HighlightedColorPreference.DarkenColor();
            GridHighlightColorPreference.DarkenColor();
            GridLineColorPreference.DarkenColor();
            AreaHoleColorPreference.DarkenColor();
            AreaLoadColorPreference.DarkenColor();
            PileColorPreference.DarkenColor();
            ColumnColorPreference.DarkenColor();
            GradeBeamColor.DarkenColor();
            GradeBeamWallIntersectionColor.DarkenColor();
            MeshedPlateColorPreference.DarkenColor();
            MeshedSupportColorPreference.DarkenColor();
            WallColorPreference.DarkenColor();
            PunchingShearColorPreference.DarkenColor();
            PunchingGroupShearColorPreference.DarkenColor();
            VertexColorPreference.DarkenColor();
            VertexColorPreference.LightenColor();
            PileColorPreference.DarkenColor();
            ColumnColorPreference.DarkenColor();
            ColumnLineColorPreference.DarkenColor();
            SlabColorPreference.DarkenColor();
            GeneratedLoadColorPreference.DarkenColor();
            MemberLoadColorPreference.DarkenColor();
            MemberLoadSelectionColorPreference.DarkenColor();
            PierLoadColorPreference.DarkenColor();
            PileReactionColorPreference.DarkenColor();
            TableHeaderBackgroundColorPreference.DarkenColor();
            ExtremeValueColorPreference.DarkenColor();
            ColumnMaximumBackgroundColorPreference.DarkenColor();
            ColumnMinimumBackgroundColorPreference.DarkenColor();
        }
        #endregion
    }

    /// <summary>
    /// Extension methods that replace a preference's color in place with an adjusted copy.
    /// </summary>
    static class ColorHelp
    {
        public static void LightenColor(this ColorPreference pref)
        {
            // The packed ARGB integer carries the color from IXRARIXColor to System.Drawing.Color,
            // which is the type ControlPaint accepts.
            Color toChange = Color.FromArgb(pref.ColorValue.ToArgb());
            // ControlPaint.Light returns a lighter shade of the given color and does not change
            // its argument.
            toChange = ControlPaint.Light(toChange);
            // Assigning ColorValue stores the adjusted color back into the preference; without it
            // the change would be lost.
            pref.ColorValue = IXRARIXColor.FromArgb(toChange.ToArgb());
        }

        public static void DarkenColor(this ColorPreference pref)
        {
            Color toChange = Color.FromArgb(pref.ColorValue.ToArgb());
            // ControlPaint.Dark returns a darker shade, which goes back into the preference by the
            // same ARGB round trip as in LightenColor.
            toChange = ControlPaint.Dark(toChange);
            pref.ColorValue = IXRARIXColor.FromArgb(toChange.ToArgb());
        }
    }
}
