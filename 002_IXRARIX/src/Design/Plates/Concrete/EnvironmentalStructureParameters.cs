/*
 * Holds the ACI 350 exposure, load factor ratio and movement joint spacing. It reads and writes
 * these to a binary stream, with the fields framed by the version number before and after. Copies
 * with one field changed come from the With methods, and IsValid reports the first broken rule as
 * text. Equality compares the three values, so == and != give value equality.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// The ACI 350 inputs of environmental engineering structures: the exposure, the ratio of
	/// factored to service loads (gamma in the durability factor Sd) and the distance between
	/// movement joints (which sets the shrinkage steel). Immutable.
	/// </summary>
	public sealed class EnvironmentalStructureParameters
	{
		/// <summary>
		/// Written at both ends of each record. The reader checks it before and after the fields,
		/// so a change to the field layout must go along with this value.
		/// </summary>
		private const int Version = 20191007;

		public static EnvironmentalStructureParameters Default { get; } = new EnvironmentalStructureParameters(EnvironmentalExposure.Normal, 1.4, 480.0);

		public EnvironmentalStructureParameters(EnvironmentalExposure exposure, double loadFactorRatio, double movementJointSpacing)
		{
			Exposure = exposure;
			LoadFactorRatio = loadFactorRatio;
			MovementJointSpacing = movementJointSpacing;
		}

		public EnvironmentalStructureParameters(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(EnvironmentalStructureParameters), Version);
			// Reads the exposure as Int16 to match Write's cast to short. The reads must stay in
			// Write's exact order.
			Exposure = (EnvironmentalExposure)stream.ReadInt16();
			LoadFactorRatio = stream.ReadDouble();
			MovementJointSpacing = stream.ReadDouble();
			stream.DoubleCheckVersion(version);
		}

		public EnvironmentalExposure Exposure { get; }

		public double LoadFactorRatio { get; }

		public double MovementJointSpacing { get; }

		public EnvironmentalStructureParameters WithExposure(EnvironmentalExposure exposure) => new EnvironmentalStructureParameters(exposure, LoadFactorRatio, MovementJointSpacing);

		public EnvironmentalStructureParameters WithLoadFactorRatio(double ratio) => new EnvironmentalStructureParameters(Exposure, ratio, MovementJointSpacing);

		public EnvironmentalStructureParameters WithMovementJointSpacing(double spacing) => new EnvironmentalStructureParameters(Exposure, LoadFactorRatio, spacing);

		/// <summary>
		/// Checks the rules in order and returns only the first message; null means valid. For
		/// example, a ratio of 0.9 with a spacing of 0 gives only the ratio message.
		/// </summary>
		public string IsValid() =>
			LoadFactorRatio < 1.0 ? "The ratio of factored to service loads must be at least 1."
			: MovementJointSpacing <= 0 ? "The distance between movement joints must be positive."
			: null;

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write((short)Exposure);
			stream.Write(LoadFactorRatio);
			stream.Write(MovementJointSpacing);
			stream.Write(Version);
		}

		public override bool Equals(object obj) => obj is EnvironmentalStructureParameters other && other.Exposure == Exposure
			&& other.LoadFactorRatio.Equals(LoadFactorRatio) && other.MovementJointSpacing.Equals(MovementJointSpacing);

		/// <summary>
		/// XORs the three field hashes. Objects that are equal under Equals compare the same
		/// fields, so they always hash alike.
		/// </summary>
		public override int GetHashCode() => Exposure.GetHashCode() ^ LoadFactorRatio.GetHashCode() ^ MovementJointSpacing.GetHashCode();

		/// <summary>
		/// Two nulls are equal through ReferenceEquals. When the left side is null and the right is
		/// not, the result is false without calling Equals.
		/// </summary>
		public static bool operator ==(EnvironmentalStructureParameters a, EnvironmentalStructureParameters b) => ReferenceEquals(a, b) || (a is object && a.Equals(b));

		public static bool operator !=(EnvironmentalStructureParameters a, EnvironmentalStructureParameters b) => !(a == b);
	}
}
