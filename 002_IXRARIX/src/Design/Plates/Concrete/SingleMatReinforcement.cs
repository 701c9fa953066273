namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// One mat of bars at the bottom cover; it takes the tension of both faces, with a small
	/// effective depth when the top face is in tension. Immutable.
	/// </summary>
	public sealed class SingleMatReinforcement : ISlabReinforcement
	{
		public static SingleMatReinforcement Default { get; } = new SingleMatReinforcement(ReinforcingMat.FoursAtTwelve, 3.0, 60.0);

		public SingleMatReinforcement(ReinforcingMat mat, double bottomCover, double fy)
		{
			Mat = mat;
			BottomCover = bottomCover;
			Fy = fy;
		}

		public ReinforcingMat Mat { get; }

		public double BottomCover { get; }

		public double Fy { get; }

		public bool IsSingleMat => true;

		public SingleMatReinforcement WithMat(ReinforcingMat mat) => new SingleMatReinforcement(mat, BottomCover, Fy);

		public SingleMatReinforcement WithBottomCover(double cover) => new SingleMatReinforcement(Mat, cover, Fy);

		public SingleMatReinforcement WithFy(double fy) => new SingleMatReinforcement(Mat, BottomCover, fy);

		public SlabRebarSet GetBars(int face, bool x) => Mat.Bars(x);

		/// <summary>
		/// The bars' height above the bottom is the cover plus their offset in the mat: the depth
		/// for top tension (from the bottom) is that, for bottom tension the thickness less that.
		/// </summary>
		public double D(int face, bool x, double thickness)
		{
			double height = BottomCover + Mat.Offset(x, false);
			return face > 0 ? height : thickness - height;
		}

		public double MinD(bool topTension, double thickness) => System.Math.Min(D(topTension ? 1 : -1, true, thickness), D(topTension ? 1 : -1, false, thickness));

		public ISlabReinforcement WithBars(int face, bool x, SlabRebarSet bars) => WithMat(Mat.WithBars(x, bars));

		public string Error() =>
			Fy <= 0 ? "Reinforcement Fy must be positive."
			: BottomCover <= 0 ? "The bottom cover must be positive."
			: Mat.X.Spacing <= 0 || Mat.Y.Spacing <= 0 ? "Bar spacing must be positive."
			: null;

		public override bool Equals(object obj) => obj is SingleMatReinforcement other && other.Mat.Equals(Mat) && other.BottomCover.Equals(BottomCover) && other.Fy.Equals(Fy);

		public override int GetHashCode() => Mat.GetHashCode();
	}
}
