/*
 * Holds an optional effective length factor for one axis, where no override means K is 1, and
 * stores it as a versioned binary record.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.KFactors
{
	/// <summary>
	/// The effective length factor of one axis: null keeps the default of 1. Immutable.
	/// </summary>
	public sealed class KParameters
	{
		private const int Version = 20180515;

		public static KParameters Default { get; } = new KParameters(null);

		public KParameters(double? kOverride)
		{
			Override = kOverride;
		}

		public double? Override { get; }

		public double K => Override ?? 1.0;

		public KParameters WithOverride(double? kOverride) => new KParameters(kOverride);

		/// <summary>
		/// A null override compares false with zero, so only a given factor of zero or less fails.
		/// </summary>
		public string IsValid() => Override <= 0 ? "Effective length factors must be positive." : null;

		public void Write(BinaryWriter stream)
		{
			// The version is written before and after the value, and Read checks it at both ends.
			stream.Write(Version);
			Override.WriteNull(stream);
			stream.Write(Version);
		}

		public static KParameters Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(KParameters), Version);
			var result = new KParameters(stream.ReadNullDouble());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
