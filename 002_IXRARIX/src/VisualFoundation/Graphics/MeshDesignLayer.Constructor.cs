/*
 * Makes the Slab Design layer, tied to DesignFilter.ShowPlates, and subscribes to the design
 * filter's property changes.
 */
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class MeshDesignLayer
	{
		public MeshDesignLayer(GraphicObjectLayer parent)
			: base("Slab Design", DesignFilter.Filter, nameof(DesignFilter.ShowPlates), parent)
		{
			DesignFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
