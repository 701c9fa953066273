namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// Elastic material of members and plates (kip and inch units).
	/// </summary>
	public class Material
	{
		/// <summary>
		/// The shear modulus G follows from E and nu when shearModulus is null.
		/// </summary>
		public Material(string name, double e, double nu, double alpha, double unitWeight, double? shearModulus)
		{
			Name = name;
			E = e;
			Nu = nu;
			Alpha = alpha;
			UnitWeight = unitWeight;
			G = shearModulus ?? e / (2.0 * (1.0 + nu));
		}

		public string Name { get; }

		public double E { get; }

		public double Nu { get; }

		/// <summary>
		/// Coefficient of thermal expansion.
		/// </summary>
		public double Alpha { get; }

		/// <summary>
		/// Weight per unit volume, for self weight.
		/// </summary>
		public double UnitWeight { get; }

		public double G { get; }
	}
}
