/*
 * Presents a project's analysis, seismic, stability, soil, descriptive and license settings as
 * properties for a property browser. Most of them read from and write to the Criteria object held
 * in WrappedCriteria. Reads go straight to that criteria, to the open project or to the static
 * licensee information. A write never changes WrappedCriteria directly: when the value differs,
 * the setter builds an edited copy of the criteria and passes both the old and new objects to
 * VF.Controller.ModifyCriteria. Attributes carry the category, label, description, unit and range
 * of each property. Overrides of the base class choose the label-to-enum map for each drop-down,
 * decide which properties to show from current values, supply string choices and collapse some
 * categories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Licensing;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    /// <summary>
    /// Each instance wraps one criteria object. The only state shared between instances is the set
    /// of static drop-down maps.
    /// </summary>
    [DisplayName("Project Settings")]
    public class UIProjectSettings : IXRARIX.Data.UIObject
    {
        /// <summary>
        /// The criteria currently associated with this UI Object.  Set by the UIProject
        /// </summary>
        public readonly Criteria WrappedCriteria;

        //these variables are for enum conversion to drop-down choices in the property browser.
        private static Dictionary<string, Enum> mProjectStructureTypeMap;
        /// <summary>
        /// Each map pairs a display label with an enum member. All of them are static, filled once
        /// by the static constructor and shared by every instance. EnumConverter hands them out by
        /// property name.
        /// </summary>
        private static Dictionary<string, Enum> mProjectVerticalAxisMap;
        private static Dictionary<string, Enum> mProjectRiskCategoryMap;
        private static Dictionary<string, Enum> mIBCSeismicCategoryMap;
        private static Dictionary<string, Enum> mCoordinateActionMap;
        private static Dictionary<string, Enum> mStabiltyCheckLevelMap;
        private static Dictionary<string, Enum> mOverlapMap;
        private static Dictionary<string, Enum> mOverlapModulusMap;
        private static Dictionary<string, Enum> mMeshTypeMap;

        /// <summary>
        /// Construct UIProjectSettings.  Pass in a pointer to the implementing criteria object.
        /// </summary>
        /// <param name="criteria">The criteria class that is going to own the data in this UIObject.</param>
        public UIProjectSettings(Criteria criteria)
        {
            // Debugging.AssertObject checks the argument before it is stored. Because the field is
            // readonly, this instance stays bound to this one criteria for its lifetime, and every
            // getter and guard below reads it.
            Debugging.AssertObject(criteria, "criteria sent to UIProjectSettings");
            WrappedCriteria = criteria;
        }

        #region Analysis

        /// <summary>
        /// Setters in this class share one pattern. They compare against the current getter, and
        /// only on a change do they copy WrappedCriteria, set the one field on the copy and pass
        /// the old and new criteria to VF.Controller.ModifyCriteria. Setting this to UserDefined
        /// makes Element Count visible through Visible.
        /// </summary>
        [Description(@"FEA analysis-results are approximate. Control the number of elements with this setting.
  To insure accurate analysis results, run multiple analyses with increasing numbers of 
 plates and compare the results until they change little. See Help on: 'Mesh Refinement' for details.")]
        [Category("Analysis")]
        [DisplayName("Mesh Refinement")]
        public MeshDensityType MeshType
        {
            get { return WrappedCriteria.MeshType; }
            set
            {
                if (value != MeshType)
                {
                    // The edit is made on a separate object built from WrappedCriteria, so the
                    // controller receives the current and the edited criteria as two distinct
                    // objects.
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.MeshType = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Shown only when MeshType is UserDefined, as decided in Visible. IntValueRange carries
        /// the bounds 30000 and 50. The setter itself does no range check and uses plain integer
        /// inequality as its change test.
        /// </summary>
        [IntValueRange(30000, 50)]
        [Description(@"Specify the preferred element count to be used 
during meshing of all the automatically meshed areas.
The actual element count should be close to this value
after meshing.")]
        [Category("Analysis")]
        [DisplayName("Element Count")]
        public int MeshApproximateElementCount
        {
            get { return WrappedCriteria.ApproximateElementCount; }
            set
            {
                if(MeshApproximateElementCount!=value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.ApproximateElementCount = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// A read-only count taken from the open project's mesh rather than from the criteria. It
        /// returns 0 when no project is open, when the project has no mesh, or when its plate
        /// collection is null. Otherwise Count() enumerates DataPlates, so a mesh of 1,200 plates
        /// shows 1200.
        /// </summary>
        [Category("Analysis")]
        [DisplayName("Meshed Plates")]
        [Description("The number of plates that have been created during area meshing.")]
        public int MeshedPlates
        {
            get
            {
                int retVal = 0;

                // The IsProjectOpen test comes first, so the project and its mesh are read only
                // when a project is open.
                if (VF.Controller.IsProjectOpen)
                {
                    MeshData meshData = VF.Controller.Project.Mesh;
                    retVal = (meshData != null && meshData.DataPlates != null) ? meshData.DataPlates.Count() : 0;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Returns a fixed caption and has no setter, so the text shown never depends on project or
        /// criteria state.
        /// </summary>
        [Category("Analysis")]
        [DisplayName("Mesh Options")]
        [DialogControl]
        public string Options
        {
            get { return "Mesh Options..."; }
        }
        #endregion

        #region Analysis

        /// <summary>
        /// Listed under IBC Seismic Loading even though it sits beside analysis settings in the
        /// source. Its change test goes through DoubleUtility.Equals rather than the != operator.
        /// </summary>
        [Description("The design spectral response acceleration at short periods as defined by the ASCE 7-10.")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("SDS")]
        [Category("IBC Seismic Loading")]
        public double SDS
        {
            get { return WrappedCriteria.SDS; }
            set
            {
                if (!DoubleUtility.Equals(SDS, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.SDS = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Read-only text taken from the concrete of the project's model, not from WrappedCriteria.
        /// The getter dereferences Project, Model and Concrete in turn.
        /// </summary>
        [Category("Analysis")]
        [Description("The concrete material used for the foundation's slabs and beams")]
        [DialogControl]
        public string Material { get { return VF.Controller.Project.Model.Concrete.ShortName; } }

        /// <summary>
        /// The change test is an exact != on doubles, so any differing value counts as a change,
        /// for example 0.8 replaced by 0.80000001, and leads to a ModifyCriteria call.
        /// </summary>
        [Description("All concrete modulus values will be multiplied by this value in the finite element model.")]
        [DisplayName(@"Concrete E Factor")]
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Analysis")]
        public double ConcreteEFactor
        {
            get { return WrappedCriteria.ConcreteEFactor; }
            set
            {
                if(ConcreteEFactor!=value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.ConcreteEFactor = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Visible only when the seismic category compares at or above C. Nothing in this class
        /// resets the stored flag when it is hidden, so a Yes set earlier stays in the criteria.
        /// </summary>
        [Category("IBC Seismic Loading")]
        [DisplayName("Type 5 Irreg.")]
        [BooleanText("Yes", "No")]
        [Description(@"Horizontal structural irregularity as defined in Table 12.3-1.  ASCE-7 
orthogonal procedure section 12.5.3 will be required for type 5 irregularities.  
Many more autogenerated load cases will be created for the type 5 irregularity.")]
        public bool Type5Irreg
        {
            get { return WrappedCriteria.Type5Irregularity; }
            set
            {
                if (WrappedCriteria.Type5Irregularity != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.Type5Irregularity = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }
        #endregion

        #region Seismic Loading

        /// <summary>
        /// Drop-down labels come from mOverlapMap through EnumConverter: Add Thickness, Smallest
        /// Thickness and Largest Thickness select UseSum, UseSmallest and UseLargest.
        /// </summary>
        [Category("Analysis")]
        [Description("When slabs overlap, how should the thickness of the model be handled?")]
        [DisplayName("Thickness Overlap")]
        public FoundationBoundary.OverlapThickness OverlapThickness
        {
            get { return WrappedCriteria.OverlapThicknessType; }
            set
            {
                if (WrappedCriteria.OverlapThicknessType != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.OverlapThicknessType = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Uses mOverlapModulusMap. Besides the three choices offered for thickness, it adds
        /// Average Modulus, which selects UseAverage.
        /// </summary>
        [Category("Analysis")]
        [Description("When slabs overlap, how should the soil modulus of the model be handled?")]
        [DisplayName("Soil Modulus Overlap")]
        public FoundationBoundary.OverlapModulus OverlapModulus
        {
            get { return WrappedCriteria.OverlapModulusType; }
            set
            {
                if (WrappedCriteria.OverlapModulusType != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.OverlapModulusType = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Labels A to F come from mIBCSeismicCategoryMap. This value also drives whether
        /// Type5Irreg is shown: moving from B to D makes it appear, and moving back to A hides it.
        /// </summary>
        [Category("IBC Seismic Loading")]
        [Description("The Seismic Performance Categories as defined by the ASCE 7-10.")]
        [DisplayName("Category")]
        public IXRARIX.Data.Load.SeismicDesignCategory ECategory
        {
            get { return WrappedCriteria.SeismicDesignCategory; }
            set
            {
                if (WrappedCriteria.SeismicDesignCategory != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.SeismicDesignCategory = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// OverstrengthX, Y and Z are stored as OmegaX, OmegaY and OmegaZ. Each axis is set on its
        /// own, so editing one axis produces one ModifyCriteria call for that axis alone.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [Description("Parameter for systems and members requiring overstrength factors as defined by the ASCE 7-10.")]
        [DisplayName("Overstrenth X")]
        public double OverstrengthX
        {
            get { return WrappedCriteria.OmegaX; }
            set
            {
                if (!DoubleUtility.Equals(OverstrengthX, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.OmegaX = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Same pattern as the X factor, writing OmegaY.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [Description("Parameter for systems and members requiring overstrength factors as defined by the ASCE 7-10.")]
        [DisplayName("Overstrenth Y")]
        public double OverstrengthY
        {
            get { return WrappedCriteria.OmegaY; }
            set
            {
                if (!DoubleUtility.Equals(OverstrengthY, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.OmegaY = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Same pattern as the X factor, writing OmegaZ.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [Description("Parameter for systems and members requiring overstrength factors as defined by the ASCE 7-10.")]
        [DisplayName("Overstrenth Z")]
        public double OverstrengthZ
        {
            get { return WrappedCriteria.OmegaZ; }
            set
            {
                if (!DoubleUtility.Equals(OverstrengthZ, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.OmegaZ = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// RedundancyX, Y and Z are stored as RhoX, RhoY and RhoZ. As with the overstrength
        /// factors, the guard compares through DoubleUtility.Equals before copying the criteria.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [Description("Factor for structures exhibiting redundant features as defined by the ASCE 7-10.")]
        [DisplayName("X Redundancy")]
        public double RedundancyX
        {
            get { return WrappedCriteria.RhoX; }
            set
            {
                if (!DoubleUtility.Equals(RedundancyX, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.RhoX = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [Description("Factor for structures exhibiting redundant features as defined by the ASCE 7-10.")]
        [DisplayName("Y Redundancy")]
        public double RedundancyY
        {
            get { return WrappedCriteria.RhoY; }
            set
            {
                if (!DoubleUtility.Equals(RedundancyY, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.RhoY = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("IBC Seismic Loading")]
        [Description("Factor for structures exhibiting redundant features as defined by the ASCE 7-10.")]
        [DisplayName("Z Redundancy")]
        public double RedundancyZ
        {
            get { return WrappedCriteria.RhoZ; }
            set
            {
                if (!DoubleUtility.Equals(RedundancyZ, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.RhoZ = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        [Description(@"Specify the structure's Risk category as defined in Table 1604.5 of the IBC.")]
        [DisplayName("RiskCategory")]
        [Category("Project")]
        public RiskCategory Risk
        {
            get { return WrappedCriteria.RiskCategory; }
            set
            {
                if (WrappedCriteria.RiskCategory != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.RiskCategory = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Read-only because there is no setter, so the browser cannot change it. Its value decides
        /// which axis pair StringDropDownOptions leaves out.
        /// </summary>
        [Description(@"Vertical axis for the model. For foundations it is always Z.")]
        [DisplayName("Vertical Axis")]
        [Category("Project")]        
        public Cartesian VerticalAxis
        {
            get { return WrappedCriteria.VerticalDirection; }
        }

        /// <summary>
        /// EnumConverter maps this property to mCoordinateActionMap, which offers Cartesian, three
        /// polar choices and Spherical. Inside the class the simple name System resolves to this
        /// property, so the guard compares the current coordinate system with the new value.
        /// </summary>
        [Description(@"Choose the coordinate system to use for your data.")]
        [DisplayName("Coordinate System")]
        [Category("Project")]        
        public DefaultCoordinateSystem System
        {
            get { return WrappedCriteria.CoordinateSystem; }
            set
            {
                if (System != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.CoordinateSystem = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        #endregion

        #region Stability Calcs

        /// <summary>
        /// Shares mStabiltyCheckLevelMap (Service and Strength) with BearingPressureType because
        /// both are GeotechCheckLevel values. The two settings are still stored in separate
        /// criteria fields.
        /// </summary>
        [Description("What type of results are to be checked in stability calculations?  Service level or strength level?")]
        [DisplayName("Stability Checks At")]
        [Category("Stability Calculations")]
        public GeotechCheckLevel StabilityCheckLevel
        {
            get { return WrappedCriteria.StabilityCheckLevel; }
            set
            {
                if(value!=StabilityCheckLevel)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.StabilityCheckLevel = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// The Units attribute declares a unitless value in the range 0.01 to 1000.0. The setter
        /// itself only checks for a change. The uplift and sliding factors below carry the same
        /// range.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.01, 1000.0)]
        [Category("Stability Calculations")]
        [Description("What factor of safety should be used for checking overturning stability?")]
        [DisplayName("Overturning F.S.")]
        public double OverturningFactorOfSafety
        {
            get { return WrappedCriteria.OverturningSafetyFactor; }
            set
            {
                if (!DoubleUtility.Equals(value, OverturningFactorOfSafety))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.OverturningSafetyFactor = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Stored as UpliftSafetyFactor, with the same range and guard as the overturning factor.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.01, 1000.0)]
        [Category("Stability Calculations")]
        [Description("What factor of safety should be used for checking uplift stability?")]
        [DisplayName("Uplift F.S.")]
        public double UpliftFactorOfSafety
        {
            get { return WrappedCriteria.UpliftSafetyFactor; }
            set
            {
                if (!DoubleUtility.Equals(value, UpliftFactorOfSafety))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.UpliftSafetyFactor = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Stored as SlidingSafetyFactor, with the same range and guard as the overturning factor.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.01, 1000.0)]
        [Category("Stability Calculations")]
        [Description("What factor of safety should be used for checking sliding stability?")]
        [DisplayName("Sliding F.S.")]
        public double SlidingFactorOfSafety
        {
            get { return WrappedCriteria.SlidingSafetyFactor; }
            set
            {
                if (!DoubleUtility.Equals(value, SlidingFactorOfSafety))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.SlidingSafetyFactor = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Shown as Yes/No through BooleanText. Only the flag is stored in the criteria; this class
        /// applies no reduction itself.
        /// </summary>
        [Description("Reduces seismic overturning by 25% per ASCE 7-16 12.13.4.  The reduction is only used when checking the overturning factor of safety.  The full loads are used in all other checks.")]
        [Category("Stability Calculations")]
        [DisplayName("Reduce Seismic Ovrtrn.?")]
        [BooleanText("Yes", "No")]
        public bool ReduceSeismicOverturning
        {
            get { return WrappedCriteria.ReduceSeismicOverturning; }
            set
            {
                if (ReduceSeismicOverturning != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.ReduceSeismicOverturning = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// A force value that the Units attribute marks as not negative. X and Y are stored
        /// separately as AdditionalSlidingResistanceX and AdditionalSlidingResistanceY, and the
        /// change test is an exact !=.
        /// </summary>
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Stability Calculations")]
        [Description(@"Additional or external sliding resistance force for sliding stability checks in the +/-X directions.")]
        [DisplayName("Sliding Resistance X")]
        public double SlidingForceX
        {
            get { return WrappedCriteria.AdditionalSlidingResistanceX; }
            set
            {
                if (SlidingForceX != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.AdditionalSlidingResistanceX = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Stability Calculations")]
        [Description(@"Additional or external sliding resistance force for sliding stability checks in the +/-Y directions.")]
        [DisplayName("Sliding Resistance Y")]
        public double SlidingForceY
        {
            get { return WrappedCriteria.AdditionalSlidingResistanceY; }
            set
            {
                if (SlidingForceY != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.AdditionalSlidingResistanceY = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        #endregion

        #region Soil

        /// <summary>
        /// Stored in the criteria's BearingPressureType independently of StabilityCheckLevel,
        /// although both draw their labels from the same map.
        /// </summary>
        [Description("Choose the type of results to use for bearing pressure checks.")]
        [DisplayName("Bearing Checks At")]
        [Category("Soil")]
        public GeotechCheckLevel BearingPressureType
        {
            get { return WrappedCriteria.BearingPressureType; }
            set
            {
                if (BearingPressureType != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.BearingPressureType = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Maps to AllowableBearingPressure. The Units attribute gives it a pressure unit and a
        /// positive-only range.
        /// </summary>
        [Description("What bearing pressure is to be used for design calcuations?  The value may be either at service level or strength level depending on the combination type entered here.")]
        [DisplayName("Bearing Pressure")]
        [Category("Soil")]
        [Units(ETUnit.PRESSURE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BearingPressure
        {
            get { return WrappedCriteria.AllowableBearingPressure; }
            set
            {
                if (value != BearingPressure)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.AllowableBearingPressure = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Stored unchanged in the criteria. The Units attribute requires a positive unitless
        /// value, and the change test is an exact !=.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT,ETUnitRange.POSITIVE_VALUE)]
        [Description("Increase the soil bearing capacity when demands are from wind or seismic sources.  Set factor to 1.0 for no increase.")]
        [DisplayName("W & E Bearing Increase")]
        [Category("Soil")]
        public double WindAndSeismicBearingIncrease
        {
            get { return WrappedCriteria.WindAndSeismicBearingIncrease; }
            set
            {
                if (value != WindAndSeismicBearingIncrease)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.WindAndSeismicBearingIncrease = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Stored as SlidingCoefficientOfFriction. The NOT_NEGATIVE_VALUE range lets zero through.
        /// </summary>
        [Units(ETUnit.UNITLESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [Category("Soil")]
        [Description(@"Coefficient of sliding friction between bottom of footing and the soil.  This is used for sliding stabilty calculations.")]
        [DisplayName("Friction Coefficient")]
        public double FrictionCoefficient
        {
            get { return WrappedCriteria.SlidingCoefficientOfFriction; }
            set
            {
                if (FrictionCoefficient != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.SlidingCoefficientOfFriction = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Stored unchanged as PassivePressure, with a pressure unit that must not be negative.
        /// </summary>
        [Description("This value represents the average passive pressure across the thickness of the footing.  It is multiplied by the average footing thickness times the projected footing width in the direction of the resultant sliding force to calculate a sliding resistance force.")]
        [DisplayName("Passive Pressure")]
        [Category("Soil")]
        [Units(ETUnit.PRESSURE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double PassivePressure
        {
            get { return WrappedCriteria.PassivePressure; }
            set
            {
                if (PassivePressure != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.PassivePressure = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Shown only when the project has at least one pile. Setting it to Yes hides
        /// PilePassiveForce, because Visible shows that field only for projects with piles and this
        /// flag off.
        /// </summary>
        [BooleanText("Yes", "No")]
        [Description(@"Do the piles in the model provide infinite sliding resistance?
If the resistance is infinite, sliding stability will not be a 
concern.  If the resistance is not infinite, a value for the total
pile resistance may be entered.")]
        [DisplayName(@"Infinite Pile Resistance?")]
        [Category("Soil")]
        public bool InfinitePileResistance
        {
            get { return WrappedCriteria.InfinitePileResistance; }
            set
            {
                if (WrappedCriteria.InfinitePileResistance != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.InfinitePileResistance = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Visible when piles exist and InfinitePileResistance is No. A value entered earlier stays
        /// in the criteria while the field is hidden.
        /// </summary>
        [Description(@"This value represents the total lateral resistance of the
piles in the model.  This value is added to the frictional
resistance plus the passive resistance when calculating the
safety factor for sliding.")]
        [DisplayName("Pile Lateral Resistance")]
        [Category("Soil")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        public double PilePassiveForce
        {
            get { return WrappedCriteria.PilePassiveForce; }
            set
            {
                if (PilePassiveForce != value)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.PilePassiveForce = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// The string != is an ordinal value comparison, so a change in letter case alone, such as
        /// site to Site, counts as an edit.
        /// </summary>
        [Category("Miscellaneous")]
        [DisplayName("Title")]
        [Description("Optional descriptive title for your project, if blank the file name is used.")]
        public string Title
        {
            get
            {
                return WrappedCriteria.ProjectTitle;
            }
            set
            {
                if (value != Title)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.ProjectTitle = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// Stored in the criteria as BillingInformation, with the same ordinal change test as
        /// Title.
        /// </summary>
        [Category("Miscellaneous")]
        [DisplayName("Billing Reference")]
        [Description("Optional billing or other reference information to report to help you stay organized.")]
        public string BillingReference
        {
            get
            {
                return WrappedCriteria.BillingInformation;
            }
            set
            {
                if (value != BillingReference)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.BillingInformation = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// The getter returns a one-line summary for the browser rather than the stored text, while
        /// the setter stores whatever text it is given.
        /// </summary>
        [Category("Miscellaneous")]
        [DisplayName("Project Notes")]
        [Description(@"Lets you add text that is stored with your project file and reported with 'Project Settings'.")]
        [DialogControl]
        public string ProjectNotes
        {
            get
            {
                // Empty notes show the prompt Add a note instead of a blank cell.
                if (WrappedCriteria.ProjectNotes.Length == 0)
                {
                    return "Add a note";
                }
                // Splitting on both \n and \r means a CR LF break produces an empty entry between
                // lines. For example, Beam A\r\nBeam B splits into three entries and shows Beam
                // A... A lone trailing newline, as in Beam A\n, also gives two entries and so also
                // shows Beam A...
                string[] ar=WrappedCriteria.ProjectNotes.Split(new[] {'\n','\r'});

                // A single entry means the notes contain no line break at all, so the full text is
                // returned as it is.
                if (ar.Length==1)
                {
                    return WrappedCriteria.ProjectNotes;
                }
                else
                {
                    return ar[0] + "...";
                }
            }
            set
            {
                // The comparison is made against the summary the getter returns, not against the
                // stored notes. For multi-line notes, the new value is therefore compared with the
                // first line plus the trailing dots.
                if (value != ProjectNotes)
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.ProjectNotes = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        /// <summary>
        /// A small-length unit limited to 0.001 to 36.0 by its Units attribute. The change test
        /// goes through DoubleUtility.Equals.
        /// </summary>
        [Category("Miscellaneous")]
        [DisplayName("Point Tolerance")]
        [Description(@"Specifies how close points (e.g. piles, columns, ends of beams or walls) 
may be placed before they are combined.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT,ETUnitRange.SPECIFIED_RANGE,0.001,36.0)]
        public double NodalTolerance
        {
            get { return WrappedCriteria.NodalTolerance; }
            set
            {
                if (!DoubleUtility.Equals(NodalTolerance, value))
                {
                    Criteria cri = new Criteria(WrappedCriteria);
                    cri.NodalTolerance = value;
                    VF.Controller.ModifyCriteria(WrappedCriteria, cri);
                }
            }
        }

        #endregion

        #region License

        /// <summary>
        /// The three license properties are read-only and come from the static LicenseeInformation,
        /// not from the criteria, so they read the same whatever project is open.
        /// </summary>
        [Category("License")]
        [DisplayName("Licensed To")]
        public string LicensedTo
        {
            get { return LicenseeInformation.Engineer; }
        }

        [Category("License")]
        [DisplayName("Company")]
        public string Company
        {
            get { return LicenseeInformation.Company; }
        }

        [Category("License")]
        [DisplayName("License Type")]
        public string LicenseType
        {
            // LicenseText turns the stored License value into the text that is displayed.
            get { return LicenseeInformation.LicenseText(LicenseeInformation.License); }
        }
        #endregion

        #region String Managers

        /// <summary>
        /// Given a property name, returns the label-to-enum map that feeds that property's
        /// drop-down, or null for any name not listed. The cases are property names written as
        /// strings, so they must match the property names exactly. For example, MeshType returns
        /// mMeshTypeMap, with the labels Coarse, Medium, Fine and User Defined.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            switch (propertyName)
            {
                case "Type":
                    return mProjectStructureTypeMap;
                case "VerticalAxis":
                    return mProjectVerticalAxisMap;
                case "Risk":
                    return mProjectRiskCategoryMap;
                case "ECategory":
                    return mIBCSeismicCategoryMap;                    
                case "OverlapThickness":
                    return mOverlapMap;
                case "OverlapModulus":
                    return mOverlapModulusMap;
                case "System":
                    return mCoordinateActionMap;
                // Both geotechnical level properties fall through to one map because they share
                // the GeotechCheckLevel enum.
                case "StabilityCheckLevel":
                case "BearingPressureType":
                    return mStabiltyCheckLevelMap;
                case "MeshType":
                    return mMeshTypeMap;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns whether a property is shown, and true for every name not listed; categoryName is
        /// not consulted. The rules are re-evaluated from current values on each call, so
        /// visibility follows edits. For example, with MeshType set to Fine,
        /// MeshApproximateElementCount is hidden, and switching to UserDefined shows it.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            bool retVal = true;
            switch (propertyName)
            {
                case "Type5Irreg":
                    // The irregularity option is shown only in seismic design categories C to F.
                    retVal = (ECategory >= IXRARIX.Data.Load.SeismicDesignCategory.C);
                    break;
                case "MeshApproximateElementCount":
                    retVal = (MeshType == MeshDensityType.UserDefined);
                    break;
                case "InfinitePileResistance":
                    // Piles.Any() is true when the open project holds at least one pile. With no
                    // piles, both pile settings are hidden.
                    retVal = VF.Controller.Project.Piles.Any();
                    break;
                case "PilePassiveForce":
                    // Both conditions must hold: the project has piles and InfinitePileResistance
                    // is No.
                    retVal = VF.Controller.Project.Piles.Any() && !InfinitePileResistance;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Only NorthAxisName gets choices; any other name returns a new empty list. The choices
        /// are the signed directions of the axes that are not vertical.
        /// </summary>
        public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
        {
            var retVal = new List<string>();
            if (propertyName == "NorthAxisName")
            {
                retVal.Clear();
                // X axis
                if (VerticalAxis != Cartesian.X)
                {
                    // Each non-vertical axis adds its plus and minus direction, in X, Y, Z order.
                    // With VerticalAxis Z the list is +X, -X, +Y, -Y, and with Y it is +X, -X, +Z,
                    // -Z.
                    retVal.Add("+X");
                    retVal.Add("-X");
                }

                // Y axis
                if (VerticalAxis != Cartesian.Y)
                {
                    retVal.Add("+Y");
                    retVal.Add("-Y");
                }

                // Z axis
                if (VerticalAxis != Cartesian.Z)
                {
                    retVal.Add("+Z");
                    retVal.Add("-Z");
                }
                return retVal;
            }
            return new List<string>();
        }

        /// <summary>
        /// The two named categories start collapsed. Every other category gets the base class
        /// default.
        /// </summary>
        public override bool CategoryStartsExpanded(string categoryName)
        {
            if (categoryName == "Nonlinear Analysis")
            {
                return false;
            }
            if (categoryName == "IBC Seismic Loading")
            {
                return false;
            }
            return base.CategoryStartsExpanded(categoryName);
        }
        #endregion

        /// <summary>
        /// Runs once before the class is first used, so the maps are filled before EnumConverter
        /// can hand any of them out. Each key is the label shown in a drop-down and each value is
        /// the enum member that the label selects.
        /// </summary>
        static UIProjectSettings()
        {
            //for dropdown lists in the property browser
            mProjectStructureTypeMap = new Dictionary<string, Enum>
            {
                {"Plane Truss", StructureType.PlaneTruss},
                {"Plane Frame", StructureType.PlaneFrame},
                {"Space Truss", StructureType.SpaceTruss},
                {"Space Frame", StructureType.SpaceFrame}
            };

            mProjectVerticalAxisMap = new Dictionary<string, Enum>
            {
                {"X", Cartesian.X},
                {"Y", Cartesian.Y},
                {"Z", Cartesian.Z}
            };

            mProjectRiskCategoryMap = new Dictionary<string, Enum>
            {
                {"I", RiskCategory.I},
                {"II", RiskCategory.II},
                {"III", RiskCategory.III},
                {"IV", RiskCategory.IV}
            };

            mIBCSeismicCategoryMap = new Dictionary<string, Enum>
            {
                {"A", IXRARIX.Data.Load.SeismicDesignCategory.A},
                {"B", IXRARIX.Data.Load.SeismicDesignCategory.B},
                {"C", IXRARIX.Data.Load.SeismicDesignCategory.C},
                {"D", IXRARIX.Data.Load.SeismicDesignCategory.D},
                {"E", IXRARIX.Data.Load.SeismicDesignCategory.E},
                {"F", IXRARIX.Data.Load.SeismicDesignCategory.F}
            };

            mCoordinateActionMap = new Dictionary<string, Enum>
            {
                {"Cartesian", DefaultCoordinateSystem.Cartesian},
                {"Polar X", DefaultCoordinateSystem.PolarX},
                {"Polar Y", DefaultCoordinateSystem.PolarY},
                {"Polar Z", DefaultCoordinateSystem.PolarZ},
                {"Spherical", DefaultCoordinateSystem.Spherical}
            };

            // Referenced from both the StabilityCheckLevel and BearingPressureType cases in
            // EnumConverter.
            mStabiltyCheckLevelMap= new Dictionary<string, Enum>
            {
                {"Service", GeotechCheckLevel.Service},
                {"Strength", GeotechCheckLevel.Strength}
            };

            mOverlapMap = new Dictionary<string, Enum>
            {
                {"Add Thickness", FoundationBoundary.OverlapThickness.UseSum},
                {"Smallest Thickness", FoundationBoundary.OverlapThickness.UseSmallest},
                {"Largest Thickness", FoundationBoundary.OverlapThickness.UseLargest}
            };

            mOverlapModulusMap = new Dictionary<string, Enum>
            {
                {"Add Modulii", FoundationBoundary.OverlapModulus.UseSum},
                {"Smallest Modulus", FoundationBoundary.OverlapModulus.UseSmallest},
                {"Largest Modulus", FoundationBoundary.OverlapModulus.UseLargest},
                {"Average Modulus", FoundationBoundary.OverlapModulus.UseAverage}
            };

            // The label Medium selects MeshDensityType.Normal, which shows that a label need not
            // match the name of its member.
            mMeshTypeMap = new Dictionary<string, Enum>
            {
                {"Coarse", MeshDensityType.Coarse},
                {"Medium", MeshDensityType.Normal},
                {"Fine", MeshDensityType.Fine},
                {"User Defined", MeshDensityType.UserDefined},
            };
        }

    }
}
