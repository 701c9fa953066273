/*
 * Base property-grid wrapper for concrete design parameters, shared by the beam and column
 * variants. Getters read mOriginal. Setters clear mTemplate and, only when the value differs, call
 * UpdateTemplate to build a new ConcreteParametersBuilder from mOriginal and set the one field on
 * it. An unchanged value therefore leaves mTemplate null, and each change replaces any earlier
 * template. The overrides steer the grid: the enum names offered for CodeType, the category each
 * property falls in, which rows are hidden, the category order, and whether CodeType can be
 * edited.
 */
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;

namespace IXRARIX.Design.Members.Concrete
{
    public abstract class UIBaseConcreteParams : UIDesignParameters<ConcreteParametersBuilder>
    {
        protected UIBaseConcreteParams(ConcreteParametersBuilder parameters, IEnumerable<double> LLReductions)
            :base(parameters, LLReductions) { }

        /// <summary>
        /// Backs IsCodeReadOnly, which IsPropertyReadOnly consults for CodeType only; it is false
        /// until set.
        /// </summary>
        private bool mIsCodeReadOnly;

        #region Main Parameters
        [DisplayName("Specification")]
        [Description("The specification used for code checks and design.")]
        [Category("Concrete")]
        public ConcreteCodes.Specification CodeType { 
            get { return mOriginal.CodeType; }
            set
            {
                // Cleared first, so setting the current value leaves no pending template behind.
                mTemplate = null;
                if (mOriginal.CodeType != value)
                {
                    UpdateTemplate();
                    mTemplate.CodeType = value;
                }
            }
        }

        [Description("When this box is checked, lower capacity reduction factors (phi) will be used. See ACI 21.2.4")]
        [Category("Concrete")]
        [DisplayName("High Seismic?")]
        [BooleanText("Yes", "No")]
        public bool HighSeismic 
        { 
            get { return mOriginal.HighSeismic; }
            set
            {
                // The same clear-then-compare pattern as CodeType; the new value is written only
                // into the rebuilt template.
                mTemplate = null;
                if (mOriginal.HighSeismic != value)
                {
                    UpdateTemplate();
                    mTemplate.HighSeismic = value;
                }
            }
        }

        [Description("The type of member that is being designed.")]
        [StringComboBox]
        [Category("Concrete")]
        [DisplayName("Member Type")]
        public string MemberType { 
            get { return mOriginal.IsColumn ? "Column" : "Beam"; }
            set
            {
                // Unlike the other setters, this one neither clears nor compares: it always
                // rebuilds the template. Any string other than "Column" marks the member as a
                // beam.
                UpdateTemplate();
                mTemplate.IsColumn = value == "Column";
            }
        }

        [BooleanText("Yes", "No")]
        [Category("UseMetricBars")]
        [Description("Use metric rebar sizes during design checks?  \r\nUnits for length and stress fields are set globally in the Project Units Dialog.")]
        [DisplayName("Use Metric Bars?")]
        public bool UseMetricBars 
        { 
            get { return mOriginal.UseMetricBars; }
            set
            {
                mTemplate = null;
                // Compares through the getter, which reads mOriginal, so this is the same test as
                // in the other setters.
                if (UseMetricBars != value)
                {
                    UpdateTemplate();
                    mTemplate.UseMetricBars = value;
                }
            }
        }
        #endregion

        #region Mandatory Implementations
        /// <summary>
        /// Built on first use; it maps each member specification's Name() to its enum value for the
        /// CodeType choices.
        /// </summary>
        private static readonly Lazy<IReadOnlyDictionary<String, Enum>> mCodeTypeMap = MakeLazyMap(ConcreteCodes.MemberSpecifications, s => s.Name());
        /// <summary>
        /// Fixed order returned by GetOrderedCategories: Concrete, Size Constraints, Beam Details,
        /// Reinforcement.
        /// </summary>
        private static readonly ImmutableList<String> mCategoryOrder = ImmutableList<String>.Empty.Add("Concrete").Add("Size Constraints").Add("Beam Details").Add("Reinforcement");

        public override IReadOnlyDictionary<String, Enum> EnumConverter(String propertyName)
        {
            if (propertyName == "CodeType")
            {
                return mCodeTypeMap.Value;
            }
            return base.EnumConverter(propertyName);
        }

        public override string Category(string propertyName)
        {
            var ret = base.Category(propertyName);
            // Properties whose category resolves to the placeholder "Change This" are grouped
            // under Concrete.
            return ret == "Change This" ? "Concrete" : ret;
        }

        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            if (propertyName == "MemberType")
            {
                // A new list is returned on each call, so callers may hold it independently.
                return new List<string> { "Beam", "Column" };
            }
            else return base.StringDropDownOptions(propertyName);
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // Bracing rows and ShapeCategory are always hidden. HighSeismic shows only when the
            // original code type is an ACI 318 specification.
            if (categoryName == "Bracing")
                return false;
            if (propertyName == "ShapeCategory")
                return false;
            if (propertyName == "HighSeismic")
            {
                return mOriginal.CodeType.IsACI318Spec();
            }
            return base.Visible(propertyName, categoryName);
        }
        #endregion

        #region Concrete Extensions

        [Browsable(false)]
        public bool IsCodeReadOnly { 
            get { return mIsCodeReadOnly; }
            set { mIsCodeReadOnly = value; } 
        }

        protected override void UpdateTemplate()
        {
            // Built from mOriginal, so edits held in a previous template are not carried into the
            // new one.
            mTemplate = new ConcreteParametersBuilder(mOriginal);
        }

        public override ImmutableList<String> GetOrderedCategories()
        {
            return mCategoryOrder;
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            // Only CodeType follows the IsCodeReadOnly flag; all other names defer to the base
            // rules.
            if (propertyName == "CodeType")
                return IsCodeReadOnly;
            return base.IsPropertyReadOnly(propertyName);
        }
        #endregion
    }
}
