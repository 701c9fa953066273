/*
 * Editable concrete values: copies f'c from a Concrete, and ToMaterial builds a new Concrete from
 * them.
 */
namespace IXRARIX.Data.Materials.Builders
{
	public class ConcreteBuilder : MaterialBuilder
	{
		public ConcreteBuilder()
		{
		}

		public ConcreteBuilder( Concrete c )
			: base( c )
		{
			Fc = c.Fc;
		}

		public double Fc { get; set; }

		public override Material ToMaterial() => new Concrete( this );
	}
}
