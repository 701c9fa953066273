/*
 * Holds a project's user-editable concrete design settings: design code, seismic flags, slab
 * reinforcement rules, environmental parameters and wall-grouping limits. The parameterless
 * constructor sets defaults, and both the copy constructor and PrivateProjectAssignment go through
 * Copy, so any new field must be added there too. Write saves the fields in a fixed order between
 * two copies of a version number, and Read walks the same order, skipping or defaulting fields
 * that older versions lacked. Setters call CheckID before they assign, and IsValid reports the
 * first bad value it finds.
 */
using System;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reporting;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.Materials;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Design
{
	/// <summary>
	/// Defines concrete design parameters that are available to user including specification.
	/// </summary>
	public class ConcreteParameters : BaseData
	{
		#region Private Data

		/// <summary>
		/// The constructor takes the starting Fy from this preference's DoubleValue.
		/// </summary>
		public static readonly PhysicalPreference DefaultFy = new PhysicalPreference
			("Slab Bar Fy", 60, ETUnit.STRESS_UNIT, 10, 60, -1);

		#region Concrete Design
		private IXRARIX.Design.Members.Concrete.ConcreteCodes.Specification mCodeType;
		private bool mHighSeismic;
		private bool mUseOverstrength;
		#endregion

		#region Slab Design
		private bool mCheckFlexuralAsMin;
		private MinimumSteelOption mMinimumSteelOption;
		private double mUserRhoMin;
		private MinimumSteelPlacement mMinimumSteelPlacement;
		private double mFy;
		private SlabUnitWidth mUnitWidth;
		private EnvironmentalStructureParameters mEnviroParameters;
		private bool mNeglectSizeEffect;
		#endregion Slab Design

		#region Wall Design
		/// <summary>
		/// Null means no value is set; in IsValid a comparison with null is false, so null passes
		/// both wall checks.
		/// </summary>
		private double? mWallGroupAspectRatio;
		private int? mMaxSubGroup;
		#endregion

		#endregion Private Data

		#region Constructor/Destructor
		public ConcreteParameters() : base("VFConcreteParameters")
		{
			#region Concrete Design
			mCodeType = IXRARIX.Design.Members.Concrete.ConcreteCodes.Default;
			mHighSeismic = false;
			mUseOverstrength = false;
			 #endregion

			#region Slab Design
			mFy = DefaultFy.DoubleValue;
			mCheckFlexuralAsMin = false;
			mMinimumSteelOption = MinimumSteelOption.SlabST;
			// The same 0.0025 ratio is applied when Read coerces a Wall minimum steel option.
			mUserRhoMin = 0.0025;
			mMinimumSteelPlacement = MinimumSteelPlacement.Split;

			mUnitWidth = SlabUnitWidth.PerFoot;
			mEnviroParameters = EnvironmentalStructureParameters.Default;
			mNeglectSizeEffect = false;
			#endregion Slab Design

			#region Wall Design
			// Both wall settings start unset and are saved as nullable values.
			mWallGroupAspectRatio = null;
			mMaxSubGroup = null;
			#endregion
		}

		// The copy constructor
		public ConcreteParameters(ConcreteParameters toCopy) : base(toCopy)
		{
			// Runs after base(toCopy), so base data is in place before the design fields are
			// overwritten.
			Copy(toCopy);
		}
		#endregion


		// whenever copy constructor is called data must be copied
		private void Copy(ConcreteParameters toCopy)
		{
			#region Concrete Design
			mCodeType = toCopy.mCodeType;
			mHighSeismic = toCopy.mHighSeismic;
			mUseOverstrength = toCopy.mUseOverstrength;
			#endregion

			#region Slab Design
			mFy = toCopy.mFy;
			mCheckFlexuralAsMin = toCopy.mCheckFlexuralAsMin;
			mMinimumSteelOption = toCopy.mMinimumSteelOption;
			mUserRhoMin = toCopy.mUserRhoMin;
			mMinimumSteelPlacement = toCopy.mMinimumSteelPlacement;
			mUnitWidth = toCopy.mUnitWidth;
			mEnviroParameters = toCopy.mEnviroParameters;
			mNeglectSizeEffect = toCopy.mNeglectSizeEffect;
			#endregion Slab Design

			#region Wall Design
			mWallGroupAspectRatio = toCopy.mWallGroupAspectRatio;
			mMaxSubGroup = toCopy.mMaxSubGroup;
			#endregion
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure wins; for example, with mUserRhoMin =
		/// 0 and mFy = -1 only the ratio message is returned.
		/// </summary>
		public override string IsValid()
		{
			if (mUserRhoMin <= 0)
			{
				return "User defined minimum steel ratio can not be zero or less.";
			}
			if (mUserRhoMin > 1)
			{
				return "User defined minimum steel ratio can not be greater than 1.0.";
			}
			if (mFy <= 0.0)
			{
				return "Fy must be positive";
			}
			// Lifted comparison: with the ratio null this is false, so no message is produced.
			if (mWallGroupAspectRatio <= DoubleUtility.Tolerance)
			{
				return "Wall aspect ratio must be positive.";
			}
			if (mMaxSubGroup < 0)
			{
				return "Max item count for subgroup punching must be positive.";
			}
			if (mMaxSubGroup > 10)
			{
				return "Max item count for subgroup punching cannot exceed 10.";
			}

			// Once every local check passes, the result is the environmental parameters' own
			// validation, or null when mEnviroParameters is null.
			return mEnviroParameters?.IsValid();
		}

		public override void PrivateProjectAssignment(IBaseData idata)
		{
			ConcreteParameters temp = idata as ConcreteParameters;
			base.PrivateProjectAssignment(temp);
			Copy(temp);
		}

		#region File IO
		/// <summary>
		/// The field order here must match Read exactly. Any change needs a new version number in
		/// both places and a matching version branch in Read.
		/// </summary>
		public override void Write(BinaryWriter stream)
		{
			stream.Write(20241014);//version
			stream.Write((int)mCodeType);
			stream.Write(mHighSeismic);
			stream.Write(mUseOverstrength);
			stream.Write(mFy);
			stream.Write(mCheckFlexuralAsMin);
			stream.Write((short)mMinimumSteelOption);
			stream.Write(mUserRhoMin);
			stream.Write((short)mMinimumSteelPlacement);
			stream.Write((short)mUnitWidth);
			// Nested object writes itself; Read restores it through the
			// EnvironmentalStructureParameters(stream) constructor.
			mEnviroParameters.Write(stream);
			stream.Write(mNeglectSizeEffect);
			// Nullable values go through WriteNull and are read back with ReadNullDouble and
			// ReadNullInt32.
			mWallGroupAspectRatio.WriteNull(stream);
			mMaxSubGroup.WriteNull(stream);

			stream.Write(20241014);
		}

		public override void Read(BinaryReader stream, IReadReference project)
		{
			// Returns the version stored in the file and passes the current version, 20241014, to
			// the check.
			int version = ReadFile.CheckVersion(stream, nameof(ConcreteParameters), 20241014);

			if (version < 20170928)
				stream.ReadDouble();//this was the default Fc for slabs, concrete objects are not available in concrete params

			// Files older than 20180620 store no code, so the default code is used and no bytes
			// are read.
			mCodeType = version < 20180620? IXRARIX.Design.Members.Concrete.ConcreteCodes.Default
				: (IXRARIX.Design.Members.Concrete.ConcreteCodes.Specification)stream.ReadInt32();
			mHighSeismic = stream.ReadBoolean();
			mUseOverstrength = stream.ReadBoolean();
			mFy = stream.ReadDouble();

			// In pre-20170928 files the old beam block sits between Fy and the flexural flag, so
			// it must be consumed here to keep the stream aligned.
			if (version < 20170928)
				ReadOldBeamParams(stream, version);

			// Files before 20191007 carried slab reinforcement settings here; they are rebuilt
			// onto the project's read reference, not onto this object.
			if (version < 20191007)
			{
				ReadOldReinforcementParams(stream, version, project);
			}

			// The flag exists only in version 20180702 and from 20191010 on. For 20190101 no byte
			// is read and the flag is false.
			mCheckFlexuralAsMin = (version == 20180702 || version >= 20191010) ? stream.ReadBoolean() : false;
			mMinimumSteelOption = (MinimumSteelOption)stream.ReadInt16();
			// Older files hold an extra double here that is read and discarded.
			if(version < 20191007) stream.ReadDouble();//this was magic constant 0.75
			mUserRhoMin = stream.ReadDouble();
			mMinimumSteelPlacement = (MinimumSteelPlacement)stream.ReadInt16();
			mUnitWidth = (SlabUnitWidth)stream.ReadInt16();
			mEnviroParameters = version < 20191007? EnvironmentalStructureParameters.Default
				: new EnvironmentalStructureParameters(stream);

			// If MinimumSteelOption is set to Wall it should only be here if a bad design is imported
			// Cast it to UserSupplied with a ratio of 0.0025
			if(mMinimumSteelOption == MinimumSteelOption.Wall)
			{
				// A Wall option is replaced by a user-specified ratio of 0.0025, and the project
				// gets a warning so the user knows the setting changed.
				mMinimumSteelOption = MinimumSteelOption.UserSpecifiedRatio;
				mUserRhoMin = 0.0025;
				project.SetWarning("The Min. Steel Ratio design parameter has been set to 'User Specified' and a ratio of 0.0025 has been applied. Please check your results carefully.");
			}
			// Short-circuit: before 20240830 nothing is read and the value is false.
			mNeglectSizeEffect = version >= 20240830 && stream.ReadBoolean();

			// Each wall field is read only from the version that added it and stays null
			// otherwise.
			mWallGroupAspectRatio = version < 20241007 ? null : stream.ReadNullDouble();
			mMaxSubGroup = version < 20241014 ? null : stream.ReadNullInt32();

			// Checks the trailing version marker written at the end of Write.
			ReadFile.DoubleCheckVersion(stream, version);
		}

		/// <summary>
		/// Reads old beam values only to advance the stream; nothing is kept.
		/// </summary>
		private static void ReadOldBeamParams(BinaryReader stream, int version)
		{
			if (version >= 20160616)
				stream.ReadInt32();//this was the default design approach for beams, now a concrete only option is available

			stream.ReadDouble();//this was the default beam width, not a concrete parameter

			stream.ReadDouble();//this was the default bar size, now it is set in reinforcement instance
			stream.ReadDouble();//this was the default bar cover, now it is set in reinforcement instance

			stream.ReadInt16();//this was the default bar set

			stream.ReadDouble();//this was the default max aspect ratio
		}

		/// <summary>
		/// The project must actually be a ReadReference, since the cast throws otherwise. The
		/// values read build a SlabReinforcement with DesignApproach.Optimize.
		/// </summary>
		private static void ReadOldReinforcementParams(BinaryReader stream, int version, IReadReference project)
		{
			var readReference = (ReadReference)project;
			var hasCheckedFlexureAsMinimum = stream.ReadBoolean();
			if (version < 20160620)
				stream.ReadInt16(); //this was the reinforcement approach, only one approach is used now
			// Flags added in 20160620 are read only for that version and later; the && skips the
			// read and gives false for older files.
			var isSlabLessThan4Inches = version >= 20160620 && stream.ReadBoolean();
			var hasConsideredUnusedFlexureDesignToComputeShear = version >= 20160620 && stream.ReadBoolean();
			var hasPunchingReinforcementWithLargeDiameter = version >= 20160620 && stream.ReadBoolean();
			// A count-prefixed list of rebar sets. For versions up to 20160620 the sets pass
			// through an ordering by AreaPerInch before they are wrapped in OptimizationSets.
			var slabRebarSets = Enumerable.Range(0, stream.ReadInt32())
				.Select(i => new SlabRebarSet(stream))
				.MapIf(version <= 20160620, sets => sets.OrderBy(x => x.AreaPerInch))
				.Map(sets => new OptimizationSets(sets));
			var default1BarSize = stream.ReadDouble();
			var minimumMinCover = stream.ReadDouble();
			readReference.SlabReinforcement = new SlabReinforcement(hasCheckedFlexureAsMinimum,
				isSlabLessThan4Inches, hasConsideredUnusedFlexureDesignToComputeShear,
				hasPunchingReinforcementWithLargeDiameter, DesignApproach.Optimize, slabRebarSets, default1BarSize,
				minimumMinCover);
		}

		#endregion File IO

		#region Properties
		/// <summary>
		/// Display name looked up from the stored code.
		/// </summary>
		public string SpecificationName => IXRARIX.Design.Members.Concrete.ConcreteCodes.Name(mCodeType);
		/// <summary>
		/// Not stored in this object; it comes from the shared design parameters each time it is
		/// read.
		/// </summary>
		public double UnitySuccessLimit => IXRARIX.Design.Members.DesignParameters.GetPreferedSuccessLimit();
		public IXRARIX.Design.Members.Concrete.ConcreteCodes.Specification CodeType
		{
			get => mCodeType;
			set
			{
				CheckID();
				mCodeType = value;
			}
		}
		public bool HighSeismic
		{
			get => mHighSeismic;
			set
			{
				CheckID();
				mHighSeismic = value;
			}
		}
		public bool UseSeismicOverstrength
		{
			get => mUseOverstrength;
			set
			{
				CheckID();
				mUseOverstrength = value;
			}
		}
		public double Fy
		{
			get => mFy;
			set
			{
				CheckID();
				mFy = value;
			}
		}
		public bool CheckFlexuralAsMin
		{
			get => mCheckFlexuralAsMin;
			set
			{
				CheckID();
				mCheckFlexuralAsMin = value;
			}
		}

		public MinimumSteelOption MinimumSteelOption
		{
			get => mMinimumSteelOption;
			set
			{
				CheckID();
				mMinimumSteelOption = value;
			}
		}
		public double CustomRhoMin
		{
			get => mUserRhoMin;
			set
			{
				CheckID();
				mUserRhoMin = value;
			}
		}
		public MinimumSteelPlacement MinimumSteelPlacement
		{
			get => mMinimumSteelPlacement;
			set
			{
				CheckID();
				mMinimumSteelPlacement = value;
			}
		}

		public SlabUnitWidth UnitWidth
		{
			get => mUnitWidth;
			set
			{
				CheckID();
				mUnitWidth = value;
			}
		}

		public EnvironmentalStructureParameters EnviroParameters
		{
			get => mEnviroParameters;
			set
			{
				CheckID();
				mEnviroParameters = value;
			}
		}

		public bool NeglectSizeEffect
		{
			get => mNeglectSizeEffect;
			set
			{
				CheckID();
				mNeglectSizeEffect = value;
			}
		}

		/// <summary>
		/// Unit word used as the suffix by ShowQuantityPerUnitWidth.
		/// </summary>
		public string UnitWidthText => mUnitWidth == SlabUnitWidth.PerMeter ? "meter" : "ft";
		/// <summary>
		/// Converts an area per inch of width to area per foot (×12) or per meter (×39.3700787
		/// inches). For example, 0.02 per inch gives 0.24 per foot or about 0.787 per meter.
		/// </summary>
		public double QuantityPerUnitWidth(double areaPerInch) => mUnitWidth == SlabUnitWidth.PerMeter ? areaPerInch * 39.3700787 : areaPerInch * 12;
		/// <summary>
		/// Formats the converted value in small-area units, then appends "/" and the unit word.
		/// </summary>
		public string ShowQuantityPerUnitWidth(double areaPerInch) =>
			Unit.ShowWithUnit(QuantityPerUnitWidth(areaPerInch), ETUnit.AREA_SMALL_UNIT) + "/" + UnitWidthText;

		public double? WallGroupAspectRatio
		{
			get => mWallGroupAspectRatio;
			set
			{
				CheckID();
				mWallGroupAspectRatio = value;
			}
		}
	
		public int? MaxSubGroup
		{
			get => mMaxSubGroup;
			set
			{
				CheckID();
				mMaxSubGroup = value;
			}
		}
		#endregion Properties

		#region MISC
		/// <summary>
		/// Makes object for the UI.
		/// </summary>
		public UISlabParameters MakeUIObject(Concrete concrete) => new UISlabParameters(this, concrete);

		/// <summary>
		/// Builds a new UI object on each call and returns its report.
		/// </summary>
		public ReportCategory Report(Concrete concrete) => MakeUIObject(concrete).BuildReport();

		#endregion MISC
	}
}
