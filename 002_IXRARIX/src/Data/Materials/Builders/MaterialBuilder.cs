/*
 * Holds the shared material values in settable form for editing; each subclass adds its own
 * values, and its ToMaterial hands the builder to the material's constructor, which copies each
 * value.
 */
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Materials.Builders
{
	/// <summary>
	/// Editable values of a material; ToMaterial makes the immutable material.
	/// </summary>
	public abstract class MaterialBuilder
	{
		protected MaterialBuilder()
		{
		}

		/// <summary>
		/// Copies every shared value, so editing the builder and calling ToMaterial gives an
		/// altered copy while the material it came from stays as it was.
		/// </summary>
		protected MaterialBuilder( Material m )
		{
			Library = m.Library;
			Name = m.Name;
			E = m.E;
			Nu = m.Nu;
			Gamma = m.Gamma;
			Alpha = m.Alpha;
			Color = m.Color;
			IsCustom = m.IsCustom;
		}

		public string Library { get; set; }
		public string Name { get; set; }
		public double E { get; set; }
		public double Nu { get; set; }
		public double Gamma { get; set; }
		public double Alpha { get; set; }
		public IXRARIXColor Color { get; set; }
		public bool IsCustom { get; set; }

		public abstract Material ToMaterial();
	}
}
