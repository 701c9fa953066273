/*
 * Makes the Compound Walls layer, tied to ModelFilter.ShowCompoundWalls, and subscribes to the
 * model filter's property changes.
 */
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class CompoundWallLayer
	{
		public CompoundWallLayer(GraphicObjectLayer parent)
			: base("Compound Walls", ModelFilter.Filter, nameof(ModelFilter.ShowCompoundWalls), parent)
		{
			ModelFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
