/*
 * Adds a load layer for the area loads of one load case, passing the label "Area Load" and the
 * "ShowAreaLoads" filter property name to LoadLayer.
 */
using IXRARIX.UI;
using System.Windows.Media.Media3D;

using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Management;


namespace IXRARIX.VisualFoundation.Graphics
{
	public class AreaLoadLayer : LoadLayer
	{
		public AreaLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent)
			: base("Area Load", sc, parent, "ShowAreaLoads")
		{
		}
	}
}
