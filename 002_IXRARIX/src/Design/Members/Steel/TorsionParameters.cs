/*
 * Holds whether warping torsion is analyzed and the torsional restraint at each member end as an
 * immutable value. It offers copy-on-change methods and a versioned binary form whose field order
 * Write and Read share.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Steel
{
	/// <summary>
	/// The advanced (warping) torsion option of steel members and their torsional end restraints.
	/// Immutable.
	/// </summary>
	public sealed class TorsionParameters
	{
		private const int Version = 20180515;

		/// <summary>
		/// By default warping torsion is off and both ends are pinned.
		/// </summary>
		public static TorsionParameters Default { get; } = new TorsionParameters(false, TorsionBC.Pinned, TorsionBC.Pinned);

		public TorsionParameters(bool performAdvancedTorsion, TorsionBC startBC, TorsionBC endBC)
		{
			PerformAdvancedTorsion = performAdvancedTorsion;
			StartBC = startBC;
			EndBC = endBC;
		}

		public bool PerformAdvancedTorsion { get; }
		public TorsionBC StartBC { get; }
		public TorsionBC EndBC { get; }

		/// <summary>
		/// Each With method returns a new instance and leaves the original unchanged.
		/// </summary>
		public TorsionParameters WithAdvancedTorsionCheck(bool value) => new TorsionParameters(value, StartBC, EndBC);
		public TorsionParameters WithStartBC(TorsionBC value) => new TorsionParameters(PerformAdvancedTorsion, value, EndBC);
		public TorsionParameters WithEndBC(TorsionBC value) => new TorsionParameters(PerformAdvancedTorsion, StartBC, value);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(PerformAdvancedTorsion);
			// Restraints are stored as their enum integers, so reordering TorsionBC would change
			// the meaning of saved data.
			stream.Write((int)StartBC);
			stream.Write((int)EndBC);
			stream.Write(Version);
		}

		public static TorsionParameters Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(TorsionParameters), Version);
			var result = new TorsionParameters(stream.ReadBoolean(), (TorsionBC)stream.ReadInt32(), (TorsionBC)stream.ReadInt32());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
