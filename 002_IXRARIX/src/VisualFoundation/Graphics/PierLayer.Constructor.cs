using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PierLayer
	{
		/// <summary>
		/// The pier layer follows the model filter's ShowPiers flag.
		/// </summary>
		public PierLayer(GraphicObjectLayer parent)
			: base("Piers", ModelFilter.Filter, nameof(ModelFilter.ShowPiers), parent)
		{
			// This listens to every change on the shared model filter, not only ShowPiers.
			ModelFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
