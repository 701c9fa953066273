/*
 * Adapts a ServiceCase for a reflection-driven property grid. Each attributed property reads its
 * value from the wrapped case, and the overrides decide which properties are shown, which are
 * read-only and what the enum drop-downs list. The editable property setters never modify the
 * wrapped case. Each one instead discards any pending template and, when the new value differs,
 * stores in Template a fresh copy of the wrapped case with just that value changed. Template
 * therefore holds at most the most recent single edit, or null.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.VisualFoundation.Data.Loads;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.VisualFoundation.Dialogs
{
    /// <summary>
    /// This class is uses reflection to describe the object to a grid control.
    /// </summary>
    public class UIServiceCase : UIObject
    {
        /// <summary>
        /// Case that every getter reads and that IsPropertyReadOnly inspects. Only the WrappedCase
        /// setter replaces it.
        /// </summary>
        private ServiceCase mOriginal;
        /// <summary>
        /// Pending edit: null when nothing differs, otherwise a copy of mOriginal with the most
        /// recently set property changed.
        /// </summary>
        private ServiceCase mTemplate;
        /// <summary>
        /// Load-source display-name map, shared by all instances and built on the first request in
        /// EnumConverter.
        /// </summary>
        static Dictionary<string, Enum> mLoadSourceMap = null;
        /// <summary>
        /// Fixed choices for the SelfWeight drop-down: only these two values are offered, under
        /// these display names.
        /// </summary>
        static readonly Dictionary<string, Enum> mGravitydMap = new Dictionary<string, Enum>()
        {
            { "No Self Weight", ServiceCase.SelfWeight.Exclude },
            { "Use Vertical Axis", ServiceCase.SelfWeight.VerticalDirection },
        };

        /// <summary>
        /// For use in a modal dialog, supply the original case in the constructor.
        /// For use in a modeless dialog, supply template in the constructor.
        /// </summary>
        public UIServiceCase(ServiceCase sc)
        {
            mOriginal = sc;
        }

        /// <summary>
        /// Get the service case that we were created with.
        /// </summary>
        [Browsable(false)]
        public ServiceCase WrappedCase
        {
            get
            {
                return mOriginal;
            }
            set
            {
                // Rejects null through Debugging.AssertObject before the swap. mTemplate is left
                // unchanged.
                Debugging.AssertObject(value, "value sent to UIServiceCase.WrappedCase");
                mOriginal = value;
            }
        }

        /// <summary>
        /// For use in a modeless dialog, use this. In a modal dialog don't use this.
        /// Basically, make changes using this object, and those changes are tracked
        /// here in the mTemplate object instead of the frame object.
        /// </summary>
        [Browsable(false)]
        public ServiceCase Template => mTemplate;

        /// <summary>
        /// Call after commiting the modifications made to the service case object to make
        /// this object start fresh. This is necessary for modeless dialogs only. With
        /// modal dialogs don't use this or the Template calls.
        /// </summary>
        public void ClearTemplates()
        {
            mTemplate = null;
        }

        [DisplayName("Name")]
        [Category("Service Case")]
        [Description("Case Name")]
        public string Name
        {
            get
            {
                return mOriginal.Name;
            }
            set
            {
                // Clearing first means this edit discards any earlier pending one, and every
                // setter below works the same way.
                mTemplate = null;

                // Only leading spaces are removed, so a value made only of spaces trims to empty
                // and leaves no pending edit. Example: "  Wind" becomes "Wind", and if the case is
                // already named "Wind", no template is made.
                string trimmed = value.TrimStart(' ');
                if (trimmed.Length > 0)
                {
                    if (trimmed != Name)
                    {
                        mTemplate = new ServiceCase(mOriginal);
                        mTemplate.Name = trimmed;
                    }
                }
            }
        }

        [DisplayName("Load Source")]
        [Category("Service Case")]
        [Description("The source of loading that will be used for this case.")]
        public LoadSource Source
        {
            get { return mOriginal.LoadSource; }
            set
            {
                mTemplate = null;

                // Setting the current source again leaves mTemplate null.
                if (value != Source)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.LoadSource = value;
                }
            }
        }

        [DisplayName("Include in Analysis")]
        [Category("Options")]
        [Description("Should this service case be included in the analysis?")]
        public bool IncludeInAnalysis
        {
            // Has no setter, and Visible keeps it out of the grid.
            get
            {
                return mOriginal.IncludeInAnalysis;
            }
        }

        [DisplayName("Include in Building Code Comb.")]
        [Category("Options")]
        [Description("Should this service case be used in building code combinations?")]
        public bool IncludeInBuildingCode
        {
            get
            {
                return mOriginal.IncludeInBuildingCodes;
            }
            set
            {
                mTemplate = null;

                if (value != IncludeInBuildingCode)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.IncludeInBuildingCodes = value;
                }
            }
        }

        [DisplayName("Pattern ID")]
        [Category("Options")]
        [IntValueRange(100, 1)]
        [Description("Pattern loading is handled by assigining a unique ID.  Automatic building-code load combinations are grouped by pattern ID.")]
        public int PatternID
        {
            get
            {
                return mOriginal.LoadPattern;
            }
            set
            {
                mTemplate = null;

                if (PatternID != value)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.LoadPattern = value;
                }
            }
        }

        [DisplayName("Type")]
        [Category("Self Weight")]
        [Description("The type of self weight to be used in this service case")]
        public ServiceCase.SelfWeight SelfWeight
        {
            get
            {
                return mOriginal.SelfWeightType;
            }
            set
            {
                mTemplate = null;

                if (SelfWeight != value)
                {
                    mTemplate = new ServiceCase(mOriginal);
                    mTemplate.SelfWeightType = value;
                }
            }
        }

        [DisplayName("Z Direction")]
        [Category("Self Weight")]
        [Description("The amount of gravity to be applied in the global Z direction to get self weight.\r\nFor example, enter -1 if you want full gravity loads in a negative Z direction.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.ANY_VALUE)]
        public double ZWeight
        {
            get
            {
                return mOriginal.SelfWeightFactor(Cartesian.Z, Cartesian.Z);
            }
            set
            {
                mTemplate = null;
                // Compared with DoubleUtility.Equals instead of ==. A value that this test finds
                // equal to the current factor leaves no pending edit.
                if (!DoubleUtility.Equals(ZWeight, value))
                {
                    mTemplate = new ServiceCase(mOriginal);
                    // Only the copy receives the new factor for Cartesian.Z; the wrapped case
                    // keeps its own.
                    mTemplate.SelfWeightFactor(value, Cartesian.Z);
                }
            }
        }

        public override bool Visible(string propertyName, string categoryName)
        {
            // IncludeInAnalysis is never shown. ZWeight appears only while the self-weight type is
            // anything but Exclude, so switching the type can show or hide it.
            if (propertyName == nameof(IncludeInAnalysis))
                return false;

            if (propertyName == nameof(ZWeight))
                return (SelfWeight != ServiceCase.SelfWeight.Exclude);

            return base.Visible(propertyName, categoryName);
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == nameof(SelfWeight))
                return mGravitydMap;

            if (propertyName == nameof(Source))
            {
                // Built once by stepping through every LoadSource value from Dead_Loads to
                // Special_2 inclusive, keyed by its long name. Dictionary.Add throws if two
                // sources share a long name.
                if (mLoadSourceMap == null)
                {
                    mLoadSourceMap = new Dictionary<string, Enum>();
                    for (LoadSource ls = LoadSource.Dead_Loads; ls <= LoadSource.Special_2; ls++)
                    {
                        mLoadSourceMap.Add(LoadUtilities.LoadSourceNameLong(ls), ls);
                    }
                }
                return mLoadSourceMap;
            }

            // Every other property falls back to the base converter.
            return base.EnumConverter(propertyName);
        }

        public override bool IsPropertyReadOnly(string propertyName)
        {
            // Name and Source are editable only on user-defined cases.
            if (propertyName == nameof(Source) || propertyName == nameof(Name))
            {
                return !mOriginal.IsUserDefined;
            }
            if (propertyName == nameof(PatternID))
            {
                // PatternID is editable only for a user-defined case that is not directional.
                return !mOriginal.IsUserDefined || mOriginal.IsDirectional;
            }
            return base.IsPropertyReadOnly(propertyName);
        }
    }
}
