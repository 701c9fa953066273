/*
 * Exposes a set of concrete slab design parameters to a property-grid style editor, with
 * categories, labels, units and visibility rules given by attributes and overrides. Every getter
 * reads the original parameters object, which this class never modifies. Each setter instead
 * discards any pending template and, only when the new value differs from the original, builds a
 * fresh template from the original and writes that single field into it. So at most one field edit
 * is pending at a time, and callers collect it through Template. Environmental parameters are
 * edited through a separate UIEnviroParameters object, whose template is folded into Template as
 * well.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Members.Concrete;

using IXRARIX.Core.Utility;

using System.Collections.Generic;
using System.ComponentModel;

using System;

namespace IXRARIX.VisualFoundation.Data.Design
{
    [DisplayName("Footing Design Parameters")]
    public class UISlabParameters : IXRARIX.Data.UIObject
    {
        /// <summary>
        /// The parameters being edited. Every getter, Visible and the CheckFlexuralAsMin label read
        /// it, so values, visibility and labels keep showing the original settings while a change
        /// is pending.
        /// </summary>
        private readonly ConcreteParameters mOriginal;
        /// <summary>
        /// Pending edited parameters, or null when no change is pending; rebuilt from mOriginal on
        /// each differing edit.
        /// </summary>
        private ConcreteParameters mTemplate;
        private readonly Concrete Concrete;
        [Browsable(false)]
        public ConcreteParameters Template
        {
            // Returns the pending template. When none exists but the environmental editor holds a
            // template different from the original's environmental parameters, a new template is
            // built from the original and given those, so an environmental edit alone still yields
            // a result. Returns null when neither kind of change is pending.
            get
            {
                if (mTemplate is null &&
                    EnviroParameters.Template != null &&
                    EnviroParameters.Template != mOriginal.EnviroParameters)
                {
                    UpdateTemplate();
                    mTemplate.EnviroParameters = EnviroParameters.Template;
                }
                return mTemplate;
            }
        }

        /// <summary>
        /// Drops the pending field edit and resets the environmental editor to the original's
        /// environmental parameters and code type, so any environmental edit is lost too.
        /// </summary>
        public void ClearTemplate()
        {
            mTemplate = null;
            EnviroParameters.ResetTemplate(mOriginal.EnviroParameters, mOriginal.CodeType);
        }

        /// <summary>
        /// Replaces any pending template with a new one built from mOriginal, discarding earlier
        /// field edits.
        /// </summary>
        public void UpdateTemplate() => mTemplate = new(mOriginal);

        public UISlabParameters(ConcreteParameters parameters, Concrete concrete)
        {
            mOriginal = parameters;
            Concrete = concrete;
            // The environmental editor starts from the original's settings, and nothing is pending
            // until a setter or Template creates a template.
            EnviroParameters = new(mOriginal.EnviroParameters, mOriginal.CodeType);
            mTemplate = null;
        }

        [Category("General")]
        [DisplayName("Specification")]
        [Description("The specification used for code checks and design.")]
        public ConcreteCodes.Specification CodeType
        {
            get => mOriginal.CodeType;
            set
            {
                // Clearing first and then comparing against the original means setting a property
                // back to its original value leaves nothing pending; every setter below follows
                // this pattern.
                ClearTemplate();
                if (mOriginal.CodeType != value)
                {
                    UpdateTemplate();
                    mTemplate.CodeType = value;
                }
            }
        }

        [Category("General")]
        [DisplayName("f'c")]
        [Description("The concrete's 28-day compressive strength.\r\nThe foundation's concrete material can be modified in the Project Settings")]
        [Units(ETUnit.STRESS_UNIT)]
        public double ConcreteFc => Concrete.Fc;

        [Category("General")]
        [DisplayName("High Seismic?")]
        [Description("When this box is checked, lower capacity reduction factors (phi) will be used.")]
        [BooleanText("Yes", "No")]
        public bool HighSeismic
        {
            get => mOriginal.HighSeismic;
            set
            {
                ClearTemplate();
                // The getter returns the original's value, so the comparison is always against the
                // original, never against an earlier pending edit.
                if (HighSeismic != value)
                {
                    UpdateTemplate();
                    mTemplate.HighSeismic = value;
                }
            }
        }

        [Category("General")]
        [DisplayName("Neglect Size Effect Factor?")]
        [Description("When this box is checked, the size effect factor is neglected (i.e. λs = 1)")]
        [BooleanText("Yes", "No")]
        public bool NeglectSizeEffect
        {
            get => mOriginal.NeglectSizeEffect;
            set
            {
                ClearTemplate();
                if (NeglectSizeEffect != value)
                {
                    UpdateTemplate();
                    mTemplate.NeglectSizeEffect = value;
                }
            }
        }

        [Category("General")]
        [DisplayName("Use Overstrength?")]
        [Description("Should the elements use the seismic overstrength load combinations for design?")]
        [BooleanText("Yes", "No")]
        public bool UseSeismicOverstrength
        {
            get => mOriginal.UseSeismicOverstrength;
            set
            {
                ClearTemplate();
                if (UseSeismicOverstrength != value)
                {
                    UpdateTemplate();
                    mTemplate.UseSeismicOverstrength = value;
                }
            }
        }

        [Category("General")]
        [DisplayName("Steel Fy")]
        [Description("Yield stress of the foundation's steel reinforcement.")]
        [Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SteelFy
        {
            get => mOriginal.Fy;
            set
            {
                ClearTemplate();
                // Doubles are compared with DoubleUtility.Equals rather than ==, as in the other
                // double-valued setters.
                if (!DoubleUtility.Equals(SteelFy, value))
                {
                    UpdateTemplate();
                    mTemplate.Fy = value;
                }
            }
        }

        /// <summary>
        /// Built on first use by EnumConverter. Maps each slab specification's display name to its
        /// enum value, giving the choices for CodeType.
        /// </summary>
        static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mCodeTypeMap = MakeLazyMap(ConcreteCodes.SlabSpecifications, s => ConcreteCodes.Name(s));

        [Category("General")]
        [DisplayName("Unit Width")]
        [Description("Select the unit width used when reinforcement steel areas are displayed.")]
        public SlabUnitWidth UnitWidth
        {
            get => mOriginal.UnitWidth;
            set
            {
                ClearTemplate();
                if (UnitWidth != value)
                {
                    UpdateTemplate();
                    mTemplate.UnitWidth = value;
                }
            }
        }

        /// <summary>
        /// Lazily built choices from ConcreteSlabUtility.MinSteelPlacementTypes, keyed by each
        /// type's description.
        /// </summary>
        static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mMinimumSteelPlacementDictionary = MakeLazyMap(ConcreteSlabUtility.MinSteelPlacementTypes, p => ConcreteSlabUtility.Description(p));

        [Category("Minimum Steel")]
        [DisplayName("Min. Steel Ratio")]
        [Description("Select the method used to calculate the minimum reinforcement ratio for design checks.")]
        public MinimumSteelOption MinimumSteelOption
        {
            get => mOriginal.MinimumSteelOption;
            set
            {
                ClearTemplate();
                if (MinimumSteelOption != value)
                {
                    UpdateTemplate();
                    mTemplate.MinimumSteelOption = value;
                }
            }
        }

        /// <summary>
        /// Lazily built choices from ConcreteSlabUtility.MinSteelOptionTypesNoWall, keyed by each
        /// option's description.
        /// </summary>
        static readonly Lazy<IReadOnlyDictionary<string, System.Enum>> mMinimumSteelOptionDictionary = MakeLazyMap(ConcreteSlabUtility.MinSteelOptionTypesNoWall, m => ConcreteSlabUtility.Description(m));

        [Category("Minimum Steel")]
        [DisplayName("Min. Steel Placement")]
        [Description("Select where the minimum reinforcing steel should be placed in the cross section for design checks.")]
        public MinimumSteelPlacement MinimumSteelPlacement
        {
            get => mOriginal.MinimumSteelPlacement;
            set
            {
                ClearTemplate();
                if (MinimumSteelPlacement != value)
                {
                    UpdateTemplate();
                    mTemplate.MinimumSteelPlacement = value;
                }
            }
        }

        [Category("Minimum Steel")]
        [DisplayName("As/Ag")]
        [Description("Minimum reinforcement ratio to be used for minimum steel during design checks.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
        public double CustomRhoMin
        {
            get => mOriginal.CustomRhoMin;
            set
            {
                ClearTemplate();
                if (!DoubleUtility.Equals(CustomRhoMin, value))
                {
                    UpdateTemplate();
                    mTemplate.CustomRhoMin = value;
                }
            }
        }

        [Category("Minimum Steel")]
        [DisplayName("Check Flexural AsMin Provision?")]
        [Description("Should the flexural AsMin provisions be included in checking the minimum required area of flexural reinforcement?")]
        [BooleanText("Yes", "No")]
        public bool CheckFlexuralAsMin
        {
            get => mOriginal.CheckFlexuralAsMin;
            set
            {
                // Like the other setters, this clears the pending copy and resets the
                // environmental editor.
                ClearTemplate();
                if (CheckFlexuralAsMin != value)
                {
                    UpdateTemplate();
                    mTemplate.CheckFlexuralAsMin = value;
                }
            }
        }

        /// <summary>
        /// Assigned only in the constructor; ClearTemplate resets the editor's template rather than
        /// replacing the editor.
        /// </summary>
        UIEnviroParameters mEnviroParameters;
        public UIEnviroParameters EnviroParameters
        {
            get => mEnviroParameters;
            private set => mEnviroParameters = value;
        }

        [Category("Group Punching Shear")]
        [DisplayName("Include Walls in Groups?")]
        [Description("Should walls be included in the generated punching shear groups?")]
        [BooleanText("Yes", "No")]
        public bool IncludeWallsInGroups
        {
            // Reads as on exactly when the original holds a wall aspect ratio; null means walls
            // are left out of groups.
            get => mOriginal.WallGroupAspectRatio.HasValue;
            set
            {
                ClearTemplate();
                if (IncludeWallsInGroups != value)
                {
                    UpdateTemplate();
                    // Enabling starts the template at an aspect ratio of 4; disabling stores null,
                    // which the getter reads as off.
                    mTemplate.WallGroupAspectRatio = value ? 4 : (double?)null;
                }
            }
        }

        [Category("Group Punching Shear")]
        [DisplayName("  Wall Aspect Ratio")]
        [Description("Walls with a length/thickness ratio greater than specified will not be included in punching shear groups.\r\nWalls with large aspect ratios are unlikely to punch and may create undesirable groups.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double WallGroupAspectRatio
        {
            // When walls are excluded the ratio is null and 1 is shown instead; Visible hides this
            // property in that case.
            get => mOriginal.WallGroupAspectRatio ?? 1;
            set
            {
                ClearTemplate();
                if (!DoubleUtility.Equals(WallGroupAspectRatio, value))
                {
                    UpdateTemplate();
                    // Storing a ratio here always gives a non-null value, so a template set this
                    // way also counts as including walls.
                    mTemplate.WallGroupAspectRatio = value;
                }
            }
        }

        [Category("Group Punching Shear")]
        [DisplayName("Check Subgroup Punching?")]
        [Description("If enabled, each subset of the punching groups will be checked for punching shear.")]
        [BooleanText("Yes", "No")]
        public bool IncludeSubgroups
        {
            // Reads as on exactly when the original holds a MaxSubGroup value.
            get => mOriginal.MaxSubGroup.HasValue;
            set
            {
                ClearTemplate();
                if (IncludeSubgroups != value)
                {
                    UpdateTemplate();
                    // Enabling starts the template at a maximum group size of 4; disabling stores
                    // null.
                    mTemplate.MaxSubGroup = value ? 4 : (int?)null;
                }
            }
        }

        [Category("Group Punching Shear")]
        [DisplayName("  Max Group Size")]
        [Description("Punching groups containing more items than specified will not be checked for subgroup punching. Increasing this number incurs an exponential computational cost.")]
        [IntValueRange(10, 3)]
        public int MaxSubGroup
        {
            // Shows 1 when subgroup checks are off (null); Visible hides this property then.
            get => mOriginal.MaxSubGroup ?? 1;
            set
            {
                ClearTemplate();
                if (MaxSubGroup != value)
                {
                    UpdateTemplate();
                    mTemplate.MaxSubGroup = value;
                }
            }
        }

        /// <summary>
        /// Decides which properties the editor shows, based only on the original's settings.
        /// Minimum-steel details depend on the chosen option. Seismic, size-effect and
        /// environmental fields depend on the specification. The two group-punching values appear
        /// only when their toggle is on. Other properties fall back to the base rules.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            if (propertyName == nameof(MinimumSteelPlacement))
            {
                // MinimumSteelOption returns the original's value, so a pending option change does
                // not alter what is shown until the original holds that option.
                return MinimumSteelOption != MinimumSteelOption.None;
            }
            else if (propertyName == nameof(CustomRhoMin))
            {
                return MinimumSteelOption == MinimumSteelOption.UserSpecifiedRatio;
            }
            else if (propertyName == nameof(HighSeismic))
            {
                return ConcreteCodes.IsACI318Spec(mOriginal.CodeType) || ConcreteCodes.IsACI350Spec(mOriginal.CodeType);
            }
            else if (propertyName == nameof(NeglectSizeEffect))
            {
                return mOriginal.CodeType == ConcreteCodes.Specification.ACI2019;
            }
            else if (propertyName == nameof(EnviroParameters))
            {
                return ConcreteCodes.IsACI350Spec(mOriginal.CodeType);
            }
            else if (propertyName == nameof(WallGroupAspectRatio))
            {
                return IncludeWallsInGroups;
            }
            else if (propertyName == nameof(MaxSubGroup))
            {
                return IncludeSubgroups;
            }
            return base.Visible(propertyName, categoryName);
        }

        /// <summary>
        /// Built eagerly, unlike the lazy maps; these two labels are the only unit-width choices
        /// offered.
        /// </summary>
        static readonly Dictionary<string, Enum> mUnitWidthMap = new() { { "Per Foot", SlabUnitWidth.PerFoot }, { "Per Meter", SlabUnitWidth.PerMeter } };
        /// <summary>
        /// Supplies the label-to-value choices for the four enum properties that have custom
        /// labels. The lazy maps are built on their first request here, and other properties use
        /// the base converter.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(MinimumSteelOption))
            {
                return mMinimumSteelOptionDictionary.Value;
            }
            else if (propertyName == nameof(MinimumSteelPlacement))
            {
                return mMinimumSteelPlacementDictionary.Value;
            }
            else if (propertyName == nameof(UnitWidth))
            {
                return mUnitWidthMap;
            }
            else if (propertyName == nameof(CodeType))
            {
                return mCodeTypeMap.Value;
            }
            return base.EnumConverter(propertyName);
        }

        /// <summary>
        /// Overrides the DisplayName attribute so the label names the provision of the current
        /// specification, in the form "Check" followed by the reference text from
        /// FlexuralAsMinReference and a question mark.
        /// </summary>
        public override string DisplayName(string propertyName)
        {
            if (propertyName == nameof(CheckFlexuralAsMin))
            {
                return $"Check {FlexuralAsMinReference()}?";
            }
            return base.DisplayName(propertyName);
        }

        /// <summary>
        /// Like DisplayName, replaces the attribute description for CheckFlexuralAsMin with one
        /// naming the specification's provision.
        /// </summary>
        public override string Description(string propertyName)
        {
            if (propertyName == nameof(CheckFlexuralAsMin))
            {
                return $"Should {FlexuralAsMinReference()} be included when checking the minimum required area of flexural reinforcement?";
            }
            return base.Description(propertyName);
        }
        /// <summary>
        /// Uses the original's code type, so a pending specification change leaves the label and
        /// description unchanged.
        /// </summary>
        string FlexuralAsMinReference() => ConcreteCodes.FlexuralAsMinReference(mOriginal.CodeType);
    }
}
