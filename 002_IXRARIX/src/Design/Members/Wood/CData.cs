/*
 * Groups the wood service conditions and the per-factor user choices into one immutable value. New
 * values come only from Default, the With methods or Read, because the constructor is private.
 * Each With method copies the other four fields. The binary form nests the CFactors block, with
 * its own version markers, between this class's markers.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// The service conditions behind the adjustment factors, and the use of each factor.
	/// Immutable.
	/// </summary>
	public sealed class CData
	{
		private const int Version = 20180515;

		/// <summary>
		/// Defaults to dry conditions, up to 100F, seasoned, the slenderness limit of 50, and every
		/// adjustment factor calculated.
		/// </summary>
		public static CData Default { get; } = new CData(WoodMoisture.Dry, WoodTemp.UpTo100F, WoodKM.Seasoned, false, CFactors.Default);

		private CData(WoodMoisture moisture, WoodTemp temperature, WoodKM km, bool slendernessLimitIncrease, CFactors factors)
		{
			MoistureCondition = moisture;
			Temperature = temperature;
			KM = km;
			SlendernessLimitIncrease = slendernessLimitIncrease;
			Factors = factors;
		}

		public WoodMoisture MoistureCondition { get; }
		public WoodTemp Temperature { get; }
		public WoodKM KM { get; }

		/// <summary>
		/// Allows le/d up to 75 (during construction) instead of 50 (NDS 3.7.1.4).
		/// </summary>
		public bool SlendernessLimitIncrease { get; }

		public CFactors Factors { get; }

		public CData WithMoisture(WoodMoisture value) => new CData(value, Temperature, KM, SlendernessLimitIncrease, Factors);
		public CData WithTemperature(WoodTemp value) => new CData(MoistureCondition, value, KM, SlendernessLimitIncrease, Factors);
		public CData WithKM(WoodKM value) => new CData(MoistureCondition, Temperature, value, SlendernessLimitIncrease, Factors);
		public CData WithSlendernessLimitIncrease(bool value) => new CData(MoistureCondition, Temperature, KM, value, Factors);
		public CData WithFactors(CFactors value) => new CData(MoistureCondition, Temperature, KM, SlendernessLimitIncrease, value);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write((int)MoistureCondition);
			stream.Write((int)Temperature);
			stream.Write((int)KM);
			stream.Write(SlendernessLimitIncrease);
			Factors.Write(stream);
			stream.Write(Version);
		}

		public static CData Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(CData), Version);
			// Arguments evaluate left to right, so the three enum integers, the flag and then the
			// nested CFactors block are read in Write's order before the closing marker is
			// checked.
			var result = new CData((WoodMoisture)stream.ReadInt32(), (WoodTemp)stream.ReadInt32(), (WoodKM)stream.ReadInt32(), stream.ReadBoolean(), CFactors.Read(stream));
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
