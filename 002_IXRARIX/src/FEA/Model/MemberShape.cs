namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// Section properties of a member about its local axes: I1 about local z (bending in the
	/// local x-y plane), I2 about local y; section moduli to the plus and minus extreme fibres;
	/// shear areas along local y and z, where zero ignores shear deformation.
	/// </summary>
	public class MemberShape
	{
		public MemberShape(double area, double i1, double i2, double j, double? cw, double s2Plus, double s2Minus, double s1Plus, double s1Minus, double shearAreaY, double shearAreaZ, string name)
		{
			Area = area;
			I1 = i1;
			I2 = i2;
			J = j;
			Cw = cw;
			S2Plus = s2Plus;
			S2Minus = s2Minus;
			S1Plus = s1Plus;
			S1Minus = s1Minus;
			ShearAreaY = shearAreaY;
			ShearAreaZ = shearAreaZ;
			Name = name;
		}

		public MemberShape(double area, double i1, double i2, double j, double? cw, double s2Plus, double s2Minus, double s1Plus, double s1Minus)
			: this(area, i1, i2, j, cw, s2Plus, s2Minus, s1Plus, s1Minus, 0.0, 0.0, null)
		{
		}

		public double Area { get; }

		public double I1 { get; }

		public double I2 { get; }

		public double J { get; }

		/// <summary>
		/// Warping constant; null when the shape does not give one.
		/// </summary>
		public double? Cw { get; }

		public double S2Plus { get; }

		public double S2Minus { get; }

		public double S1Plus { get; }

		public double S1Minus { get; }

		public double ShearAreaY { get; }

		public double ShearAreaZ { get; }

		public string Name { get; }

		/// <summary>
		/// Why the shape cannot be analysed, or null.
		/// </summary>
		internal string Problem()
		{
			if (Area <= 0.0)
			{
				return "has no area";
			}
			if (I1 <= 0.0 || I2 <= 0.0)
			{
				return "has no moment of inertia";
			}
			return J <= 0.0 ? "has no torsion constant" : null;
		}
	}
}
