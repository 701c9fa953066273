using System.Collections.Generic;
using System.Windows;
using IXRARIX.UI.Graphics;

using VFMemberResult = IXRARIX.VisualFoundation.Data.Results.MemberResult;
using VFPileResult = IXRARIX.VisualFoundation.Data.Results.PileResult;
using VFPlateResult = IXRARIX.VisualFoundation.Data.Results.PlateResult;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class ResultLayers
	{
		/// <summary>
		/// Grade beam, slab and pile results with their legends; results make their visuals here.
		/// </summary>
		public ResultLayers()
			: base("Results", ResultFilter.Filter, null, null)
		{
			// Each child follows its own flag on the result filter, while this root layer has no
			// parent.
			mGradeBeamResultLayer = new GraphicObjectLayer("Grade Beam Results", ResultFilter.Filter, nameof(ResultFilter.ShowGradeBeams), this);
			mMeshedPlateResultLayer = new GraphicObjectLayer("Slab Results", ResultFilter.Filter, nameof(ResultFilter.ShowSlab), this);
			mPileResultLayer = new GraphicObjectLayer("Pile Results", ResultFilter.Filter, nameof(ResultFilter.ShowPiles), this);
			AddChildLayer(mGradeBeamResultLayer);
			AddChildLayer(mMeshedPlateResultLayer);
			AddChildLayer(mPileResultLayer);

			// Visuals are keyed by string, one entry per result.
			mGradeBeamResultVisuals = new Dictionary<string, GradeBeamResultVisual>();
			mPlateResultVisuals = new Dictionary<string, PlateResultVisual>();
			mPileResultVisuals = new Dictionary<string, PileResultVisual>();

			mGradeBeamColorBar = new ColorContourBar();
			mPlateColorBar = new VerticalColorContourBar();
			mPileColorBar = new ColorContourBar();
			// The handlers are kept in fields because detaching them later needs these same
			// delegate instances.
			mGradeBeamBrushHandler = GradeBeamRangeSliderChanged;
			mPlateBrushHandler = PlateRangeSliderChanged;
			mPileBrushHandler = PileRangeSliderChanged;
			mGradeBeamColorBar.BrushChanged += mGradeBeamBrushHandler;
			mPlateColorBar.BrushChanged += mPlateBrushHandler;
			mPileColorBar.BrushChanged += mPileBrushHandler;

			// These factories are set on the result types themselves, so constructing a second
			// ResultLayers points all three at the newer instance.
			VFMemberResult.GraphicsFactory = MakeVisuals;
			VFPileResult.GraphicsFactory = MakeVisuals;
			VFPlateResult.GraphicsFactory = MakeVisuals;
		}

		/// <summary>
		/// The legends, for the window to show beside the view.
		/// </summary>
		public IEnumerable<FrameworkElement> ColorBars => new FrameworkElement[] { mGradeBeamColorBar, mPlateColorBar, mPileColorBar };
	}
}
