/*
 * Maps adjustment factors to user choices and stores only the factors that were set; a missing
 * factor reads as Calculate. Write and Read use a versioned, count-prefixed list of factor, option
 * and optional value.
 */
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The use of every adjustment factor; one not listed is calculated. Immutable.
	/// </summary>
	public sealed class CFactors
	{
		private const int Version = 20180515;

		private readonly ImmutableDictionary<CFactor, CFactorInfo> mInfos;

		public static CFactors Default { get; } = new CFactors(ImmutableDictionary<CFactor, CFactorInfo>.Empty);

		private CFactors(ImmutableDictionary<CFactor, CFactorInfo> infos)
		{
			mInfos = infos;
		}

		public CFactorInfo Info(CFactor factor) => mInfos.TryGetValue(factor, out var info) ? info : CFactorInfo.Calculate;

		public bool IsFactorOverriden(CFactor factor) => Info(factor).UseOption == CFactorOption.Override;

		/// <summary>
		/// SetItem replaces an earlier entry for the same factor. Any CFactorInfo may be stored
		/// here, including Calculate or Ignore.
		/// </summary>
		public CFactors WithOverride(CFactor factor, CFactorInfo info) => new CFactors(mInfos.SetItem(factor, info));

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(mInfos.Count);
			// Sorting by factor makes equal contents write the same bytes whatever the
			// dictionary's enumeration order.
			foreach (var pair in mInfos.OrderBy(p => p.Key))
			{
				stream.Write((int)pair.Key);
				stream.Write((int)pair.Value.UseOption);
				pair.Value.Value.WriteNull(stream);
			}
			stream.Write(Version);
		}

		public static CFactors Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(CFactors), Version);
			var infos = ImmutableDictionary<CFactor, CFactorInfo>.Empty;
			int count = stream.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				var factor = (CFactor)stream.ReadInt32();
				var option = (CFactorOption)stream.ReadInt32();
				double? value = stream.ReadNullDouble();
				// An override with no stored value reads back as 1.0, and a repeated factor keeps
				// its last entry.
				infos = infos.SetItem(factor, option == CFactorOption.Override ? CFactorInfo.Override(value ?? 1.0) : option == CFactorOption.Ignore ? CFactorInfo.Ignore : CFactorInfo.Calculate);
			}
			stream.DoubleCheckVersion(version);
			return new CFactors(infos);
		}
	}
}
