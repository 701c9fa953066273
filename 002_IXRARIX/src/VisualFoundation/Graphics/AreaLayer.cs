/*
 * Keeps vertex and area visuals in two child layers. Each MakeVisuals overload gives a vertex or
 * area a new visual in the matching group. An AreaSnapPoints filter change refreshes snap points
 * on the area visuals.
 */
using System;
using System.Windows.Media.Media3D;
using IXRARIX.UI.Graphics;
using System.ComponentModel;
using IXRARIX.VisualFoundation.Data.Structure;


namespace IXRARIX.VisualFoundation.Graphics
{
	//----------------------------------------------------------------------
	public partial class AreaLayer : GraphicObjectLayer
	{
		public readonly GraphicObjectLayer VertexGroup;
		public readonly GraphicObjectLayer AreasGroup;

		//------------------------------------------------------------------
		void Filter_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "AreaSnapPoints")
			{
				foreach (Visual3D vis in AreasGroup.Children)
				{
					// AreasGroup children are checked by type, so any child that is not an
					// AreaVisual is skipped rather than cast.
					if (vis is AreaVisual)
						((AreaVisual)vis).UpdateSnapPoints();
				}
			}
		}

		void MakeVisuals(Vertex v) { v.SetVisual(new VertexVisual(v, VertexGroup)); }
		void MakeVisuals(Area a) { a.SetVisual(new AreaVisual(a, AreasGroup)); }
	}
}
