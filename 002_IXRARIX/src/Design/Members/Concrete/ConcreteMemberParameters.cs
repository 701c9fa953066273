/*
 * Holds a read-only copy of the column settings taken from a ConcreteParametersBuilder when it is
 * built; the builder's ToImmutable creates it, and later changes to the builder do not reach it
 * because every property is get-only.
 */
namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The fixed form of ConcreteParametersBuilder that the column checks read.
	/// </summary>
	public sealed class ConcreteMemberParameters : MemberParameters
	{
		public ConcreteMemberParameters(ConcreteParametersBuilder b)
			: base(b)
		{
			DesignType = b.DesignType;
			CodeType = b.CodeType;
			HighSeismic = b.HighSeismic;
			ColumnReinforcement = b.ColumnReinforcement;
			ColumnCover = b.ColumnCover;
			SpliceType = b.SpliceType;
			AllowSlender = b.AllowSlender;
			ParmeBeta = b.ParmeBeta;
			MagnifierZ = b.MagnifierZ;
			MagnifierY = b.MagnifierY;
		}

		public override MemberDesignType DesignType { get; }

		/// <summary>
		/// Concrete members are checked by factored strengths, so this is true whatever the builder
		/// held.
		/// </summary>
		public override bool IsStrengthDesign => true;

		public ConcreteCodes.Specification CodeType { get; }
		public bool HighSeismic { get; }
		public IColumnReinforcement ColumnReinforcement { get; }
		public double ColumnCover { get; }
		public SpliceType SpliceType { get; }
		public bool AllowSlender { get; }
		public double ParmeBeta { get; }
		public double MagnifierZ { get; }
		public double MagnifierY { get; }
	}
}
