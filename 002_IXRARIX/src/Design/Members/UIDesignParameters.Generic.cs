/*
 * Backs a property-grid editor for a member group's design parameters. It keeps the unchanged
 * original builder and a template that carries a pending edit. Setters compare the new value with
 * the original. When the value differs, they call the subclass's UpdateTemplate and write that one
 * setting into mTemplate, building bracing values from the original bracing. Nested editors for
 * deflection limits, K factors and size constraints track their own changes, and the Template
 * getter folds one of them in only when no direct edit is pending. ClearTemplate rebinds
 * everything to a new original, and the overrides at the end tell the grid how to list and show
 * the properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IXRARIX.Core.Utility;
using Reflection = IXRARIX.Core.Utility.Reflection;
using IXRARIX.Design.Members.KFactors;
using IXRARIX.Design.Members.Model;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Data.Load;

namespace IXRARIX.Design.Members
{
    /// <summary>
    /// Generic base for design-parameter editors; TParameters is the concrete builder type that the
    /// subclass copies into a template.
    /// </summary>
    public abstract class UIDesignParameters<TParameters> : UIDesignParameters where TParameters : ParametersBuilder
    {
        /// <summary>
        /// The parameters being edited. Every getter reads from here, never from the template, so
        /// comparisons are always against the original; ClearTemplate replaces it.
        /// </summary>
        protected TParameters mOriginal;
        /// <summary>
        /// Null means no pending direct edit. Otherwise it is the builder produced by
        /// UpdateTemplate with one changed setting written into it.
        /// </summary>
        protected TParameters mTemplate;

        /// <summary>
        /// Live load reduction values offered in the LLReduction dropdown, fixed at construction.
        /// </summary>
        private readonly IEnumerable<double> mLLReductions;

        protected UIDesignParameters(TParameters parameters, IEnumerable<double> LLReductions)
        {
            // Checked before any member of parameters is read below.
            Debugging.AssertObject(parameters, "parameters sent to UIDesignParameters");

            mOriginal = parameters;
            // The nested editors start from the original's values; the boolean flags choose which
            // axis each one represents.
            StrongLimit = new UIDeflectionLimit(mOriginal.StrongLimit, weakDirection: false);
            WeakLimit = new UIDeflectionLimit(mOriginal.WeakLimit, weakDirection: true);
            Kz = new UIKParameters(mOriginal.Kz, 
                                   isY: false);
            Ky = new UIKParameters(mOriginal.Ky, 
                                   isY: true);
            // No pending edit at start, so Template only reports changes made later through
            // setters or nested editors.
            mTemplate = null;
            // ToList copies the caller's sequence once, so later changes to that sequence do not
            // alter the dropdown; a null argument makes ToList throw.
            mLLReductions = LLReductions.ToList();
            Constraints = new UISizeConstraint(mOriginal.SizeConstraints);
        }

        /// <summary>
        /// Every caller dereferences mTemplate right after this call, so an override must leave
        /// mTemplate non-null.
        /// </summary>
        protected abstract void UpdateTemplate();

        [Category("Change This")]
        [DisplayName("Overstrength?")]
        [Description("Should the elements use the seismic overstrength load combinations for design?")]
        [Reflection.BooleanText("Yes", "No")]
        public bool Overstrength
        {
            get { return mOriginal.UseSeismicOverstrength; }
            set
            {
                // Clearing before the comparison means that setting the original value back leaves
                // no template, and a real change produces a template carrying this edit rather
                // than an earlier one.
                mTemplate = null;

                // The getter reads mOriginal, so this tests the new value against the original,
                // not against an earlier pending edit.
                if (Overstrength != value)
                {
                    UpdateTemplate();
                    mTemplate.UseSeismicOverstrength = value;
                }
            }
        }

        [Category("Change This")]
        [DisplayName("Live Load Reduction")]
        [Description("If specified, design checks will only consider result cases with the matching live load reduction." +
                     "\r\nCombinations with live load reduction can be created in the Load Case Manager.")]
        [Reflection.StringComboBox]
        public string LLReduction
        {
            // The original stores the reduction as a number; Name turns it into the text shown in
            // the dropdown.
            get { return LiveLoadReduction.Name(mOriginal.LiveLoadReduction); }
            set
            {
                // Compares display names, and Parse turns the chosen name back into the stored
                // value.
                if (value != LLReduction)
                {
                    UpdateTemplate();
                    mTemplate.LiveLoadReduction = LiveLoadReduction.Parse(value);
                }
            }
        }

        [Category("Change This")]
        [DisplayName("Disable Checks?")]
        [Description("When turned on, members in this group will not be checked.")]
        [Reflection.BooleanText("Yes", "No")]
        public bool DisableChecks
        {
            // Shown inverted: an enabled builder displays as "No" here.
            get { return !mOriginal.Enabled; }
            set
            {
                mTemplate = null;

                if (DisableChecks != value)
                {
                    UpdateTemplate();
                    // Stored inverted again, so choosing "Yes" writes Enabled = false.
                    mTemplate.Enabled = !value;
                }
            }
        }

        [Category("Change This")]
        [DisplayName("Check Level")]
        [Description("Determines the level of detail reported from design checks." +
                     "\r\nTo Failure: " +
                     "\r\n    The checks stop as soon as a failure is detected. This is the fastest option. " +
                     "\r\n    If an early limit state fails, subsequent limit states will not be checked." +
                     "\r\n    For example, if shear fails, bending checks may not be performed." +
                     "\r\n    It is possible that a greater failure would have been found if the checks" +
                     "\r\n    had continued." +
                     "\r\nEach Limit State: " +
                     "\r\n    Checks each limit state even if a previous limit state failed." +
                     "\r\n    This level will only consider the controlling location and result case" +
                     "\r\n    for each limit state." +
                     "\r\nAll:" +
                     "\r\n    No attempt is made to search for extremes during the design checks. " +
                     "\r\n    Every point along the member and every result case is checked" +
                     "\r\n    and reported. This is the slowest options and may lead to very" +
                     "\r\n    large reports.")]
        public CheckLevel Level
        {
            get { return mOriginal.CheckLevel; }
            set
            {
                mTemplate = null;

                if (Level != value)
                {
                    UpdateTemplate();
                    mTemplate.CheckLevel = value;
                }
            }
        }

        [Category("Bracing")]
        [DisplayName("Lateral Top (+y)")]
        [Description("Lateral bracing at the top (+y) side of a beam member.  Selects from common lateral " +
                     "\r\nbrace arrangements for the compression flange in positive moment regions.")]
        public BraceType TopBraceType
        {
            get { return mOriginal.Bracing.Type(BraceLocation.TopLateral); }
            set
            {
                mTemplate = null;

                if (TopBraceType != value)
                {
                    UpdateTemplate();
                    // Built from the original bracing, so the template's bracing differs from the
                    // original only in the top brace type.
                    mTemplate.Bracing = mOriginal.Bracing.WithType(BraceLocation.TopLateral, value);
                }
            }
        }

        [Category("Bracing")]
        [DisplayName("  Length (+y)")]
        [Description("Specifies the longest unbraced length for the compression flange in positive moment regions.\r\n" +
                     "It is not accurate for the calculation of Cb where the unbraced moment diagram is required.")]
        [Reflection.Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double TopBraceLu
        {
            get
            {
                // An unbraced length only means something for the Specified type; Visible hides
                // the property otherwise.
                if (TopBraceType == BraceType.Specified)
                {
                    return mOriginal.Bracing.SpecifiedLu(BraceLocation.TopLateral);
                }
                else
                {
                    return 1.0; // Arbitrary but valid unit length
                }
            }
            set
            {
                mTemplate = null;

                // Because the getter reports 1.0 for any other brace type, entering 1.0 while the
                // type is not Specified counts as no change.
                if (TopBraceLu != value)
                {
                    UpdateTemplate();
                    // Sets the length on the original bracing without changing the brace type.
                    mTemplate.Bracing = mOriginal.Bracing.WithSpecifiedLu(BraceLocation.TopLateral, value);
                }
            }
        }

        [Category("Bracing")]
        [DisplayName("  Fractions (+y)")]
        [Description("A list of brace point locations for lateral bracing of the top flange.  For columns, \r\n" +
                     "you should normally set both the top and bottom braces identically for weak axis bracing.\r\n" +
                     "A value of 0.5 means 0.5*L, where L is the length of the member element.  You may enter\r\n" +
                     "a list of fractions here such as 0.20, 0.45, 0.70.  Braces are then placed at these fractions\r\n" +
                     "along each member element.  This is especially useful for irregularly spaced braces.")]
        public string TopFractionsDisplay
        {
            // Shows the stored top fractions as one comma-separated string.
            get { return DisplayFractions(BraceLocation.TopLateral); }
            set
            {
                // Runs on every assignment: even blank or unparseable text yields a template whose
                // bracing equals the original's.
                UpdateTemplate();
                mTemplate.Bracing = WithNewFractions(BraceLocation.TopLateral, value);
            }
        }

        [Category("Bracing")]
        [DisplayName("Lateral Bottom (-y)")]
        [Description("Lateral bracing at the bottom (-y) side of a beam member.  Selects from common lateral " +
                     "\r\nbrace arrangements for the compression flange in positive moment regions.")]
        public BraceType BottomBraceType
        {
            get { return mOriginal.Bracing.Type(BraceLocation.BottomLateral); }
            set
            {
                mTemplate = null;

                if (BottomBraceType != value)
                {
                    UpdateTemplate();
                    mTemplate.Bracing = mOriginal.Bracing.WithType(BraceLocation.BottomLateral, value);
                }
            }
        }

        [Category("Bracing")]
        [DisplayName("  Length (-y)")]
        [Description("Specifies the longest unbraced length for the compression flange in negative moment regions.\r\n" +
                     "It is not accurate for the calculation of Cb where the unbraced moment diagram is required.")]
        [Reflection.Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BottomBraceLu
        {
            get
            {
                if (BottomBraceType == BraceType.Specified)
                {
                    // Same rule as the top length: only a Specified type reads a stored value.
                    return mOriginal.Bracing.SpecifiedLu(BraceLocation.BottomLateral);
                }
                else
                {
                    // Same fallback as the top length, so the setter's 1.0 no-op case applies here
                    // too.
                    return 1.0;
                }
            }
            set
            {
                mTemplate = null;

                if (BottomBraceLu != value)
                {
                    UpdateTemplate();
                    // Derived from the original bracing, replacing only the bottom length.
                    mTemplate.Bracing = mOriginal.Bracing.WithSpecifiedLu(BraceLocation.BottomLateral, value);
                }
            }
        }

        [Category("Bracing")]
        [DisplayName("  Fractions (-y)")]
        [Description("A list of brace point locations for lateral bracing of the bottom flange.  For columns, \r\n" +
                     "you should normally set both the top and bottom braces identically for weak axis bracing.\r\n" +
                     "A value of 0.5 means 0.5*L, where L is the length of the member element.  You may enter\r\n" +
                     "a list of fractions here such as 0.20, 0.45, 0.70.  Braces are then placed at these fractions\r\n" +
                     "along each member element.  This is especially useful for irregularly spaced braces.")]
        public string BottomFractionsDisplay
        {
            get { return DisplayFractions(BraceLocation.BottomLateral); }
            set
            {
                UpdateTemplate();
                // Like the top fractions, this always produces a template.
                mTemplate.Bracing = WithNewFractions(BraceLocation.BottomLateral, value);
            }
        }

        [Category("Bracing")]
        [DisplayName("Strong (z)")]
        [Description("Bracing against strong axis buckling for columns.  Generally left as 'Unbraced' for beams.")]
        public BraceType StrongBraceType
        {
            get { return mOriginal.Bracing.Type(BraceLocation.Strong); }
            set
            {
                mTemplate = null;

                if (StrongBraceType != value)
                {
                    UpdateTemplate();
                    // Derived from the original bracing, replacing only the strong-axis type.
                    mTemplate.Bracing = mOriginal.Bracing.WithType(BraceLocation.Strong, value);
                }
            }
        }

        [Category("Bracing")]
        [DisplayName("  Length (z)")]
        [Description("Specifies the longest unbraced length for the compression flange for strong-axis\r\n" +
                     "column buckling.  It is not accurate for the calculation of Cb where the unbraced\r\n" +
                     "moment diagram is required.")]
        [Reflection.Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double StrongBraceLu
        {
            get
            {
                if (StrongBraceType == BraceType.Specified)
                {
                    return mOriginal.Bracing.SpecifiedLu(BraceLocation.Strong);
                }
                else
                {
                    // Same fallback value as the lateral lengths.
                    return 1.0;
                }
            }
            set
            {
                mTemplate = null;

                if (StrongBraceLu != value)
                {
                    UpdateTemplate();
                    // Derived from the original bracing, replacing only the strong-axis length.
                    mTemplate.Bracing = mOriginal.Bracing.WithSpecifiedLu(BraceLocation.Strong, value);
                }
            }
        }

        [Category("Bracing")]
        [DisplayName("  Fractions (z)")]
        [Description("A list of brace point locations for the strong direction.  Normally, you leave beams " +
                     "\r\nunbraced in the strong direction; it is intended for colmns.  A value of 0.5 means 0.5*L,\r\n" +
                     "where L is the length of the member element.  You may enter a list of fractions here such\r\n" +
                     "as 0.20, 0.45, 0.70.  Braces are then placed at these fractions along each member element. \r\n" +
                     "This is especially useful for irregularly spaced braces.")]
        public string StrongFractionsDisplay
        {
            get { return DisplayFractions(BraceLocation.Strong); }
            set
            {
                UpdateTemplate();
                // Like the lateral fractions, this always produces a template.
                mTemplate.Bracing = WithNewFractions(BraceLocation.Strong, value);
            }
        }

        /// <summary>
        /// These nested editors keep their own pending changes; the Template getter asks them
        /// through HasChange and Template.
        /// </summary>
        public UIDeflectionLimit StrongLimit { get; private set; }
        public UIDeflectionLimit WeakLimit { get; private set; }

        [Category("Axial")]
        public UIKParameters Kz { get; private set; }
        [Category("Axial")]
        public UIKParameters Ky { get; private set; }

        /// <summary>
        /// Read-only reference; ClearTemplate swaps the value it wraps rather than the editor
        /// itself.
        /// </summary>
        public UISizeConstraint Constraints { get; }


        /// <summary>
        /// Returns the original parameters.
        /// </summary>
        [Browsable(false)]
        public override ParametersBuilder Original { get { return mOriginal; } }

        /// <summary>
        /// Builds the template on demand from nested-editor changes when no direct edit is pending.
        /// </summary>
        [Browsable(false)]
        public override ParametersBuilder Template
        {
            get
            {
                if (mTemplate == null)
                {
                    // The else-if chain applies only the first changed nested editor, in the order
                    // StrongLimit, WeakLimit, Kz, Ky, Constraints. If both StrongLimit and Kz
                    // changed, only the StrongLimit value reaches this template, and later reads
                    // return it unchanged.
                    if (StrongLimit.HasChange)
                    {
                        UpdateTemplate();
                        mTemplate.StrongLimit = StrongLimit.Template;
                    }
                    else if (WeakLimit.HasChange)
                    {
                        UpdateTemplate();
                        mTemplate.WeakLimit = WeakLimit.Template;
                    }
                    else if (Kz.HasChange)
                    {
                        UpdateTemplate();
                        mTemplate.Kz = Kz.Template;
                    }
                    else if (Ky.HasChange)
                    {
                        UpdateTemplate();
                        mTemplate.Ky = Ky.Template;
                    }
                    else if (Constraints.Wrapped != mOriginal.SizeConstraints)
                    {
                        UpdateTemplate();
                        mTemplate.SizeConstraints = Constraints.Wrapped;
                    }
                }

                // Null when neither a setter nor a nested editor holds a change.
                return mTemplate;
            }
        }

        /// <summary>
        /// Rebinds the editor to a new original and discards every pending change.
        /// </summary>
        public override void ClearTemplate(ParametersBuilder original)
        {
            mTemplate = null;
            // The as cast yields null when original is not a TParameters.
            mOriginal = original as TParameters;
            Debugging.AssertObject(original, "original of wrong type in ClearTemplate");
            // The nested editors are reset after mOriginal is reassigned because they read their
            // new baseline from it.
            StrongLimit.ResetTemplate(mOriginal.StrongLimit);
            WeakLimit.ResetTemplate(mOriginal.WeakLimit);
            Kz.ResetTemplate(mOriginal.Kz);
            Ky.ResetTemplate(mOriginal.Ky);
            Constraints.Wrapped = mOriginal.SizeConstraints;
        }


        private string DisplayFractions(BraceLocation location)
        {
            // Each fraction is formatted to at most three decimals and the results are joined with
            // ", ". For example, 0.2, 0.45 and 0.33333 display as "0.2, 0.45, 0.333".
            return mOriginal.Bracing.GetFractions(location).Select(f => f.ToString("0.###")).Map(fractions => string.Join(", ", fractions));
        }

        /// <summary>
        /// Turns user text into bracing; when nothing usable is entered, the original bracing is
        /// returned unchanged.
        /// </summary>
        private BracingParameters WithNewFractions(BraceLocation location, string input)
        {
            if (!string.IsNullOrWhiteSpace(input))
            {
                // Splits on commas and drops pieces that DoubleUtility.TryParse rejects. For
                // "0.2,x,0.7" the fractions are 0.2 and 0.7. If every piece is rejected, Any is
                // false and the original bracing is kept.
                return input.Split(',').Select(sf => DoubleUtility.TryParse(sf))
                                       .Where(nf => nf.HasValue)
                                       .Select(nf => nf.Value)
                                       .Map(fractions => fractions.Any() ? mOriginal.Bracing.WithFractions(location, fractions) : mOriginal.Bracing);
            }
            else
            {
                return mOriginal.Bracing;
            }
        }


        /// <summary>
        /// Supplies display-name maps for enum properties: the three brace types share one map,
        /// Level has its own, and all other properties go to the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "TopBraceType" ||
                propertyName == "BottomBraceType" ||
                propertyName == "StrongBraceType")
            {
                return mBraceTypeMap.Value;
            }
            else if (propertyName == "Level")
            {
                return mCheckLevelMap.Value;
            }
            return base.EnumConverter(propertyName);
        }


        /// <summary>
        /// Shows a length only for the Specified brace type and fraction entries only for the
        /// Fraction type; other properties use the base rule.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "TopBraceLu")
            {
                return TopBraceType == BraceType.Specified;
            }
            else if (propertyName == "BottomBraceLu")
            {
                return BottomBraceType == BraceType.Specified;
            }
            else if (propertyName == "StrongBraceLu")
            {
                return StrongBraceType == BraceType.Specified;
            }
            else if (propertyName == "TopFractionsCount" || propertyName == "TopFractionsDisplay")
            {
                return TopBraceType == BraceType.Fraction;
            }
            else if (propertyName == "BottomFractionsCount" || propertyName == "BottomFractionsDisplay")
            {
                return BottomBraceType == BraceType.Fraction;
            }
            else if (propertyName == "StrongFractionsCount" || propertyName == "StrongFractionsDisplay")
            {
                return StrongBraceType == BraceType.Fraction;
            }

            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Supplies the LLReduction dropdown; other properties go to the base class.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "LLReduction")
            {
                // "None" comes first, followed by one name per reduction in constructor order, so
                // two reductions give three options.
                return MoreLinq.cons("None", 
                                     mLLReductions.Select(r => LiveLoadReduction.Name(r))).ToList();
            }
            else
            {
                return base.StringDropDownOptions(propertyName);
            }
        }


        /// <summary>
        /// Static fields of a generic class exist once per constructed type, and the Lazy wrapper
        /// builds each map on first use.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBraceTypeMap = UIObject.MakeLazyMap<BraceType>(BraceEnums.Types, t => BraceEnums.DisplayName(t));

        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCheckLevelMap = UIObject.MakeLazyMap<CheckLevel>(CheckLevelHelpers.Levels, t => CheckLevelHelpers.DisplayName(t));
    }
}
