/*
 * A steel material with yield and tensile strengths and an ASTM designation, built from a
 * SteelBuilder; ToBuilder gives an editable copy.
 */
using IXRARIX.Data.Materials.Builders;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Materials
{
	public class Steel : Material, ISteel
	{
		/// <summary>
		/// ASTM A572 Grade 50, the usual steel of H-piles.
		/// </summary>
		public static readonly Steel Default = new SteelBuilder
		{
			Library = "IXRARIX",
			Name = "A572 Gr.50",
			ASTMDesignation = "A572",
			Fy = 50.0,
			Fu = 65.0,
			E = 29000.0,
			Nu = 0.3,
			Gamma = 490.0 / 1728000.0,
			Alpha = 6.5e-6,
			Color = IXRARIXColor.Silver
		}.ToMaterial() as Steel;

		public Steel( SteelBuilder b )
			: base( b )
		{
			Fy = b.Fy;
			Fu = b.Fu;
			ASTMDesignation = b.ASTMDesignation;
		}

		public double Fy { get; }
		public double Fu { get; }
		public string ASTMDesignation { get; }

		public override string TypeName => "Steel";

		public override MaterialBuilder ToBuilder() => new SteelBuilder( this );

		/// <summary>
		/// After the shared checks, Fy must be above zero and Fu at least Fy: Fy 50 with Fu 65
		/// passes, and Fy 50 with Fu 45 fails; a NaN in either value fails.
		/// </summary>
		public override string IsValid()
			=> base.IsValid() ?? (Fy > 0 && Fu >= Fy ? null : "Fy of " + Name + " must be positive and not above Fu.");
	}
}
