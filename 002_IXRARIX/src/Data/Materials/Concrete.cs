/*
 * A concrete material with specified strength f'c, built from a ConcreteBuilder; ToBuilder gives
 * an editable copy, and IsValid adds the f'c check to the shared checks.
 */
using System;
using IXRARIX.Data.Materials.Builders;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Materials
{
	public class Concrete : Material
	{
		/// <summary>
		/// Normal weight concrete of 4 ksi: E = 57000 √f'c (psi), 150 pcf.
		/// </summary>
		public static readonly Concrete Default = new ConcreteBuilder
		{
			Library = "IXRARIX",
			Name = "Concrete (F'c = 4 ksi)",
			Fc = 4.0,
			E = 57.0 * Math.Sqrt( 4000.0 ),
			Nu = 0.2,
			Gamma = 150.0 / 1728000.0,
			Alpha = 5.5e-6,
			Color = IXRARIXColor.LightGray
		}.ToMaterial() as Concrete;

		public Concrete( ConcreteBuilder b )
			: base( b )
		{
			Fc = b.Fc;
		}

		/// <summary>
		/// Specified compressive strength f'c.
		/// </summary>
		public double Fc { get; }

		public override string TypeName => "Concrete";

		public override MaterialBuilder ToBuilder() => new ConcreteBuilder( this );

		/// <summary>
		/// The shared checks run first, so a missing name or a bad modulus is reported before f'c;
		/// f'c must be strictly above zero, so zero or NaN fails.
		/// </summary>
		public override string IsValid()
			=> base.IsValid() ?? (Fc > 0 ? null : "F'c of " + Name + " must be positive.");
	}
}
