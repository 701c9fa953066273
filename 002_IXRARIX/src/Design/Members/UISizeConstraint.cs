/*
 * Exposes a SizeConstraint to a property grid as depth and width limits for design searches. Each
 * setter replaces Wrapped with the constraint returned by the matching With method, so callers
 * read the updated constraint back from Wrapped. The min and max rows are shown only while their
 * Limit toggle is on, and every property is placed in the single Size Constraints category.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;

namespace IXRARIX.Design.Members
{
    public class UISizeConstraint : UIObject
    {
        private SizeConstraint _wrapped;

        public const string CAT = "Size Constraints";

        /// <summary>
        /// Kept out of the grid; only the derived properties below are edited.
        /// </summary>
        [Browsable(false)]
        public SizeConstraint Wrapped
        {
            get { return _wrapped; }
            set { _wrapped = value; }
        }

        public UISizeConstraint(SizeConstraint constraint)
        {
            // Asserts a non-null constraint, since every property dereferences Wrapped.
            Debugging.AssertObject(constraint, "constraint sent to UISizeConstraint");

            Wrapped = constraint;
        }


        [DisplayName("Limit Depth?")]
        [Description("Enables or disables the depth constraint values. Check to limit design searches to a specific depth range.")]
        [BooleanText("Yes", "No")]
        public bool LimitDepth
        {
            get { return Wrapped.HasDepthConstraint; }
            set
            {
                // Toggling replaces Wrapped with the constrained or unconstrained variant; the min
                // and max rows follow this through Visible.
                Wrapped = value ? Wrapped.WithConstrainedDepth() : Wrapped.WithUnConstrainedDepth();
            }
        }

        [Description("Minimum depth. Shapes shallower than this are not considered in a design search.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Min Depth")]
        public double MinDepth
        {
            // An unset minimum shows as 0, the default of double.
            get { return Wrapped.MinimumDepth.GetValueOrDefault(); }
            set
            {
                // Each edit stores the constraint that WithMinimumDepth returns; the old one is
                // not changed through this wrapper.
                Wrapped = Wrapped.WithMinimumDepth(value);
            }
        }

        [DisplayName("  Max Depth")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Maximum depth. Shapes deeper than this are not considered in a design search.")]
        public double MaxDepth
        {
            // Likewise an unset maximum shows as 0.
            get { return Wrapped.MaximumDepth.GetValueOrDefault(); }
            set
            {
                Wrapped = Wrapped.WithMaximumDepth(value);
            }
        }

        [BooleanText("Yes", "No")]
        [DisplayName("Limit Width?")]
        [Description("Enables or disables the width constraint values. Check to limit design searches to a specific width range.")]
        public bool LimitWidth
        {
            get { return Wrapped.HasWidthConstraint; }
            set
            {
                // Same pattern as LimitDepth, for the width pair.
                Wrapped = value ? Wrapped.WithConstrainedWidth() : Wrapped.WithUnConstrainedWidth();
            }
        }

        [DisplayName("  Min Width")]
        [Description("Minimum width. Shapes narrower than this are not considered in a design search.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MinWidth
        {
            // Unset width limits also show as 0, as for depth.
            get { return Wrapped.MinimumWidth.GetValueOrDefault(); }
            set
            {
                Wrapped = Wrapped.WithMinimumWidth(value);
            }
        }

        [Description("Maximum width. Shapes wider than this are not considered in a design search.")]
        [DisplayName("  Max Width")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MaxWidth
        {
            get { return Wrapped.MaximumWidth.GetValueOrDefault(); }
            set
            {
                Wrapped = Wrapped.WithMaximumWidth(value);
            }
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Min and max rows are tied to their own toggle, e.g. MinWidth is hidden while
            // LimitWidth is false; any other property falls back to the base rule.
            if (propertyName == nameof(MaxDepth)
                || propertyName == nameof(MinDepth))
            {
                return LimitDepth;
            }
            else if (propertyName == nameof(MaxWidth)
                || propertyName == nameof(MinWidth))
            {
                return LimitWidth;
            }
            else
                return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            // Ignores propertyName: every property, including the toggles, lands in CAT.
            return CAT;
        }
    }
}
