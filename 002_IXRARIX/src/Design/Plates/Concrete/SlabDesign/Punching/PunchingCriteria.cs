using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign.Punching
{
	/// <summary>
	/// The settings of punching checks: code, seismic and size effect options, the slab
	/// concrete, the largest length over thickness of a wall that joins punching groups (null:
	/// walls join none) and the largest group whose subgroups are also checked (null: none are).
	/// </summary>
	public sealed class PunchingCriteria
	{
		public PunchingCriteria(ConcreteCodes.Specification codeType, bool highSeismic, bool neglectSizeEffect, Data.Materials.Concrete concrete, double? wallGroupAspectRatio, int? maxSubGroup)
		{
			CodeType = codeType;
			HighSeismic = highSeismic;
			NeglectSizeEffect = neglectSizeEffect;
			Concrete = concrete;
			WallGroupAspectRatio = wallGroupAspectRatio;
			MaxSubGroup = maxSubGroup;
		}

		public ConcreteCodes.Specification CodeType { get; }

		/// <summary>
		/// The strength reduction factor of two-way shear does not change with it.
		/// </summary>
		public bool HighSeismic { get; }

		public bool NeglectSizeEffect { get; }
		public Data.Materials.Concrete Concrete { get; }
		public double? WallGroupAspectRatio { get; }
		public int? MaxSubGroup { get; }
	}
}
