/*
 * Shows a modal dialog that collects settings for new column lines and turns them into
 * ColumnLineXY objects for a given ColumnLines owner. GetLines builds the window, which hosts an
 * inspector bound to a UICustomColumnLines. That object holds a layout choice, a regular settings
 * object (count, start and spacing per direction) and an irregular one (a list of typed positions
 * per direction). On OK the input is checked, then Result runs the generator for the chosen
 * layout, and at least one generated line must pass the owner's IsValid test before the dialog
 * closes. Names come from the owner's current line counts: letters for horizontal lines, numbers
 * for vertical ones.
 */
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.UI;
using IXRARIX.UI.Inspector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using static IXRARIX.Core.Utility.MessageBoxLink;

namespace IXRARIX.UI.Dialogs
{
    /// <summary>
    /// <b>CustomColumnLines</b> ability to add new column lines to a <see cref="ColumnLines"/> object.
    /// </summary>
    public partial class CustomColumnLines : Window
    {
        /// <summary>
        /// Selects which of the two settings objects is shown and which generator Result uses;
        /// Regular is the first value, so it is the default Layout of a new UICustomColumnLines.
        /// </summary>
        enum LayoutType
        {
            Regular,
            Irregular,
        }

        /// <summary>
        /// The collection the new lines belong to; it is passed to every generated line and
        /// supplies the counts used for naming and the grid lines used for validation.
        /// </summary>
        private readonly ColumnLines mColumnLines;

        /// <summary>
        /// Top-level object shown in the inspector; both nested settings objects are created up
        /// front, so switching the layout keeps whatever was entered in either one.
        /// </summary>
        private class UICustomColumnLines : UIObject
        {
            public UICustomColumnLines()
            {
                RegularColumnLines = new UIRegularColumnLines();
                IrregularColumnLines = new UIIrregularColumnLines();
            }

            [Category("General"), DisplayName("Layout Type")]
            [Description("The type of Custom Column Line layout to create.")]
            public LayoutType Layout { get; set; }

            public UIRegularColumnLines RegularColumnLines { get; set; }
            public UIIrregularColumnLines IrregularColumnLines { get; set; }

            /// <summary>
            /// Shows only the settings object that matches Layout; any other property falls back to
            /// the base rule.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                if (propertyName == nameof(RegularColumnLines))
                    return Layout == LayoutType.Regular;

                if (propertyName == nameof(IrregularColumnLines))
                    return Layout == LayoutType.Irregular;

                return base.Visible(propertyName, categoryName);
            }

            /// <summary>
            /// Built once on first use and shared by all instances; maps each LayoutType's display
            /// name from GetNiceName to its value so the inspector can offer readable choices.
            /// </summary>
            static readonly Lazy<IReadOnlyDictionary<string, Enum>> mLayoutTypeMap = MakeLazyMap(EnumHelpers.EnumerateEnum<LayoutType>(), s => s.GetNiceName());

            public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
            {
                if (propertyName == nameof(Layout))
                {
                    return mLayoutTypeMap.Value;
                }
                else
                {
                    return base.EnumConverter(propertyName);
                }
            }
        }

        /// <summary>
        /// Evenly spaced layout: each direction is described by a count, a first position and a
        /// fixed step.
        /// </summary>
        private class UIRegularColumnLines : UIObject
        {
            #region Horizontal Lines
            [Category("Horizontal Lines")]
            [DisplayName("Count")]
            [Description("The total number of horizontal column lines to create.")]
            [IntValueRange(10, 0)]
            public int HorizontalCount { get; set; }

            [Category("Horizontal Lines")]
            [DisplayName("Start Y")]
            [Description("The starting location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double HorizontalStartY { get; set; }

            [Category("Horizontal Lines")]
            [DisplayName("Spacing")]
            [Description("The spacing between column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
            public double HorizontalSpacing { get; set; }

            /// <summary>
            /// Derived from the other three and shown for reference only. Example: start 10, count
            /// 4, spacing 5 gives 10 + 3 * 5 = 25, the position of the last line.
            /// </summary>
            [Category("Horizontal Lines")]
            [DisplayName("End Y")]
            [Description("The ending location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double HorizontalEndY => HorizontalStartY + (HorizontalCount - 1) * HorizontalSpacing;
            #endregion

            #region Vertical Lines
            [Category("Vertical Lines")]
            [DisplayName("Count")]
            [Description("The total number of vertical column lines to create.")]
            [IntValueRange(10, 0)]
            public int VerticalCount { get; set; }

            [Category("Vertical Lines")]
            [DisplayName("Start X")]
            [Description("The starting location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double VerticalStartX { get; set; }

            [Category("Vertical Lines")]
            [DisplayName("Spacing")]
            [Description("The spacing between column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.NOT_ZERO_VALUE)]
            public double VerticalSpacing { get; set; }

            [Category("Vertical Lines")]
            [DisplayName("End X")]
            [Description("The ending location for the group of column lines.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public double VerticalEndX => VerticalStartX + (VerticalCount - 1) * VerticalSpacing;
            #endregion

            /// <summary>
            /// Hides inputs that have no effect: start and end appear once the count is at least
            /// one, and spacing only from two lines up, the same threshold CheckDataForErrors uses
            /// for its non-zero spacing check.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
            {
                if (propertyName == nameof(HorizontalStartY))
                {
                    return HorizontalCount > 0;
                }
                if (propertyName == nameof(HorizontalSpacing))
                {
                    return HorizontalCount > 1;
                }
                if (propertyName == nameof(HorizontalEndY))
                {
                    return HorizontalCount > 0;
                }
                if (propertyName == nameof(VerticalStartX))
                {
                    return VerticalCount > 0;
                }
                if (propertyName == nameof(VerticalSpacing))
                {
                    return VerticalCount > 1;
                }
                if (propertyName == nameof(VerticalEndX))
                {
                    return VerticalCount > 0;
                }

                return base.Visible(propertyName, categoryName);
            }
        }

        /// <summary>
        /// Free layout: the user sets a count per direction and then types each position; the lists
        /// are kept at exactly the count's length so the dictionary getters can index them
        /// directly.
        /// </summary>
        private class UIIrregularColumnLines : UIObject
        {
            private int mHCount;
            private int mVCount;
            private List<double> mHLocations;
            private List<double> mVLocations;

            public UIIrregularColumnLines()
            {
                mHLocations = new List<double>();
                mVLocations = new List<double>();
            }

            #region Horizontal Lines
            [Category("Horizontal Lines")]
            [DisplayName("Count")]
            [Description("The total number of horizontal column lines to create.")]
            [IntValueRange(10, 0)]
            public int HorizontalCount
            {
                get => mHCount;
                // ModifyLocations runs only when the count really changes, so positions already
                // entered survive a repeated set; InvalidateCategories is called on every set
                // regardless.
                set
                {
                    if (mHCount != value)
                    {
                        mHCount = value;
                        ModifyLocations(mHLocations, mHCount);
                    }

                    InvalidateCategories();
                }
            }

            [Category("Horizontal Lines")]
            [DisplayName("HorizontalLocations")]
            [Description("The location of the horizontal column line.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public Dictionary<string, double> HorizontalLocations
            {
                // Builds a new dictionary on each read, keyed by labels such as "Y1 =", so edits
                // reach the list only through SetDynamicValue, not through the returned
                // dictionary.
                get
                {
                    Dictionary<string, double> rVal = new Dictionary<string, double>();

                    for (int i = 0; i < mHCount; i++)
                    {
                        rVal.Add(DisplayKey("Y", i), mHLocations[i]);
                    }

                    return rVal;
                }
            }
            #endregion

            #region Vertical Lines
            [Category("Vertical Lines")]
            [DisplayName("Count")]
            [Description("The total number of vertical column lines to create.")]
            [IntValueRange(10, 0)]
            public int VerticalCount
            {
                get => mVCount;
                set
                {
                    if (mVCount != value)
                    {
                        mVCount = value;
                        ModifyLocations(mVLocations, mVCount);
                    }

                    InvalidateCategories();
                }
            }

            [Category("Vertical Lines")]
            [DisplayName("VerticalLocations")]
            [Description("The location of the vertical column line.")]
            [Units(ETUnit.LENGTH_LARGE_UNIT)]
            public Dictionary<string, double> VerticalLocations
            {
                get
                {
                    Dictionary<string, double> rVal = new Dictionary<string, double>();

                    for (int i = 0; i < mVCount; i++)
                    {
                        rVal.Add(DisplayKey("X", i), mVLocations[i]);
                    }

                    return rVal;
                }
            }
            #endregion

            /// <summary>
            /// Produces the 1-based key shown in the inspector, e.g. label "X" and i = 0 give "X1
            /// =".
            /// </summary>
            string DisplayKey(string label, int i) => label + $"{i + 1} =";
            bool ParseKey(string key, out int i)
            {
                // Drops the one-letter label in front and the two-character " =" suffix, leaving
                // the digit count. Example: "Y12 =" has length 5, so length is 2 and Substring(1,
                // 2) is "12".
                int length = key.Length - 3;

                return int.TryParse(key.Substring(1, length), out i);
            }
            /// <summary>
            /// Writes an edited value back into the matching list; the key's number is 1-based, so
            /// "Y3 =" updates index 2. Keys that fail to parse are ignored, and value is unboxed as
            /// a double.
            /// </summary>
            public override void SetDynamicValue(string propertyName, string key, object value)
            {
                if (propertyName == nameof(HorizontalLocations))
                {
                    if (ParseKey(key, out int i))
                    {
                        mHLocations[i - 1] = (double)value;
                    }
                }
                else if (propertyName == nameof(VerticalLocations))
                {
                    if (ParseKey(key, out int i))
                    {
                        mVLocations[i - 1] = (double)value;
                    }
                }
                else
                {
                    base.SetDynamicValue(propertyName, key, value);
                }
            }

            /// <summary>
            /// Resizes the list in place and keeps existing positions: [a, b, c] grown to 5 becomes
            /// [a, b, c, 0, 0], and shrunk to 2 becomes [a, b]. New entries start at 0.
            /// </summary>
            private static void ModifyLocations(List<double> toModify, int newCount)
            {
                if (newCount == 0)
                {
                    toModify.Clear();
                    return;
                }

                if (toModify.Count < newCount)
                {
                    for (int i = toModify.Count; i < newCount; i++)
                        toModify.Add(0);
                }
                else
                {
                    // Removes from the end so the entries that remain keep their indexes.
                    for (int i = toModify.Count; i > newCount; i--)
                    {
                        toModify.RemoveAt(i - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a lazy sequence; each enumeration runs the generator again and builds new
        /// ColumnLineXY objects, with names read from mColumnLines at that moment. Any layout other
        /// than Regular goes to the irregular generator.
        /// </summary>
        IEnumerable<ColumnLineXY> Result()
        {
            switch (DialogInfo.Layout)
            {
                case LayoutType.Regular:
                    return GetRegularLines();
                default:
                    return GetIrregularLines();
            }
        }

        /// <summary>
        /// Horizontal lines sit at x = 0 with direction X and step along y; vertical lines sit at y
        /// = 0 with direction Y and step along x. Example: start 0, spacing 6, count 3 yields y =
        /// 0, 6, 12.
        /// </summary>
        IEnumerable<ColumnLineXY> GetRegularLines()
        {
            for (int i = 0; i < RegularLines.HorizontalCount; i++)
            {
                yield return new ColumnLineXY(new Point3D(0, RegularLines.HorizontalStartY + i * RegularLines.HorizontalSpacing), 120, ColumnLineXY.ETGridLineXYDir.X, NextHorizontalName(), mColumnLines);
            }

            for (int i = 0; i < RegularLines.VerticalCount; i++)
            {
                yield return new ColumnLineXY(new Point3D(RegularLines.VerticalStartX + i * RegularLines.VerticalSpacing, 0), 120, ColumnLineXY.ETGridLineXYDir.Y, NextVerticalName(), mColumnLines);
            }
        }

        IEnumerable<ColumnLineXY> GetIrregularLines()
        {
            // Distinct drops repeated positions, so entering 5, 5, 8 produces two horizontal
            // lines; a name is requested only for each line actually yielded.
            foreach (double h in IrregularLines.HorizontalLocations.Values.Distinct())
                yield return new ColumnLineXY(new Point3D(0, h), 120, ColumnLineXY.ETGridLineXYDir.X, NextHorizontalName(), mColumnLines);

            foreach (double v in IrregularLines.VerticalLocations.Values.Distinct())
                yield return new ColumnLineXY(new Point3D(v, 0), 120, ColumnLineXY.ETGridLineXYDir.Y, NextVerticalName(), mColumnLines);
        }

        /// <summary>
        /// Private, so the dialog is opened only through GetLines. The inspector gets a fresh
        /// UICustomColumnLines, which DialogInfo later reads back through the same SingleInspector.
        /// </summary>
        private CustomColumnLines(ColumnLines columnLines)
        {
            Owner = Application.Current.MainWindow;

            mColumnLines = columnLines;

            InitializeComponent();

            mColumnLineInspector.Inspector = new SingleInspector(new UICustomColumnLines());
            mColumnLineInspector.NameWidth = 150;
        }

        /// <summary>
        /// Receive ColumnLines from the <see cref="CustomColumnLines"/> dialog.
        /// </summary>
        /// <returns>Will be empty (not null) if there is an error.</returns>
        public static IEnumerable<ColumnLineXY> GetLines(ColumnLines columnLines)
        {
            CustomColumnLines ccl = new CustomColumnLines(columnLines);

            // ShowDialog returns a nullable bool; only an explicit true from the OK path yields
            // lines, while Cancel or closing the window gives an empty sequence.
            if (ccl.ShowDialog() == true)
            {
                return ccl.Result();
            }

            return Enumerable.Empty<ColumnLineXY>();
        }

        #region Properties
        /// <summary>
        /// Recovers the settings object through the inspector; it is null if the inspector is not a
        /// SingleInspector holding a UICustomColumnLines, and the two properties below pass that
        /// null on.
        /// </summary>
        UICustomColumnLines DialogInfo => (mColumnLineInspector.Inspector as SingleInspector)?.Single as UICustomColumnLines;
        UIRegularColumnLines RegularLines => DialogInfo?.RegularColumnLines;
        UIIrregularColumnLines IrregularLines => DialogInfo?.IrregularColumnLines;
        #endregion

        #region Events
        /// <summary>
        /// Order matters: input errors are reported first, then lines are generated and tested;
        /// setting DialogResult to true closes the modal window and makes ShowDialog return true.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            string message;
            if ((message = CheckDataForErrors()) != null)
            {
                ShowWarning(message, Title);
                return;
            }

            if (DialogInfo == null)
                return;

            // Enumerates Result, and Any stops at the first line whose IsValid returns null, which
            // this code treats as valid; the lines are built again when the caller enumerates the
            // sequence GetLines returns.
            if (!Result().Any(cl => cl.IsValid(mColumnLines.GridLines) == null))
            {
                ShowWarning("No valid column lines were generated. Must have at least one unique position.", Title);
                return;
            }

            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion


        /// <summary>
        /// Returns a message for the first problem found, or null when the input can be used. A
        /// missing settings object matches the null case; a Layout value not handled here throws.
        /// </summary>
        private string CheckDataForErrors()
        {
            switch (DialogInfo?.Layout)
            {
                case null:
                    return "Invalid dialog result.";
                case LayoutType.Regular:
                    // Zero spacing with two or more lines would put every line at the same
                    // position; with one line the spacing is unused, so zero is allowed.
                    if ((RegularLines.HorizontalCount > 1 && RegularLines.HorizontalSpacing.IsZero()) || (RegularLines.VerticalCount > 1 && RegularLines.VerticalSpacing.IsZero()))
                    {
                        return "Spacing cannot be zero if the count is greater than one.";
                    }
                    return null;
                case LayoutType.Irregular:
                    return null;
                default:
                    throw new IXRARIXException("Added a new LayoutType.");
            }
        }

        // The titles are a number based system (A, B, AA, AB, etc.)
        string NextHorizontalName()
        {
            // The name is based on the owner's horizontal count plus one. Traced: 1 gives "A"; 28
            // gives r = 27 % 26 = 1, so "B", then n = (28 - 2) / 26 = 1, r = 0, so "A", giving
            // "AB"; 27 gives "AA".
            int i = mColumnLines.HorizontalLineCount + 1;

            // Converts 1 into "A", 2 into "B", etc.
            string name = "";
            decimal n = i;
            while (n > 0)
            {
                // r runs from 0 to 25 and 65 is the character code of 'A', so r + 65 is a capital
                // letter; subtracting r + 1 before dividing makes the digits run 1 to 26 with no
                // zero digit.
                decimal r = (n - 1) % 26;
                name = (char)(r + 65) + name;
                n = (n - (r + 1)) / 26;
            }
            return name;
        }
        // A number based system.
        string NextVerticalName()
        {
            // Vertical names are the next count as decimal text, e.g. an owner with 4 vertical
            // lines gives "5".
            return (mColumnLines.VerticalLineCount + 1).ToString();
        }
    }
}
