namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// A mat of slab bars: one set in X, one in Y, and which of the two layers lies on top.
	/// Immutable.
	/// </summary>
	public sealed class ReinforcingMat
	{
		public static ReinforcingMat FoursAtTwelve { get; } = new ReinforcingMat(SlabRebarSet.FourAtTwelve, SlabRebarSet.FourAtTwelve, true);

		public ReinforcingMat(SlabRebarSet x, SlabRebarSet y, bool xOnTop)
		{
			X = x;
			Y = y;
			XOnTop = xOnTop;
		}

		public SlabRebarSet X { get; }

		public SlabRebarSet Y { get; }

		public bool XOnTop { get; }

		public SlabRebarSet Bars(bool x) => x ? X : Y;

		public ReinforcingMat WithXOnTop(bool xOnTop) => new ReinforcingMat(X, Y, xOnTop);

		public ReinforcingMat WithBars(bool x, SlabRebarSet bars) => x ? new ReinforcingMat(bars, Y, XOnTop) : new ReinforcingMat(X, bars, XOnTop);

		/// <summary>
		/// The distance from the face of the mat's outer layer to the centroid of the X or Y bars:
		/// half a bar for the outer layer, the outer bar plus half a bar for the inner one. The top
		/// layer is the outer one of a top mat (topMat true) and the inner one of a bottom mat.
		/// </summary>
		public double Offset(bool x, bool topMat)
		{
			bool isUpper = x == XOnTop;
			bool isOuter = topMat ? isUpper : !isUpper;
			var bars = Bars(x);
			return isOuter ? bars.BarDiameter / 2 : Bars(!x).BarDiameter + bars.BarDiameter / 2;
		}

		public override bool Equals(object obj) => obj is ReinforcingMat other && Equals(other.X, X) && Equals(other.Y, Y) && other.XOnTop == XOnTop;

		public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
	}
}
