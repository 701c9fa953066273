/*
 * Presents wood member design settings as property-grid rows backed by a WoodParameters.Builder.
 * Each getter reads the current state in mOriginal, either directly, through its Configuration
 * (mConfig) or through its CData (cData). Each setter clears mTemplate first and, only when the
 * new value differs from the shown one, starts a new builder from mOriginal and writes that single
 * change into it, rebuilding Configuration or CData through their With methods. The override
 * methods tell the grid which enum names and string choices to offer, which rows to show, and how
 * categories are named, ordered and expanded. C-factor rows share a small set of private helpers
 * that turn an option or a number into a CFactorInfo.
 */
namespace IXRARIX.Design.Members.Wood
{
    using IXRARIX.Core.Units;
    using IXRARIX.Core.Utility;
    using IXRARIX.Core.Utility.Reflection;
    using IXRARIX.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.ComponentModel;
    using System.Linq;


    /// <summary>
    /// Every setter below follows one pattern. mTemplate is set to null before the comparison, so
    /// writing the value that is already shown leaves no pending template. A differing write leaves
    /// a template that holds exactly one change. Each change is derived from mOriginal and not from
    /// an earlier template, so two writes in a row do not add up; only the second survives.
    /// </summary>
    [DisplayName("Wood Design")]
    public class UIWoodParameters : UIDesignParameters<WoodParameters.Builder>
    {
        /// <summary>
        /// Both arguments go to the base unchanged. Apart from static lookup tables, this class
        /// keeps no state of its own; cData and mConfig are computed views of mOriginal.
        /// </summary>
        public UIWoodParameters(WoodParameters.Builder parameters, IEnumerable<double> LLReductions) : base(parameters, LLReductions) { }
        /// <summary>
        /// Called by the setters only after their equality test passes. It builds from mOriginal,
        /// so any template left by an earlier write is replaced rather than extended.
        /// </summary>
        protected override void UpdateTemplate() => this.mTemplate = new WoodParameters.Builder(this.mOriginal);

        /// <summary>
        /// The grid turns the enum into names through the "Specification" entry in EnumConverter,
        /// so that string must keep matching this property's name.
        /// </summary>
        [Category("Wood"), DisplayName("Specification"), Description("The specification used for code checks and design.")]
        public WoodCodes.Specification Specification
        {
            get => this.mOriginal.CodeType;
            // Compares against the stored CodeType. Only when it differs is a template built and
            // its CodeType replaced.
            set { this.mTemplate = null; if (this.mOriginal.CodeType != value) { UpdateTemplate(); this.mTemplate.CodeType = value; } }
        }

        /// <summary>
        /// The flag read here also drives Visible for BoltCount and BoltHoleDiameter. Those two
        /// rows appear only while mOriginal has bolt hole reduction turned on.
        /// </summary>
        [Category("Configuration"), DisplayName("Has Bolt Holes"), Description("This allows you to specify the existence of bolt holes in the member.  Note that \r\nthe bolt holes affect axial checks only (pure axial and combined axial + bending).  \r\nIt is assumed that the bolts go through the width of the member (‘b’ dimension) and \r\nnot the depth.  It is also assumed that all bolt holes are at the same section.  \r\nA third assumption is that the section is rectangular.  This option should not be \r\nused for shape groups with circular or other non-rectangular cross sections."), BooleanText("Yes", "No")]
        public bool HasBoltHoles
        {
            get => this.mConfig.UseBoltHoleReduction;
            // The whole Configuration on the template is replaced by a value derived from
            // mOriginal's Configuration. Bolt count, diameter and notch settings therefore carry
            // over as they are stored in mOriginal.
            set { this.mTemplate = null; if (this.mConfig.UseBoltHoleReduction != value) { UpdateTemplate(); this.mTemplate.Configuration = this.mConfig.WithBoltHoleReduction(value); } }
        }

        /// <summary>
        /// The editor range attribute starts at 0, so zero bolts is an allowed entry here.
        /// </summary>
        [Category("Configuration"), DisplayName("  # bolts"), Description("Specify the number of bolt holes through the member."), IntValueRange(0, false)]
        public int BoltCount
        {
            get => this.mConfig.NumBolts;
            // Integers compare exactly, so any different count produces a template with a new
            // Configuration built through WithNumBolts.
            set { this.mTemplate = null; if (this.mConfig.NumBolts != value) { UpdateTemplate(); this.mTemplate.Configuration = this.mConfig.WithNumBolts(value); } }
        }

        [Category("Configuration"), DisplayName("  Hole Diameter"), Description("Specify the diameter of the bolt holes.  All bolt holes are assumed to have this diameter."), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BoltHoleDiameter
        {
            get => this.mConfig.BoltHoleDiameter;
            // The diameter is compared with DoubleUtility.Equals rather than ==. A value that the
            // helper treats as equal to the stored one leaves mTemplate null.
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.mConfig.BoltHoleDiameter, value)) { UpdateTemplate(); this.mTemplate.Configuration = this.mConfig.WithBoltHoleDiameter(value); } }
        }

        [Category("Configuration"), DisplayName("Multi-piece Lams"), Description("Use this option to indicate that a glued laminated timber member has multiple-piece\r\nlaminations that have not been edge glued.  This may determine which shear stress \r\nvalue is chosen from Table 5B."), BooleanText("Yes", "No")]
        public bool MultiPieceLams
        {
            get => this.mConfig.HasMultiPieceLams;
            // This goes through Configuration like the bolt settings, unlike BeamType and
            // LoadingPattern, which are plain builder fields.
            set { this.mTemplate = null; if (this.mConfig.HasMultiPieceLams != value) { UpdateTemplate(); this.mTemplate.Configuration = this.mConfig.WithMultiPieceLams(value); } }
        }

        /// <summary>
        /// Names for this enum come from mBeamTypeMap through the "BeamType" key in EnumConverter.
        /// </summary>
        [Category("Beam"), DisplayName("Beam Type"), Description("This option allows you to specify whether a bending member is simply supported, continuous, \r\nor cantilevered.  Your choice here will affect the effective length (le) used in the calculation \r\nof the Beam Stability Factor, CL.  See NDS Table 3.3.3..")]
        public WoodBeamType BeamType
        {
            get => this.mOriginal.BeamType;
            // Writes straight to the builder's BeamType field; Configuration and CData are left as
            // mOriginal had them.
            set { this.mTemplate = null; if (this.mOriginal.BeamType != value) { UpdateTemplate(); this.mTemplate.BeamType = value; } }
        }

        /// <summary>
        /// Names for this enum come from mLoadingPatternMap through the "LoadingPattern" key in
        /// EnumConverter.
        /// </summary>
        [Category("Beam"), DisplayName("Loading Pattern"), Description("Specifies how a bending member is loaded.  Your selection here will affect the effective \r\nlength (le) used in the calculation of the Beam Stability Factor, CL.  See NDS Table 3.3.3.")]
        public LoadingPattern LoadingPattern
        {
            get => this.mOriginal.LoadingPattern;
            // A template is built only for a different pattern; an equal one leaves mTemplate
            // null.
            set { this.mTemplate = null; if (this.mOriginal.LoadingPattern != value) { UpdateTemplate(); this.mTemplate.LoadingPattern = value; } }
        }

        [Category("Beam"), DisplayName("Tension Flange On Bottom?"), Description("Is the tension flange/side of the beam on the bottom (geometric -y face) of the member?\r\nImportant: this refers to the shape's XY coordinate system, not the member's YZ system.\r\nCheck the allowable stress in the design report to verify your setting."), BooleanText("Yes", "No")]
        public bool TensionFlangeOnBottom
        {
            get => this.mOriginal.TensionFlangeOnBottom;
            // The comparison goes through this property's own getter, which reads mOriginal, so it
            // behaves the same as comparing the stored field directly.
            set { this.mTemplate = null; if (this.TensionFlangeOnBottom != value) { UpdateTemplate(); this.mTemplate.TensionFlangeOnBottom = value; } }
        }

        /// <summary>
        /// Override state is encoded as whether mOriginal.Lbi has a value. There is no separate
        /// flag, and the Lbi row is visible only while a value is stored.
        /// </summary>
        [Category("Beam"), DisplayName("Override Lbi?"), Description("This option allows you to set the length between inflection points to be used at all sections along the beam.\r\nThis may be necessary in cases where the length between inflection points extends beyond the endpoint(s) of a model member.  \r\nThis option is only used when calculating CV for glued laminated timber members."), BooleanText("Yes", "No")]
        public bool OverrideLbi
        {
            get => this.mOriginal.Lbi.HasValue;
            // Turning the override on stores 0.1, the same number the Lbi getter shows when
            // nothing is stored. For example, with Lbi unset the Lbi getter gives 0.1; setting
            // this to true stores 0.1, so the newly shown row keeps that number. Turning it off
            // stores null.
            set { this.mTemplate = null; if (this.OverrideLbi != value) { UpdateTemplate(); this.mTemplate.Lbi = value ? 0.1 : (double?)null; } }
        }

        [Category("Beam"), DisplayName("Lbi"), Description("The length between inflection points to be used at all sections along the beam.  \r\nThis may be necessary in cases where the length between inflection points extends beyond the endpoint(s) of a model member.  \r\nThis option is only used when calculating CV for glued laminated timber members."), Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Lbi
        {
            // With no stored value this shows 0.1, which is the starting value that OverrideLbi
            // writes.
            get => this.mOriginal.Lbi ?? 0.1;
            // The comparison uses the displayed value. With Lbi unset, writing 0.1 counts as equal
            // and stores nothing, while writing 12 stores 12.
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.Lbi, value)) { UpdateTemplate(); this.mTemplate.Lbi = value; } }
        }

        [Category("Beam"), DisplayName("End Notch Type"), Description("Indicates whether or not the beam has end notches.  Refer to NDS 3.4.3.2 for information regarding shear strength effects.")]
        public NotchType EndNotchType
        {
            // The stored notch type decides in Visible whether NotchDepth and NotchOffset appear.
            // Names for this enum come from the "EndNotchType" key in EnumConverter.
            get => this.mConfig.NotchType;
            // Changing the type rebuilds Configuration through WithNotchType. Any stored depth and
            // offset are kept rather than cleared.
            set { this.mTemplate = null; if (this.mConfig.NotchType != value) { UpdateTemplate(); this.mTemplate.Configuration = this.mConfig.WithNotchType(value); } }
        }

        [Category("Beam"), DisplayName("Notch Depth"), Description("Specify the notch depth.  Refer to NDS 3.4.3.2.  The depth dn in Figure 3D is the total depth minus this entered value."), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double NotchDepth
        {
            get => this.mConfig.NotchDepth;
            // Depth is kept in Configuration. It is shown for both compression-face and
            // tension-face notches, and the range attribute allows 0.
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.mConfig.NotchDepth, value)) { UpdateTemplate(); this.mTemplate.Configuration = this.mConfig.WithNotchDepth(value); } }
        }

        [Category("Beam"), DisplayName("Notch Offset, e"), Description("Specify the notch offset.  Refer to NDS Figure 3E.  The value entered is the e dimension shown in NDS Figure 3D."), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double NotchOffset
        {
            get => this.mConfig.NotchOffset;
            // The offset row is shown only for compression-face notches, but the stored value is
            // kept for other notch types too.
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.mConfig.NotchOffset, value)) { UpdateTemplate(); this.mTemplate.Configuration = this.mConfig.WithNotchOffset(value); } }
        }

        [Category("Beam"), DisplayName("Bearing length at start"), Description("The length of bearing at the start of the member."), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double BearingLengthStart
        {
            get => this.mOriginal.BearingLengthStart;
            // Bearing length at the start is a plain builder field, and the range attribute allows
            // 0.
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.mOriginal.BearingLengthStart, value)) { UpdateTemplate(); this.mTemplate.BearingLengthStart = value; } }
        }

        [Category("Beam"), DisplayName("Bearing length at end"), Description("The length of bearing at the end of the member."), Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double BearingLengthEnd
        {
            get => this.mOriginal.BearingLengthEnd;
            // The end bearing length follows the same rule as the start value: a builder field
            // compared with DoubleUtility.Equals.
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.mOriginal.BearingLengthEnd, value)) { UpdateTemplate(); this.mTemplate.BearingLengthEnd = value; } }
        }

        [Category("Beam"), DisplayName("Check bearing at start?"), Description("Should the design members be checked for bearing perpendicular to the grain at the start of the member?"), BooleanText("Yes", "No")]
        public bool CheckBearingAtStart
        {
            get => this.mOriginal.CheckBearingAtStart;
            // Turning either bearing check on in mOriginal makes the BearingForceIsVy row visible.
            set { this.mTemplate = null; if (this.CheckBearingAtStart != value) { UpdateTemplate(); this.mTemplate.CheckBearingAtStart = value; } }
        }

        [Category("Beam"), DisplayName("Check bearing at end?"), Description("Should the design members be checked for bearing perpendicular to the grain at the end of the member?"), BooleanText("Yes", "No")]
        public bool CheckBearingAtEnd
        {
            get => this.mOriginal.CheckBearingAtEnd;
            // This is paired with CheckBearingAtStart; when both are false, the bearing direction
            // row is hidden.
            set { this.mTemplate = null; if (this.CheckBearingAtEnd != value) { UpdateTemplate(); this.mTemplate.CheckBearingAtEnd = value; } }
        }

        [Category("Beam"), DisplayName("Bearing force direction"), Description("The member force direction to use for bearing checks."), StringComboBox]
        public string BearingForceIsVy
        {
            // A stored bool is shown as a string: true gives element 0 of mBearingDirectionValues
            // ("Vy") and false gives element 1 ("Vz").
            get => this.mOriginal.BearingForceIsVy ? UIWoodParameters.mBearingDirectionValues.Value[0] : UIWoodParameters.mBearingDirectionValues.Value[1];
            // The new bool is true only when the text equals element 0. Writing "Vz" while "Vy" is
            // shown stores false, and any other text also stores false.
            set { this.mTemplate = null; if (this.BearingForceIsVy != value) { UpdateTemplate(); this.mTemplate.BearingForceIsVy = (UIWoodParameters.mBearingDirectionValues.Value[0] == value); } }
        }

        [Category("Beam"), DisplayName("Shear @ d from start?"), Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, locations between the face of the support and \"d\" are not checked for shear. See NDS 3.4.3.1(a)"), BooleanText("Yes", "No")]
        public bool ShearAtDFromStart
        {
            get => this.mOriginal.CalcStartShearAtD;
            // The start and end shear-at-d flags are independent builder fields and do not affect
            // visibility here.
            set { this.mTemplate = null; if (this.mOriginal.CalcStartShearAtD != value) { UpdateTemplate(); this.mTemplate.CalcStartShearAtD = value; } }
        }

        [Category("Beam"), DisplayName("Shear @ d from end?"), Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, locations between the face of the support and \"d\" are not checked for shear. See NDS 3.4.3.1(a)"), BooleanText("Yes", "No")]
        public bool ShearAtDFromEnd
        {
            get => this.mOriginal.CalcEndShearAtD;
            // The end flag is compared and written on its own, the same way as the start flag.
            set { this.mTemplate = null; if (this.mOriginal.CalcEndShearAtD != value) { UpdateTemplate(); this.mTemplate.CalcEndShearAtD = value; } }
        }

        [Category("C-Factors"), DisplayName("Moisture Condition"), Description("Select the service moisture condition, which will influence the \r\nWet Service Factor (CM) and the Temperature Factor (Ct).")]
        public WoodMoisture MoistureCondition
        {
            // Reads from the stored CData, not from Configuration. Names come from
            // mWoodMoistureMap through the "MoistureCondition" key.
            get => this.cData.MoistureCondition;
            set
            {
                this.mTemplate = null;
                if (this.cData.MoistureCondition != value)
                {
                    UpdateTemplate();
                    // The template's whole CData is replaced by one derived from mOriginal's
                    // CData. Factor overrides and other CData settings carry over from mOriginal.
                    this.mTemplate.CData = this.cData.WithMoisture(value);
                }
            }
        }

        [Category("C-Factors"), DisplayName("Temp. Range"), Description("Specify the extreme temperature conditions which will influence the Temperature Factor (Ct).  See NDS 2.3.3.")]
        public WoodTemp TempRange
        {
            // Names come from mTempRangeMap through the "TempRange" key in EnumConverter.
            get => this.cData.Temperature;
            set
            {
                this.mTemplate = null;
                if (this.cData.Temperature != value)
                {
                    UpdateTemplate();
                    // This rebuilds the whole CData through WithTemperature, keeping every other
                    // CData setting as stored in mOriginal.
                    this.mTemplate.CData = this.cData.WithTemperature(value);
                }
            }
        }

        [Category("C-Factors"), DisplayName("Wet Service Factor, CM"), Description("Select how to use the Wet Service Factor, CM.  Reference design values are based on the moisture service conditions\r\nspecified in NDS 4.1.4 (sawn lumber) or 5.1.4 (glulam).  Note that by overriding this factor you cause the overridden\r\nvalue to apply for checks made at every location on every member for every load case.  Some factors might otherwise\r\nhave various different values calculated, so think carefully before deciding to override the factor.")]
        public CFactorOption CMOption
        {
            // Reads the stored use option for CM. The CM value row is visible only while the
            // factor counts as overridden.
            get => this.GetCFactorUseOption(CFactor.CM);
            set
            {
                this.mTemplate = null;
                if (this.GetCFactorUseOption(CFactor.CM) != value)
                {
                    UpdateTemplate();
                    // CFactorUsingOption maps the chosen option to a CFactorInfo. Choosing
                    // Override always starts CM at 1.0, whatever value was stored before.
                    this.mTemplate.CData = this.CFactorUsingOption(CFactor.CM, value);
                }
            }
        }

        [Category("C-Factors"), DisplayName(" CM"), Description("The value you wish to set for the wet service factor, CM."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double CM
        {
            // Shows 1.0 when the factor has no stored value.
            get => this.GetCFactorValue(CFactor.CM);
            set
            {
                this.mTemplate = null;
                // AreEqual compares against the displayed value, including the 1.0 default. For
                // example, with no stored value, writing 1.0 stores nothing, while writing 0.85
                // stores an Override info holding 0.85.
                if (!this.AreEqual(CFactor.CM, value))
                {
                    UpdateTemplate();
                    this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.CM, value);
                }
            }
        }

        [Category("C-Factors"), DisplayName("Temperature Factor, Ct"), Description("Select how to use the Temperature Factor, Ct.  When structural members will experience sustained exposure to elevated\r\ntemperatures, reference design values should be multiplied by Ct, specified inNDS 2.3.3.  Note that by overriding this \r\nfactor you cause the overridden value to apply for checks made at every location on every member for every load case.  \r\nSome factors might otherwise have various different values calculated, so think carefully before deciding to override the factor.")]
        public CFactorOption CtempOption
        {
            // Ctemp's option and value rows work the same way as CM's: they share the option map
            // and Visible hides the value until the factor is overridden.
            get => this.GetCFactorUseOption(CFactor.Ctemp);
            set
            {
                this.mTemplate = null;
                if (this.GetCFactorUseOption(CFactor.Ctemp) != value)
                {
                    UpdateTemplate();
                    // Choosing Override for Ctemp goes through OverrideCFactor, so the value
                    // starts at 1.0.
                    this.mTemplate.CData = this.CFactorUsingOption(CFactor.Ctemp, value);
                }
            }
        }

        [Category("C-Factors"), DisplayName(" Ct"), Description("The value you wish to set for the temperature factor, Ct."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Ctemp
        {
            // Like the other factor values, this falls back to 1.0 when nothing is stored.
            get => this.GetCFactorValue(CFactor.Ctemp);
            set
            {
                this.mTemplate = null;
                if (!this.AreEqual(CFactor.Ctemp, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Ctemp, value); }
            }
        }

        [Category("C-Factors"), DisplayName("Incising Factor, Ci"), Description("Select how to use the Incising Factor (Ci) for the members in the design group.  If the factor is set\r\nto 'Override', the incising criteria listed in NDS 4.3.8 is assumed to be met and the value will be used\r\nat every location, for every member and every load case.  Calculated Ci factors might otherwise vary.")]
        public CFactorOption CincisingOption
        {
            // Names for this option come from the shared CFactorOption map through the
            // "CincisingOption" key.
            get => this.GetCFactorUseOption(CFactor.Cincising);
            set
            {
                this.mTemplate = null;
                if (this.GetCFactorUseOption(CFactor.Cincising) != value)
                {
                    UpdateTemplate();
                    this.mTemplate.CData = this.CFactorUsingOption(CFactor.Cincising, value);
                }
            }
        }

        [Category("C-Factors"), DisplayName(" Ci"), Description("The value to use for the incising factor, Ci."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cincising
        {
            // The Ci value row is shown only while IsOverride reports Ci as overridden.
            get => this.GetCFactorValue(CFactor.Cincising);
            set
            {
                this.mTemplate = null;
                // Writing a value that differs from the shown one replaces Ci's info with an
                // Override info holding that value.
                if (!this.AreEqual(CFactor.Cincising, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cincising, value); }
            }
        }

        [Category("C-Factors"), DisplayName("Repetitive Member Factor, Cr"), Description("Select how to use the Repetitive Factor (Cr) for the members in the design group.\r\nWhen set to Calculate, the repetitive factor will be uses per NDS 4.3.9.\r\nThis option is only available for visually and mechanically graded dimension lumber.")]
        public CFactorOption CrOption
        {
            // Names for this option come from the shared CFactorOption map through the "CrOption"
            // key.
            get => this.GetCFactorUseOption(CFactor.Cr);
            set
            {
                this.mTemplate = null;
                if (this.GetCFactorUseOption(CFactor.Cr) != value)
                {
                    UpdateTemplate();
                    this.mTemplate.CData = this.CFactorUsingOption(CFactor.Cr, value);
                }
            }
        }

        [Category("C-Factors"), DisplayName(" Cr"), Description("The value to use for the repetitive member factor, Cr."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cr
        {
            // When Cr has no stored value, the row shows the 1.0 default.
            get => this.GetCFactorValue(CFactor.Cr);
            set
            {
                this.mTemplate = null;
                if (!this.AreEqual(CFactor.Cr, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cr, value); }
            }
        }

        [Category("C-Factors"), DisplayName("Buckling Stiffness Factor, CT"), Description("Select how to use the Buckling Stiffness Factor (CT) for the members in the design group. \r\nThis option is only available for visually and mechanically graded dimension lumber \r\nand assumes the members meet the criteria listed in NDS 4.4.2.1.")]
        public CFactorOption CTOption
        {
            // Besides its own value row, this option controls KM: KM is shown only while CT's
            // option is Calculate.
            get => this.GetCFactorUseOption(CFactor.CT);
            set
            {
                this.mTemplate = null;
                if (this.GetCFactorUseOption(CFactor.CT) != value)
                {
                    UpdateTemplate();
                    // Switching CT away from Calculate hides KM, but the stored KM value is kept.
                    this.mTemplate.CData = this.CFactorUsingOption(CFactor.CT, value);
                }
            }
        }

        [Category("C-Factors"), DisplayName(" CT"), Description("The value to use for the buckling stiffness factor, CT."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double CT
        {
            // The CT value row is shown only while CT counts as overridden, which is a separate
            // test from the Calculate check that governs KM.
            get => this.GetCFactorValue(CFactor.CT);
            set
            {
                this.mTemplate = null;
                if (!this.AreEqual(CFactor.CT, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.CT, value); }
            }
        }

        [Category("C-Factors"), DisplayName("Bearing Area Factor, Cb"), Description("Select how to use the Bearing Area Factor (Cb) for the members in the design group, per NDS 3.10.4.")]
        public CFactorOption CbOption
        {
            // Names for this option come from the shared CFactorOption map through the "CbOption"
            // key.
            get => this.GetCFactorUseOption(CFactor.Cb);
            set
            {
                this.mTemplate = null;
                if (this.GetCFactorUseOption(CFactor.Cb) != value)
                {
                    UpdateTemplate();
                    this.mTemplate.CData = this.CFactorUsingOption(CFactor.Cb, value);
                }
            }
        }

        [Category("C-Factors"), DisplayName(" Cb"), Description("The value to use for the bearing area factor, Cb."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cb
        {
            // The Cb value follows the same default and override rules as the other factor values.
            get => this.GetCFactorValue(CFactor.Cb);
            set
            {
                this.mTemplate = null;
                if (!this.AreEqual(CFactor.Cb, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cb, value); }
            }
        }

        [Category("C-Factors"), DisplayName(" KM Value"), Description("KM is a parameter used in calculating the buckling stiffness factor. KM = 2300 for wood seasoned \r\nto 19% moisture content or less at the time of plywood attachment. KM = 1200 for unseasoned or \r\npartially seasoned wood at the time of plywood attachment. See NDS 4.4.2.1.")]
        public WoodKM KM
        {
            // KM is a CData field rather than a factor entry. Names come from mWoodKMMap through
            // the "KM" key.
            get => this.cData.KM;
            set
            {
                this.mTemplate = null;
                if (this.cData.KM != value)
                {
                    UpdateTemplate();
                    // Rebuilds CData through WithKM, keeping the factor overrides from mOriginal.
                    this.mTemplate.CData = this.cData.WithKM(value);
                }
            }
        }

        [Category("C-Factors"), DisplayName("Slenderness Limit Increase"), Description("Should the slenderness limit be increased to 75 when considering the Column Stability Factor, Cp.\r\nSee NDS 3.7.1.4"), BooleanText("Yes", "No")]
        public bool SlendernessLimitIncrease
        {
            get => this.cData.SlendernessLimitIncrease;
            // The comparison goes through the getter, which reads cData, so it reflects mOriginal.
            set { this.mTemplate = null; if (this.SlendernessLimitIncrease != value) { UpdateTemplate(); this.mTemplate.CData = this.cData.WithSlendernessLimitIncrease(value); } }
        }

        [Category("C-Factors"), DisplayName("Curvature Factor, Cc"), Description("Enter a Curvature Factor to use adjust the Reference Design Bending Value, Fb, for glued laminated beams only.\r\nThe value entered here will apply for checks made at every location on every member for every load case.\r\nThink carefully before setting this to a value other than 1.0."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cc
        {
            // Cc has no option row and no entry in Visible here. It shows 1.0 when nothing is
            // stored.
            get => this.GetCFactorValue(CFactor.Cc);
            // Any differing write stores an Override info for Cc. Writing 1.0 while nothing is
            // stored counts as equal and changes nothing.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.Cc, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cc, value); } }
        }

        [Category("C-Factors"), DisplayName("Pole/Pile Treatment"), Description("Indicate what type of treatment this pole/pile has.  This affects the condition treatment factor, Cct.")]
        public ConditionTreatment Treatment
        {
            // Names for this enum come from mConditionTreatmentMap under the key "Treatment",
            // which matches this property's name and not the builder field.
            get => this.mOriginal.ConditionTreatment;
            set { this.mTemplate = null; if (this.mOriginal.ConditionTreatment != value) { UpdateTemplate(); this.mTemplate.ConditionTreatment = value; } }
        }

        /// <summary>
        /// The editor range attribute starts at 1 for the group count.
        /// </summary>
        [Category("C-Factors"), DisplayName("Pole/Pile Group Count"), Description("Indicate how many piles are in a group sharing load.  This affects the load sharing factor, Cls."), IntValueRange(1, false)]
        public int PoleGroupCount
        {
            get => this.mOriginal.PolePileGroupCount;
            // The count is a plain builder field compared exactly as an int.
            set { this.mTemplate = null; if (this.mOriginal.PolePileGroupCount != value) { UpdateTemplate(); this.mTemplate.PolePileGroupCount = value; } }
        }

        [Category("Overrides"), DisplayName("Override CF"), Description("Checking this option allows you to override the size factor, CF.  Used when conditions meet those \r\nspecified in NDS 4.3.6.  Note that by overriding this factor you cause the overridden value to apply \r\nfor checks made at every location on every member for every load case.  Some factors might otherwise \r\nhave various different values calculated, so think carefully before deciding to override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCF
        {
            // The checkbox reflects IsOverride rather than the use option itself.
            get => this.IsOverride(CFactor.CF);
            // Checking the box stores Override(1.0). Unchecking it stores Calculate, even if the
            // factor had been set to Ignore earlier.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.CF) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.CF, value); } }
        }

        [Category("Overrides"), DisplayName("CF"), Description("The value you wish to set for the size factor, CF."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double CF
        {
            // The CF row appears only while CF is overridden. Until a value is entered after
            // checking the box, it shows 1.0.
            get => this.GetCFactorValue(CFactor.CF);
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.CF, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.CF, value); } }
        }

        [Category("Overrides"), DisplayName("Override CI"), Description("Checking this option allows you to override the stress interaction factor, CI.  Used for tapered \r\nglulam members, specified in NDS 5.3.9.  Note that by overriding this factor you cause the overridden \r\nvalue to apply for checks made at every location on every member for every load case.  Some factors \r\nmight otherwise have various different values calculated, so think carefully before deciding to override \r\nthe factor."), BooleanText("Yes", "No")]
        public bool OverrideCI
        {
            get => this.IsOverride(CFactor.CI);
            // CI's checkbox works the same way: true stores Override(1.0) and false stores
            // Calculate.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.CI) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.CI, value); } }
        }

        [Category("Overrides"), DisplayName("CI"), Description("The value you wish to set for the stress interaction factor, CI."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double CI
        {
            get => this.GetCFactorValue(CFactor.CI);
            // Writing a differing CI value stores an Override info directly, without going through
            // the checkbox.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.CI, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.CI, value); } }
        }

        [Category("Overrides"), DisplayName("Override CL"), Description("Checking this option allows you to override the Beam Stability Factor, CL.  Used for reference bending \r\ndesign values, Fb, specified in NDS 3.3.3.  Note that by overriding this factor you cause the overridden \r\nvalue to apply for checks made at every location on every member for every load case.  Some factors might \r\notherwise have various different values calculated, so think carefully before deciding to override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCL
        {
            get => this.IsOverride(CFactor.CL);
            // CL's checkbox follows the same on/off mapping through OverrideCFactor.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.CL) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.CL, value); } }
        }

        [Category("Overrides"), DisplayName("CL"), Description("The value you wish to set for the Beam Stability Factor, CL."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double CL
        {
            get => this.GetCFactorValue(CFactor.CL);
            // The CL row is shown only while CL is overridden.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.CL, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.CL, value); } }
        }

        [Category("Overrides"), DisplayName("Override CP"), Description("Checking this option allows you to override the column stability factor, CP.  Used for reference design \r\nvalues parallel to grain, Fc, specified in NDS 3.7.  Note that by overriding this factor you cause the \r\noverridden value to apply for checks made at every location on every member for every load case.  Some \r\nfactors might otherwise have various different values calculated, so think carefully before deciding to \r\noverride the factor."), BooleanText("Yes", "No")]
        public bool OverrideCP
        {
            get => this.IsOverride(CFactor.CP);
            // Checking CP's box resets any earlier CP value to 1.0, because OverrideCFactor always
            // starts at 1.0.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.CP) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.CP, value); } }
        }

        [Category("Overrides"), DisplayName("CP"), Description("The value you wish to set for the column stability factor, CP."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double CP
        {
            get => this.GetCFactorValue(CFactor.CP);
            // The CP value is compared against the displayed number, which defaults to 1.0.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.CP, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.CP, value); } }
        }

        [Category("Overrides"), DisplayName("Override CV"), Description("Checking this option allows you to override the volume factor, CV.  Used when structural glulam or structural composite lumber members \r\nare loaded in bending about the x-x axis, specified in NDS 5.3.6.  Note that by overriding this factor you \r\ncause the overridden value to apply for checks made at every location on every member for every load case.  \r\nSome factors might otherwise have various different values calculated, so think carefully before deciding \r\nto override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCV
        {
            get => this.IsOverride(CFactor.CV);
            // CV's checkbox follows the same pattern as the other override checkboxes.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.CV) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.CV, value); } }
        }

        [Category("Overrides"), DisplayName("CV"), Description("The value you wish to set for the volume factor, CV."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double CV
        {
            get => this.GetCFactorValue(CFactor.CV);
            // The CV value row is shown only while CV is overridden.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.CV, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.CV, value); } }
        }

        [Category("Overrides"), DisplayName("Override Ccs"), Description("Checking this option allows you to override the critical section factor, Ccs.  Compression design \r\nvalues for piles and poles are based on the strength at the tip.  The increase for location of critical \r\nsection shall not exceed 10% (Ccs<= 1.10), specified in NDS 6.3.9.  Note that by overriding this factor \r\nyou cause the overridden value to apply for checks made at every location on every member for every load \r\ncase.  Some factors might otherwise have various different values calculated, so think carefully before \r\ndeciding to override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCcs
        {
            get => this.IsOverride(CFactor.Ccs);
            // Ccs has a checkbox but no option row, so its only states here are Calculate and
            // Override.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.Ccs) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.Ccs, value); } }
        }

        [Category("Overrides"), DisplayName("Ccs"), Description("The value you wish to set for the critical section factor, Ccs."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Ccs
        {
            get => this.GetCFactorValue(CFactor.Ccs);
            // Ccs values are stored as entered, limited only by the positive range attribute.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.Ccs, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Ccs, value); } }
        }

        [Category("Overrides"), DisplayName("Override Cct"), Description("Checking this option allows you to override the condition treatment factor, Cct.  This factor is applied \r\nto piles and poles if conditioning other than air-dried was used prior to treatment, specified in NDS 6.3.5.  \r\nNote that by overriding this factor you cause the overridden value to apply for checks made at every location \r\non every member for every load case.  Some factors might otherwise have various different values calculated, \r\nso think carefully before deciding to override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCct
        {
            get => this.IsOverride(CFactor.Cct);
            // Cct's checkbox follows the same Calculate/Override mapping.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.Cct) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.Cct, value); } }
        }

        [Category("Overrides"), DisplayName("Cct"), Description("The value you wish to set for the condition treatment factor, Cct."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cct
        {
            get => this.GetCFactorValue(CFactor.Cct);
            // The Cct row is shown only while Cct is overridden.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.Cct, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cct, value); } }
        }

        [Category("Overrides"), DisplayName("Override Cfu"), Description("Checking this option allows you to override the flat use factor, Cfu.  Used when sawn lumber 2 to 4 \r\nin. thick is loaded on the wide face, specified in NDS 4.3.7.  Note that by overriding this factor you \r\ncause the overridden value to apply for checks made at every location on every member for every load case.  \r\nSome factors might otherwise have various different values calculated, so think carefully before deciding \r\nto override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCfu
        {
            get => this.IsOverride(CFactor.Cfu);
            // Cfu's checkbox follows the same Calculate/Override mapping.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.Cfu) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.Cfu, value); } }
        }

        [Category("Overrides"), DisplayName("Cfu"), Description("The value you wish to set for the flat use factor, Cfu."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cfu
        {
            get => this.GetCFactorValue(CFactor.Cfu);
            // The Cfu value defaults to 1.0 when none is stored.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.Cfu, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cfu, value); } }
        }

        [Category("Overrides"), DisplayName("Override Cls"), Description("Checking this option allows you to override the load sharing factor, Cls.  For piles, reference design \r\nvalues are based on single piles.  If multiple piles are connected by force distributing elements so that \r\nthe pile group deforms as a single element, this factor is used, specified in NDS 6.3.11.  Note that by \r\noverriding this factor you cause the overridden value to apply for checks made at every location on every \r\nmember for every load case.  Some factors might otherwise have various different values calculated, so think \r\ncarefully before deciding to override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCls
        {
            get => this.IsOverride(CFactor.Cls);
            // Cls's checkbox follows the same Calculate/Override mapping.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.Cls) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.Cls, value); } }
        }

        [Category("Overrides"), DisplayName("Cls"), Description("The value you wish to set for the load sharing factor, Cls."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cls
        {
            get => this.GetCFactorValue(CFactor.Cls);
            // The Cls row is shown only while Cls is overridden.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.Cls, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cls, value); } }
        }

        [Category("Overrides"), DisplayName("Override Cvr"), Description("Checking this option allows you to override the shear reduction factor, Cvr.  Used for the design of \r\nnon-prismatic members, members subject to impact or cyclic loading, members at notches, or members at \r\nconnections, specified in NDS 5.3.10.  Note that by overriding this factor you cause the overridden value \r\nto apply for checks made at every location on every member for every load case.  Some factors might otherwise \r\nhave various different values calculated, so think carefully before deciding to override the factor."), BooleanText("Yes", "No")]
        public bool OverrideCvr
        {
            get => this.IsOverride(CFactor.Cvr);
            // Cvr's checkbox follows the same Calculate/Override mapping.
            set { this.mTemplate = null; if (this.IsOverride(CFactor.Cvr) != value) { UpdateTemplate(); this.mTemplate.CData = this.OverrideCFactor(CFactor.Cvr, value); } }
        }

        [Category("Overrides"), DisplayName("Cvr"), Description("The value you wish to set for the shear reduction factor, Cvr."), Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Cvr
        {
            get => this.GetCFactorValue(CFactor.Cvr);
            // Writing a differing Cvr value stores an Override info holding that value.
            set { this.mTemplate = null; if (!this.AreEqual(CFactor.Cvr, value)) { UpdateTemplate(); this.mTemplate.CData = this.SetOverriddenCFactor(CFactor.Cvr, value); } }
        }

        [Category("Material Overrides"), DisplayName("Override Ft (Poles & Piles)"), Description("Checking this option allows you to override the allowable stress for axial tension, Ft."), BooleanText("Yes", "No")]
        public bool OverrideFt
        {
            // Like Lbi, override state is whether a value is stored, with no separate flag.
            get => this.mOriginal.Ft.HasValue;
            // Turning the override on stores 1, matching the getter's default, so the newly shown
            // Ft row keeps its number. Turning it off stores null.
            set { this.mTemplate = null; if (this.OverrideFt != value) { UpdateTemplate(); this.mTemplate.Ft = value ? 1 : (double?)null; } }
        }

        [Category("Material Overrides"), DisplayName("Ft (Poles & Piles)"), Description("The value you wish to set for the allowable stress for axial tension, Ft."), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Ft
        {
            // Shows 1 when nothing is stored. The Ft row is visible only while a value is stored.
            get => this.mOriginal.Ft ?? 1;
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.Ft, value)) { UpdateTemplate(); this.mTemplate.Ft = value; } }
        }

        [Category("Material Overrides"), DisplayName("Override Fcp"), Description("Checking this option allows you to override the allowable stress for compression perpendicular to grain, Fcp."), BooleanText("Yes", "No")]
        public bool OverrideFcp
        {
            get => this.mOriginal.Fcp.HasValue;
            // Fcp uses the same encoding as Ft: true stores 1 and false stores null.
            set { this.mTemplate = null; if (this.OverrideFcp != value) { UpdateTemplate(); this.mTemplate.Fcp = value ? 1 : (double?)null; } }
        }

        [Category("Material Overrides"), DisplayName("Fcp"), Description("The value you wish to set for the allowable stress for compression perpendicular to grain, Fcp."), Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Fcp
        {
            // Shows 1 when nothing is stored, which is the value OverrideFcp writes when it is
            // turned on.
            get => this.mOriginal.Fcp ?? 1;
            set { this.mTemplate = null; if (!DoubleUtility.Equals(this.mOriginal.Fcp, value)) { UpdateTemplate(); this.mTemplate.Fcp = value; } }
        }

        [Category("Material Overrides"), DisplayName("Neglect Size Constraints?"), Description("Should the Size Checks allow a Beam/Stringer material to be used with Post/Timber shapes? Ref. NDS 4.1.3.3"), BooleanText("Yes", "No")]
        public bool NeglectBeamStringerSizeConstraints
        {
            get => this.mOriginal.NeglectBeamStringerSizeConstraints;
            // The comparison goes through the getter, which reads mOriginal.
            set { this.mTemplate = null; if (this.NeglectBeamStringerSizeConstraints != value) { UpdateTemplate(); this.mTemplate.NeglectBeamStringerSizeConstraints = value; } }
        }

        /// <summary>
        /// Each map links a display name to its enum value and is built by MakeLazyMap from a value
        /// list and a naming function. Building happens the first time Value is read, and the
        /// result is shared by all instances.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSpecificationMap = MakeLazyMap(WoodCodes.Specifications, s => WoodCodes.Name(s));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mBeamTypeMap = MakeLazyMap(WoodParameterEnums.BeamTypes, bt => WoodParameterEnums.Name(bt));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mLoadingPatternMap = MakeLazyMap(WoodParameterEnums.LoadingPatterns, lp => WoodParameterEnums.Name(lp));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mNotchTypeMap = MakeLazyMap(WoodParameterEnums.NotchTypes, nt => WoodParameterEnums.Name(nt));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mConditionTreatmentMap = MakeLazyMap(WoodParameterEnums.ConditionTreatments, ct => WoodParameterEnums.Name(ct));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mWoodKMMap = MakeLazyMap(WoodParameterEnums.WoodKMs, km => WoodParameterEnums.Name(km));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mWoodMoistureMap = MakeLazyMap(WoodParameterEnums.WoodMoistures, m => WoodParameterEnums.Name(m));
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mTempRangeMap = MakeLazyMap(WoodParameterEnums.WoodTemps, t => WoodParameterEnums.Name(t));
        /// <summary>
        /// One map serves all six option rows, because they all use CFactorOption.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mCFactorOptoinsMap = MakeLazyMap(WoodParameterEnums.CFactorOptions, cf => WoodParameterEnums.Name(cf));

        /// <summary>
        /// The order matters: element 0 means true for BearingForceIsVy in both its getter and its
        /// setter, so swapping the entries would invert the stored flag. Lazy with only a factory
        /// uses the default thread-safe mode.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<string>> mBearingDirectionValues = new Lazy<IReadOnlyList<string>>(() => new List<string> { "Vy", "Vz" });

        /// <summary>
        /// Built once when the type is initialised and returned by GetOrderedCategories as the same
        /// instance every time. It lists more categories than this class's own attributes name.
        /// </summary>
        private static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty
            .Add("Wood")
            .Add("Bracing")
            .Add("Size Constraints")
            .Add("Configuration")
            .Add("Axial")
            .Add("Beam")
            .Add("Deflections - Strong (dy)")
            .Add("Deflections - Weak (dz)")
            .Add("C-Factors")
            .Add("Overrides")
            .Add("Material Overrides");

        /// <summary>
        /// Property names are matched as literal strings. Renaming a property without updating its
        /// string here sends it to the base instead.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Specification") return mSpecificationMap.Value;
            if (propertyName == "BeamType") return mBeamTypeMap.Value;
            if (propertyName == "LoadingPattern") return mLoadingPatternMap.Value;
            if (propertyName == "EndNotchType") return mNotchTypeMap.Value;
            if (propertyName == "MoistureCondition") return mWoodMoistureMap.Value;
            if (propertyName == "TempRange") return mTempRangeMap.Value;
            if (propertyName == "KM") return mWoodKMMap.Value;
            if (propertyName == "Treatment") return mConditionTreatmentMap.Value;
            // All six option rows get the same CFactorOption map.
            if (propertyName == "CrOption") return mCFactorOptoinsMap.Value;
            if (propertyName == "CMOption") return mCFactorOptoinsMap.Value;
            if (propertyName == "CtempOption") return mCFactorOptoinsMap.Value;
            if (propertyName == "CincisingOption") return mCFactorOptoinsMap.Value;
            if (propertyName == "CTOption") return mCFactorOptoinsMap.Value;
            if (propertyName == "CbOption") return mCFactorOptoinsMap.Value;
            return base.EnumConverter(propertyName);
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            // Only the bearing direction row uses a string drop-down here; the list is the same
            // one the getter and setter index.
            if (propertyName == "BearingForceIsVy") return mBearingDirectionValues.Value;
            return base.StringDropDownOptions(propertyName);
        }

        /// <summary>
        /// Every test reads mOriginal. A change still waiting in mTemplate does not show or hide
        /// dependent rows until mOriginal itself holds it.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == "BoltCount") return this.mConfig.UseBoltHoleReduction;
            if (propertyName == "BoltHoleDiameter") return this.mConfig.UseBoltHoleReduction;
            // Depth applies to both notch faces, while the offset below applies only to
            // compression-face notches.
            if (propertyName == "NotchDepth") return this.mConfig.NotchType == NotchType.CompressionFace || this.mConfig.NotchType == NotchType.TensionFace;
            if (propertyName == "NotchOffset") return this.mConfig.NotchType == NotchType.CompressionFace;
            if (propertyName == "CM") return this.IsOverride(CFactor.CM);
            if (propertyName == "Ctemp") return this.IsOverride(CFactor.Ctemp);
            if (propertyName == "Cincising") return this.IsOverride(CFactor.Cincising);
            if (propertyName == "Cr") return this.IsOverride(CFactor.Cr);
            if (propertyName == "CT") return this.IsOverride(CFactor.CT);
            // KM's visibility depends on CT's use option being Calculate, not on whether CT is
            // overridden.
            if (propertyName == "KM") return this.GetCFactorUseOption(CFactor.CT) == CFactorOption.Calculate;
            if (propertyName == "Cb") return this.IsOverride(CFactor.Cb);
            if (propertyName == "CF") return this.IsOverride(CFactor.CF);
            if (propertyName == "CI") return this.IsOverride(CFactor.CI);
            if (propertyName == "CL") return this.IsOverride(CFactor.CL);
            if (propertyName == "CP") return this.IsOverride(CFactor.CP);
            if (propertyName == "CV") return this.IsOverride(CFactor.CV);
            if (propertyName == "Ccs") return this.IsOverride(CFactor.Ccs);
            if (propertyName == "Cct") return this.IsOverride(CFactor.Cct);
            if (propertyName == "Cfu") return this.IsOverride(CFactor.Cfu);
            if (propertyName == "Cls") return this.IsOverride(CFactor.Cls);
            if (propertyName == "Cvr") return this.IsOverride(CFactor.Cvr);
            // Visibility of Lbi, Ft and Fcp follows the same HasValue test that their override
            // checkboxes read.
            if (propertyName == "Lbi") return this.mOriginal.Lbi.HasValue;
            if (propertyName == "Ft") return this.mOriginal.Ft.HasValue;
            if (propertyName == "Fcp") return this.mOriginal.Fcp.HasValue;
            // The direction row is shown when either bearing check is on in mOriginal.
            if (propertyName == "BearingForceIsVy") return this.mOriginal.CheckBearingAtStart || this.mOriginal.CheckBearingAtEnd;
            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            var category = base.Category(propertyName);
            // A base category of exactly "Change This" is shown as "Wood"; any other name passes
            // through unchanged.
            return category == "Change This" ? "Wood" : category;
        }

        /// <summary>
        /// Axial, Overrides and Material Overrides always start collapsed. Because of
        /// short-circuiting, the base is asked only about other categories.
        /// </summary>
        public override bool CategoryStartsExpanded(string categoryName) => categoryName != "Axial" && categoryName != "Overrides" && categoryName != "Material Overrides" && base.CategoryStartsExpanded(categoryName);
        public override ImmutableList<string> GetOrderedCategories() => mCategoryOrder;

        /// <summary>
        /// Every C-factor helper below starts from this stored CData, never from the template's.
        /// </summary>
        private CData cData => this.mOriginal.CData;
        /// <summary>
        /// Looks up one factor's info in the stored factor set. The value and option helpers both
        /// go through it.
        /// </summary>
        private CFactorInfo GetCFactorInfo(CFactor factor) => this.cData.Factors.Info(factor);

        /// <summary>
        /// A missing value reads as 1.0, so the value rows and AreEqual both treat an unset factor
        /// as 1.0.
        /// </summary>
        private double GetCFactorValue(CFactor factor) => this.GetCFactorInfo(factor).Value ?? 1.0;
        private CFactorOption GetCFactorUseOption(CFactor factor) => this.GetCFactorInfo(factor).UseOption;
        /// <summary>
        /// Asks the factor set directly rather than comparing the use option.
        /// </summary>
        private bool IsOverride(CFactor factor) => this.cData.Factors.IsFactorOverriden(factor);
        /// <summary>
        /// Uses the 1.0 default, so writing 1.0 to an unset factor counts as no change.
        /// </summary>
        private bool AreEqual(CFactor factor, double value) => DoubleUtility.Equals(this.GetCFactorValue(factor), value);

        /// <summary>
        /// false maps to Calculate, and true maps to an override starting at 1.0.
        /// </summary>
        private CData OverrideCFactor(CFactor factor, bool ovrRide) => !ovrRide ? this.SetCFactor(factor, CFactorInfo.Calculate) : this.SetOverriddenCFactor(factor, 1.0);
        /// <summary>
        /// Wraps the number in an Override info and stores it through SetCFactor.
        /// </summary>
        private CData SetOverriddenCFactor(CFactor factor, double value) => this.SetCFactor(factor, CFactorInfo.Override(value));
        /// <summary>
        /// Returns a CData derived from the stored one with only this factor's info replaced; the
        /// caller assigns it to the template.
        /// </summary>
        private CData SetCFactor(CFactor factor, CFactorInfo info) => this.cData.WithFactors(this.cData.Factors.WithOverride(factor, info));
        /// <summary>
        /// Turns a grid option into stored CData. Ignore and Calculate store their fixed infos, and
        /// Override goes through OverrideCFactor so the value starts at 1.0.
        /// </summary>
        private CData CFactorUsingOption(CFactor factor, CFactorOption option)
        {
            switch (option)
            {
                case CFactorOption.Ignore: return this.SetCFactor(factor, CFactorInfo.Ignore);
                case CFactorOption.Calculate: return this.SetCFactor(factor, CFactorInfo.Calculate);
                case CFactorOption.Override: return this.OverrideCFactor(factor, true);
                // Any value other than the three handled options throws instead of storing
                // something.
                default: throw new IXRARIXException("was a new CFactorOption added?");
            }
        }
        /// <summary>
        /// Every Configuration-backed getter, setter and visibility test reads the Configuration
        /// stored in mOriginal.
        /// </summary>
        private ConfigurationParameters mConfig => this.mOriginal.Configuration;
    }
}
