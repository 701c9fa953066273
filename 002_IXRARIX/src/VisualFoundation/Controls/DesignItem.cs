/*
 * Builds the fixed rows of a design status list: a row that reports a unity check against the
 * preferred success limit, a row with a status given by the caller, or a static section header.
 * Each constructor computes every display value once into a readonly field, and the overridden
 * properties just return those fields. Order matters inside the constructors: mUnity and
 * mStatusType are set first because the text, tooltip, image, weight and colour helpers read them,
 * and mCursor is set last because GetCursor takes the Decorations already stored.
 */
using IXRARIX.Data.Report;
using System.Collections.Generic;
using IXRARIX.Core.Utility;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Design.Members;
using IXRARIX.VisualFoundation.Dialogs;

namespace IXRARIX.VisualFoundation.Controls
{
    internal sealed class DesignItem : StatusItem
    {
        #region Instances

        /// <summary>
        /// Ratio this row reports, compared against the preferred success limit; NaN for rows built
        /// without a ratio.
        /// </summary>
        private readonly double mUnity;

        public static DesignItem Seperator
        {
            get { return mSeperator; }
        }

        public static DesignItem PlateSeperator
        {
            get { return mPlateSeperator; }
        }

        public static DesignItem MemberSeperator
        {
            get { return mMemberSeperator; }
        }

        public static DesignItem PierPileSeperator
        {
            get { return mPierPileSeperator; }
        }

        /// <summary>
        /// Shared header rows, created once with StatusType.Seperator; their tooltip is never
        /// assigned and stays null.
        /// </summary>
        private static readonly DesignItem mSeperator = new DesignItem("Design");
        private static readonly DesignItem mPlateSeperator = new DesignItem("Plate Checks");
        private static readonly DesignItem mMemberSeperator = new DesignItem("Beam Checks");
        private static readonly DesignItem mPierPileSeperator = new DesignItem("Pier & Pile Checks");

        #endregion

        #region Implementation

        private readonly StatusType mStatusType;
        private readonly string mStatusText;
        private readonly string mToolTip;
        private readonly string mImageName;
        private readonly FontWeight mFontWeight;
        private readonly Brush mStatusColor;
        private readonly TextDecorationCollection mDecorations;
        private readonly Cursor mCursor;

        public DesignItem(string name, IReadOnlyList<IReportTable> tables, double unity, bool wantPassFail = false)
            : base(name, null, null, tables)
        {
            mUnity = unity;
            // This has to come before the text and tooltip steps, which read StatusType. With a
            // limit of 1.0, a unity of 1.02 gives Failure, so the text reads "Fail" when
            // wantPassFail is set. A NaN unity also gives Failure, because every comparison with
            // NaN is false.
            mStatusType = StatusFromUnity(unity);
            mStatusText = TextFromUnity(name, unity, wantPassFail);
            mToolTip = GetCheckToolTip(name);
            mImageName = GetImage(StatusType);
            mFontWeight = GetFontWeight(StatusType);
            mStatusColor = GetStatusColor(StatusType);
            mDecorations = GetDecorations();
            mCursor = GetCursor(Decorations);
        }

        /// <summary>
        /// No unity is stored here, so mUnity is set to NaN.
        /// </summary>
        public DesignItem(StatusType statusType, string name, string control, string toolTip, IReadOnlyList<IReportTable> tables = null)
            : base(name, control, toolTip, tables)
        {
            mUnity = double.NaN;
            mStatusType = statusType;
            mStatusText = name;
            mToolTip = toolTip;
            mImageName = GetImage(StatusType);
            mFontWeight = GetFontWeight(StatusType);
            mStatusColor = GetStatusColor(StatusType);
            mDecorations = GetDecorations();
            mCursor = GetCursor(Decorations);
        }

        private DesignItem(string name)
            : base(name, null, null, null)
        {
            mUnity = double.NaN;
            mStatusType = StatusType.Seperator;
            mStatusText = name;
            mImageName = GetImage(StatusType);
            mFontWeight = GetFontWeight(StatusType);
            mStatusColor = GetStatusColor(StatusType);
            mDecorations = GetDecorations();
            mCursor = GetCursor(Decorations);
        }

        public override StatusType StatusType => mStatusType;
        public override string StatusText => mStatusText;
        public override string ToolTip => mToolTip;
        public override string ImageName => mImageName;
        public override FontWeight FontWeight => mFontWeight;
        public override Brush StatusColor => mStatusColor;
        public override TextDecorationCollection Decorations => mDecorations;
        public override Cursor Cursor => mCursor;

        protected override TextDecorationCollection GetDecorations()
        {
            // An underline marks a clickable row. A row with a real unity and at least one table
            // is always underlined; any other row is underlined only when Control holds non-blank
            // text. The NaN test runs first, so Tables is not read for rows without a ratio.
            return double.IsNaN(mUnity) || !Tables.Any()
                       ? string.IsNullOrWhiteSpace(Control) ? new TextDecorationCollection() : TextDecorations.Underline
                       : TextDecorations.Underline;
        }

        private static StatusType StatusFromUnity(double unity)
        {
            return unity <= DesignParameters.GetPreferedSuccessLimit() ? StatusType.Okay : StatusType.Failure;
        }

        private string TextFromUnity(string name, double unity, bool wantPassFail)
        {
            // Adds a suffix in parentheses. With wantPassFail, "Shear" becomes "Shear (Pass)" or
            // "Shear (Fail)"; otherwise the suffix is the unity passed to Unit.show as unitless,
            // fixed format, 2 digits and no unit symbol.
            return wantPassFail
                       ? name + " (" + (StatusType == StatusType.Okay ? "Pass" : "Fail") + ")"
                       : name + " (" + Unit.show(ETUnit.UNITLESS_UNIT, unity, ETUnitFormat.FIXED_UNIT, 2, ETShowUnit.NO_UNIT) + ")";
        }

        private string GetCheckToolTip(string checkName)
        {
            // The wording depends on StatusType and repeats the current limit. MapIf gets the test
            // mUnity > 0.0 with non-empty Tables, plus a function that adds a second line asking
            // the user to click, which matches the underline rule in GetDecorations.
            return (StatusType == StatusType.Okay
                ? string.Format("Unity checks for {0} are less than or equal to {1}", checkName, DesignParameters.GetPreferedSuccessLimit())
                : string.Format("Some unity checks for {0} have exceeded {1}", checkName, DesignParameters.GetPreferedSuccessLimit()))
                .MapIf(mUnity > 0.0 && Tables.Any(), toolTip => toolTip + "\nClick for table information");
        }

        #endregion
    }
}
