/*
 * Refreshes the snap points of grade beam visuals when the filter reports a "GradeBeamSnapPoints"
 * change.
 */
using System.ComponentModel;
using System.Windows.Media.Media3D;

using IXRARIX.UI;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Management;


namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class GradeBeamLayer : IXRARIX.UI.Graphics.GraphicObjectLayer
	{
		private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property names are ignored, and children of other visual types are skipped by
			// the type check below.
			if (e.PropertyName == "GradeBeamSnapPoints")
			{
				foreach (Visual3D visual in this.Children)
				{
					if (visual is GradeBeamVisual)
					{
						((GradeBeamVisual)visual).UpdateSnapPoints();
					}
				}
			}
		}
	}
}
