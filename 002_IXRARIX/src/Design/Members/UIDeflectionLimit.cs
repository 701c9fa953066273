/*
 * Presents one DeflectionLimit as editable grid properties for the strong or weak bending
 * direction. mLimit holds the base limit and Template holds the edited result. Setters never
 * change mLimit; they build a new limit from it with WithType or WithLimit and store that in
 * Template, so HasChange is true once an edit yields a limit that differs from mLimit under the !=
 * operator. Every setter starts from mLimit, not from the current Template, and ResetTemplate
 * makes a given limit both the base and the result.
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
using IXRARIX.Data.Load;

namespace IXRARIX.Design.Members
{
    public class UIDeflectionLimit : UIObject
    {
        /// <summary>
        /// weakDirection only chooses the category heading; the limit itself comes from
        /// ResetTemplate.
        /// </summary>
        public UIDeflectionLimit(DeflectionLimit limit, bool weakDirection)
        {
            mWeakDirection = weakDirection;
            ResetTemplate(limit);
        }

        /// <summary>
        /// Sets the base and the result to the same limit, so HasChange reads false afterwards.
        /// </summary>
        public void ResetTemplate(
            DeflectionLimit limit)
        {
            mLimit = limit;

            Template = mLimit;
        }

        [Browsable(false)]
        public DeflectionLimit Template 
        { 
            get { return mTemplate; }
            private set { mTemplate = value; }
        }

        private DeflectionLimit mTemplate;

        [Browsable(false)]
        public bool HasChange
        {
            get { return mLimit != Template; }
        }

        #region Editable Limit	
		
        [Description("Specifies the type of limit for normal beam deflections. Use Total if you wish\r\n" +
			"to include the displacements of the nodes at each end of the element.  You may \r\n" +
			"use the Deflection limit if VisualAnalysis does not correctly calculate the \r\n" +
			"member's span length. (span ratio limit e.g., 360 for L/360)")]
        [StringComboBox]
        public string Type
        {
            // A null limit, or a type that DeflectionTypes.Name maps to null, both show as "None",
            // which matches the first drop-down entry.
            get { return (mLimit == null ? null : DeflectionTypes.Name(mLimit.Type)) ?? "None"; }
            set
            {
                // "None" clears the result to null rather than parsing, so "None" never reaches
                // ParseDeflectionType.
                if (value == "None")
                {
                    Template = null;
                    return;
                }

                DeflectionType type = DeflectionTypes.ParseDeflectionType(value);

                Template = ChangeType(type);
            }
        }

        [DisplayName("  L only")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]

        [Description("Specifies a limit for deflection.  The 'L only' indicates that\r\n" +
			"the limit is applied to any live load serviceablility load case.")]
        public double Live
        {
            // Reads 0 when there is no limit. The property is hidden in that case anyway, because
            // Visible checks mLimit.
            get { return RawLimit(DeflectionCaseType.LiveOnly); }
            set { UpdateLimit(DeflectionCaseType.LiveOnly, value); }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  W or S only")]

        [Description("Specifies a limit for deflection.  The 'W or S only' indicates that\r\n" +
			"the limit is applied to any serviceablility load case that contains only wind or only snow loads.")]
        public double WindOrSnow
        {
            get { return RawLimit(DeflectionCaseType.WindOrSnow); }
            set { UpdateLimit(DeflectionCaseType.WindOrSnow, value); }
        }

        [Description("Specifies a limit for deflection.  The 'D + L' indicates that\r\n" +
			"the limit is applied to any serviceablility load combination that combines dead and live loads only.")]
        [DisplayName("  D + L")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double DeadPlusLive
        {
            get { return RawLimit(DeflectionCaseType.DeadPlusLive); }
            set { UpdateLimit(DeflectionCaseType.DeadPlusLive, value); }
        }

        [Description("Specifies a limit for deflection.  The 'Other' indicates that\r\n" +
			"the limit is applied to any serviceablility load case or combination not covered by the\r\n" +
			"'L only', 'W or S', or the 'D + L' cases.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("  Other")]
        public double Other
        {
            get { return RawLimit(DeflectionCaseType.Other); }
            set { UpdateLimit(DeflectionCaseType.Other, value); }
        }

        #endregion

        #region UIObject Overrides

        public override string Category(string propertyName)
        {
            // Every property of one instance shares a single category, picked only by direction.
            return mWeakDirection ? "Deflections - Weak (dz)" : "Deflections - Strong (dy)";
        }

        public override string DisplayName(string propertyName) =>
            IsTypeProperty(propertyName) ? "Limit Type" : base.DisplayName(propertyName);

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName) =>
            IsTypeProperty(propertyName) ? mTypeNames : base.StringDropDownOptions(propertyName);

        /// <summary>
        /// Any property other than Type counts as a limit value, so all four limit values are
        /// hidden while mLimit is null.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName) =>
            IsLimitProperty(propertyName) ? (mLimit != null) : base.Visible(propertyName, categoryName);

        public override UnitsAttribute UnitsAttribute(string propertyName) =>
			IsLimitProperty(propertyName) ? GetLimitUnits() : base.UnitsAttribute(propertyName);

        #endregion

        #region Fields

        private readonly bool mWeakDirection;

        private DeflectionLimit mLimit;

        private static readonly UnitsAttribute RatioUnits = new UnitsAttribute(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE);

        private static readonly UnitsAttribute TotalUnits = new UnitsAttribute(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE);

        /// <summary>
        /// "None" is placed first, followed by the name of each entry in DeflectionTypes.Types.
        /// </summary>
        private static readonly List<string> mTypeNames = MoreLinq.cons("None", DeflectionTypes.Types.Select(t => DeflectionTypes.Name(t))).ToList();

        #endregion

        #region Methods

        /// <summary>
        /// Switching within the same family, ratio or total, keeps the current values and only
        /// relabels the type. Switching family starts from PreferedLimit for the new family.
        /// </summary>
        private DeflectionLimit ChangeType(DeflectionType type) =>
            ChangingTypeLimit(DeflectionTypes.IsRatioLimit(type)).WithType(type);

        /// <summary>
        /// With no current limit, any chosen type starts from the default limit.
        /// </summary>
        private DeflectionLimit ChangingTypeLimit(bool isRatio) =>
            ((mLimit != null) && mLimit.IsRatioLimit == isRatio) ? mLimit : DefaultLimit(isRatio);

        private DeflectionLimit DefaultLimit(bool isRatio) => DeflectionLimit.PreferedLimit(isRatio);

        private double RawLimit(DeflectionCaseType caseType) => mLimit?.RawLimit(caseType) ?? 0;

        /// <summary>
        /// With no base limit, an edit sets Template to null instead of creating a limit.
        /// </summary>
        private void UpdateLimit(DeflectionCaseType caseType, double value) =>
            Template = mLimit?.WithLimit(caseType, value);

        private static bool IsLimitProperty(string propertyName) => !IsTypeProperty(propertyName);

        private static bool IsTypeProperty(string propertyName) => propertyName == "Type";

        /// <summary>
        /// A ratio limit such as 360 for L/360 has no units, while a total limit is a small length.
        /// A null limit falls back to length units.
        /// </summary>
        private UnitsAttribute GetLimitUnits() =>
            (mLimit?.IsRatioLimit??false) ? RatioUnits : TotalUnits;

        #endregion
    }
}
