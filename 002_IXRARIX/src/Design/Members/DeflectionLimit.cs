using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members
{
	/// <summary>
	/// Deflection limits for one direction of a member, one per kind of serviceability
	/// combination: span ratios (360 for L/360) or lengths, as Type says. Immutable.
	/// </summary>
	public sealed class DeflectionLimit
	{
		private const int Version = 20180515;

		private readonly DeflectionType mType;
		private readonly ImmutableDictionary<DeflectionCaseType, double> mLimits;

		private DeflectionLimit(DeflectionType type, ImmutableDictionary<DeflectionCaseType, double> limits)
		{
			mType = type;
			mLimits = limits;
		}

		/// <summary>
		/// The usual limits: L/360 under live load, L/240 under wind or snow and under dead plus
		/// live, L/180 otherwise; or one inch for every case.
		/// </summary>
		public static DeflectionLimit PreferedLimit(bool isRatio)
		{
			var limits = isRatio
				? ImmutableDictionary<DeflectionCaseType, double>.Empty
					.Add(DeflectionCaseType.LiveOnly, 360).Add(DeflectionCaseType.WindOrSnow, 240)
					.Add(DeflectionCaseType.DeadPlusLive, 240).Add(DeflectionCaseType.Other, 180)
				: ImmutableDictionary<DeflectionCaseType, double>.Empty
					.Add(DeflectionCaseType.LiveOnly, 1.0).Add(DeflectionCaseType.WindOrSnow, 1.0)
					.Add(DeflectionCaseType.DeadPlusLive, 1.0).Add(DeflectionCaseType.Other, 1.0);
			return new DeflectionLimit(isRatio ? DeflectionType.RatioLocal : DeflectionType.LengthLocal, limits);
		}

		public DeflectionType Type => mType;

		public bool IsRatioLimit => DeflectionTypes.IsRatioLimit(mType);

		public double RawLimit(DeflectionCaseType caseType) => mLimits.TryGetValue(caseType, out var value) ? value : 0.0;

		public DeflectionLimit WithType(DeflectionType type) => new DeflectionLimit(type, mLimits);

		public DeflectionLimit WithLimit(DeflectionCaseType caseType, double value) => new DeflectionLimit(mType, mLimits.SetItem(caseType, value));

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write((int)mType);
			stream.Write(mLimits.Count);
			foreach (var pair in mLimits.OrderBy(p => p.Key))
			{
				stream.Write((int)pair.Key);
				stream.Write(pair.Value);
			}
			stream.Write(Version);
		}

		public static DeflectionLimit Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(DeflectionLimit), Version);
			var type = (DeflectionType)stream.ReadInt32();
			var limits = ImmutableDictionary<DeflectionCaseType, double>.Empty;
			int count = stream.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var caseType = (DeflectionCaseType)stream.ReadInt32();
				limits = limits.SetItem(caseType, stream.ReadDouble());
			}
			stream.DoubleCheckVersion(version);
			return new DeflectionLimit(type, limits);
		}
	}
}
