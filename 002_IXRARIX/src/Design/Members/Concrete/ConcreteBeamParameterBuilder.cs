/*
 * Gives ConcreteBeamParameters a mutable copy for editing and the binary form it is saved in. One
 * constructor copies every property from a parameters object, and the other reads them from a
 * stream. ToImmutable turns the edited values back into parameters. Write and the stream
 * constructor must list the fields in the same order, between a leading and a trailing version.
 */
using System.IO;
using IXRARIX.Core.Interfaces;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The editable form of ConcreteBeamParameters, and its file form.
	/// </summary>
	public sealed class ConcreteBeamParameterBuilder
	{
		private const int Version = 20180618;

		public ConcreteBeamParameterBuilder(ConcreteBeamParameters p)
		{
			UnitySuccessLimit = p.UnitySuccessLimit;
			UseSeismicOverstrength = p.UseSeismicOverstrength;
			LiveLoadReduction = p.LiveLoadReduction;
			StrongLimit = p.StrongLimit;
			WeakLimit = p.WeakLimit;
			SizeConstraints = p.SizeConstraints;
			CodeType = p.CodeType;
			HighSeismic = p.HighSeismic;
			MetricRebarSizes = p.MetricRebarSizes;
			Cover = p.Cover;
			BeamSpacing = p.BeamSpacing;
			FramingSizeAtStart = p.FramingSizeAtStart;
			FramingSizeAtEnd = p.FramingSizeAtEnd;
			IgnoreShearFromStartToD = p.IgnoreShearFromStartToD;
			IgnoreShearFromDToEnd = p.IgnoreShearFromDToEnd;
			Reinforcement = p.Reinforcement;
			Stirrups = p.Stirrups;
			CheckLevel = p.CheckLevel;
		}

		/// <summary>
		/// Reads each field in the order Write writes it; moving or adding a field in one must be
		/// matched in the other.
		/// </summary>
		public ConcreteBeamParameterBuilder(BinaryReader stream)
		{
			int version = stream.CheckVersion(nameof(ConcreteBeamParameterBuilder), Version);
			UnitySuccessLimit = stream.ReadDouble();
			UseSeismicOverstrength = stream.ReadBoolean();
			// The nullable fields are read with the ReadNull helpers that match the WriteNull
			// calls in Write.
			LiveLoadReduction = stream.ReadNullDouble();
			StrongLimit = ReadFile.ReadNull(() => DeflectionLimit.Read(stream), stream);
			WeakLimit = ReadFile.ReadNull(() => DeflectionLimit.Read(stream), stream);
			// Size constraints, cover, reinforcement and stirrups read their own records, at the
			// same places where Write writes them.
			SizeConstraints = SizeConstraint.Read(stream);
			// Enums are stored as their integer values, so reordering their members would change
			// what saved files read back as.
			CodeType = (ConcreteCodes.Specification)stream.ReadInt32();
			HighSeismic = stream.ReadBoolean();
			MetricRebarSizes = stream.ReadBoolean();
			Cover = ConcreteBeamCover.Read(stream);
			BeamSpacing = stream.ReadDouble();
			FramingSizeAtStart = stream.ReadDouble();
			FramingSizeAtEnd = stream.ReadDouble();
			IgnoreShearFromStartToD = stream.ReadBoolean();
			IgnoreShearFromDToEnd = stream.ReadBoolean();
			Reinforcement = BeamReinforcement.Read(stream);
			Stirrups = ShearReinforcement.Read(stream);
			CheckLevel = (CheckLevel)stream.ReadInt32();
			stream.DoubleCheckVersion(version);
		}

		public double UnitySuccessLimit { get; set; }
		public bool UseSeismicOverstrength { get; set; }
		public double? LiveLoadReduction { get; set; }
		public DeflectionLimit StrongLimit { get; set; }
		public DeflectionLimit WeakLimit { get; set; }
		public SizeConstraint SizeConstraints { get; set; }
		public ConcreteCodes.Specification CodeType { get; set; }
		public bool HighSeismic { get; set; }
		public bool MetricRebarSizes { get; set; }
		public ConcreteBeamCover Cover { get; set; }
		public double BeamSpacing { get; set; }
		public double FramingSizeAtStart { get; set; }
		public double FramingSizeAtEnd { get; set; }
		public bool IgnoreShearFromStartToD { get; set; }
		public bool IgnoreShearFromDToEnd { get; set; }
		public BeamReinforcement Reinforcement { get; set; }
		public ShearReinforcement Stirrups { get; set; }
		public CheckLevel CheckLevel { get; set; }

		/// <summary>
		/// Builds new parameters from the current values; the parameters constructor replaces a
		/// null SizeConstraints with SizeConstraint.None.
		/// </summary>
		public ConcreteBeamParameters ToImmutable() => new ConcreteBeamParameters(UnitySuccessLimit, UseSeismicOverstrength, LiveLoadReduction,
			StrongLimit, WeakLimit, SizeConstraints, CodeType, HighSeismic, MetricRebarSizes, Cover, BeamSpacing, FramingSizeAtStart, FramingSizeAtEnd,
			IgnoreShearFromStartToD, IgnoreShearFromDToEnd, Reinforcement, Stirrups, CheckLevel);

		public void Write(BinaryWriter stream)
		{
			stream.Write(Version);
			stream.Write(UnitySuccessLimit);
			stream.Write(UseSeismicOverstrength);
			// Nullable values go through WriteNull, which the stream constructor pairs with
			// ReadNullDouble and ReadNull.
			LiveLoadReduction.WriteNull(stream);
			ReadFile.WriteNull(StrongLimit, () => StrongLimit.Write(stream), stream);
			ReadFile.WriteNull(WeakLimit, () => WeakLimit.Write(stream), stream);
			SizeConstraints.Write(stream);
			stream.Write((int)CodeType);
			stream.Write(HighSeismic);
			stream.Write(MetricRebarSizes);
			Cover.Write(stream);
			stream.Write(BeamSpacing);
			stream.Write(FramingSizeAtStart);
			stream.Write(FramingSizeAtEnd);
			stream.Write(IgnoreShearFromStartToD);
			stream.Write(IgnoreShearFromDToEnd);
			Reinforcement.Write(stream);
			Stirrups.Write(stream);
			stream.Write((int)CheckLevel);
			stream.Write(Version);
		}
	}
}
