namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The stirrup of a beam: bar size, number of vertical legs, yield stress and whether it is
	/// closed (as torsion needs). Immutable.
	/// </summary>
	public sealed class Stirrup
	{
		public static Stirrup Default { get; } = new Stirrup(RebarSize.REBAR_3, 2, 60.0, true);

		public Stirrup(RebarSize size, int legs, double fy, bool areClosed)
		{
			Size = size;
			Legs = legs;
			Fy = fy;
			AreClosed = areClosed;
		}

		public RebarSize Size { get; }
		public int Legs { get; }
		public double Fy { get; }
		public bool AreClosed { get; }

		/// <summary>
		/// The shear area of one stirrup (all legs).
		/// </summary>
		public double Av => Legs * Size.RebarArea();

		public Stirrup WithSize(RebarSize size) => new Stirrup(size, Legs, Fy, AreClosed);
		public Stirrup WithLegs(int legs) => new Stirrup(Size, legs, Fy, AreClosed);
		public Stirrup WithFy(double fy) => new Stirrup(Size, Legs, fy, AreClosed);
		public Stirrup WithClosed(bool closed) => new Stirrup(Size, Legs, Fy, closed);
	}
}
