/*
 * Adds a load layer for the wall loads of one load case, passing the label "Wall Load" and the
 * "ShowWallLoads" filter property name to LoadLayer.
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
	public class WallLoadLayer : LoadLayer
	{
		public WallLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent)
			: base("Wall Load", sc, parent, "ShowWallLoads")
		{
		}
	}
}
