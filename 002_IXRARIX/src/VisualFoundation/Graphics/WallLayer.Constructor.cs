using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class WallLayer
	{
		/// <summary>
		/// The wall layer follows the model filter's ShowWalls flag.
		/// </summary>
		public WallLayer(GraphicObjectLayer parent)
			: base("Walls", ModelFilter.Filter, nameof(ModelFilter.ShowWalls), parent)
		{
			// This listens to every change on the shared model filter, not only ShowWalls.
			ModelFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
