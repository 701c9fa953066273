/*
 * Keeps editable copies of a slab's reinforcement settings for a property grid. ResetTemplate
 * fills the copies from a SlabReinforcement, and ParametersFromSpecified builds a new one from the
 * edits. The nested UISpecifiedReinforcing reads and replaces the owner's pattern sets, so both
 * objects share mPatterns. Visible decides which mat-specific and approach-specific rows appear,
 * from the current mat count and design approach. Changing Approach rebuilds the pattern sets
 * through SlabReinforcement.WithDesignApproach.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Plates.Concrete.Database;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// Edits a slab's reinforcement settings. The edits are kept here until
    /// ParametersFromSpecified turns them into a new SlabReinforcement; ResetTemplate starts over
    /// from a stored one.
    /// </summary>
    [DisplayName("Slab Reinforcement")]
    public class UISlabReinforcement : UIObject
    {
        private const string cCategory = "Reinforcement Details";

        private bool mUseOneLayer;
        private bool mTopMatXBarsTop;
        private bool mBottomMatXBarsTop;
        private bool mSingleMatXBarsTop;
        private DesignApproach mApproach;
        /// <summary>
        /// Per-location bar patterns. Under Optimize they are the search sets. Under Specify, the
        /// first pattern of each location is the chosen bar.
        /// </summary>
        private OptimizationSets mPatterns;
        private double mTopCover;
        private double mBottomCover;

        public UISlabReinforcement(SlabReinforcement reinforcement)
        {
            ResetTemplate(reinforcement);
        }

        /// <summary>
        /// Drops the edits: the values are those of reinforcement again.
        /// </summary>
        public void ResetTemplate(SlabReinforcement reinforcement)
        {
            mUseOneLayer = reinforcement.UseOneLayer;
            mTopMatXBarsTop = reinforcement.AreTopMatXBarsTopLayer;
            mBottomMatXBarsTop = reinforcement.AreBottomMatXBarsTopLayer;
            mSingleMatXBarsTop = reinforcement.AreSingleMatXBarsTopLayer;
            mApproach = reinforcement.Approach;
            mPatterns = reinforcement.BarPatterns;
            // The top cover is taken from TwoMatTopCover, which matches the top cover row being
            // shown only for two mats.
            mTopCover = reinforcement.TwoMatTopCover;
            mBottomCover = reinforcement.BottomCover;
            // A new nested editor is made on each reset. An older one still edits this object,
            // because it reads and writes through its owner.
            SpecifiedReinforcing = new UISpecifiedReinforcing(this);
        }

        /// <summary>
        /// The reinforcement as edited.
        /// </summary>
        public SlabReinforcement ParametersFromSpecified()
            => new SlabReinforcement(mUseOneLayer, mTopMatXBarsTop, mBottomMatXBarsTop, mSingleMatXBarsTop, mApproach, mPatterns, mTopCover, mBottomCover);

        /// <summary>
        /// Hidden from the grid; it is read by code only.
        /// </summary>
        [Browsable(false)]
        public OptimizationSets OptimizationPatterns => mPatterns;

        /// <summary>
        /// Every bar location searches the same patterns.
        /// </summary>
        public void SetOptimization(IEnumerable<SlabRebarSet> patterns) => mPatterns = new OptimizationSets(patterns);

        /// <summary>
        /// Changing the mat count only switches which rows Visible shows. The patterns and flags of
        /// both layouts are kept.
        /// </summary>
        [Category(cCategory)]
        [DisplayName("Reinforcing Mats")]
        [BooleanText("One", "Two")]
        [Description("One mat of bars at the bottom, or a top and a bottom mat.")]
        public bool UseOneLayer
        {
            get => mUseOneLayer;
            set => mUseOneLayer = value;
        }

        [Category(cCategory)]
        [DisplayName("X Bars on Top")]
        [BooleanText("Yes", "No")]
        [Description("Whether the bars along X lie above the bars along Y in the mat.")]
        public bool SingleMatXBarsTop
        {
            get => mSingleMatXBarsTop;
            set => mSingleMatXBarsTop = value;
        }

        [Category(cCategory)]
        [DisplayName("Top Mat X Bars on Top")]
        [BooleanText("Yes", "No")]
        [Description("Whether the bars along X lie above the bars along Y in the top mat.")]
        public bool TopMatXBarsTop
        {
            get => mTopMatXBarsTop;
            set => mTopMatXBarsTop = value;
        }

        [Category(cCategory)]
        [DisplayName("Bottom Mat X Bars on Top")]
        [BooleanText("Yes", "No")]
        [Description("Whether the bars along X lie above the bars along Y in the bottom mat.")]
        public bool BottomMatXBarsTop
        {
            get => mBottomMatXBarsTop;
            set => mBottomMatXBarsTop = value;
        }

        /// <summary>
        /// Hidden for one mat, yet still passed on by ParametersFromSpecified.
        /// </summary>
        [Category(cCategory)]
        [DisplayName("Top Cover")]
        [Description("Concrete cover over the top mat.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopCover
        {
            get => mTopCover;
            set => mTopCover = value;
        }

        [Category(cCategory)]
        [DisplayName("Bottom Cover")]
        [Description("Concrete cover under the bottom mat.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BottomCover
        {
            get => mBottomCover;
            set => mBottomCover = value;
        }

        [Category(cCategory)]
        [DisplayName("Design Approach")]
        [Description("Let the design choose among bar patterns, or give the bars of each location.")]
        public DesignApproach Approach
        {
            get => mApproach;
            set
            {
                // Only on a real change, a SlabReinforcement is built from the current edits with
                // the old approach. WithDesignApproach switches it to the new approach, and its
                // BarPatterns are kept. The field is assigned afterwards, so the temporary object
                // starts from the old approach.
                if (value != mApproach)
                    mPatterns = new SlabReinforcement(mUseOneLayer, mTopMatXBarsTop, mBottomMatXBarsTop, mSingleMatXBarsTop, mApproach, mPatterns, mTopCover, mBottomCover)
                        .WithDesignApproach(value).BarPatterns;
                mApproach = value;
            }
        }

        /// <summary>
        /// Text for a row that opens a dialog: the patterns, flattened for the current mat count
        /// and joined by commas.
        /// </summary>
        [Category(cCategory)]
        [DisplayName("Search Patterns")]
        [DialogControl]
        [Description("The bar patterns the design chooses among.")]
        public string RebarPatternDialog => string.Join(", ", mPatterns.Flat(mUseOneLayer).Select(p => p.Text()));

        /// <summary>
        /// The bars of each location when they are specified.
        /// </summary>
        public UISpecifiedReinforcing SpecifiedReinforcing { get; private set; }

        /// <summary>
        /// Example: one mat with Optimize shows SingleMatXBarsTop and Search Patterns, but hides
        /// the top-mat and bottom-mat flags, TopCover and the specified bars. Other rows,
        /// BottomCover among them, fall to the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case nameof(SingleMatXBarsTop):
                    return mUseOneLayer;
                case nameof(TopMatXBarsTop):
                case nameof(BottomMatXBarsTop):
                case nameof(TopCover):
                    return !mUseOneLayer;
                case nameof(RebarPatternDialog):
                    return mApproach == DesignApproach.Optimize;
                case nameof(SpecifiedReinforcing):
                    return mApproach == DesignApproach.Specify;
                default:
                    return base.Visible(propertyName, categoryName);
            }
        }

        /// <summary>
        /// One bar pattern for each location of the mats in use, chosen from the pattern
        /// database.
        /// </summary>
        public class UISpecifiedReinforcing : UIObject
        {
            private const string cCategory = "Specified Bars";
            /// <summary>
            /// Reads and writes go straight to the owner's patterns, not to a copy.
            /// </summary>
            private readonly UISlabReinforcement mOwner;

            internal UISpecifiedReinforcing(UISlabReinforcement owner)
            {
                mOwner = owner;
            }

            private OptimizationSets Patterns => mOwner.mPatterns;

            private void Set(Func<OptimizationSets, IEnumerable<SlabRebarSet>> location, string text)
            {
                // Text that matches no pattern in the database is ignored, and the patterns stay
                // as they were.
                var pattern = SlabRebarPatterns.DB.Patterns.FirstOrDefault(p => p.Text() == text);
                if (pattern == null)
                    return;
                // The chosen location gets only the picked pattern, and every other location keeps
                // its current sets. Locations are matched by delegate reference, so the static
                // selector fields must be the ones passed.
                IEnumerable<SlabRebarSet> Pick(Func<OptimizationSets, IEnumerable<SlabRebarSet>> at)
                    => at == location ? new[] { pattern } : at(Patterns);
                mOwner.mPatterns = new OptimizationSets(Pick(sBottomX), Pick(sBottomY), Pick(sTopX), Pick(sTopY), Pick(sSingleX), Pick(sSingleY));
            }

            /// <summary>
            /// Static, so each location has one delegate instance that Set can compare by
            /// reference.
            /// </summary>
            private static readonly Func<OptimizationSets, IEnumerable<SlabRebarSet>> sBottomX = p => p.BottomX;
            private static readonly Func<OptimizationSets, IEnumerable<SlabRebarSet>> sBottomY = p => p.BottomY;
            private static readonly Func<OptimizationSets, IEnumerable<SlabRebarSet>> sTopX = p => p.TopX;
            private static readonly Func<OptimizationSets, IEnumerable<SlabRebarSet>> sTopY = p => p.TopY;
            private static readonly Func<OptimizationSets, IEnumerable<SlabRebarSet>> sSingleX = p => p.SingleX;
            private static readonly Func<OptimizationSets, IEnumerable<SlabRebarSet>> sSingleY = p => p.SingleY;

            /// <summary>
            /// A location shows the text of its first pattern, or an empty string when it has none.
            /// </summary>
            private static string Text(IEnumerable<SlabRebarSet> location) => location.FirstOrDefault()?.Text() ?? "";

            [Category(cCategory)]
            [DisplayName("Bars X")]
            [StringComboBox]
            public string SingleX { get => Text(Patterns.SingleX); set => Set(sSingleX, value); }

            [Category(cCategory)]
            [DisplayName("Bars Y")]
            [StringComboBox]
            public string SingleY { get => Text(Patterns.SingleY); set => Set(sSingleY, value); }

            [Category(cCategory)]
            [DisplayName("Top Bars X")]
            [StringComboBox]
            public string TopX { get => Text(Patterns.TopX); set => Set(sTopX, value); }

            [Category(cCategory)]
            [DisplayName("Top Bars Y")]
            [StringComboBox]
            public string TopY { get => Text(Patterns.TopY); set => Set(sTopY, value); }

            [Category(cCategory)]
            [DisplayName("Bottom Bars X")]
            [StringComboBox]
            public string BottomX { get => Text(Patterns.BottomX); set => Set(sBottomX, value); }

            [Category(cCategory)]
            [DisplayName("Bottom Bars Y")]
            [StringComboBox]
            public string BottomY { get => Text(Patterns.BottomY); set => Set(sBottomY, value); }

            /// <summary>
            /// Every combo box offers the full pattern list, whatever the property name.
            /// </summary>
            public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
                => SlabRebarPatterns.DB.Patterns.Select(p => p.Text()).ToList();

            /// <summary>
            /// Single rows show for one mat, and the top and bottom rows for two. The rule applies
            /// to every property name.
            /// </summary>
            public override bool Visible(string propertyName, string categoryName)
                => propertyName.StartsWith("Single") == mOwner.mUseOneLayer;

            /// <summary>
            /// The bars of the mats in use, as "Top X: #5 @ 12 in, ...".
            /// </summary>
            public string ReportSlabBars()
            {
                // Uses the property getters, so each location reports the text of its first
                // pattern.
                var bars = mOwner.mUseOneLayer
                    ? new[] { ("X", SingleX), ("Y", SingleY) }
                    : new[] { ("Top X", TopX), ("Top Y", TopY), ("Bottom X", BottomX), ("Bottom Y", BottomY) };
                return "Specified Bars: " + string.Join(", ", bars.Select(b => b.Item1 + ": " + b.Item2));
            }
        }
    }
}
