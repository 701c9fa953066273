/*
 * Property-grid wrapper for concrete column design parameters. It covers cover, splice type, the
 * slenderness flag, Parme beta and the two moment magnifiers, plus read-only summaries of the
 * column reinforcement. Editable properties use the shared pattern: read from mOriginal, clear
 * mTemplate, and rebuild it from mOriginal only when the value differs. SpliceType choices come
 * from a lazily built name-to-enum map returned by EnumConverter. Unlike the beam variant, the
 * Axial category stays visible; only the deflection categories are hidden, and UseMetricBars moves
 * into Column Reinforcement.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.Design.Members.Concrete
{
    [DisplayName("Concrete Column Design")]
    public class UIConcreteColumnParams : UIBaseConcreteParams
    {
        public UIConcreteColumnParams(ConcreteParametersBuilder parameters, IEnumerable<double> LLReductions)
            :base(parameters, LLReductions) { }

        public void SetReinforcement(IColumnReinforcement reinforcement)
        {
            // Replaces any pending template with one built from mOriginal and sets the
            // reinforcement, without comparing it to the current reinforcement.
            UpdateTemplate();
            mTemplate.ColumnReinforcement = reinforcement;
        }

        #region Post Properties

        #region Column Reinforcement
        [DisplayName("Define")]
        [DialogControl()]
        [Category("Column Reinforcement")]
        public string Reinforcement { get { return "Reinforcement..."; } }

        [Category("Column Reinforcement")]
        [DisplayName("  Pattern")]
        public string ReinfPattern { get { return mOriginal.ColumnReinforcement.IsRectanglePattern() ? "Rectangluar" : "Round"; } }

        [Category("Column Reinforcement")]
        [DisplayName("  Longit. Bars")]
        public string LongitBarDetails { get { return mOriginal.ColumnReinforcement.LongitudinalBarDetails(); } }

        [Category("Column Reinforcement")]
        [DisplayName("  Confinement")]
        public string ConfinBarDetails { get { return mOriginal.ColumnReinforcement.ConfinementBarDetails(); } }

        [DisplayName("Cover")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Clear distance between the face of the column and the confining steel.")]
        [Category("Column Reinforcement")]
        public double ColumnCover 
        { 
            get { return mOriginal.ColumnCover; }
            set
            {
                mTemplate = null;
                // An unchanged cover leaves mTemplate null. A changed cover yields a template that
                // differs from mOriginal only in cover.
                if (!DoubleUtility.Equals(mOriginal.ColumnCover, value))
                {
                    UpdateTemplate();
                    mTemplate.ColumnCover = value;
                }
            }
        }

        [Category("Column Reinforcement")]
        [Description("Splice method used for main longitudinal reinforcement.\r\nDetailed bars will be checked to see if they fit in the column \r\nbased on the splice type selected.")]
        [DisplayName("Splice Type")]
        public SpliceType SpliceType 
        { 
            get { return mOriginal.SpliceType; }
            set
            {
                mTemplate = null;
                // Here SpliceType is the property, which reads the original's splice type, so the
                // enum values are compared directly.
                if (SpliceType != value)
                {
                    UpdateTemplate();
                    mTemplate.SpliceType = value;
                }
            }
        }

        /// <summary>
        /// Built on first use; it maps each SpliceTypes entry's Name() to the enum value offered
        /// for SpliceType.
        /// </summary>
        static private Lazy<IReadOnlyDictionary<String, Enum>> mSpliceTypeDictionary = MakeLazyMap(ConcreteEnums.SpliceTypes, st => st.Name());
        #endregion

        #region Axial Parameters
        [DisplayName("Allow Slender?")]
        [BooleanText("Yes", "No")]
        [Category("Axial")]
        [Description("Allow column sections to exceed a KL/r < 100 limit?")]
        public bool AllowSlender
        {
            get { return mOriginal.AllowSlender; }
            set
            {
                mTemplate = null;
                // The getter reads mOriginal, so this compares the new value against the original
                // flag.
                if (AllowSlender != value)
                {
                    UpdateTemplate();
                    mTemplate.AllowSlender = value;
                }
            }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Parme Beta")]
        [Category("Axial")]
        [Description("Enter the Parme interaction equation beta coefficient. Used to analyze biaxial bending of concrete columns.")]
        public double ParmeBeta { 
            get { return mOriginal.ParmeBeta; }
            set
            {
                mTemplate = null;
                // The unit range requires a positive beta, and the value is compared with
                // DoubleUtility.Equals before any template is made.
                if (!DoubleUtility.Equals(ParmeBeta, value))
                {
                    UpdateTemplate();
                    mTemplate.ParmeBeta = value;
                }
            }
        }

        [Description("The combined delta-ns and delta-s moment magnifier used for the case where sidesway is allowed (unbraced frame). \r\nIn the case of braced frames, this factor is only delta-ns.")]
        [Category("Axial")]
        [DisplayName("Moment Magnifier, z")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double MagnifierZ 
        { 
            get { return mOriginal.MagnifierZ; } 
            set
            {
                mTemplate = null;
                // The z and y magnifiers are stored separately. Changing either one rebuilds the
                // template from mOriginal, dropping a pending change to the other.
                if (!DoubleUtility.Equals(MagnifierZ, value))
                {
                    UpdateTemplate();
                    mTemplate.MagnifierZ = value;
                }
            }
        }
        
        [Category("Axial")]
        [Description("The combined delta-ns and delta-s moment magnifier used for the case where sidesway is allowed (unbraced frame). \r\nIn the case of braced frames, this factor is only delta-ns.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Moment Magnifier, y")]
        public double MagnifierY 
        {
            get { return mOriginal.MagnifierY; }
            set
            {
                mTemplate = null;
                // Mirrors MagnifierZ, but the new value is written to MagnifierY only.
                if (!DoubleUtility.Equals(MagnifierY, value))
                {
                    UpdateTemplate();
                    mTemplate.MagnifierY = value;
                }
            }
        }
        #endregion
        #endregion

        #region Custom Extensions
        public override bool Visible(string propertyName, string categoryName)
        {
            // Only the deflection categories are hidden here. Axial stays visible because it holds
            // the column's slenderness, beta and magnifier rows.
            if (categoryName == "Deflections - Strong (dy)")
                return false;
            if (categoryName == "Deflections - Weak (dz)")
                return false;
            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            var ret = base.Category(propertyName);
            // Regroups the shared UseMetricBars property under Column Reinforcement, after the
            // base class has applied its own mapping.
            return ret == "UseMetricBars" ? "Column Reinforcement" : ret;
        }

        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "SpliceType")
            {
                // Other property names fall through to the base map, which still handles CodeType.
                return mSpliceTypeDictionary.Value;
            }
            return base.EnumConverter(propertyName);
        }
        #endregion
    }
}
