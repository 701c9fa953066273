/*
 * Adds a load layer for the pier loads of one load case; the label passed to LoadLayer is "Column
 * Load", and the filter property name is "ShowPierLoads".
 */
using System.Windows;
using System.Windows.Media.Media3D;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.UI;
using IXRARIX.UI.Graphics;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation.Graphics
{
	public class PierLoadLayer : LoadLayer
	{
		public PierLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Column Load", sc, parent, "ShowPierLoads")
		{
		}
	}
}
