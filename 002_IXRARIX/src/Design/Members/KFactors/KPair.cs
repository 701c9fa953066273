namespace IXRARIX.Design.Members.KFactors
{
	/// <summary>
	/// Effective length factors of a member about its local y and z axes and in torsion (x). A
	/// tension flag marks an axis whose slenderness is held to the tension limit.
	/// </summary>
	public sealed class KPair
	{
		public static KPair One { get; } = new KPair(1.0, false, 1.0, false);

		public KPair(double ky, bool isYTension, double kz, bool isZTension)
			: this(ky, isYTension, kz, isZTension, 1.0)
		{
		}

		public KPair(double ky, bool isYTension, double kz, bool isZTension, double kx)
		{
			Ky = ky;
			IsYTension = isYTension;
			Kz = kz;
			IsZTension = isZTension;
			Kx = kx;
		}

		public double Ky { get; }
		public bool IsYTension { get; }
		public double Kz { get; }
		public bool IsZTension { get; }
		public double Kx { get; }
	}
}
