/*
 * Holds the four load layers of one load case (pier, grade beam, wall and area), routes each load
 * to its layer, clears the layers and passes filter changes down to them. Its own visibility
 * depends on the active view mode and on whether that mode's filter selects, or depends on, this
 * case.
 */
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class ServiceCaseLayer : IXRARIX.UI.Graphics.GraphicObjectLayer
    {
		/// <summary>
		/// Matched in Visible against the filters' visible case and the IDs of the project's
		/// service cases.
		/// </summary>
		public readonly int LoadCaseID;

		readonly PierLoadLayer mPierLoadLayer;
		readonly GradeBeamLoadLayer mGradeBeamLoadLayer;
		readonly WallLoadLayer mWallLoadLayer;
		readonly AreaLoadLayer mAreaLoadLayer;
		readonly ModelLayers mModelLayersParent;

        /// <summary>
        /// Empties each child layer and detaches its event handlers, so the layers stay in place
        /// but hold no visuals.
        /// </summary>
        public void ClearLayers()
		{
			this.mPierLoadLayer.Children.Clear();
			this.mPierLoadLayer.UnsubscribeAllHandlers();

			this.mGradeBeamLoadLayer.Children.Clear();
			this.mGradeBeamLoadLayer.UnsubscribeAllHandlers();

			this.mWallLoadLayer.Children.Clear();
			this.mWallLoadLayer.UnsubscribeAllHandlers();

			this.mAreaLoadLayer.Children.Clear();
			this.mAreaLoadLayer.UnsubscribeAllHandlers();
		}

        public void UpdateChildVisibility()
        {
			this.mPierLoadLayer.UpdateFilterVisiblity(ModelFilter.Filter);
			this.mGradeBeamLoadLayer.UpdateFilterVisiblity(ModelFilter.Filter);
            this.mWallLoadLayer.UpdateFilterVisiblity(ModelFilter.Filter);
            this.mAreaLoadLayer.UpdateFilterVisiblity(ModelFilter.Filter);
        }

        /// <summary>
        /// Keeps l in Children exactly when it is visible; the Contains checks stop a layer from
        /// being added twice or removed when absent.
        /// </summary>
        private void UpdateLayerVisibility(LoadLayer l)
		{
			 if (!l.Visible && this.Children.Contains(l))
			 {
				 this.Children.Remove(l);
			 }
			 else if (l.Visible && !this.Children.Contains(l))
			 {
				 this.Children.Add(l);
			 }
		}

		public IXRARIX.UI.Graphics.GraphicObjectLayer GetLoadLayer(Load p)
		{
            if (p is PierLoad)
                return this.mPierLoadLayer;
            else if (p is MemberLoad)
            {
                // Member loads from a grade beam go to the grade beam layer, and every other
                // member source goes to the wall layer. A load of any unlisted type returns null.
                if ((p as MemberLoad).Element.Source == Data.Structure.MemberSource.GradeBeam)
                    return this.mGradeBeamLoadLayer;
                else
                    return this.mWallLoadLayer;
            }
            else if (p is AreaLoad)
                return this.mAreaLoadLayer;
            else
                return null;
		}

        /// <summary>
        /// Example in Input mode: a visible service case with ID 3 and ShowLoads set to true make a
        /// layer with LoadCaseID 3 visible and one with ID 4 hidden.
        /// </summary>
        public override bool Visible
        {
            get
            {
                if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == UI.Graphics.GraphicMode.Input)
                {
                    if (ModelFilter.Filter.VisibleServiceCase == null)
                        return false;

                    return this.LoadCaseID == ModelFilter.Filter.VisibleServiceCase.ID && ModelFilter.Filter.ShowLoads;
                }
                else if (IXRARIX.UI.Graphics.BaseGraphics.ActiveViewType == UI.Graphics.GraphicMode.Results)
                {
                    if (ResultFilter.Filter.VisibleResultCase == null)
                        return false;

                    if (!ResultFilter.Filter.ShowLoads)
                        return false;

					// The case is looked up by ID; if none matches, the layer is hidden.
					LoadCase lc = VF.Controller.Project.ServiceCases.FirstOrDefault(sc => sc.ID == this.LoadCaseID);
					if (lc != null)
					{
						return (ResultFilter.Filter.VisibleResultCase).DependsOn(lc);
					}

					return false;
                }
                else if (UI.Graphics.BaseGraphics.ActiveViewType == UI.Graphics.GraphicMode.Design)
                {
                    if (!DesignFilter.Filter.ShowLoads)
                        return false;

					ServiceCase lc = VF.Controller.Project.ServiceCases.FirstOrDefault(sc => sc.ID == this.LoadCaseID);
					if (lc != null)
					{
						return VF.Controller.Project.Design.DependsOn(lc);
					}

					return false;
				}

                // Any other view mode hides the layer.
                return false;
            }
        }

		/// <summary>
		/// Calls Update on each visual the area layer reports as visible; each one must be a
		/// VFBaseVisual3D for the cast to succeed.
		/// </summary>
		public void UpdateAreaLoadVisuals()
		{
			foreach (var child in mAreaLoadLayer.VisibleVisualObjects())
				((VFBaseVisual3D)child).Update();
		}

	}
}
