/*
 * Gives the compound wall layer a filter property-change handler whose body reacts to no property.
 */
using System.ComponentModel;
using System.Windows.Media.Media3D;

using IXRARIX.UI;
using IXRARIX.UI.Graphics;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class CompoundWallLayer : IXRARIX.UI.Graphics.GraphicObjectLayer
	{
		private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}
	}
}
