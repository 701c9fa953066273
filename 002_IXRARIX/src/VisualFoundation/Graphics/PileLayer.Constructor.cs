using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PileLayer
	{
		/// <summary>
		/// The pile layer follows the model filter's ShowPiles flag.
		/// </summary>
		public PileLayer(GraphicObjectLayer parent)
			: base("Piles", ModelFilter.Filter, nameof(ModelFilter.ShowPiles), parent)
		{
			// This listens to every change on the shared model filter, not only ShowPiles.
			ModelFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
