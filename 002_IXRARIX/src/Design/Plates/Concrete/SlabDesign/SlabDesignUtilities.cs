using System.Linq;
using IXRARIX.Design.Members.Concrete;

namespace IXRARIX.Design.Plates.Concrete.SlabDesign
{
	public static class SlabDesignUtilities
	{
		/// <summary>
		/// The smaller effective depth of the X and Y bars for a face in tension, before the bars
		/// are chosen: every location takes the largest bar among its patterns.
		/// </summary>
		public static double MinD(double thickness, bool bottomTension, bool useOneLayer, double bottomCover, double topCover,
			bool singleXTop, bool bottomXTop, bool topXTop, OptimizationSets patterns)
		{
			SlabRebarSet Largest(System.Collections.Generic.IReadOnlyList<SlabRebarSet> list) =>
				list.Any() ? list.OrderByDescending(p => p.BarDiameter).First() : SlabRebarSet.FourAtTwelve;
			ISlabReinforcement reinforcement = useOneLayer
				? (ISlabReinforcement)new SingleMatReinforcement(new ReinforcingMat(Largest(patterns.SingleX), Largest(patterns.SingleY), singleXTop), bottomCover, 60.0)
				: new TwoMatReinforcement(new ReinforcingMat(Largest(patterns.TopX), Largest(patterns.TopY), topXTop),
					new ReinforcingMat(Largest(patterns.BottomX), Largest(patterns.BottomY), bottomXTop), topCover, bottomCover, 60.0);
			return reinforcement.MinD(!bottomTension, thickness);
		}
	}
}
