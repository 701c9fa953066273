/*
 * Adds a load layer for the grade beam loads of one load case, passing the label "Grade Beam Load"
 * and the "ShowGradeBeamLoads" filter property name to LoadLayer.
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
	public class GradeBeamLoadLayer : LoadLayer
	{
		public GradeBeamLoadLayer(LoadCase sc, IXRARIX.UI.Graphics.GraphicObjectLayer parent) : base("Grade Beam Load", sc, parent, "ShowGradeBeamLoads")
		{
		}
	}
}
