/*
 * Refreshes the snap points of wall visuals when the filter reports a "WallSnapPoints" change.
 */
using System.ComponentModel;
using System.Windows.Media.Media3D;

using IXRARIX.UI;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Utility;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class WallLayer : IXRARIX.UI.Graphics.GraphicObjectLayer
	{
		private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any other property name is ignored, and children that are not WallVisual are skipped
			// by the check below.
			if (e.PropertyName == "WallSnapPoints")
			{
				foreach (Visual3D visual in this.Children)
				{
					if (visual is WallVisual)
					{
						((WallVisual)visual).UpdateSnapPoints();
					}
				}
			}
		}


	}
}
