/*
 * Defines the rows of a status list: an ordered StatusType, an abstract StatusItem holding text,
 * control name, tooltip and report tables, and three sealed row kinds. StatusItem maps a
 * StatusType to an icon URI, font weight and brush, and maps decorations to a cursor. Each
 * subclass computes all of these once in its constructor and returns the stored values from its
 * overrides. GenericItem and AnalysisItem take a StatusType directly, and each offers a shared
 * separator heading row. StabilityItem instead converts a stability item's status. A row is
 * underlined with a hand cursor only when it has tables or a control name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IXRARIX.Core.Properties;
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Controls
{
    /// <summary>
    /// Values follow declaration order starting at 0, from Seperator through Okay.
    /// </summary>
    enum StatusType
    {
        //In order...
        Seperator,
        Failure,
        Warning,
        Okay
    }

    /// <summary>
    /// Subclasses evaluate the shared mappings below once, in their constructors, and cache the
    /// results in read-only fields.
    /// </summary>
    abstract class StatusItem
    {
        readonly string mStatus;
        readonly string mControl;
        readonly string? mToolTip;
        readonly IReadOnlyList<IReportTable> mTable;

        public abstract StatusType StatusType { get; }

        public abstract string ImageName { get; }

        public abstract FontWeight FontWeight { get; }

        public abstract Brush StatusColor { get; }

        public abstract TextDecorationCollection Decorations { get; }

        public abstract Cursor Cursor { get; }

        protected abstract TextDecorationCollection GetDecorations();

        internal StatusItem(string name, string? control, string? toolTip, IReadOnlyList<IReportTable>? tables)
        {
            mStatus = name;
            mControl = control;
            mToolTip = toolTip;
            // Null tables become an empty list, so Tables is never null and GetDecorations can
            // call Any() on it directly.
            mTable = tables ?? ImmutableList<IReportTable>.Empty;
        }

        public virtual string StatusText => mStatus;
        public string? Control => mControl;
        public virtual string? ToolTip => mToolTip;
        public IReadOnlyList<IReportTable> Tables => mTable;

        /// <summary>
        /// Returns a pack URI into the application's Resources folder. Separators get no icon, and
        /// a StatusType value not handled here throws ArgumentOutOfRangeException.
        /// </summary>
        protected string? GetImage(StatusType status)
        {
            switch (status)
            {
                case StatusType.Okay:
                    return "pack://application:,,,/Resources/200-ok2.png";

                case StatusType.Warning:
                    return "pack://application:,,,/Resources/202-exclamation.png";

                case StatusType.Failure:
                    return "pack://application:,,,/Resources/201-delete2.png";

                case StatusType.Seperator:
                    return null;

                default:
                    throw new ArgumentOutOfRangeException(nameof(status), string.Format(Resources.AddedANewEnumValue, nameof(StatusType)));
            }
        }

        protected FontWeight GetFontWeight(StatusType status)
        {
            // Failures and separator headings are bold; Warning and Okay fall through to Normal.
            switch (status)
            {
                case StatusType.Failure:
                case StatusType.Seperator:
                    return FontWeights.Bold;
            }

            return FontWeights.Normal;
        }

        protected Brush GetStatusColor(StatusType status)
        {
            // Okay and any unlisted value fall through to Black.
            switch (status)
            {
                case StatusType.Seperator:
                    return Brushes.MidnightBlue;

                case StatusType.Failure:
                    return Brushes.Red;

                case StatusType.Warning:
                    return Brushes.DarkGoldenrod;
            }

            return Brushes.Black;
        }

        /// <summary>
        /// GetDecorations returns TextDecorations.Underline itself when underlining, so that value
        /// compares equal here and gives a hand cursor, while its empty collection gives Arrow.
        /// </summary>
        protected Cursor GetCursor(TextDecorationCollection decorations)
        {
            return object.Equals(decorations, TextDecorations.Underline) ? Cursors.Hand : Cursors.Arrow;
        }
    }

    sealed class GenericItem : StatusItem
    {
        /// <summary>
        /// One shared heading row created at type initialisation. With no control or tables it
        /// traces to no image, bold text, MidnightBlue, no underline and an Arrow cursor.
        /// </summary>
        static readonly GenericItem seperator = new(StatusType.Seperator, "Model Status", null, null, null);

        public static GenericItem Seperator => seperator;

        readonly StatusType mStatusType;
        readonly string? mStatusImage;
        readonly FontWeight mStatusFontWeight;
        readonly Brush mStatusColor;
        readonly TextDecorationCollection mStatusDecorations;
        readonly Cursor mStatusCursor;

        public GenericItem(StatusType statusType, string name, string? control, string? toolTip, IReadOnlyList<IReportTable>? tables) : base(name, control, toolTip, tables)
        {
            // The type is stored first because the getters below read it through the StatusType
            // property. GetDecorations relies on Tables and Control, which the base constructor
            // has already set. GetCursor comes last because it reads Decorations.
            mStatusType = statusType;
            mStatusImage = GetImage(StatusType);
            mStatusFontWeight = GetFontWeight(StatusType);
            mStatusColor = GetStatusColor(StatusType);
            mStatusDecorations = GetDecorations();
            mStatusCursor = GetCursor(Decorations);
        }

        public override IXRARIX.VisualFoundation.Controls.StatusType StatusType => mStatusType;

        public override string? ImageName => mStatusImage;

        public override FontWeight FontWeight => mStatusFontWeight;

        public override Brush StatusColor => mStatusColor;

        public override TextDecorationCollection Decorations => mStatusDecorations;

        public override Cursor Cursor => mStatusCursor;

        /// <summary>
        /// Rows with at least one table or a non-empty control are underlined as links; otherwise
        /// an empty collection keeps them plain.
        /// </summary>
        protected override TextDecorationCollection GetDecorations()
        {
            if (!Tables.Any() && string.IsNullOrEmpty(Control))
            {
                return new TextDecorationCollection();
            }

            return TextDecorations.Underline;
        }
    }

    sealed class StabilityItem : StatusItem
    {
        readonly StatusType mStatusType;
        readonly string? mStatusImage;
        readonly FontWeight mStatusFontWeight;
        readonly Brush mStatusColor;
        readonly TextDecorationCollection mStatusDecorations;
        readonly Cursor mStatusCursor;

        /// <summary>
        /// No control is passed, so only the item's tables decide whether the row is underlined.
        /// </summary>
        public StabilityItem(Data.Stability.IStabilityItem item) : base(item.Text, null, item.FlyOverText, item.Tables)
        {
            mStatusType = MapStabilityStatus(item.Status);
            mStatusImage = GetImage(StatusType);
            mStatusFontWeight = GetFontWeight(StatusType);
            mStatusColor = GetStatusColor(StatusType);
            mStatusDecorations = GetDecorations();
            mStatusCursor = GetCursor(Decorations);
        }

        public override StatusType StatusType => mStatusType;

        public override string? ImageName => mStatusImage;

        public override FontWeight FontWeight => mStatusFontWeight;

        public override Brush StatusColor => mStatusColor;

        public override TextDecorationCollection Decorations => mStatusDecorations;

        public override Cursor Cursor => mStatusCursor;

        protected override TextDecorationCollection GetDecorations()
        {
            if (!Tables.Any() && string.IsNullOrEmpty(Control))
            {
                return new TextDecorationCollection();
            }

            return TextDecorations.Underline;
        }

        /// <summary>
        /// Both UNAVAILABLE and FAILED show as failures; any other unlisted value throws with that
        /// value attached.
        /// </summary>
        private static StatusType MapStabilityStatus(Data.Stability.CurrentStatus status)
        {
            switch (status)
            {
                case Data.Stability.CurrentStatus.UNAVAILABLE:
                case Data.Stability.CurrentStatus.FAILED:
                    return StatusType.Failure;

                case Data.Stability.CurrentStatus.COMPLETED:
                    return StatusType.Okay;

                case Data.Stability.CurrentStatus.WARNING:
                    return StatusType.Warning;

                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, string.Format(Resources.AddedANewEnumValue, nameof(Data.Stability.CurrentStatus)));
            }
        }
    }


    sealed class AnalysisItem : StatusItem
    {
        /// <summary>
        /// Heading row for the analysis section, built like GenericItem.Seperator with the title
        /// FEA Results and the same plain bold MidnightBlue styling.
        /// </summary>
        static readonly AnalysisItem seperator = new(StatusType.Seperator, "FEA Results", null, null, null);

        public static AnalysisItem Seperator => seperator;

        readonly StatusType mStatusType;
        readonly string? mStatusImage;
        readonly FontWeight mStatusFontWeight;
        readonly Brush mStatusColor;
        readonly TextDecorationCollection mStatusDecorations;
        readonly Cursor mStatusCursor;

        public AnalysisItem(StatusType statusType, string name, string? control, string? toolTip, IReadOnlyList<IReportTable>? tables) : base(name, control, toolTip, tables)
        {
            // Same order as in GenericItem: type first, then the values derived from it, then
            // decorations and finally the cursor that depends on them.
            mStatusType = statusType;
            mStatusImage = GetImage(StatusType);
            mStatusFontWeight = GetFontWeight(StatusType);
            mStatusColor = GetStatusColor(StatusType);
            mStatusDecorations = GetDecorations();
            mStatusCursor = GetCursor(Decorations);
        }

        public override StatusType StatusType => mStatusType;

        public override string? ImageName => mStatusImage;

        public override FontWeight FontWeight => mStatusFontWeight;

        public override Brush StatusColor => mStatusColor;

        public override TextDecorationCollection Decorations => mStatusDecorations;

        public override Cursor Cursor => mStatusCursor;

        protected override TextDecorationCollection GetDecorations()
        {
            if (!Tables.Any() && string.IsNullOrEmpty(Control))
            {
                return new TextDecorationCollection();
            }

            return TextDecorations.Underline;
        }
    }
}
