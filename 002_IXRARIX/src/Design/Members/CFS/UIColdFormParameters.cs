/*
 * Adapts a cold-formed steel design Builder to a property grid, with one display property per
 * design setting grouped into Cold-Formed, Overrides and Torsional Bracing categories. Every
 * getter reads mOriginal, and every setter first discards mTemplate, then, only if the value
 * differs from mOriginal, calls UpdateTemplate to build a fresh Builder from mOriginal and writes
 * the single change into it. So at most one pending edit sits in mTemplate, and reads keep showing
 * mOriginal. The overrides at the end tell the base grid which enum names, drop-down strings,
 * visibility, categories, expansion and category order to use. The static lazy lookups are shared
 * by all instances.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using static IXRARIX.Design.FrameParameters;
using static IXRARIX.Design.Members.CFSParameters;
using IXRARIX.Design.Members.Model;
using IXRARIX.Core.Units;
using System.ComponentModel;
using IXRARIX.Data;

namespace IXRARIX.Design.Members.CFS
{
    [DisplayName("CFS Design")]
    public class UIColdFormParameters : UIDesignParameters<Builder>
    {
        /// <summary>
        /// Display-name-to-Specification map, keyed by ColdFormCodes.Name. It is built once, on the
        /// first EnumConverter call for Specification, and then reused by every instance.
        /// </summary>
        private static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mSpecificationMap =
            UIObject.MakeLazyMap(ColdFormCodes.Specifications, s => ColdFormCodes.Name(s));

        /// <summary>
        /// Display-name-to-BracedFlange map, keyed by each option's GetNiceName text and built
        /// lazily like the specification map.
        /// </summary>
        private static readonly System.Lazy<IReadOnlyDictionary<string, System.Enum>> mBracedFlangeMap =
            UIObject.MakeLazyMap(ColdFormCodes.BracedFlangeOptions, i => i.GetNiceName());

        /// <summary>
        /// These two strings must match the literals in GlobalBuckling exactly. The getter yields
        /// one of them, and the setter treats only "Elastic Theory" as true.
        /// </summary>
        private static readonly System.Lazy<IReadOnlyList<string>> mBucklingValues =
            new System.Lazy<IReadOnlyList<string>>(() =>
                new List<string> { "Spec Equations", "Elastic Theory" }
            );


        /// <summary>
        /// Replaces mTemplate with a new Builder constructed from mOriginal, so any earlier pending
        /// edit is dropped and the template carries exactly one change. Setters call this only
        /// after nulling mTemplate.
        /// </summary>
        protected override void UpdateTemplate()
        {
            mTemplate = new Builder(mOriginal);
        }

        /// <summary>
        /// Both arguments go straight to the base class; the live-load reductions are not used
        /// here.
        /// </summary>
        public UIColdFormParameters(Builder parameters, IEnumerable<double> LLReductions)
            : base(parameters, LLReductions)
        { }

        // --- Cold-Formed Category ---

        [DisplayName("Specification")]
        [Category("Cold-Formed")]
        [Description("The specification used for code checks and design.")]
        public ColdFormCodes.Specification Specification
        {
            // Reads mOriginal, not mTemplate, so the grid shows the old specification after a set
            // until mOriginal itself changes.
            get => mOriginal.Specification;
            set
            {
                // Nulling first means that a set equal to the original leaves no pending template.
                // For example, choosing another specification and then choosing the original again
                // ends with mTemplate null rather than holding the first choice.
                mTemplate = null;
                if (mOriginal.Specification != value)
                {
                    // This must run before the assignment below, because mTemplate was just set to
                    // null and writing to it first would throw.
                    UpdateTemplate();
                    mTemplate.Specification = value;
                }
            }
        }

        [Category("Cold-Formed")]
        [BooleanText("Yes", "No")]
        [Description("Checking this box will allow higher stress values\r\ndue to strain hardening effects in cold-worked steel.")]
        [DisplayName("Strength Increase?")]
        public bool StrengthIncrease
        {
            // The grid's StrengthIncrease maps onto the Builder's AllowColdWorkIncrease flag.
            get => mOriginal.AllowColdWorkIncrease;
            set
            {
                mTemplate = null;
                if (mOriginal.AllowColdWorkIncrease != value)
                {
                    UpdateTemplate();
                    mTemplate.AllowColdWorkIncrease = value;
                }
            }
        }

        [DisplayName("Braced Flange")]
        [Description("For members having one flange fastened to deck, sheathing, roof system, or other continually\r\nconnected system, select the flange that is attached/braced by the connected system.\r\n\r\n" +
            "NOTE: This parameter is used in conjunction with the 'R' and 'K-Phi' parameter's below, as well\r\nas in the calculation of the Distortional Buckling Capacity of the member.  It is independent of\r\n" +
            "the member's lateral/strong axis bracing locations and has no effect on the member's unbraced length.\r\nA value of 'None' is acceptable when the flexural or torsional unbraced length is zero for the \r\n" +
            "braced flange.\r\n\r\nGEOMETRIC COORDINATE SYSTEM: The braced flange set by this parameter referrs to the shape's\r\ngeometric coordinate system, which does not align with the member's local coordinate system.\r\n" +
            "For additional information on this topic, plesae reference the Help file.")]
        [Category("Cold-Formed")]
        public ColdFormCodes.BracedFlange BracedFlange
        {
            get => mOriginal.BracedFlange;
            set
            {
                mTemplate = null;
                // Compares through the property getter, which reads mOriginal, so the result is
                // the same as checking mOriginal.BracedFlange directly.
                if (BracedFlange != value)
                {
                    UpdateTemplate();
                    mTemplate.BracedFlange = value;
                }
            }
        }

        /// <summary>
        /// The Units attribute declares R unitless, within a specified range of 0 to 1. Visible
        /// shows R only when BracedFlange is not None.
        /// </summary>
        [Category("Cold-Formed")]
        [DisplayName("R")]
        [Description("The moment reduction factor as defined by the AISI or ASCE Specification.\r\n\r\n" +
            "This value is incorporated into the flexure unity check when the shape's\r\ntension flange is restrained (e.g. attached to deck or sheathing), with the\r\n" +
            "compression flange laterally unbraced.\r\n\r\nNOTE: The section's braced flange is determined by the Design Group's\r\n'Braced Flange' parameter and is " +
            "independent of the member's lateral/strong \r\naxis bracing parameters.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0d, 1d)]
        public double R
        {
            get => mOriginal.R;
            set
            {
                mTemplate = null;
                // Uses DoubleUtility.Equals instead of the != operator, so the double comparison
                // goes through the shared utility.
                if (!DoubleUtility.Equals(R, value))
                {
                    UpdateTemplate();
                    mTemplate.R = value;
                }
            }
        }

        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Description("K-Phi, the rotational stiffness provided by a restraining element (brace, panel, sheathing) \r\nto the flange/web juncture of a member (zero if the compression flange is unrestrained)." +
            "\r\n\r\nWhile it is always conservative to ignore the rotational restraint, K-Phi, in many cases \r\nit may be beneficial to include this effect.  " +
            "It is conservative to use 0 for this value.\r\n\r\nNOTE: This stiffness is incorporated in the distortional buckling calculations for the braced\r\n" +
            "flange. The section's braced flange is determined by the Design Group's 'Braced Flange' \r\nparameter and is independent of the member's lateral/strong axis bracing parameters.")]
        [DisplayName("Flange Conn. K-Phi")]
        [Category("Cold-Formed")]
        public double KPhi
        {
            // KPhi is stored in the Builder's Kf field. The Units attribute marks it as a force
            // value that is not negative.
            get => mOriginal.Kf;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(KPhi, value))
                {
                    UpdateTemplate();
                    mTemplate.Kf = value;
                }
            }
        }

        [DisplayName("Global Buckling")]
        [Category("Cold-Formed")]
        [StringComboBox]
        [Description("The method used for global buckling calculations.")]
        public string GlobalBuckling
        {
            // Turns the Builder's ElasticBuckling flag into one of the two drop-down strings.
            // Visible always returns false for this property, so it stays hidden in the grid.
            get => mOriginal.ElasticBuckling ? "Elastic Theory" : "Spec Equations";
            set
            {
                mTemplate = null;
                if (GlobalBuckling != value)
                {
                    UpdateTemplate();
                    // Any string other than "Elastic Theory", including null or a misspelling,
                    // sets ElasticBuckling to false.
                    mTemplate.ElasticBuckling = value == "Elastic Theory";
                }
            }
        }


        // --- Overrides Category ---

        [Category("Overrides")]
        [BooleanText("Yes", "No")]
        [DisplayName("Override Cb?")]
        [Description("Disables the automatic determination of Cb.  In situations where beams \r\nare "
            + "split into multiple elements, Cb may be conservatively determined in \r\n" +
            "the software.  Checking this allows you to perform your own calculation.")]
        public bool OverrideCb
        {
            // The override counts as on when either axis has a stored Cb. For example, Cbz = 1.3
            // with Cby null reads as true.
            get => mOriginal.Cbz.HasValue || mOriginal.Cby.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideCb != value)
                {
                    UpdateTemplate();
                    // Switching on gives both axes an explicit 1.0, and switching off clears both
                    // to null, even if only one axis had a value.
                    mTemplate.Cbz = value ? 1.0 : default(double?);
                    mTemplate.Cby = value ? 1.0 : default(double?);
                }
            }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Overrides")]
        [Description("Bending coefficient for bending about the strong axis.")]
        [DisplayName("Cbz")]
        public double Cbz
        {
            // A null Cbz reads as 1.0. Setting 1.0 while it is null therefore creates no template,
            // while setting 1.2 stores 1.2 for Cbz alone and leaves Cby null.
            get => mOriginal.Cbz ?? 1.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cbz, value))
                {
                    UpdateTemplate();
                    mTemplate.Cbz = value;
                }
            }
        }

        [Category("Overrides")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Cby")]
        [Description("Bending coefficient for bending about the weak axis.")]
        public double Cby
        {
            // Same null-as-1.0 reading as Cbz. A non-default set here stores a value for this axis
            // only.
            get => mOriginal.Cby ?? 1.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cby, value))
                {
                    UpdateTemplate();
                    mTemplate.Cby = value;
                }
            }
        }

        [Category("Overrides")]
        [DisplayName("Override Cm?")]
        [BooleanText("Yes", "No")]
        [Description("Check this option to override the automatically calculated Cm values.  In " +
            "\r\ncases where a member element in the model only represents one segment of the real member, \r\n" +
            "it may be advisable to override Cm and enter a manually calculated value based on the \r\nresults in the real member.")]
        public bool OverrideCm
        {
            // Same either-axis rule as OverrideCb, applied to the moment coefficients Cmz and Cmy.
            get => mOriginal.Cmz.HasValue || mOriginal.Cmy.HasValue;
            set
            {
                mTemplate = null;
                if (OverrideCm != value)
                {
                    UpdateTemplate();
                    // Switching on seeds both axes with 1.0, and switching off clears both,
                    // discarding any manually entered Cm values.
                    mTemplate.Cmz = value ? 1.0 : default(double?);
                    mTemplate.Cmy = value ? 1.0 : default(double?);
                }
            }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Overrides")]
        [DisplayName("Cmz")]
        [Description("Moment coefficient for the strong axis, as defined in the AISI code.")]
        public double Cmz
        {
            // A null Cmz reads as 1.0. Because Visible hides Cmz while it is null, the grid only
            // shows it once the override is on in mOriginal.
            get => mOriginal.Cmz ?? 1.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cmz, value))
                {
                    UpdateTemplate();
                    mTemplate.Cmz = value;
                }
            }
        }

        [DisplayName("Cmy")]
        [Category("Overrides")]
        [Description("Moment coefficient for the weak axis, as defined in the AISI code.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cmy
        {
            get => mOriginal.Cmy ?? 1.0;
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cmy, value))
                {
                    UpdateTemplate();
                    mTemplate.Cmy = value;
                }
            }
        }


        // --- Torsional Bracing Category ---

        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [Description("Do the braces at the specified locations provide torsional restraint?\r\nThis is used to determine the Torsional Unbraced Length")]
        [DisplayName("Lateral Top (+y)")]
        [Category("Torsional Bracing")]
        public bool TopBraceIsTorsion
        {
            // Asks the bracing definition whether the top lateral brace location provides
            // torsional restraint.
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.TopLateral);
            set
            {
                mTemplate = null;
                if (TopBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    // The new bracing is derived from mOriginal.Bracing and assigned to the fresh
                    // template, so only the top lateral location's restraint flag differs from the
                    // original.
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(BraceLocation.TopLateral, value);
                }
            }
        }

        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        [Description("Do the braces at the specified locations provide torsional restraint?\r\nThis is used to determine the Torsional Unbraced Length")]
        [DisplayName("Lateral Bottom (-y)")]
        [Category("Torsional Bracing")]
        public bool BottomBraceIsTorsion
        {
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.BottomLateral);
            set
            {
                mTemplate = null;
                if (BottomBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    // Same pattern as the top brace, changing only the bottom lateral location.
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(BraceLocation.BottomLateral, value);
                }
            }
        }

        [Description("Do the braces at the specified locations provide torsional restraint?\r\nThis is used to determine the Torsional Unbraced Length")]
        [Category("Torsional Bracing")]
        [DisplayName("Strong (z)")]
        [BooleanText("Torsion Restrained", "Torsion Unrestrained")]
        public bool StrongBraceIsTorsion
        {
            get => mOriginal.Bracing.IsTorsionalRestraint(BraceLocation.Strong);
            set
            {
                mTemplate = null;
                if (StrongBraceIsTorsion != value)
                {
                    UpdateTemplate();
                    // Same pattern, changing only the strong-axis brace location.
                    mTemplate.Bracing = mOriginal.Bracing.WithTorsionalRestraint(BraceLocation.Strong, value);
                }
            }
        }

        /// <summary>
        /// Supplies display-name lookups for the two enum properties declared here and defers every
        /// other property name to the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(Specification))
                return mSpecificationMap.Value;
            else if (propertyName == nameof(BracedFlange))
                return mBracedFlangeMap.Value;
            else
                return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Only GlobalBuckling gets the two fixed strings; other string combo boxes come from the
        /// base class.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == nameof(GlobalBuckling))
                return mBucklingValues.Value;
            else
                return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// Visibility is decided from mOriginal, not from the pending template. R and KPhi appear
        /// only while a braced flange is selected, and each Cb or Cm field appears only while its
        /// stored value is non-null. Turning an override on therefore reveals its fields only once
        /// mOriginal holds the values.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(R))
                return BracedFlange != ColdFormCodes.BracedFlange.None;
            else if (propertyName == nameof(KPhi))
                return BracedFlange != ColdFormCodes.BracedFlange.None;
            else if (propertyName == nameof(Cbz))
                return mOriginal.Cbz != null;
            else if (propertyName == nameof(Cby))
                return mOriginal.Cby != null;
            else if (propertyName == nameof(Cmz))
                return mOriginal.Cmz != null;
            else if (propertyName == nameof(Cmy))
                return mOriginal.Cmy != null;
            else if (propertyName == nameof(GlobalBuckling))
                return false;
            else
                return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// A property whose base category is the literal "Change This" is placed under Cold-Formed;
        /// every other category passes through unchanged.
        /// </summary>
        public override string Category(string propertyName)
        {
            string category = base.Category(propertyName);

            if (category == "Change This")
                return "Cold-Formed";
            else
                return category;
        }

        public override bool CategoryStartsExpanded(string categoryName)
        {
            // Runs before the switch, so "Bracing" starts expanded, "Torsional Bracing" starts
            // collapsed, and neither name reaches the cases below.
            if (categoryName.Contains("Bracing"))
                return !categoryName.Contains("Torsional");
            else
            {
                switch (categoryName)
                {
                    case "Cold-Formed":
                    case "Deflections - Strong (dy)":
                    case "Deflections - Weak (dz)":
                    case "Size Constraints":
                        return true;
                    case "Axial":
                    case "Overrides":
                        return false;
                    default:
                        return base.CategoryStartsExpanded(categoryName);
                }
            }
        }

        /// <summary>
        /// Fixed display order of the categories, built once and shared. Being immutable, it can be
        /// returned directly without callers altering it.
        /// </summary>
        private static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
            .Add("Cold-Formed")
            .Add("Bracing")
            .Add("Torsional Bracing")
            .Add("Deflections - Strong (dy)")
            .Add("Deflections - Weak (dz)")
            .Add("Axial")
            .Add("Size Constraints")
            .Add("Overrides");

        public override ImmutableList<string> GetOrderedCategories()
        {
            return mCategoryOrder;
        }
    }
}
