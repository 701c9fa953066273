/*
 * Property-grid wrapper for editing a DesignPier without changing it. Reads show the original
 * pier, while an edit produces a separate modified copy held as the template. Template builds that
 * copy lazily when nothing is cached: a pending parameters template comes first, and otherwise the
 * punching reinforcement builder is compared with the original's. A null Template means nothing
 * differs from the original. ClearTemplate drops the copy and resets the parameter wrapper to the
 * original parameters, and Visible hides properties that do not apply.
 */
using System.ComponentModel;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.VisualFoundation.Data.Design
{
    [DisplayName("Pier Design")]
    public class UIDesignPier : UIObject
    {
        /// <summary>
        /// Cached modified copy; it stays null until an edit or a Template read creates one.
        /// </summary>
        private DesignPier mTemplate;
        private readonly DesignPier mOriginal;
        private readonly DesignPier.UI mParameters;
        private readonly PunchingReinforcement.Builder mPunching;

        public UIDesignPier(DesignPier pier)
        {
            mOriginal = pier;
            mParameters = pier.GetUI();
            mPunching = new PunchingReinforcement.Builder(pier.PunchingReinforcement);
            mTemplate = null;
        }

        [Browsable(false)]
        public DesignPier Original
        {
            get { return mOriginal; }
        }

        [Browsable(false)]
        public DesignPier Template
        {
            get
            {
                if (mTemplate != null) return mTemplate;
                // A parameters template takes precedence; in this branch the punching
                // reinforcement builder is not applied to the clone.
                if (Parameters.Template != null)
                {
                    mTemplate = Clone();
                    mTemplate.Parameters = Parameters.Template as ConcreteParametersBuilder;
                    return mTemplate;
                }

                var pr = PunchingReinforcement.ToImmutable();
                // Only a reinforcement that compares unequal to the original's produces a copy.
                if (pr != Original.PunchingReinforcement)
                {
                    mTemplate = Clone();
                    mTemplate.PunchingReinforcement = pr;
                    return mTemplate;
                }
                return null;    
            }
        }

        public DesignPier.UI Parameters
        {
            get { return mParameters; }
        }

        [Category("Column Reinforcement")]
        [DisplayName("Area Reduction Factor")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.5, 1)]
        [Description("The area reduction factor used to reduce the effective size of pier for design. Useful when the section is controled by the minimum reinforcement precentage. See ACI 318 10.3.1.2.")]
        public double EffectiveAreaReductionFactor
        {
            get { return mOriginal.AreaReductionFactor; }
            set
            {
                // Each edit starts again from the original, so a template from an earlier edit is
                // replaced rather than combined. Setting the original value back leaves no
                // template.
                mTemplate = null;
                if (!DoubleUtility.Equals(value, mOriginal.AreaReductionFactor))
                    mTemplate = new DesignPier(mOriginal) { AreaReductionFactor = value };
            }
        }

        [DisplayName("Override Perimeter Offset?")]
        [Category("Punching Shear")]
        [Description("Do you want to override the punching perimeter offset? \r\nChoosing no results in using the slab reinforcement depth (d/2) for the offset.")]
        [BooleanText("Yes", "No")]
        public bool SpecifyPunching
        {
            get
            {
                return Original.OverridePunchingOffset.HasValue;
                
            }
            set
            {
                // Only a change of state makes a copy: turning it on sets the offset to 6, and
                // turning it off clears the override. The getter still reads the original, not the
                // copy.
                if (value != this.SpecifyPunching)
                    mTemplate = new DesignPier(Original){ OverridePunchingOffset = value ? (double?)6 : null };
            }
        }

        [Description("The distance from the face of the pier (and/or outer peripheral line of reinforcement when presnet) to the critical section for punching shear.")]
        [Category("Punching Shear")]
        [DisplayName("Punching Offset")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double PunchingShearOffset
        {
            get
            {
                // Shows 0 when the original has no override.
                return mOriginal.OverridePunchingOffset.GetValueOrDefault();
            }
            set
            {
                mTemplate = null; 
                if(!DoubleUtility.Equals((double?)value, Original.OverridePunchingOffset))
                    mTemplate = new DesignPier(Original){OverridePunchingOffset = value};
            }
        }

        public PunchingReinforcement.Builder PunchingReinforcement
        {
            get { return mPunching; }
        }

        public void ClearTemplate()
        {
            mTemplate = null;
            mParameters.ClearTemplate(mOriginal.Parameters);
        }

        private DesignPier Clone()
        {
            var clone = new DesignPier(Original);
            clone.Unsubscribe();//We do not want this to get modifications ahead and we want it to modify all of us
            return clone;
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // The offset is shown only while the original has an override, and the reduction
            // factor only for ACI 318 code types.
            if (propertyName == "PunchingShearOffset")
                return SpecifyPunching;
            if (propertyName == "EffectiveAreaReductionFactor")
                return mOriginal.Parameters.CodeType.IsACI318Spec();
            return base.Visible(propertyName, categoryName);
        }
    }
}
