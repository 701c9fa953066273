/*
 * Keeps the model's service-case layers, which hold load visuals, in step with what the user is
 * viewing, and builds the 3D visuals for members, piles, piers, walls, column lines and loads. A
 * layer is picked from the filter's visible service case, from the cases the design depends on, or
 * from the cases a result case depends on. Three collections are shared: mAllChildLayers lists the
 * registered child layers, mServiceCaseLayers caches every ServiceCaseLayer created here, and the
 * WPF Children collection holds what is actually drawn. Each selection method first registers
 * layers with AddChildLayer and then calls UpdateVisibilityOfAllLayers, which adds or removes each
 * service-case layer in Children according to its Visible flag.
 */
using System;
using System.Collections.Generic;
using IXRARIX.Data.UI;
using IXRARIX.UI.Graphics;
using System.Windows.Media.Media3D;
using System.ComponentModel;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Results;
using System.Linq;

using VF = IXRARIX.VisualFoundation.Management.VF;

namespace IXRARIX.VisualFoundation.Graphics
{
    public partial class ModelLayers : GraphicObjectLayer
    {
        #region Design View Layers to be kept synchronized with respect to their parent layer/GraphicObjectLayers

        private readonly GradeBeamLayer mGradeBeamLayer;
        private readonly WallLayer mWallLayer;
        private readonly CompoundWallLayer mCompoundWallLayer;
        private readonly AreaLayer mAreaLayer;
        private readonly PileLayer mPileLayer;
        private readonly PierLayer mPierLayer;
        private readonly ColumnLineLayer mColumnLineLayer;

        public readonly GraphicObjectLayer MeshPlatesGroup;

        #endregion

        /// <summary>
        /// Cache of every ServiceCaseLayer created in this file, looked up by LoadCaseID so a layer
        /// is built only when none with that ID is cached; entries stay here even after
        /// RemoveLoadCase drops them from mAllChildLayers.
        /// </summary>
        private List<ServiceCaseLayer> mServiceCaseLayers;
        private readonly MeshedPlateVisuals mMeshVisuals;
        
        public Action DrawColumnLines;

		protected override void visiblePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Load show/hide changes rebuild the current service case's layer, and shrink toggles
            // refresh only the visuals of the affected element type; any of these changes arriving
            // while no service case is visible falls through to the base handler.
            if (e.PropertyName == "VisibleServiceCase" && ModelFilter.Filter.VisibleServiceCase != null)
            {
                SetServiceCaseLayer(ModelFilter.Filter.VisibleServiceCase);
            }
            // update member visual if loads are shown or hidden
            else if (e.PropertyName.Contains("Loads") && e.PropertyName.Contains("Show")
                                                      && ModelFilter.Filter.VisibleServiceCase != null)
            {
                SetServiceCaseLayer(ModelFilter.Filter.VisibleServiceCase);
            }
            else if (e.PropertyName == "ShowGradeBeamShrink")
            {
                // The Where clause keeps the foreach cast from failing on children that are not
                // grade beam visuals; the wall branches below use the same pattern.
                foreach (GradeBeamVisual g in mGradeBeamLayer.Children.Where(v => v is GradeBeamVisual))
                {
                    g.Update();
                }
            }
            else if (e.PropertyName == "ShowWallShrink")
            {
                foreach (WallVisual w in mWallLayer.Children.Where(v => v is WallVisual))
                {
                    w.Update();
                }
            }
            else if (e.PropertyName == "ShowCompoundWallShrink")
            {
                foreach (CompoundWallVisual w in mCompoundWallLayer.Children.Where(v => v is CompoundWallVisual))
                {
                    w.Update();
                }
            }
            else
            {
                base.visiblePropertyChanged(sender, e);
            }
        }

        public void DrawMeshedPlates()
        {
            mMeshVisuals.DrawMeshedAndSlab();
        }
       
        public void DeleteMesh()
        {
            if(mMeshVisuals != null)
            {
                mMeshVisuals.DeleteMesh();
            }
        }


       

        private IEnumerable<ServiceCaseLayer> QueryServiceCaseLayers()
        {
            // Yields an empty sequence instead of failing when no child layers have been
            // registered yet.
            if (mAllChildLayers == null) return Enumerable.Empty<ServiceCaseLayer>();
            return mAllChildLayers.Select(l => l as ServiceCaseLayer).Where(l => l != null);
        }

        /// <summary>
        /// Cause only a single service case to be visible.  
        /// Be sure to call this when visibleloadcase changes
        /// </summary>
        public void SetServiceCaseLayer(Data.Loads.LoadCase sc)
        {
            // Needs a non-null case, since sc.ID is read for every child. A layer counts as
            // missing if it is not registered or shows nothing, and in either case it is fetched
            // from the cache or created, then re-registered.
            GraphicObjectLayer lay =
                mAllChildLayers.FirstOrDefault(l => (l as ServiceCaseLayer)?.LoadCaseID == sc.ID);

            if (lay == null || lay.VisibleVisualObjects().Count == 0)
            {
                lay =
                    mServiceCaseLayers.FirstOrDefault(s => s.LoadCaseID == sc.ID);

                if (lay == null)
                {
					lay = new ServiceCaseLayer(sc, this);
                    mServiceCaseLayers.Add((ServiceCaseLayer)lay);
                }

                AddChildLayer(lay);
                // Refreshes each load whose parent is exactly this case, so that its visual lands
                // in the newly attached layer.
                foreach (Load l in VF.Controller.Project.Loads)
                {
                    if (sc == l.Parent)
                    {
						(l.Visual as VFBaseVisual3D)?.Update();
						
					}
				}
            }
            ((ServiceCaseLayer)lay).UpdateChildVisibility();
            UpdateVisibilityOfAllLayers();
        }

        public void SetServiceCasesForDesignView()
        {
            List<ServiceCase> visibleServiceCases = new List<ServiceCase>();
            // First pass: gathers the service cases that already have a registered layer and that
            // the design depends on; the second pass skips loads of those cases entirely, without
            // even updating their visuals.
            foreach (Visual3D v in mAllChildLayers)
            {
                if (v is ServiceCaseLayer)
                {
                    ServiceCaseLayer l = v as ServiceCaseLayer;
                    ServiceCase c = VF.Controller.Project.ServiceCases.FirstOrDefault(s => s.ID == l.LoadCaseID);
                    if (c != null && VF.Controller.Project.Design.DependsOn(c))
                    {
                        visibleServiceCases.Add(c);
                    }
                }
            }
            List<LoadCase> visibleLoadedCases = new List<LoadCase>();

            foreach (Load l in VF.Controller.Project.Loads)
            {
                // Example: loads B1 and B2 both belong to case B, which has no layer yet. B1
                // registers B's layer through visibleLoadedCases, B2 finds B already listed and
                // skips registration, and both visuals are updated.
                if (VF.Controller.Project.Design.DependsOn((ServiceCase)l.Parent) && !visibleServiceCases.Contains(l.Parent))
                {
                    if (!visibleLoadedCases.Any(lay => lay == l.Parent))
                    {
                        visibleLoadedCases.Add(l.Parent);
                        ServiceCaseLayer lay =
                            mServiceCaseLayers.FirstOrDefault(s => s.LoadCaseID == l.Parent.ID);
                        if (lay == null)
                        {
                            lay = new ServiceCaseLayer(l.Parent, this);
                            mServiceCaseLayers.Add(lay);
                        }
                        // A cached layer may already be registered, so the check keeps it from
                        // being added to mAllChildLayers a second time.
                        if (!mAllChildLayers.Contains(lay))
                        {
                            AddChildLayer(lay);
                        }
                    }
                    (l.Visual as VFBaseVisual3D)?.Update();
                }
            }
            UpdateVisibilityOfAllLayers();
        }
       
        /// <summary>
        /// Returns the first registered layer whose ID matches the filter's visible service case,
        /// or null; it reads VisibleServiceCase.ID, so that case must be set.
        /// </summary>
        private ServiceCaseLayer VisibleServiceCaseLayer
        {
            get
            {
                foreach (Visual3D v in mAllChildLayers)
                {
                    if (v is ServiceCaseLayer)
                    {
                        ServiceCaseLayer l = v as ServiceCaseLayer;
                        if (l.LoadCaseID == ModelFilter.Filter.VisibleServiceCase.ID)
                        {
                            return l;
                        }
                    }
                }
                return null;
            }
        }

        
   


        /// <summary>
        /// Same two passes as the design view, but driven by the result case's dependencies. Here
        /// every dependent load's visual is updated, including loads of cases that already had a
        /// layer; only layer registration is skipped for those. A null result case leaves all
        /// layers unchanged.
        /// </summary>
        public void SetServiceCasesForResultsView(ResultCase resultCase)
        {
            if (resultCase == null) return;
            List<ServiceCase> visibleServiceCases = new List<ServiceCase>();
            foreach (Visual3D v in mAllChildLayers)
            {
                if (v is ServiceCaseLayer)
                {
                    ServiceCaseLayer l = v as ServiceCaseLayer;
                    ServiceCase c = VF.Controller.Project.ServiceCases.FirstOrDefault(s => s.ID == l.LoadCaseID);
                    if (c != null && resultCase.DependsOn(c))
                    {
                        visibleServiceCases.Add(c);
                    }
                }
            }
            List<LoadCase> visibleLoadedCases = new List<LoadCase>();

            foreach (Load l in VF.Controller.Project.Loads)
            {
                if (resultCase.DependsOn(l.Parent))
                {
                    if (!visibleServiceCases.Contains(l.Parent) && !visibleLoadedCases.Any(lay => lay == l.Parent))
                    {
                        visibleLoadedCases.Add(l.Parent);
                        ServiceCaseLayer lay =
                            mServiceCaseLayers.FirstOrDefault(s => s.LoadCaseID == l.Parent.ID);
                        if (lay == null)
                        {
                            lay = new ServiceCaseLayer(l.Parent, this);
                            mServiceCaseLayers.Add(lay);
                        }
                        if (!mAllChildLayers.Contains(lay))
                        {
                            AddChildLayer(lay);
                        }
                    }
                    (l.Visual as VFBaseVisual3D)?.Update();
                }
            }
            UpdateVisibilityOfAllLayers();
        }


        /// <summary>
        /// Only layers listed in mAllChildLayers are considered; a layer present in Children but no
        /// longer registered is left in place.
        /// </summary>
        private void UpdateVisibilityOfAllLayers()
        {
            foreach(var lay in mAllChildLayers)
            {
                if(lay is ServiceCaseLayer)
                {
                    ServiceCaseLayer scLayer = lay as ServiceCaseLayer;

                    // Materials are refreshed only when a layer is newly attached, not on every
                    // call.
                    if(scLayer.Visible == true && Children.Contains(scLayer) == false)
                    {
                        Children.Add(scLayer);
                        scLayer.UpdateMaterials();
                    }
                    else if (scLayer.Visible == false && Children.Contains(scLayer) == true)
                    {
                        Children.Remove(scLayer);
                    }
                }
            }
        }

        public void RemoveLoadCase(LoadCase loadCase)
        {
            // Removes the case's layer from mAllChildLayers only; it stays in the cache and in
            // Children, so a later lookup for that case reuses the same instance.
            mAllChildLayers.RemoveAll(child => child is ServiceCaseLayer
              && ((ServiceCaseLayer)child).LoadCaseID == loadCase.ID);
        }

        /// <summary>
        /// Returns the load's sub-layer inside its parent case's layer rather than the case layer
        /// itself. If the case layer is not registered, it is taken from the cache or created, then
        /// registered before the sub-layer is requested.
        /// </summary>
        public GraphicObjectLayer GetServiceCaseLayer(IXRARIX.VisualFoundation.Data.Loads.Load p)
        {
            ServiceCaseLayer layer =
               (ServiceCaseLayer)mAllChildLayers.FirstOrDefault(lay => (lay is ServiceCaseLayer) &&
               ((ServiceCaseLayer)lay).LoadCaseID == p.Parent.ID);
            if (layer != null) return layer.GetLoadLayer(p);
            layer = mServiceCaseLayers.FirstOrDefault(lay => lay.LoadCaseID == p.Parent.ID);
            if (layer == null)
            {
                layer = new ServiceCaseLayer(p.Parent, this);
                mServiceCaseLayers.Add(layer);
            }
            AddChildLayer(layer);
            return layer.GetLoadLayer(p);
        }


		/// <summary>
		/// Each model-object handler replaces the object's visual with a new one bound to the layer
		/// for that element type.
		/// </summary>
		void WallUpdated(Data.Structure.Member m)
        {
			m.SetVisual(new WallVisual(m, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mWallLayer));
        }
        
        void GradeBeamUpdated(Data.Structure.Member m)
        {
            m.SetVisual(new GradeBeamVisual(m, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mGradeBeamLayer));
        }

		void PileUpdated(Data.Structure.Pile c) {
            c.SetVisual(new PileVisual(c, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mPileLayer));
        }

        void PierUpdated(Data.Structure.Pier c) {
            c.SetVisual(new PierVisual(c, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mPierLayer));
        }

        void CompoundWallUpdated(Data.Structure.CompoundWall f) {
            f.SetVisual(new CompoundWallVisual(f, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mCompoundWallLayer));
        }

        void ColumnLinesUpdated(ColumnLines cl)
        {
            cl.SetVisual(new ColumnLineVisual(cl, BaseVisual3D.VisualObjectType.MODEL_OBJECT, mColumnLineLayer));
        }

        /// <summary>
        /// Load visuals are placed in their case's sub-layer through GetServiceCaseLayer, which
        /// creates and registers that case's layer on first use.
        /// </summary>
        void PierLoadUpdated(PierLoad nl)
        {
            nl.SetVisual(new PierLoadVisual(nl,GetServiceCaseLayer(nl)));
        }

        void MemberLoadUpdated(MemberLoad ml)
        {
            ml.SetVisual(new MemberLoadVisual(ml, GetServiceCaseLayer(ml)));
        }
        void AreaLoadUpdated(AreaLoad nl)
        {
            nl.SetVisual(new AreaLoadVisual(nl, GetServiceCaseLayer(nl)));
        }

        /// <summary>
        /// Refreshes only the column line visuals currently visible, and only when the project's
        /// column lines already have a visual.
        /// </summary>
        void ColumnLinesUpdated()
        {
            if (VF.Controller.Project.ColumnLines.Visual != null)
            {
                foreach (BaseVisual3D vis in mColumnLineLayer.VisibleVisualObjects())
                {
                    (vis as VFBaseVisual3D).Update();
                }
            }
        }
    }
}
