/*
 * Holds a foundation project's design criteria: seismic factors, project text, meshing settings,
 * stability safety factors, bearing and sliding limits, pile options and concrete parameters.
 * These are stored in a versioned binary layout. Write emits the fields in a fixed order between
 * two copies of one version marker, and Read consumes them in the same order, skipping or
 * defaulting fields by the version found so older streams still line up. The copy constructor,
 * DeepClone and PrivateProjectAssignment all route through Copy. IsValid returns the first failing
 * range check, and IsUsedForStability and IsUsedForBearing choose which factored combinations feed
 * the geotechnical checks from the selected check levels.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Mesher;
using IXRARIX.Data;
using IXRARIX.Data.Load;
using IXRARIX.Data.Preferences;
using IXRARIX.Design.Members;
using IXRARIX.FEA;
using IXRARIX.FEA.LoadGeneration;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using Microsoft.Win32;
using static IXRARIX.VisualFoundation.Data.Structure.FoundationBoundary;


namespace IXRARIX.VisualFoundation.Data
{
    public class Criteria : BaseData, ICodeCombinationCriteria, IModelCriteria, ILoadCriteria
    {
        /// <summary>
        /// Inclusive bounds for mNodalTolerance, enforced in IsValid; its error message formats
        /// both through xxu in the small length unit.
        /// </summary>
        public const double LOW_NODE_TOLERANCE = 0.001;
        public const double HIGH_NODE_TOLERANCE = 36.0;

        /// <summary>
        /// Inclusive bounds on mElementCount, checked by IsValid only when the mesh type is
        /// UserDefined; the preset counts 1000, 3000 and 5000 all lie inside them anyway.
        /// </summary>
        public const int ELEMENT_LOWER = 50;
        public const int ELEMENT_UPPER = 30000;

        /// <summary>
        /// Per-axis factors indexed 0, 1, 2 for X, Y, Z, as the RhoX to OmegaZ properties show.
        /// Write and Read interleave them axis by axis (rho X, omega X, rho Y, and so on). Copy
        /// gives each instance its own arrays, so setters on one copy never change another.
        /// </summary>
        private double[] mRho, mOmega;
        private double mSDS;
        private bool mType5Irregularity;
        private SeismicDesignCategory mSeismicDesignCategory;

        private RiskCategory mRiskCategory;

        private string mProjectTitle;

        private string mBilling;

        private string mProjectNotes;

        private double mNodalTolerance;
        private bool mIgnoreOffsets;
        /// <summary>
        /// mElementCount and mMeshType are coupled: the MeshType setter overwrites the count for
        /// the three presets, and Read infers the type from the count for mid-era streams. Setting
        /// ApproximateElementCount alone leaves the type unchanged.
        /// </summary>
        private int mElementCount;
        private MeshDensityType mMeshType;

        private DefaultCoordinateSystem mCoordinateSystem;

        private double mUpliftSafetyFactor;
        private double mOverturningSafetyFactor;
        private double mSlidingSafetyFactor;
        private bool mReduceSeismicOverturning;
        private double mAllowableBearingPressure;
        private double mWindAndSeismicBearingIncrease;
        private double mConcreteEFactor;
        private double mSlidingCoefficientOfFriction;
        private double mPassivePressure;
        private double mSlidingResistanceX, mSlidingResistanceY;

        /// <summary>
        /// Each level chooses whether its check uses allowable (Service) or Strength combinations;
        /// see IsUsedForBearing and IsUsedForStability.
        /// </summary>
        private GeotechCheckLevel mBearingCheckLevel, mStabiltyCheckLevel;

        private ConcreteParameters mSlabParameters;

        private OverlapThickness mOverlapThicknessType;
        private OverlapModulus mOverlapModulusType;

        private MesherOptions mMeshOptions;

        private bool mInfinitePileResistance;
        private double mPilePassiveForce;

        /// <summary>
        /// Field order here is the stream format. Read must consume the same fields in the same
        /// order, so a new field goes at the end of both methods, with a version guard in Read.
        /// </summary>
        public override void Write( BinaryWriter stream )
        {
            // The marker is written before and after the body; Read's CheckVersion uses the
            // leading one and DoubleCheckVersion is paired with the trailing one.
            stream.Write(20240905);

            base.Write(stream);

            // Three iterations, one per axis, each writing rho then omega.
            for (int i = 0; i < 3; i++)
            {
                stream.Write(mRho[i]);
                stream.Write(mOmega[i]);
            }

            stream.Write(mSDS);
            stream.Write(mType5Irregularity);
            // Enums are stored as 16-bit values and Read casts ReadInt16 back, so every stored
            // enum value must fit in a short.
            stream.Write((short)mSeismicDesignCategory);

            stream.Write((short)mRiskCategory);

            stream.Write(mProjectTitle);
            stream.Write(mBilling);

            stream.Write(mProjectNotes);
            
            stream.Write(mNodalTolerance);
            stream.Write(mIgnoreOffsets);
            stream.Write(mElementCount);
            stream.Write((short)mMeshType);

            stream.Write((short)mCoordinateSystem);

            stream.Write(mUpliftSafetyFactor);
            stream.Write(mOverturningSafetyFactor);
            stream.Write(mSlidingSafetyFactor);
            stream.Write(mReduceSeismicOverturning);
            stream.Write(mAllowableBearingPressure);
            stream.Write(mWindAndSeismicBearingIncrease);
            stream.Write(mConcreteEFactor);
            stream.Write(mSlidingCoefficientOfFriction);
            stream.Write(mPassivePressure);

            stream.Write(mSlidingResistanceX);
            stream.Write(mSlidingResistanceY);

            // Nested objects serialize themselves inline, and Read calls their matching readers at
            // the same position in the sequence.
            mSlabParameters.Write(stream);

            stream.Write((short)mBearingCheckLevel);
            stream.Write((short)mStabiltyCheckLevel);

            stream.Write((short)mOverlapThicknessType);
            stream.Write((short)mOverlapModulusType);

            stream.Write(mInfinitePileResistance);
            stream.Write(mPilePassiveForce);

            mMeshOptions.Write(stream);

            stream.Write(20240905);
        }

        /// <summary>
        /// Fields missing from older streams get fixed defaults. Values that older streams carried
        /// but this class no longer keeps are read and dropped, so the following reads stay
        /// aligned. mOverlapThicknessType is neither read nor reset before 20160505, so it keeps
        /// whatever value the object already held, which is UseSum after the default constructor.
        /// </summary>
        public override void Read(BinaryReader stream, IReadReference project)
        {
            // CheckVersion returns the version found in the stream, and every later branch
            // compares against it.
            int version = ReadFile.CheckVersion(stream, "VACriteria", 20240905);

            base.Read(stream, project);

            for(int i = 0;i<3;i++)
            {
                mRho[i] = stream.ReadDouble();
                mOmega[i] = stream.ReadDouble();
            }

            mSDS = stream.ReadDouble();
            mType5Irregularity = stream.ReadBoolean();

            mSeismicDesignCategory = (SeismicDesignCategory)stream.ReadInt16();

            // Discarded legacy shorts; each guard removes a value that only streams older than its
            // version carry.
            if (version < 20150917)
            {
                stream.ReadInt16();
            }
            if (version < 20160504)
            {
                stream.ReadInt16();
            }

            mRiskCategory = (RiskCategory)stream.ReadInt16();

            mProjectTitle = stream.ReadString();
            mBilling = stream.ReadString();

            if (version < 20160511)
            {
                stream.ReadInt16();
            }

            // Streams before 20160621 carry twelve retired values here (doubles, a short and
            // booleans) between the billing text and the project notes; all are read and dropped.
            if (version < 20160621)
            {
                stream.ReadDouble();
                stream.ReadDouble();
                stream.ReadInt16();
                stream.ReadBoolean();
                stream.ReadDouble();
                stream.ReadDouble();
                stream.ReadDouble();
                stream.ReadDouble();
                stream.ReadBoolean();
                stream.ReadBoolean();
                stream.ReadBoolean();
                stream.ReadBoolean();
            }

            if (version < 20160622)
            {
                stream.ReadInt16();
            }

            mProjectNotes = stream.ReadString();

            mNodalTolerance = stream.ReadDouble();
            mIgnoreOffsets = stream.ReadBoolean();

            // Before 20160929 a double sits here and is dropped, and the count falls back to 2500
            // with UserDefined. Until 20210712 only the count is stored and the type is inferred
            // from it. Newer streams store both.
            if (version < 20160929)
            {
                stream.ReadDouble();
                mElementCount = 2500;
                mMeshType = MeshDensityType.UserDefined;
            }
            else if (version < 20210712)
            {
                mElementCount = stream.ReadInt32();
                mMeshType = MeshDensityType.UserDefined;

                // The inference mirrors the MeshType setter: 1000 maps to Coarse, 3000 to Normal
                // and 5000 to Fine. Any other count, such as 2500, stays UserDefined.
                if (mElementCount == 1000)
                {
                    mMeshType = MeshDensityType.Coarse;
                }
                else if (mElementCount == 3000)
                {
                    mMeshType = MeshDensityType.Normal;
                }
                else if (mElementCount == 5000)
                {
                    mMeshType = MeshDensityType.Fine;
                }
            }
            else
            {
                mElementCount = stream.ReadInt32();
                mMeshType = (MeshDensityType)stream.ReadInt16();
            }

            // Before 20150520 a short count precedes that many AnalysisPerformance records. Each
            // record is constructed only to consume its bytes and is then dropped.
            if (version < 20150520)
            {
                int qtAP = stream.ReadInt16();
                for (int i = 0;i<qtAP;i++)
                {
                    new AnalysisPerformance(stream);
                }
            }

            if (version < 20160621)
            {
                stream.ReadInt16();
            }

            // Streams before 20150318 have no coordinate system value, so Cartesian is assumed.
            mCoordinateSystem = DefaultCoordinateSystem.Cartesian;
            if (version >= 20150318)
            {
                mCoordinateSystem = (DefaultCoordinateSystem)stream.ReadInt16();
            }

            // Streams from 20150520 up to 20160621 carry one short and one AnalysisPerformance
            // record here instead of the counted list above; both are consumed and dropped.
            if (version >= 20150520)
            {
                if (version < 20160621)
                {
                    stream.ReadInt16();
                    new AnalysisPerformance(stream);
                }
            }

            mUpliftSafetyFactor = stream.ReadDouble();
            mOverturningSafetyFactor = stream.ReadDouble();
            mSlidingSafetyFactor = stream.ReadDouble();
            mReduceSeismicOverturning = stream.ReadBoolean();
            mAllowableBearingPressure = stream.ReadDouble();

            // Older streams lack this value, so it takes the constructor default 1/0.75, about
            // 1.333.
            mWindAndSeismicBearingIncrease = ( version < 20240905 ) ? (1.0 / 0.75) : stream.ReadDouble();

            mConcreteEFactor = stream.ReadDouble();
            mSlidingCoefficientOfFriction = stream.ReadDouble();
            mPassivePressure = stream.ReadDouble();

            mSlidingResistanceX = stream.ReadDouble();
            mSlidingResistanceY = stream.ReadDouble();

            mSlabParameters.Read(stream, project);

            // Each check level defaults to Service for streams older than the version that added
            // it.
            mBearingCheckLevel = GeotechCheckLevel.Service;

            if (version >= 20160323)
            {
                mBearingCheckLevel = (GeotechCheckLevel)stream.ReadInt16();
            }

            mStabiltyCheckLevel = GeotechCheckLevel.Service;

            if (version >= 20160330)
            {
                mStabiltyCheckLevel = (GeotechCheckLevel)stream.ReadInt16();
            }

            if (version >= 20160505)
            {
                mOverlapThicknessType = (OverlapThickness)stream.ReadInt16();
            }

            // Before 20171020 the modulus choice falls back to UseAverage, the same as the
            // constructor default.
            if (version >= 20171020)
            {
                mOverlapModulusType = (OverlapModulus)stream.ReadInt16();
            }
            else
            {
                mOverlapModulusType = OverlapModulus.UseAverage;
            }

            // Before 20180517 piles get infinite resistance and zero passive force, matching the
            // constructor defaults.
            if (version >= 20180517)
            {
                mInfinitePileResistance = stream.ReadBoolean();
                mPilePassiveForce = stream.ReadDouble();
            }
            else
            {
                mInfinitePileResistance = true;
                mPilePassiveForce = 0;
            }

            // Before 20170912 the mesher options take MesherOptions.Default; newer streams
            // construct them from the stream.
            mMeshOptions = ( version < 20170912 ) ? MesherOptions.Default : new MesherOptions(stream);

            // Paired with the trailing marker written by Write, after every field has been
            // consumed.
            ReadFile.DoubleCheckVersion(stream, version);
        }

        /// <summary>
        /// Builds the default criteria. Fields not assigned here keep the language default of zero
        /// or false, such as passive pressure, the additional sliding resistances and
        /// mReduceSeismicOverturning.
        /// </summary>
        public Criteria() : base("vaCriteria")
        {
            mUpliftSafetyFactor = 1.5;
            mOverturningSafetyFactor = 2.0;
            mSlidingSafetyFactor = 1.5;
            mAllowableBearingPressure = 5.0 / 480.0;
            mWindAndSeismicBearingIncrease = 1.0 / 0.75;
            mConcreteEFactor = 1.0;
            mSlidingCoefficientOfFriction = 0.5;
            mOverlapThicknessType = OverlapThickness.UseSum;
            mOverlapModulusType = OverlapModulus.UseAverage;

            mRho = new double[] { 1.0, 1.0, 1.0 };
            mOmega = new double[] { 1.0, 1.0, 1.0 };
            mSDS = 0.15;
            mType5Irregularity = false;
            mSeismicDesignCategory = SeismicDesignCategory.A;

            mRiskCategory = RiskCategory.II;

            mProjectTitle = "";
            mBilling = "";
            mProjectNotes = "";

            mNodalTolerance = 1.0 / 16.0;
            mIgnoreOffsets = true;
            mElementCount = 2500;
            mMeshType = MeshDensityType.UserDefined;

            mCoordinateSystem = DefaultCoordinateSystem.Cartesian;

            mBearingCheckLevel = GeotechCheckLevel.Service;
            mStabiltyCheckLevel = GeotechCheckLevel.Service;
            mConcreteEFactor = 1.0;

            mOverlapThicknessType = OverlapThickness.UseSum;
            mOverlapModulusType = OverlapModulus.UseAverage;

            mSlabParameters = new ConcreteParameters();

            mMeshOptions = MesherOptions.Default;

            // Side effect on shared state: each default construction replaces
            // DesignParameters.DefaultUnitySuccessLimit with a fresh preference of 1.0. The copy
            // constructor does not do this.
            DesignParameters.DefaultUnitySuccessLimit = new PhysicalPreference("Unity Success Limit", 1.0, ETUnit.UNITLESS_UNIT, ETUnitRange.POSITIVE_VALUE, 2);

            mInfinitePileResistance = true;
            mPilePassiveForce = 0.0;
        }

        /// <summary>
        /// Copy overwrites every field assigned above, so all resulting values come from dc.
        /// </summary>
        public Criteria(Criteria dc) : base(dc)
        {
            mUpliftSafetyFactor = 1.5;
            mOverturningSafetyFactor = 2.0;
            mSlidingSafetyFactor = 1.5;
            mAllowableBearingPressure = 5.0 / 480.0;
            mWindAndSeismicBearingIncrease = 1.0 / 0.75;
            mConcreteEFactor = 1.0;
            mSlidingCoefficientOfFriction = 0.5;
            mOverlapThicknessType = OverlapThickness.UseSum;
            mOverlapModulusType = OverlapModulus.UseAverage;

            Copy(dc, false);            
        }

        /// <summary>
        /// Returns an independent Criteria through the copy constructor. Copy rebuilds the rho and
        /// omega arrays and the concrete parameters instead of sharing them.
        /// </summary>
        public Criteria DeepClone()
        {
            return new Criteria(this);
        }

        /// <summary>
        /// Fixed to the Z axis, with no setter.
        /// </summary>
        public Cartesian VerticalDirection { get { return Cartesian.Z; } }
        /// <summary>
        /// Every setter in this class calls CheckID before storing its value, while the getters
        /// return fields directly.
        /// </summary>
        public DefaultCoordinateSystem CoordinateSystem { get { return mCoordinateSystem; } set { CheckID(); mCoordinateSystem = value; } }

        public RiskCategory RiskCategory { get => mRiskCategory; set { CheckID(); mRiskCategory = value; } }

        //Element count
        public int ApproximateElementCount { get { return mElementCount; } set { CheckID(); mElementCount = value; } }
        /// <summary>
        /// Choosing a preset also sets the element count: Coarse 1000, Normal 3000, Fine 5000.
        /// Choosing UserDefined keeps the current count, so switching from Fine to UserDefined
        /// leaves 5000.
        /// </summary>
        public MeshDensityType MeshType { get { return mMeshType; } 
            set 
            { 
                CheckID(); 
                mMeshType = value;

                if (mMeshType == MeshDensityType.Coarse)
                {
                    mElementCount = 1000;
                }
                else if (mMeshType == MeshDensityType.Normal)
                {
                    mElementCount = 3000;
                }
                else if (mMeshType == MeshDensityType.Fine)
                {
                    mElementCount = 5000;
                }
            } 
        }

        public double ConcreteEFactor { get { return mConcreteEFactor; } set { CheckID(); mConcreteEFactor = value; } }

        public OverlapThickness OverlapThicknessType { get { return mOverlapThicknessType; } set { CheckID(); mOverlapThicknessType = value; } }

        public OverlapModulus OverlapModulusType { get { return mOverlapModulusType; } set { CheckID(); mOverlapModulusType = value; } }

        public MesherOptions MesherOptions { get { return mMeshOptions; } set { CheckID(); mMeshOptions = value; } }

        //ELR
        public double SDS { get { return mSDS; } set { CheckID(); mSDS = value; } }
        public SeismicDesignCategory SeismicDesignCategory { get { return mSeismicDesignCategory; } set { CheckID(); mSeismicDesignCategory = value; } }

        public bool Type5Irregularity { get { return mType5Irregularity; } set { CheckID(); mType5Irregularity = value; } }

        /// <summary>
        /// Indexed views into the per-axis arrays that this instance owns.
        /// </summary>
        public double OmegaX { get { return mOmega[0]; } set { CheckID(); mOmega[0] = value; } }
        public double OmegaY { get { return mOmega[1]; } set { CheckID(); mOmega[1] = value; } }
        public double OmegaZ { get { return mOmega[2]; } set { CheckID(); mOmega[2] = value; } }

        public double RhoX { get { return mRho[0]; } set { CheckID(); mRho[0] = value; } }
        public double RhoY { get { return mRho[1]; } set { CheckID(); mRho[1] = value; } }
        public double RhoZ { get { return mRho[2]; } set { CheckID(); mRho[2] = value; } }

        public GeotechCheckLevel StabilityCheckLevel { get { return mStabiltyCheckLevel; } set { CheckID(); mStabiltyCheckLevel = value; } }

        //Stability
        public double OverturningSafetyFactor { get { return mOverturningSafetyFactor; } set { CheckID(); mOverturningSafetyFactor = value; } }
        public double UpliftSafetyFactor { get { return mUpliftSafetyFactor; } set { CheckID(); mUpliftSafetyFactor = value; } }
        public double SlidingSafetyFactor { get { return mSlidingSafetyFactor; } set { CheckID(); mSlidingSafetyFactor = value; } }
        public bool ReduceSeismicOverturning { get { return mReduceSeismicOverturning; } set { CheckID(); mReduceSeismicOverturning = value; } }

        public double AdditionalSlidingResistanceX { get { return mSlidingResistanceX; } set { CheckID(); mSlidingResistanceX = value; } }
        public double AdditionalSlidingResistanceY { get { return mSlidingResistanceY; } set { CheckID(); mSlidingResistanceY = value; } }

        //Bearing
        public GeotechCheckLevel BearingPressureType { get { return mBearingCheckLevel; } set { CheckID(); mBearingCheckLevel = value; } }
        public double AllowableBearingPressure { get { return mAllowableBearingPressure; } set { CheckID(); mAllowableBearingPressure = value; } }
        public double WindAndSeismicBearingIncrease { get { return mWindAndSeismicBearingIncrease; } set { CheckID(); mWindAndSeismicBearingIncrease = value; } }

        public double SlidingCoefficientOfFriction { get { return mSlidingCoefficientOfFriction; } set { CheckID(); mSlidingCoefficientOfFriction = value; } }
        public double PassivePressure { get { return mPassivePressure; } set { CheckID(); mPassivePressure = value; } }

        public bool InfinitePileResistance { get { return mInfinitePileResistance; } set { CheckID(); mInfinitePileResistance = value; } }
        public double PilePassiveForce { get { return mPilePassiveForce; } set { CheckID(); mPilePassiveForce = value; } }

        public string ProjectTitle { get { return mProjectTitle; } set { CheckID(); mProjectTitle = value; } }
        public string BillingInformation { get { return mBilling; } set { CheckID(); mBilling = value; } }

        public string ProjectNotes { get { return mProjectNotes; } set { CheckID(); mProjectNotes = value; } }

        public double NodalTolerance { get { return mNodalTolerance; } set { CheckID(); mNodalTolerance = value; } }

        /// <summary>
        /// Getter only; Copy and Read are the only places that replace or fill this instance.
        /// </summary>
        public ConcreteParameters ConcreteCriteria { get { return mSlabParameters; } }

        /// <summary>
        /// Fixed answers for the criteria interfaces: no notional load cases and first-order static
        /// analysis.
        /// </summary>
        public bool NeedNotionalLoadCases { get { return false; } }
        public StaticAnalysisMethod StaticAnalysisMethod { get { return StaticAnalysisMethod.FirstOrder; } }

        /// <summary>
        /// Combinations excluded from analysis are never used. Otherwise the stability level picks
        /// the family: Service accepts Allowable and AllowableAndDeflections, and Strength accepts
        /// Strength. For example, an included Allowable combination returns true under Service and
        /// false under Strength. Any other combination type returns false.
        /// </summary>
        public bool IsUsedForStability(FactoredCombination loadCase)
        {
            if (!loadCase.IncludeInAnalysis)
            {
                return false;
            }

            bool asd = loadCase.CombinationType == CombinationType.Allowable || loadCase.CombinationType == CombinationType.AllowableAndDeflections;
            bool strength = loadCase.CombinationType == CombinationType.Strength;

            // On bools, & gives the same result as && here; it only evaluates both sides.
            return ((StabilityCheckLevel == GeotechCheckLevel.Service) & asd) || ((StabilityCheckLevel == GeotechCheckLevel.Strength) & strength);
        }

        /// <summary>
        /// Same selection as IsUsedForStability but driven by the bearing check level. The result
        /// depends only on the combination type, because IncludeInAnalysis is not consulted.
        /// </summary>
        public bool IsUsedForBearing(FactoredCombination loadCase)
        {
            bool asd = loadCase.CombinationType == CombinationType.Allowable || loadCase.CombinationType == CombinationType.AllowableAndDeflections;
            bool strength = loadCase.CombinationType == CombinationType.Strength;

            return ((BearingPressureType == GeotechCheckLevel.Service) & asd) || ((BearingPressureType == GeotechCheckLevel.Strength) & strength);


        }

        /// <summary>
        /// Returns the message of the first failing rule, so each call reports at most one problem,
        /// and finishes with the mesher options' own IsValid result.
        /// </summary>
        public override string IsValid()
        {
            for (int i = 0; i < 3; i++)
            {
                if (mRho[i] <= 0)
                {
                    return "redundancy factors must be greater than zero.";
                }

                if (mOmega[i] <= 0)
                {
                    return "overstrength factors must be greater than zero.";
                }
            }
            if (mSDS <= 0) return "SDS must be positive";

            // Bounds are inclusive: 0.001 and 36.0 pass, the default 1/16 = 0.0625 passes, and
            // 0.0005 fails.
            if (mNodalTolerance < LOW_NODE_TOLERANCE || mNodalTolerance > HIGH_NODE_TOLERANCE)
                return "Nodal tolerance must be between "+xxu(LOW_NODE_TOLERANCE)+" and "+xxu(HIGH_NODE_TOLERANCE)+" (inclusive)";

            // Preset mesh types skip the range check because the MeshType setter fixes their
            // counts.
            if (mMeshType == MeshDensityType.UserDefined)
            {
                if (mElementCount < ELEMENT_LOWER || mElementCount > ELEMENT_UPPER)
                {
                    return String.Format("Element count must be between {0} and {1} (inclusive)", ELEMENT_LOWER, ELEMENT_UPPER);
                }
            }

            // Factors that must be positive are compared with DoubleUtility.Tolerance rather than
            // zero, so a positive value below that tolerance still fails.
            if (mConcreteEFactor < DoubleUtility.Tolerance) return "Concrete E factor must be greater than zero.";

            if (mOverturningSafetyFactor < DoubleUtility.Tolerance) return "Overturning factor of safety must be positive.";

            if (mUpliftSafetyFactor < DoubleUtility.Tolerance) return "Uplift factor of safety must be positive";

            if (mSlidingSafetyFactor < DoubleUtility.Tolerance) return "Sliding factor of safety must be positive.";

            // These may be zero; only negative values fail, unlike the tolerance-based checks
            // above.
            if (mSlidingResistanceX < 0) return "Sliding resistance X cannot be negative.";

            if (mSlidingResistanceY < 0) return "Sliding resistance Y cannot be negative.";

            if (mAllowableBearingPressure < DoubleUtility.Tolerance) return "Allowable bearing pressure must be positive.";

            if (mWindAndSeismicBearingIncrease < DoubleUtility.Tolerance) return "Wind and Seismic bearing pressure increase must be positive.";

            if (mSlidingCoefficientOfFriction < 0) return "Friction coefficient cannot be negative.";


            if (mPassivePressure < 0) return "Passive pressure cannot be negative.";

            return mMeshOptions.IsValid();
        }

        /// <summary>
        /// d must be a Criteria, because for any other type the as-cast yields null and Copy reads
        /// fields through it. The base assignment runs before the field copy.
        /// </summary>
        public override void PrivateProjectAssignment(IBaseData d)
        {
            Criteria dc = d as Criteria;
            base.PrivateProjectAssignment(dc);

            Copy(dc, true);
        }

        /// <summary>
        /// Copies every persisted field from crit. The arrays and ConcreteParameters are rebuilt so
        /// this instance owns its own copies.
        /// </summary>
        private void Copy(Criteria crit, bool privateProjectAssignment)
        {
            mRho = new double[3];
             mOmega = new double[3];
            for (int i = 0; i < 3; i++)
            {
                mRho[i] = crit.mRho[i];
                mOmega[i] = crit.mOmega[i];
            }
            mSDS = crit.mSDS;
            mType5Irregularity = crit.mType5Irregularity;
            mSeismicDesignCategory = crit.mSeismicDesignCategory;

            mRiskCategory = crit.mRiskCategory;
            mProjectTitle = crit.mProjectTitle;
            mBilling = crit.mBilling;
            mProjectNotes = crit.mProjectNotes;

            mNodalTolerance = crit.mNodalTolerance;
            mIgnoreOffsets = crit.mIgnoreOffsets;
            mElementCount = crit.mElementCount;
            mMeshType = crit.mMeshType;

            mCoordinateSystem = crit.mCoordinateSystem;

            mUpliftSafetyFactor = crit.mUpliftSafetyFactor;
            mOverturningSafetyFactor = crit.mOverturningSafetyFactor;
            mSlidingSafetyFactor = crit.mSlidingSafetyFactor;
            mReduceSeismicOverturning = crit.mReduceSeismicOverturning;
            mAllowableBearingPressure = crit.mAllowableBearingPressure;
            mWindAndSeismicBearingIncrease = crit.mWindAndSeismicBearingIncrease;
            mConcreteEFactor = crit.mConcreteEFactor;
            mSlidingCoefficientOfFriction = crit.mSlidingCoefficientOfFriction;
            mPassivePressure = crit.mPassivePressure;

            mSlidingResistanceX = crit.mSlidingResistanceX;
            mSlidingResistanceY = crit.mSlidingResistanceY;

            mSlabParameters = new ConcreteParameters(crit.mSlabParameters);

            mStabiltyCheckLevel = crit.mStabiltyCheckLevel;
            mBearingCheckLevel = crit.mBearingCheckLevel;

            mOverlapThicknessType = crit.mOverlapThicknessType;
            mOverlapModulusType = crit.mOverlapModulusType;

            mMeshOptions = crit.mMeshOptions;

            mInfinitePileResistance = crit.mInfinitePileResistance;
            mPilePassiveForce = crit.mPilePassiveForce;
        }

        /// <summary>
        /// Formats a value in the small length unit with its unit label, for the nodal tolerance
        /// error message.
        /// </summary>
        internal static string xxu(double d)
        {
            return Unit.show(ETUnit.LENGTH_SMALL_UNIT, d, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
        }
    }
}
