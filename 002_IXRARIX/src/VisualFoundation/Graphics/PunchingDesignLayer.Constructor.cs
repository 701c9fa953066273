using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PunchingDesignLayer
	{
		/// <summary>
		/// The layer follows the design filter's ShowPunchingBoundaries flag and adds no handler of
		/// its own.
		/// </summary>
		public PunchingDesignLayer(GraphicObjectLayer parent)
			: base("Punching Shear", DesignFilter.Filter, nameof(DesignFilter.ShowPunchingBoundaries), parent)
		{
		}
	}
}
