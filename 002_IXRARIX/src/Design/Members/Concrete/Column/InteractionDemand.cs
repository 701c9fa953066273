namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// An axial force (compression positive) and moments about z and y that a column section is
	/// checked for, as magnified for slenderness.
	/// </summary>
	public sealed class InteractionDemand
	{
		public InteractionDemand(double p, double mz, double my)
		{
			P = p;
			Mz = mz;
			My = my;
		}

		public double P { get; }

		public double Mz { get; }

		public double My { get; }
	}
}
