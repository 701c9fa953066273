/*
 * Holds a wood member's bolt holes, multi-piece lamination flag and end notch data as an immutable
 * value. Changes go through the With methods, each copying the six other fields into a new
 * instance. The versioned binary form writes and reads the seven fields in constructor order.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Wood
{
	/// <summary>
	/// Details of a wood member's make-up: bolt holes at one section (through the width), multiple
	/// piece laminations, and end notches. Immutable.
	/// </summary>
	public sealed class ConfigurationParameters
	{
		private const int Version = 20180515;

		/// <summary>
		/// Defaults to no bolt-hole reduction, one hole of 0.8125 diameter, single-piece
		/// laminations, and no notch with zero depth and offset.
		/// </summary>
		public static ConfigurationParameters Default { get; } = new ConfigurationParameters(false, 1, 0.8125, false, NotchType.None, 0.0, 0.0);

		private ConfigurationParameters(bool useBoltHoleReduction, int numBolts, double boltHoleDiameter, bool hasMultiPieceLams, NotchType notchType, double notchDepth, double notchOffset)
		{
			UseBoltHoleReduction = useBoltHoleReduction;
			NumBolts = numBolts;
			BoltHoleDiameter = boltHoleDiameter;
			HasMultiPieceLams = hasMultiPieceLams;
			NotchType = notchType;
			NotchDepth = notchDepth;
			NotchOffset = notchOffset;
		}

		/// <summary>
		/// NumBolts and BoltHoleDiameter are kept when this is false; WoodMemberChecker.NetArea
		/// reads them only when it is true.
		/// </summary>
		public bool UseBoltHoleReduction { get; }
		/// <summary>
		/// WoodMemberChecker subtracts NumBolts × BoltHoleDiameter × width from the gross area. For
		/// example, 2 holes of 0.8125 in a 3.5 by 11.25 rectangle leave 39.375 − 5.6875 = 33.6875.
		/// </summary>
		public int NumBolts { get; }
		public double BoltHoleDiameter { get; }
		public bool HasMultiPieceLams { get; }
		public NotchType NotchType { get; }
		public double NotchDepth { get; }
		public double NotchOffset { get; }

		public ConfigurationParameters WithBoltHoleReduction(bool value) => new ConfigurationParameters(value, NumBolts, BoltHoleDiameter, HasMultiPieceLams, NotchType, NotchDepth, NotchOffset);
		public ConfigurationParameters WithNumBolts(int value) => new ConfigurationParameters(UseBoltHoleReduction, value, BoltHoleDiameter, HasMultiPieceLams, NotchType, NotchDepth, NotchOffset);
		public ConfigurationParameters WithBoltHoleDiameter(double value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, value, HasMultiPieceLams, NotchType, NotchDepth, NotchOffset);
		public ConfigurationParameters WithMultiPieceLams(bool value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, value, NotchType, NotchDepth, NotchOffset);
		public ConfigurationParameters WithNotchType(NotchType value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, HasMultiPieceLams, value, NotchDepth, NotchOffset);
		public ConfigurationParameters WithNotchDepth(double value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, HasMultiPieceLams, NotchType, value, NotchOffset);
		public ConfigurationParameters WithNotchOffset(double value) => new ConfigurationParameters(UseBoltHoleReduction, NumBolts, BoltHoleDiameter, HasMultiPieceLams, NotchType, NotchDepth, value);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(UseBoltHoleReduction);
			stream.Write(NumBolts);
			stream.Write(BoltHoleDiameter);
			stream.Write(HasMultiPieceLams);
			// The notch type is stored as its enum integer, so NotchType's member order is part of
			// the saved format.
			stream.Write((int)NotchType);
			stream.Write(NotchDepth);
			stream.Write(NotchOffset);
			stream.Write(Version);
		}

		public static ConfigurationParameters Read(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(ConfigurationParameters), Version);
			// Arguments evaluate left to right, reading bool, int, double, bool, notch integer,
			// double, double in the order Write emits them.
			var result = new ConfigurationParameters(stream.ReadBoolean(), stream.ReadInt32(), stream.ReadDouble(), stream.ReadBoolean(), (NotchType)stream.ReadInt32(), stream.ReadDouble(), stream.ReadDouble());
			stream.DoubleCheckVersion(version);
			return result;
		}
	}
}
