/*
 * Shows one result case as colored diagrams on grade beams, meshed plates and piles, each family
 * in its own child layer with a color bar legend. Result visuals are created once per member,
 * plate or pile name and kept in dictionaries, so SetResultCaseLayer rebinds existing visuals to a
 * new case's results. Filter changes route through visiblePropertyChanged and
 * Filter_PropertyChanged to the per-family Update...Diagrams methods, which set legend visibility
 * and color bar bounds. The range-slider handlers then turn normalized values and the gradient
 * brush into textures. Displacement amplification is derived from project size and the largest
 * vertical displacement.
 */
using System;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using System.Linq;
using IXRARIX.UI;
using IXRARIX.UI.Graphics;
using System.Windows;
using IXRARIX.UI.Controls;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Geometry;
using System.Runtime.CompilerServices;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data.Results;
using IXRARIX.Core.Engineering;

using CoreResultRange			= IXRARIX.Core.Engineering.Results.ResultRange;
using CoreMemberDisplacement	= IXRARIX.Core.Engineering.Results.MemberDisplacement;
using CoreMemberForce			= IXRARIX.Core.Engineering.Results.MemberForce;
using CoreMemberStress			= IXRARIX.Core.Engineering.Results.MemberStress;
using CorePlateDisplacement		= IXRARIX.Core.Engineering.Results.PlateDisplacement;
using CorePlateGlobalForce		= IXRARIX.Core.Engineering.Results.PlateGlobalForce;

using VFMemberResult			= IXRARIX.VisualFoundation.Data.Results.MemberResult;
using VFMeshedPlate				= IXRARIX.VisualFoundation.Data.Meshing.MeshedPlate;
using VFPileResult				= IXRARIX.VisualFoundation.Data.Results.PileResult;
using VFPlateResult				= IXRARIX.VisualFoundation.Data.Results.PlateResult;
using VFResultCase				= IXRARIX.VisualFoundation.Data.Results.ResultCase;

/* This is the layer for results diagrams and visualization.
 */

namespace IXRARIX.VisualFoundation.Graphics
{
	//----------------------------------------------------------------------
	public partial class ResultLayers : GraphicObjectLayer
	{
		/// <summary>
		/// Legends whose RangeStart and RangeEnd are used to normalize result values into the
		/// gradient; visibility is switched between Visible, Hidden and Collapsed by the
		/// Update...Legends methods.
		/// </summary>
		public ColorContourBar				mGradeBeamColorBar;
		public VerticalColorContourBar		mPlateColorBar;
		public ColorContourBar				mPileColorBar;
		LinearGradientBrushChangedEventHandler mGradeBeamBrushHandler;
		LinearGradientBrushChangedEventHandler       mPlateBrushHandler;
		LinearGradientBrushChangedEventHandler       mPileBrushHandler;

		readonly GraphicObjectLayer mGradeBeamResultLayer;
		readonly GraphicObjectLayer mMeshedPlateResultLayer;
		readonly GraphicObjectLayer mPileResultLayer;
		/// <summary>
		/// The case currently displayed; while null, most update methods return at once and the
		/// DisplacementAmplificationFactor setter must not be used, since it reads its FullName.
		/// </summary>
		VFResultCase mResultCase;
		/// <summary>
		/// Scale applied to displacements when result geometry is built; 0 draws the undisplaced
		/// shape, and a negative value flips the displacement direction.
		/// </summary>
		double mDisplacementAmplification = 0;
		/// <summary>
		/// Together with the next field, the effective filter factor and case name seen at the last
		/// recalculation; the setter rebuilds geometry only when either differs, and ClearLayers
		/// resets both so the next call always recalculates.
		/// </summary>
		double mLastFilterDisplacementAmplification;
		string mLastDisplacementAmplificationCase;
		/// <summary>
		/// Keyed by member name, plate name and pile name respectively, so each model object keeps
		/// one visual for every result case.
		/// </summary>
		Dictionary<String, GradeBeamResultVisual> mGradeBeamResultVisuals;
		Dictionary<String, PlateResultVisual>     mPlateResultVisuals;
		Dictionary<String, PileResultVisual>      mPileResultVisuals;
		/// <summary>
		/// Set by SetGradeBeamResultBounds when new bounds arrive; the next grade beam slider
		/// change then computes full textures and clears it, while later changes only swap brushes.
		/// </summary>
		bool mNeedColorTextureValues = false;

		//------------------------------------------------------------------
		protected override void visiblePropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "VisibleResultCase")
			{
				SetResultCaseLayer(ResultFilter.Filter.VisibleResultCase);
			}
			else if (e.PropertyName == "DisplacementFactor" || e.PropertyName == "ShowDisplaced")
			{
				// The setter reads mResultCase.FullName, so displacement changes are ignored until
				// a case is loaded.
				if (mResultCase != null)
				{
					if (ResultFilter.Filter.ShowDisplaced)
						DisplacementAmplificationFactor = ResultFilter.Filter.DisplacementFactor;
					else
						DisplacementAmplificationFactor = 0; //undisplaced
				}
			}
			else if (e.PropertyName == "GradeBeamResultLegend")
			{
				UpdateGradeBeamLegends();
			}
			else if (e.PropertyName == "SlabResultLegend")
			{
				UpdatePlateLegends();
			}
			else
			{
				// Any other property goes to the result-specific handler once a case is shown,
				// otherwise to the base layer's handling.
				if (mResultCase != null)
					Filter_PropertyChanged(sender, e);
				else 
					base.visiblePropertyChanged(sender, e);
			}
		}

		void UpdatePlateLegends()
		{
			// Collapsed when no plate result would be drawn at all, Hidden when only the legend is
			// switched off, so a Hidden bar still keeps its layout space.
			if (NeedsVerticalContourBar)
			{
				if (ResultFilter.Filter.SlabResultLegend)
					mPlateColorBar.Visibility = Visibility.Visible;
				else
					mPlateColorBar.Visibility = Visibility.Hidden;
			}
			else
			{
				mPlateColorBar.Visibility = Visibility.Collapsed;
			}
		}

		void UpdateGradeBeamLegends()
		{
			// Same three-way choice as UpdatePlateLegends, driven by the grade beam settings.
			if (NeedsHorizontalContourBar)
			{
				if (ResultFilter.Filter.GradeBeamResultLegend)
					mGradeBeamColorBar.Visibility = Visibility.Visible;
				else
					mGradeBeamColorBar.Visibility = Visibility.Hidden;
			}
			else
			{
				mGradeBeamColorBar.Visibility = Visibility.Collapsed;
			}
		}

		void UpdatePileLegends()
		{
		}

		//------------------------------------------------------------------
		public void SetResultCaseLayer(VFResultCase rc)
		{
			// A null case is ignored and re-selecting the current case does nothing, so repeated
			// notifications cost no work.
			if (rc == null) return;
			if (mResultCase == rc) return;
			mResultCase = rc;
			// Visuals are shared across cases through the name dictionaries, so a visual may still
			// hold the previous case's result; only those pointing at a different object are
			// rebound.
			foreach (IXRARIX.VisualFoundation.Data.Results.Result res in mResultCase.Results)
			{
				VFBaseVisual3D vis = res.Visual as VFBaseVisual3D;
				if (vis != null)
				{
					if (vis.DataObject != res)
						vis.UpdateResult(res);
				}
			}

			
			// Amplification is refreshed before the diagrams so color ranges and geometry reflect
			// the new case together.
			if (IXRARIX.VisualFoundation.ResultFilter.Filter.ShowDisplaced)
				DisplacementAmplificationFactor = ResultFilter.Filter.DisplacementFactor;
			else
				DisplacementAmplificationFactor = 0; //undisplaced

			UpdateAllLegendsAndDiagrams();
		}

		public void UpdateAllLegendsAndDiagrams()
		{
			if (mResultCase == null) return;
			UpdateGradeBeamDiagrams();
			UpdatePlateDiagrams();
			UpdatePileDiagrams();
		}

		/// <summary>
		/// The first result for a member name creates the visual in the grade beam layer; later
		/// results for that name get the existing visual unchanged, leaving rebinding to
		/// SetResultCaseLayer.
		/// </summary>
		GradeBeamResultVisual MakeMemberResultVisual(VFMemberResult nr)
		{
			GradeBeamResultVisual vis = null;

			if (mGradeBeamResultVisuals.ContainsKey(nr.MemberName))
			{
				vis = mGradeBeamResultVisuals[nr.MemberName] as GradeBeamResultVisual;
			}
			else
			{
				vis = new GradeBeamResultVisual(nr, mGradeBeamResultLayer);
				mGradeBeamResultVisuals.Add(nr.MemberName, vis);
			}

			return vis;
		}

		PlateResultVisual MakePlateResultVisual(VFPlateResult nr)
		{
			PlateResultVisual vis = null;

			// Only meshed plates get a visual; for any other model object this returns null, which
			// MakeVisuals then passes to SetVisual.
			if (nr.ModelObject is VFMeshedPlate )
			{
				if (mPlateResultVisuals.ContainsKey(nr.ModelObject.Name)) {
					vis = mPlateResultVisuals[nr.ModelObject.Name] as PlateResultVisual;
				} else {
					vis = new PlateResultVisual(nr, mMeshedPlateResultLayer);
					mPlateResultVisuals.Add(nr.ModelObject.Name, vis);
				}
			}

			return vis;
		}

		PileResultVisual MakePileResultVisual(VFPileResult nr)
		{
			PileResultVisual vis = null;

			if (mPileResultVisuals.ContainsKey(nr.PileName))
			{
				vis = mPileResultVisuals[nr.PileName] as PileResultVisual;				
			}
			else
			{
				vis = new PileResultVisual(nr, mPileResultLayer);
				mPileResultVisuals.Add(nr.PileName, vis);
			}

			return vis;
		}

		//------------------------------------------------------------------
		public void ClearLayers()
		{
			RemoveAllVisuals();
			ClearVisuals();
			mResultCase = null;
			mLastFilterDisplacementAmplification = 0;
			mLastDisplacementAmplificationCase = null;
		}

		public void ClearVisuals()
		{
			// Only the lookup dictionaries are emptied; it does not remove visuals from the child
			// layers.
			mGradeBeamResultVisuals.Clear();
			mPlateResultVisuals.Clear();
			mPileResultVisuals.Clear();
		}

		//------------------------------------------------------------------
		public double DisplacementAmplificationFactor
		{
			get { return mDisplacementAmplification; }
			// The assigned value is not read: the factor is recomputed from the filter, with 0
			// when ShowDisplaced is off. For example, a factor of 5 on the same case twice
			// rebuilds once, while switching to another case at factor 5 rebuilds again.
			set
			{
				double filterDispAmp = IXRARIX.VisualFoundation.ResultFilter.Filter.DisplacementFactor;

				if (!ResultFilter.Filter.ShowDisplaced)
					filterDispAmp = 0;

				if(mLastFilterDisplacementAmplification != filterDispAmp ||
					mLastDisplacementAmplificationCase != mResultCase.FullName)
				{
					mDisplacementAmplification = CalculateDisplacementAmplification();
					BaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.RESULT_OBJECT);
					mLastFilterDisplacementAmplification = filterDispAmp;
					mLastDisplacementAmplificationCase = mResultCase.FullName;
				}
				
			}
		}
		
		/// <summary>
		/// Sets the factor directly and rebuilds only when it changes; the cache fields are left as
		/// they are, so a later setter call with unchanged filter and case keeps this override.
		/// </summary>
		public void OverrideDisplacementAmplification(double factor)
		{
			if (mDisplacementAmplification != factor)
			{
				mDisplacementAmplification = factor;
				BaseVisual3D.CreateVisualGeometry(BaseVisual3D.VisualObjectType.RESULT_OBJECT);
			}
		}

		/// <summary>
		/// True only when grade beams are shown, the project has at least one, and a grade beam
		/// result type is chosen; NeedsVerticalContourBar applies the same three checks to slabs
		/// and areas.
		/// </summary>
		public bool NeedsHorizontalContourBar
		{
			get
			{
				if (!ResultFilter.Filter.ShowGradeBeams) return false;
				if (VF.Controller.Project.GradeBeams.Count() < 1) return false;
				if (ResultFilter.Filter.GradeBeamResult == ResultFilter.GradeBeamResultType.None) return false;
				return true;
			}
		}
		
		public bool NeedsVerticalContourBar
		{
			get
			{
				if (!ResultFilter.Filter.ShowSlab) return false;
				if (VF.Controller.Project.Areas.Count() < 1) return false;
				if (ResultFilter.Filter.SlabResult == ResultFilter.SlabResultType.None) return false;
				return true;
			}
		}

		public bool NeedsPileContourBar
		{
			get
			{
				return false;
			}
		}

		//------------------------------------------------------------------
		public void Filter_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			// Each group of filter properties refreshes only its own result family; the legend
			// names listed here are normally caught earlier by visiblePropertyChanged.
			if (e.PropertyName == "GradeBeamResult" ||
				e.PropertyName == "ShowGradeBeams" ||
				e.PropertyName == "GradeBeamResultExtremeLabels" ||
				e.PropertyName == "GradeBeamResultLegend" ||
				e.PropertyName == "UseGradeBeamResultColorBands" ||
				e.PropertyName == "GradeBeamResultColorBands")
			{
				UpdateGradeBeamDiagrams();
			}
			else if (e.PropertyName == "SlabResult" ||
				e.PropertyName == "ShowSlab" ||
				e.PropertyName == "SlabResultLegend" ||
				e.PropertyName == "UseSlabResultColorBands" ||
				e.PropertyName == "SlabResultColorBands")
			{
				UpdatePlateDiagrams();
			}
			else if (e.PropertyName == "PileResult" ||
				e.PropertyName == "PileResultDisplay" ||
				e.PropertyName == "ShowPiles" ||
				e.PropertyName == "PileResultExtremeLabels" ||
				e.PropertyName == "PileResultLegend" ||
				e.PropertyName == "UsePileResultColorBands" ||
				e.PropertyName == "PileResultColorBands")
			{
				UpdatePileDiagrams();
			}
			else if (e.PropertyName == "ShowGradeBeamShrink")
			{
				// to update shrink properties
				foreach(var visual in mGradeBeamResultLayer.Children.Where(v => v is GradeBeamResultVisual))
				{
					var vis = visual as GradeBeamResultVisual;
					vis.Reset();
					vis.Update();
				}
			}
			else if (e.PropertyName == "ShowSlabShrink")
			{
				// The foreach cast requires every child of the plate layer to be a
				// PlateResultVisual.
				foreach(PlateResultVisual vis in mMeshedPlateResultLayer.Children)
				{
					vis.Update();
				}
			}
		}

		void UpdateGradeBeamDiagrams()
		{
			if (mResultCase == null) return;
			
			// Legend visibility is set before the beam-count check so it stays current even when
			// there are no beams.
			UpdateGradeBeamLegends();

			if (VF.Controller.Project.GradeBeams.Count() < 1) return;

			// Brushes are cleared before the None check, so choosing None leaves the beams
			// uncolored.
			ResetGradeBeamResults();

			if (ResultFilter.Filter.GradeBeamResult == ResultFilter.GradeBeamResultType.None) return;
			
			string resultName = "";
			// Reverse lookup of the display name for the chosen type; if several keys match, the
			// last one wins, and it stays empty when none does.
			foreach(var kvp in ResultFilter.mGradeBeamResultConverter)
			{
				if((ResultFilter.GradeBeamResultType)kvp.Value == IXRARIX.VisualFoundation.ResultFilter.Filter.GradeBeamResult)
					resultName = kvp.Key;
			}

			// This range is kept only when the switch below matches none of the listed types.
			CoreResultRange result = new CoreResultRange(0, ETUnit.MOMENT_UNIT, "test");

			switch (IXRARIX.VisualFoundation.ResultFilter.Filter.GradeBeamResult)
			{
				case ResultFilter.GradeBeamResultType.Dz:
					result = mResultCase.Extremes.BeamDz;
					break;
				case ResultFilter.GradeBeamResultType.Mz:
					result = mResultCase.Extremes.BeamMz;
					break;
				case ResultFilter.GradeBeamResultType.Vy:
					result = mResultCase.Extremes.BeamVy;
					break;
				case ResultFilter.GradeBeamResultType.Mx:
					result = mResultCase.Extremes.BeamMx;
					break;
			}

			// A band count of 0 is passed when color bands are off.
			if (IXRARIX.VisualFoundation.ResultFilter.Filter.UseGradeBeamResultColorBands)
				mGradeBeamColorBar.SetColorBandSteps(ResultFilter.Filter.GradeBeamResultColorBands);
			else
				mGradeBeamColorBar.SetColorBandSteps(0);

			// Passing bounds flags that textures must be rebuilt on the next slider change.
			SetGradeBeamResultBounds(result.Min, result.Max, resultName, result.Unit);
		}

		void UpdatePlateDiagrams()
		{
			if (mResultCase == null) return;
			UpdatePlateLegends();

			// With no plate contour needed, every plate's brush is cleared and no bounds are set.
			if (!NeedsVerticalContourBar)
			{
				foreach (PlateResultVisual vis in mMeshedPlateResultLayer.Children)
				{
					vis.ReplaceNormalBrush(null);
				}
				return;
			}

			string resultName = "";
			foreach (var kvp in ResultFilter.mSlabResultConverter)
			{
				if ((ResultFilter.SlabResultType)kvp.Value == IXRARIX.VisualFoundation.ResultFilter.Filter.SlabResult)
					resultName = kvp.Key;
			}

			CoreResultRange result = new CoreResultRange(0, ETUnit.MOMENT_UNIT, "test");

			switch (ResultFilter.Filter.SlabResult)
			{
				case ResultFilter.SlabResultType.dz:
					result = mResultCase.Extremes.Plates.LocalDisplacements;
					break;
				case ResultFilter.SlabResultType.MX:
					result = mResultCase.Extremes.Plates.GlobalForces.MomentX;
					break;
				case ResultFilter.SlabResultType.MY:
					result = mResultCase.Extremes.Plates.GlobalForces.MomentY;
					break;
				case ResultFilter.SlabResultType.VX:
					result = mResultCase.Extremes.Plates.GlobalForces.ShearX;
					break;
				case ResultFilter.SlabResultType.VY:
					result = mResultCase.Extremes.Plates.GlobalForces.ShearY;
					break;
				case ResultFilter.SlabResultType.Bearing:
					result = mResultCase.Extremes.Plates.BearingPressure;
					break;
				case ResultFilter.SlabResultType.MXY:
					result = mResultCase.Extremes.Plates.GlobalForces.MomentXY;
					break;
			}

			if (IXRARIX.VisualFoundation.ResultFilter.Filter.UseSlabResultColorBands)
				mPlateColorBar.SetColorBandSteps(ResultFilter.Filter.SlabResultColorBands);
			else
				mPlateColorBar.SetColorBandSteps(0);

			SetPlateResultBounds(result.Min, result.Max, resultName, result.Unit, System.Windows.Media.Colors.Red);
		}

		void UpdatePileDiagrams()
		{
			if (mResultCase == null) return;

			if (IXRARIX.VisualFoundation.Management.VF.Controller.Project.Piles.Count() < 1)
				return;

			// Piles get no color bar; each visual just has SetMaterial(false) applied whenever
			// piles exist.
			foreach (PileResultVisual vis in mPileResultLayer.Children)
			{
				vis.SetMaterial(false);
			}
		}

		//------------------------------------------------------------------
		public void UpdateDiagrams()
		{
			if (mResultCase == null)
				return;
			UpdateGradeBeamDiagrams();
			UpdatePlateDiagrams();
			UpdatePileDiagrams();
		}

		//------------------------------------------------------------------
		double CalculateDisplacementAmplification()
		{
			// The factor's magnitude is a fraction of a reference length that the largest vertical
			// displacement is drawn at; its sign is reapplied at the end.
			double pct = Math.Abs(IXRARIX.VisualFoundation.ResultFilter.Filter.DisplacementFactor);

			if (IXRARIX.VisualFoundation.ResultFilter.Filter.ShowDisplaced && VF.Controller.IsProjectOpen && mResultCase != null && pct > 0)
			{
				double amp = Double.MaxValue;
				
				IXRARIX.Core.Geometry.Point3D size = VF.Controller.Project.Size;
				double maxLen = size.X;
				if (size.Y > maxLen) maxLen = size.Y;
				if (size.Z > maxLen) maxLen = size.Z;
				
				double maxDisp = Math.Abs(mResultCase.Extremes.DZ.MostExtreme);

				// Displacements at or below 1e-8 are not divided by, leaving amp at its initial
				// value.
				if (maxDisp > 0.00000001)
				{
					// A nearly flat project (height under 1% of the longest side) uses the longest
					// side as reference, otherwise the height. Example: size 20×10×0.1 gives
					// maxLen 20, ratio 0.005; with pct 0.05 and maxDisp 0.002, amp = 0.05×20/0.002
					// = 500.
					if (size.Z / maxLen < 0.01)
					{
						amp = Math.Min(amp, pct * maxLen / maxDisp);
					}
					else
					{
						amp = Math.Min(amp, pct * size.Z / maxDisp);
					}
				}

				// If all displacements are zero amplification continues as double.MaxValue which appears as empty cast
				// so adjust amplification to zero
				if(amp >= 9.99e+009)
				 	amp = 0;

				// A negative filter factor makes the result negative, e.g. -500 for the example
				// above.
				amp *= Math.Sign(IXRARIX.VisualFoundation.ResultFilter.Filter.DisplacementFactor);
				return amp;
			}
			else
			{
				return 0;
			}
		}

		//------------------------------------------------------------------
		void ResetGradeBeamResults()
		{
			// Every child of the grade beam layer is cast to GradeBeamResultVisual and its brush
			// cleared.
			foreach (GradeBeamResultVisual vis in mGradeBeamResultLayer.Children)
			{
				vis.ReplaceNormalBrush(null);
			}
		}

		//------------------------------------------------------------------
		public void GradeBeamRangeSliderChanged(Object sender, LinearGradientBrushChangedEventArgs e)
		{
			// Each call works on a clone of the event's gradient brush rather than the instance it
			// carries.
			Brush brush = e.NewGradientBrush.Clone();

			if (ResultFilter.Filter.GradeBeamResult != ResultFilter.GradeBeamResultType.None)
			{
				// The first change after new bounds computes values, extreme labels and textures
				// for every beam; later changes only replace the brush on the existing textures.
				if (mNeedColorTextureValues) //First pass at generating the colors
				{
					foreach (GradeBeamResultVisual vis in mGradeBeamResultLayer.Children)
					{
						ETUnit units;
						CoreResultRange range;
						double[] values = GradeBeamTextureValues(vis, out units, out range, true);

						vis.SetExtreme(range.MostExtreme, units);
						vis.SetTexture(values, brush);
					}
					mNeedColorTextureValues = false;
			}
				else
				{
					foreach (GradeBeamResultVisual vis in mGradeBeamResultLayer.Children)
					{
						vis.ReplaceNormalBrush(brush);
					}
				}
			}
		}

		/// <summary>
		/// Unlike the grade beam handler, plate textures are recomputed from values on every
		/// change.
		/// </summary>
		public void PlateRangeSliderChanged(Object sender, LinearGradientBrushChangedEventArgs e)
		{
			Brush brush = e.NewGradientBrush.Clone();

			if (ResultFilter.Filter.SlabResult != ResultFilter.SlabResultType.None)
			{
				foreach (PlateResultVisual vis in mMeshedPlateResultLayer.Children)
				{
					double[] values = PlateTextureValues(vis);
					vis.SetTexture(values, brush);
				}
			}
		}

		public void PileRangeSliderChanged(Object sender, LinearGradientBrushChangedEventArgs e)
		{
		}

		//----------------------------------------------------------------------
		double[] GradeBeamTextureValues(GradeBeamResultVisual vis, out ETUnit unit, out CoreResultRange range, bool normalize = true)
		{
			// One sample per division end, so 10 divisions yield 11 values along the member.
			int count = GradeBeamResultVisual.nDivisions + 1;
			var member = vis.DataObject as VFMemberResult;

			unit = ETUnit.UNITLESS_UNIT;
			range = null;

			IReadOnlyList<double> values;
			switch (IXRARIX.VisualFoundation.ResultFilter.Filter.GradeBeamResult)
			{
				case ResultFilter.GradeBeamResultType.Dz:
					values = member.Values(CoreMemberDisplacement.GlobalDZ, count);
					unit	= ETUnit.LENGTH_SMALL_UNIT;
					range = member.GetRange(CoreMemberDisplacement.GlobalDZ);
					break;
				case ResultFilter.GradeBeamResultType.Mz:
					values = member.Values(CoreMemberForce.Mz,              count);
					unit	= ETUnit.MOMENT_UNIT;
					range = member.GetRange(CoreMemberForce.Mz);
					break;
				case ResultFilter.GradeBeamResultType.Vy:
					values = member.Values(CoreMemberForce.Vy,              count);
					unit	= ETUnit.FORCE_UNIT;
					range = member.GetRange(CoreMemberForce.Vy);
					break;
				case ResultFilter.GradeBeamResultType.Mx:
					values = member.Values(CoreMemberForce.Mx,              count);
					unit	= ETUnit.MOMENT_UNIT;
					range = member.GetRange(CoreMemberForce.Mx);
					break;
				default:
					// Any grade beam result type not handled above, including None, throws.
					throw new IXRARIXException("Add new VAResultFilter.GradeBeamResultType?");
			}

			/* Take raw values and normalize 0 - 1.
			 */
			if (normalize	&&
					mGradeBeamColorBar.RangeEnd - mGradeBeamColorBar.RangeStart > 0	&&
					values.Count() > 0)
			{
				double[] normalizedValues = new double[values.Count()];
				for (int i = 0; i < values.Count(); i++)
				{
					normalizedValues[i] = (values[i] - mGradeBeamColorBar.RangeStart) / (mGradeBeamColorBar.RangeEnd - mGradeBeamColorBar.RangeStart);
				}
				return normalizedValues;
			}
			return values.ToArray();
		}

		void SetGradeBeamResultBounds(double _wMin, double _wMax, String _resultName, ETUnit _units)
		{
			// Equal bounds still count as valid; a reversed range zeroes every beam's extreme
			// label and collapses the legend without flagging textures.
			if (_wMax - _wMin >= 0)
			{
				mNeedColorTextureValues = true;
				mGradeBeamColorBar.SetData(_wMin, _wMax, _resultName, _units, Colors.Red);
			}
			else
			{
				foreach (GradeBeamResultVisual vis in mGradeBeamResultLayer.Children)
				{
					vis.SetExtreme(0.0, _units);
				}
				mGradeBeamColorBar.Visibility = Visibility.Collapsed;
			}
		}

		double[] PlateTextureValues(PlateResultVisual vis)
		{
			var plate = vis.DataObject as VFPlateResult;

			IReadOnlyList<double> values;
			switch(IXRARIX.VisualFoundation.ResultFilter.Filter.SlabResult)
			{
			case ResultFilter.SlabResultType.dz:
				values = plate.Displacements(CorePlateDisplacement.LocalZ);
				break;
			case ResultFilter.SlabResultType.MX:
				values = plate.Forces(CorePlateGlobalForce.MomentX);
				break;
			case ResultFilter.SlabResultType.MY:
				values = plate.Forces(CorePlateGlobalForce.MomentY);
				break;
			case ResultFilter.SlabResultType.VX:
				values = plate.Forces(CorePlateGlobalForce.ShearX);
				break;
			case ResultFilter.SlabResultType.VY:
				values = plate.Forces(CorePlateGlobalForce.ShearY);
				break;
			case ResultFilter.SlabResultType.Bearing:
				values = plate.BearingPressures();
				break;
			case ResultFilter.SlabResultType.MXY:
				values = plate.Forces(CorePlateGlobalForce.MomentXY);
				break;
			default:
				throw new IXRARIXException("Add new VAResultFilter.PlateResultType?");
			}
				
				

			// Normalized values are then squeezed into 0.005 to 0.995 by x·0.99 + 0.005, so 0
			// becomes 0.005, 1 becomes 0.995 and 0.5 stays 0.5.
			if(mPlateColorBar.RangeEnd - mPlateColorBar.RangeStart > 0 &&
				values.Count() > 0)
			{
				double[] normalizedValues = new double[values.Count()];
				for (int i = 0; i < values.Count(); i++)
				{
					normalizedValues[i] = (values[i] - mPlateColorBar.RangeStart) / (mPlateColorBar.RangeEnd - mPlateColorBar.RangeStart);
				}
				return normalizedValues.Select(x=>x*.99+(1-.99)/2).ToArray();
			}
			return values.ToArray();
		}

		void SetPlateResultBounds(Double _wMin, Double _wMax, String _resultName, ETUnit _units, Color lastColor)
		{
			// Valid bounds update the plate bar; a reversed range collapses it.
			if (_wMax - _wMin >= 0)
			{
				mPlateColorBar.SetData(_wMin, _wMax, _resultName, _units, lastColor);
			}
			else
			{
				mPlateColorBar.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Each overload hands the model result its visual, either reused from the dictionaries or
		/// newly created, and null for non-meshed plates.
		/// </summary>
		void MakeVisuals(VFMemberResult mr) { mr.SetVisual(MakeMemberResultVisual(mr)); }
		void MakeVisuals(VFPileResult cr) { cr.SetVisual(MakePileResultVisual(cr)); }
		void MakeVisuals(VFPlateResult mr) { mr.SetVisual(MakePlateResultVisual(mr)); }
	}

}
