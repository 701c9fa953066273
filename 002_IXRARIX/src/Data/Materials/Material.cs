using IXRARIX.Data.Materials.Builders;
using IXRARIX.Data.Preferences;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// An immutable material in kip and inch units. Library materials are found by their path
	/// "library\type\name"; edited copies are marked custom.
	/// </summary>
	public abstract class Material : IMaterial
	{
		protected Material( MaterialBuilder b )
		{
			Library = b.Library;
			Name = b.Name;
			E = b.E;
			Nu = b.Nu;
			Gamma = b.Gamma;
			Alpha = b.Alpha;
			Color = b.Color;
			IsCustom = b.IsCustom;
		}

		public string Library { get; }
		public string Name { get; }
		public string ShortName => Name;
		public double E { get; }
		public double Nu { get; }
		public double Gamma { get; }
		public double Alpha { get; }
		public IXRARIXColor Color { get; }
		public bool IsCustom { get; }

		/// <summary>
		/// The folder of the type in a library path, as "Concrete".
		/// </summary>
		public abstract string TypeName { get; }

		public string Path => Library + "\\" + TypeName + "\\" + Name;

		public abstract MaterialBuilder ToBuilder();

		/// <summary>
		/// Null when the values can describe a material, otherwise the first problem. A unit weight
		/// of zero is allowed: it leaves out self weight.
		/// </summary>
		public virtual string IsValid()
		{
			if( string.IsNullOrWhiteSpace( Name ) )
				return "A material needs a name.";
			if( !(E > 0) )
				return "The modulus of elasticity of " + Name + " must be positive.";
			if( !(Nu >= 0 && Nu < 0.5) )
				return "Poisson's ratio of " + Name + " must be at least 0 and less than 0.5.";
			if( !(Gamma >= 0) )
				return "The unit weight of " + Name + " cannot be negative.";
			if( !(Alpha >= 0) )
				return "The thermal coefficient of " + Name + " cannot be negative.";
			return null;
		}

		public override string ToString() => Path;
	}
}
