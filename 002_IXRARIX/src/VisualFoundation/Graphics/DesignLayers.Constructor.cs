/*
 * Sets up the design side of the graphics: five child layers under one Design layer on the design
 * filter, two colour contour bars whose brush changes go to the range handlers, and the factories
 * design objects call for their visuals. MakeMissingVisuals calls the same Make…Visual methods, so
 * a visual made late is built the same way as one made through a factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class DesignLayers
	{
		/// <summary>
		/// Grade beam, slab, pile, pier and punching shear design with the unity and
		/// reinforcement legends; design objects make their visuals here.
		/// </summary>
		public DesignLayers()
			: base("Design", DesignFilter.Filter, null, null)
		{
			mGradeBeamLayer = new GroupDesignLayer(this);
			mPlateLayer = new MeshDesignLayer(this);
			mPileLayer = new PileDesignLayer(this);
			mPierLayer = new PierDesignLayer(this);
			mPunchingLayer = new PunchingDesignLayer(this);
			// The array fixes the order in which the five children are added.
			foreach (var layer in new GraphicObjectLayer[] { mGradeBeamLayer, mPlateLayer, mPileLayer, mPierLayer, mPunchingLayer })
				AddChildLayer(layer);

			mUnityCheckColorBar = new DesignContourBar();
			mUnityCheckColorBar.BrushChanged += UnityRangeSliderChanged;
			mPlateVerticalColorBar = new VerticalColorContourBar();
			// Keeping the delegate in a field keeps the very instance that was subscribed, which
			// -= needs in order to detach it.
			mPlateVerticalColorBarBrushHandler = PlateRangeSliderChanged;
			mPlateVerticalColorBar.BrushChanged += mPlateVerticalColorBarBrushHandler;

			// Set on the types, not on instances, so every design object of each kind builds its
			// visual through this object's methods.
			DesignMember.GraphicsFactory = dm => dm.SetVisual(MakeDesignMemberVisual(dm));
			DesignPlate.GraphicsFactory = dp => dp.SetVisual(MakeDesignPlateVisual(dp));
			DesignPile.GraphicsFactory = dp => dp.SetVisual(MakeDesignPileVisual(dp));
			DesignPier.GraphicsFactory = dp => dp.SetVisual(MakeDesignPierVisual(dp));
			DesignPunchingGroup.GraphicsFactory = dp => dp.SetVisual(MakeDesignPunchingShearVisual(dp));
		}

		/// <summary>
		/// A new two-element array on each read: unity bar first, then plate bar.
		/// </summary>
		public IEnumerable<FrameworkElement> ColorBars => new FrameworkElement[] { mUnityCheckColorBar, mPlateVerticalColorBar };

		/// <summary>
		/// Design objects made while another view was showing have no visual yet; they get one
		/// when the design view opens.
		/// </summary>
		public void MakeMissingVisuals()
		{
			// Returns without work unless a project is open and the design view is active.
			if (!VF.Controller.IsProjectOpen || BaseGraphics.ActiveViewType != GraphicMode.Design)
				return;
			var design = VF.Controller.Project.Design;
			// Only objects whose Visual is still null get one, so a repeated call skips those
			// already drawn.
			foreach (var dm in design.DesignMembers.Where(d => d.Visual == null))
				dm.SetVisual(MakeDesignMemberVisual(dm));
			foreach (var dp in design.DesignPlates.Where(d => d.Visual == null))
				dp.SetVisual(MakeDesignPlateVisual(dp));
			foreach (var dp in design.DesignPiles.Where(d => d.Visual == null))
				dp.SetVisual(MakeDesignPileVisual(dp));
			foreach (var dp in design.DesignPiers.Where(d => d.Visual == null))
				dp.SetVisual(MakeDesignPierVisual(dp));
			foreach (var dp in design.DesignPunchingGroups.Where(d => d.Visual == null))
				dp.SetVisual(MakeDesignPunchingShearVisual(dp));
		}
	}
}
