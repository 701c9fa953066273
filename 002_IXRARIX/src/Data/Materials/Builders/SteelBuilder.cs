/*
 * Editable steel values: copies Fy, Fu and the ASTM designation from a Steel, and ToMaterial
 * builds a new Steel.
 */
namespace IXRARIX.Data.Materials.Builders
{
	public class SteelBuilder : MaterialBuilder
	{
		public SteelBuilder()
		{
		}

		public SteelBuilder( Steel s )
			: base( s )
		{
			Fy = s.Fy;
			Fu = s.Fu;
			ASTMDesignation = s.ASTMDesignation;
		}

		public double Fy { get; set; }
		public double Fu { get; set; }
		public string ASTMDesignation { get; set; }

		public override Material ToMaterial() => new Steel( this );
	}
}
