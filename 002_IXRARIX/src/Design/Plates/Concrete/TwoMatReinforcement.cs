/*
 * Describes two-mat slab reinforcement as an immutable value: each With method returns a new copy
 * with one part changed. A positive face selects the top mat, and zero or a negative face selects
 * the bottom. D measures effective depth from that face inward, by the cover plus the mat's offset
 * for the chosen direction. MinD takes the smaller of the X and Y depths on the tension face, and
 * Error reports the first invalid input it finds.
 */
namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// A top mat at the top cover and a bottom mat at the bottom cover. Immutable.
	/// </summary>
	public sealed class TwoMatReinforcement : ISlabReinforcement
	{
		/// <summary>
		/// The bottom mat has the same bars, with X not on top.
		/// </summary>
		public static TwoMatReinforcement Default { get; } = new TwoMatReinforcement(ReinforcingMat.FoursAtTwelve, ReinforcingMat.FoursAtTwelve.WithXOnTop(false), 1.5, 3.0, 60.0);

		public TwoMatReinforcement(ReinforcingMat topMat, ReinforcingMat bottomMat, double topCover, double bottomCover, double fy)
		{
			TopMat = topMat;
			BottomMat = bottomMat;
			TopCover = topCover;
			BottomCover = bottomCover;
			Fy = fy;
		}

		public ReinforcingMat TopMat { get; }
		public ReinforcingMat BottomMat { get; }
		public double TopCover { get; }
		public double BottomCover { get; }
		public double Fy { get; }

		public bool IsSingleMat => false;

		public TwoMatReinforcement WithTopMat(ReinforcingMat mat) => new TwoMatReinforcement(mat, BottomMat, TopCover, BottomCover, Fy);
		public TwoMatReinforcement WithBottomMat(ReinforcingMat mat) => new TwoMatReinforcement(TopMat, mat, TopCover, BottomCover, Fy);
		public TwoMatReinforcement WithTopCover(double cover) => new TwoMatReinforcement(TopMat, BottomMat, cover, BottomCover, Fy);
		public TwoMatReinforcement WithBottomCover(double cover) => new TwoMatReinforcement(TopMat, BottomMat, TopCover, cover, Fy);
		public TwoMatReinforcement WithFy(double fy) => new TwoMatReinforcement(TopMat, BottomMat, TopCover, BottomCover, fy);

		public SlabRebarSet GetBars(int face, bool x) => (face > 0 ? TopMat : BottomMat).Bars(x);

		/// <summary>
		/// For example, thickness 12, top cover 1.5 and a top-mat offset of 0.3 give d = 10.2.
		/// </summary>
		public double D(int face, bool x, double thickness) =>
			face > 0 ? thickness - TopCover - TopMat.Offset(x, true) : thickness - BottomCover - BottomMat.Offset(x, false);

		public double MinD(bool topTension, double thickness) => System.Math.Min(D(topTension ? 1 : -1, true, thickness), D(topTension ? 1 : -1, false, thickness));

		public ISlabReinforcement WithBars(int face, bool x, SlabRebarSet bars) =>
			face > 0 ? WithTopMat(TopMat.WithBars(x, bars)) : WithBottomMat(BottomMat.WithBars(x, bars));

		/// <summary>
		/// Tests run in order Fy, covers, spacings, so only the first problem is reported; null
		/// means none was found.
		/// </summary>
		public string Error() =>
			Fy <= 0 ? "Reinforcement Fy must be positive."
			: TopCover <= 0 || BottomCover <= 0 ? "Covers must be positive."
			: TopMat.X.Spacing <= 0 || TopMat.Y.Spacing <= 0 || BottomMat.X.Spacing <= 0 || BottomMat.Y.Spacing <= 0 ? "Bar spacing must be positive."
			: null;

		public override bool Equals(object obj) => obj is TwoMatReinforcement other && other.TopMat.Equals(TopMat) && other.BottomMat.Equals(BottomMat)
			&& other.TopCover.Equals(TopCover) && other.BottomCover.Equals(BottomCover) && other.Fy.Equals(Fy);

		/// <summary>
		/// The hash uses only the mats, so objects that are equal under Equals also hash alike.
		/// </summary>
		public override int GetHashCode() => TopMat.GetHashCode() ^ BottomMat.GetHashCode();
	}
}
