/*
 * Inspects the vertices selected in the open project. Edits are collected into a modification set,
 * sent to the controller, and then every wrapper's templates are cleared. Besides the base
 * properties, the inspector adds a coordinate property and, when exactly two vertices are
 * selected, a read-only distance between them that CalcDistance recomputes on each refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Units;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.Core.Interfaces;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.VisualFoundation.Management.ViewModels;
using IXRARIX.UI.Inspector;

namespace IXRARIX.VisualFoundation.Inspectors
{
    public class VertexInspector : BaseInspector<UIVertex>
    {
        /// <summary>
        /// Its value is filled in by CalcDistance; it is listed only while exactly two vertices are
        /// inspected.
        /// </summary>
        private readonly ReadOnlyPropertyInfo mVertexDistance;  
        private readonly CoordinateProperty mSystem;
        
        /// <summary>
        /// Returns null when no vertex is selected.
        /// </summary>
        public static VertexInspector TryConstruct()
        {
            var uiVerts = GetUIVerts();
            if (uiVerts.Any())
            {
                return new VertexInspector(uiVerts);
            }
            return null;
        }
        
        private static IEnumerable<UIVertex> GetUIVerts()
        {
            if (VF.Controller.IsProjectOpen)
            {
                // ToList snapshots the selection at construction or reset time.
                return (from d in VF.Controller.Project.Vertices where d.IsSelected select new UIVertex(d)).ToList();
            }
            return Enumerable.Empty<UIVertex>();
        }
        
        public VertexInspector(IEnumerable<UIVertex> uiVerts) : base(uiVerts)
        {
            mVertexDistance = new ReadOnlyPropertyInfo("VertexDistance", "Distance", "Distance between the selected vertices", "Location", "error");
            mSystem = new CoordinateProperty();
        }
        
        protected override IEnumerable<UIVertex> GetUIObjects()
        {
            return GetUIVerts();
        }

        public override void OnObjectsModified()
        {
            ModificationSet<Vertex> set = InspectorUtilites.CollectModifiedObjects<Vertex, UIVertex>(mObjects, GetPair);
            if (set.Count > 0)
            {
                VF.Controller.ModifyVertices(set);
            }
            // Templates are cleared on every wrapper even when nothing changed, so the next edit
            // starts from the current vertex.
            mObjects.ForEach(o => o.ClearTemplates());
            base.OnObjectsModified();
        }
        
        private ModificationPair<Vertex> GetPair(UIVertex vert)
        {
            if (vert != null && vert.Template != null)
            {
                return new ModificationPair<Vertex>(vert.WrappedVertex, vert.Template);
            }
            return null;
        }
        
        protected override List<IXRARIXPropertyInfo> InspectorItems()
        {
            List<IXRARIXPropertyInfo> info = base.InspectorItems();
            // The distance item goes after all base items.
            if (CalcDistance())
            {
                info.Add(mVertexDistance);
            }
            if(info.Count > 0)
            {
                // The coordinate property becomes the second item; for example base items [A, B]
                // with two vertices selected give [A, mSystem, B, distance].
                info.Insert(1, mSystem);
            }
            else
            {
                info.Add(mSystem);
            }
            return info;
        }
        
        protected override void RefreshInspectorLevelItems()
        {
            // Runs before the base refresh so the distance text is current when inspector-level
            // items are refreshed.
            CalcDistance();
            base.RefreshInspectorLevelItems();
        }
        
        private Boolean CalcDistance()
        {
            // Only exactly two vertices give a distance; with one or three selected it returns
            // false and leaves the old value in place.
            if (mObjects.Count == 2)
            {
                Vertex v1 = mObjects[0].WrappedVertex;
                Vertex v2 = mObjects[1].WrappedVertex;
                // The distance is shown in the large length unit with its unit label.
                String info = Unit.show(ETUnit.LENGTH_LARGE_UNIT, v1.DistanceTo(v2), ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT);
                mVertexDistance.UpdateValue(info);
                return true;
            }
            return false;
        }
    }
}
