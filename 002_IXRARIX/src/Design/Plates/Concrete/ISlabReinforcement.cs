namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// The bars of a slab. A face of 1 is the top (positive bending, as the program's bar layers
	/// name it, puts it in tension), -1 the bottom; x picks the bars along global X.
	/// </summary>
	public interface ISlabReinforcement
	{
		double Fy { get; }

		bool IsSingleMat { get; }

		/// <summary>
		/// The bars that take tension on that face.
		/// </summary>
		SlabRebarSet GetBars(int face, bool x);

		/// <summary>
		/// The effective depth of those bars in a slab of that thickness.
		/// </summary>
		double D(int face, bool x, double thickness);

		/// <summary>
		/// The smaller effective depth of the X and Y bars with the top face in tension (topTension
		/// true) or the bottom face.
		/// </summary>
		double MinD(bool topTension, double thickness);

		/// <summary>
		/// The same reinforcement with other bars in that face and direction.
		/// </summary>
		ISlabReinforcement WithBars(int face, bool x, SlabRebarSet bars);

		/// <summary>
		/// Null when the reinforcement can be built; otherwise why not.
		/// </summary>
		string Error();
	}
}
