/*
 * Exposes an aluminum member's design parameters as editable properties, with display text,
 * categories, units and visibility rules for a property editor. Getters read the unchanged builder
 * mOriginal. Each setter first discards any pending template, then, only if the new value differs
 * from the original, copies mOriginal into a fresh template and changes that one field. Material
 * overrides are edited in a separate object and are merged into the template only when Template is
 * read. Overrides of EnumConverter, Visible, Category and the category order tailor how the base
 * class presents these properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using static IXRARIX.Design.Members.Aluminum.AluminumCodes;

namespace IXRARIX.Design.Members.Aluminum
{
    [DisplayName("Aluminum Design")]
    public class UIAluminumParameters : UIDesignParameters<AluminumParameters.Builder>
    {
        /// <summary>
        /// Built on first use; maps each specification's display name to its enum value so the
        /// Specification property can be shown and chosen as text.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mSpecificationMap = MakeLazyMap(Specifications, s => Name(s));
        /// <summary>
        /// Display texts for the three heat-affected choices; EnumConverter hands this table out
        /// for the HeatAffected property.
        /// </summary>
        private static readonly Dictionary<string, Enum> mHeatAffectedMap = new Dictionary<string, Enum>
        {
            {"Not Heat-Affected", HeatAffectedZone.ZoneType.None},
            {"Heat-Affected, Full Length", HeatAffectedZone.ZoneType.FullLength},
            {"Heat-Affected, Partial Length", HeatAffectedZone.ZoneType.Fractions},
        };
        /// <summary>
        /// Fixed order of the seven categories returned by GetOrderedCategories, independent of the
        /// order in which the properties are declared.
        /// </summary>
        private static readonly ImmutableList<string> mCategoryOrder = ImmutableList<string>.Empty.Add("Aluminum").Add("Bracing").Add("Deflections - Strong (dy)")
            .Add("Deflections - Weak (dz)").Add("Size Constraints").Add("Axial").Add("Overrides");

        public UIAluminumParameters(AluminumParameters.Builder parameters, IEnumerable<double> LLReductions) : base(parameters, LLReductions)
        {
            // Wraps the original builder's material overrides so they can be edited apart from the
            // single-field template that the setters build.
            MaterialOverrides = new UIAluminumMaterialOverrides(mOriginal.MaterialOverrides);
        }

        [Browsable(false)]
        public override ParametersBuilder Template
        {
            get
            {
                // Material override edits are held in MaterialOverrides rather than in mTemplate.
                // They reach the template only here, and only when no other property edit has
                // already created one.
                if (mTemplate == null && !MaterialOverrides.AMO.Equals(mOriginal.MaterialOverrides))
                {
                    UpdateTemplate();
                    mTemplate.MaterialOverrides = MaterialOverrides.AMO;
                }
                return base.Template;
            }
        }

        protected override void UpdateTemplate()
        {
            // Each call starts again from the original, so a template carries at most one edited
            // property and any earlier pending change is lost.
            mTemplate = new AluminumParameters.Builder(mOriginal);
        }

        public override void ClearTemplate(ParametersBuilder original)
        {
            base.ClearTemplate(original);
            // Resets the overrides wrapper to the new original as well; otherwise stale override
            // edits would be merged into the next template.
            MaterialOverrides.ResetTemplate(mOriginal.MaterialOverrides);
        }
        #region Properties - General

        [Description("The specification used for code checks and design.")]
        [DisplayName("Specification")]
        [Category("Aluminum")]
        public Specification Specification { get { return mOriginal.CodeType; } set
            {
                // Clearing first means that setting a value back to the original leaves no
                // template, which cancels the pending edit.
                mTemplate = null;
                if (Specification != value)
                {
                    UpdateTemplate();
                    mTemplate.CodeType = value;
                }
            } }

        [Description("Should bridge-type ϕ and/or Ω be used?")]
        [Category("Aluminum")]
        [DisplayName("Bridge-Type Structure")]
        [BooleanText("Yes", "No")]
        public bool IsBridgeTypeStructure { get { return mOriginal.IsBridgeTypeStructure; } set
            {
                mTemplate = null;
                if (IsBridgeTypeStructure != value)
                {
                    UpdateTemplate();
                    mTemplate.IsBridgeTypeStructure = value;
                }
            } }
        #endregion

        #region Properties - Heat Affected

        [Description("Specify whether this member's design should use heat-affected 'w' values.\r\n" +
                     "Heat-affected members are usually welded.")]
        [DisplayName("Heat Affected?")]
        [Category("Aluminum")]
        [BooleanText("Yes", "No")]
        public HeatAffectedZone.ZoneType HeatAffected { get { return mOriginal.HeatAffectedZone.Type; } set
            {
                mTemplate = null;
                if (HeatAffected != value)
                {
                    UpdateTemplate();
                    mTemplate.HeatAffectedZone = mOriginal.HeatAffectedZone.WithRegion(value);
                }
            } }

        /// <summary>
        /// Accepted values run from 0 to 1 as a fraction of member length, so 0.25 covers the first
        /// quarter of the member measured from its start.
        /// </summary>
        [DisplayName("  Start Fraction")]
        [Description("The fraction of the total member length that is heat-affected, from the members's start.")]
        [Category("Aluminum")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
        public double StartFraction
        {
            get { return mOriginal.HeatAffectedZone.StartFraction; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(StartFraction, value))
                {
                    UpdateTemplate();
                    // The true flag selects the start fraction; EndFraction makes the same call
                    // with false.
                    mTemplate.HeatAffectedZone = mOriginal.HeatAffectedZone.WithFraction(value, true);
                }
            }
        }

        [Category("Aluminum")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.0, 1.0)]
        [Description("The fraction of the total member length that is heat-affected, from the members's end.")]
        [DisplayName("  End Fraction")]
        public double EndFraction
        {
            get { return mOriginal.HeatAffectedZone.EndFraction; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(EndFraction, value))
                {
                    UpdateTemplate();
                    mTemplate.HeatAffectedZone = mOriginal.HeatAffectedZone.WithFraction(value, false);
                }
            }
        }
        #endregion

        #region Properties - Overrides

        [BooleanText("Yes", "No")]
        [Description("Disables the automatic determination of the bending coefficient (Cb).  In situations\r\n" +
                     "where beams are split into multiple elements, Cb may be conservatively determined \r\n" +
                     "in the software.  Checking this allows you to perform your own calculation.")]
        [Category("Overrides")]
        [DisplayName("Override Cb?")]
        public bool OverrideCb
        {
            // Overriding is tracked only by whether the original Cb has a value; there is no
            // separate flag.
            get { return mOriginal.Cb.HasValue; }
            set
            {
                mTemplate = null;
                if (OverrideCb != value)
                {
                    UpdateTemplate();
                    // Turning the override on seeds Cb with 1; turning it off stores null, so Cb
                    // is no longer fixed by the user.
                    mTemplate.Cb = value ? 1 : (double?)null;
                }
            }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("The Bending Coefficient (Cb), which depends on the moment gradient along the member.")]
        [Category("Overrides")]
        [DisplayName("  Cb")]
        public double Cb
        {
            // Reports 1 when not overridden, so the editor still has a number while the field is
            // hidden.
            get { return mOriginal.Cb ?? 1; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(Cb, value))
                {
                    UpdateTemplate();
                    // Storing any value also counts as an override, because OverrideCb only checks
                    // HasValue.
                    mTemplate.Cb = value;
                }
            }
        }

        public UIAluminumMaterialOverrides MaterialOverrides { get; private set; }
        #endregion

        /// <summary>
        /// Gives the display-text-to-enum table for properties shown as text; unknown names fall
        /// through to the base class.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Specification")
                return mSpecificationMap.Value;

            if (propertyName == "HeatAffected")
                return mHeatAffectedMap;

            return base.EnumConverter(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Visibility follows the original values, not a pending template, so a pending change
            // of OverrideCb or HeatAffected does not by itself show or hide these fields.
            if (propertyName == "Cb")
                return mOriginal.Cb.HasValue;

            // Fractions apply only to a partial-length zone; with no zone or a full-length zone
            // both fraction fields are hidden.
            if (propertyName == "StartFraction")
                return HeatAffected == HeatAffectedZone.ZoneType.Fractions;

            if (propertyName == "EndFraction")
                return HeatAffected == HeatAffectedZone.ZoneType.Fractions;

            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            var category = base.Category(propertyName);

            // Properties the base class places under "Change This" are listed under Aluminum
            // instead.
            if (category == "Change This")
                return "Aluminum";

            return category;
        }

        public override bool CategoryStartsExpanded(string categoryName)
        {
            // Overrides starts collapsed; every other category keeps the base class behavior.
            if (categoryName == "Overrides")
                return false;

            return base.CategoryStartsExpanded(categoryName);
        }

        public override ImmutableList<string> GetOrderedCategories()
        {
            return mCategoryOrder;
        }
    }

}
