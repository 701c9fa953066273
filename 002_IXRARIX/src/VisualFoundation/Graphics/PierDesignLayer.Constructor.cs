using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PierDesignLayer
	{
		/// <summary>
		/// The pier design layer follows the design filter's ShowPiers flag.
		/// </summary>
		public PierDesignLayer(GraphicObjectLayer parent)
			: base("Pier Design", DesignFilter.Filter, nameof(DesignFilter.ShowPiers), parent)
		{
			// This listens to every change on the shared design filter, not only ShowPiers.
			DesignFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
