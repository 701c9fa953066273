using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PileDesignLayer
	{
		/// <summary>
		/// The pile design layer follows the design filter's ShowPiles flag.
		/// </summary>
		public PileDesignLayer(GraphicObjectLayer parent)
			: base("Pile Design", DesignFilter.Filter, nameof(DesignFilter.ShowPiles), parent)
		{
			// This listens to every change on the shared design filter, not only ShowPiles.
			DesignFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
