using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Loads;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class LoadLayer
	{
		/// <summary>
		/// One kind of load of one load case, shown while the model filter's visibleProperty is on.
		/// </summary>
		public LoadLayer(string name, LoadCase sc, GraphicObjectLayer parent, string visibleProperty)
			: base(name, ModelFilter.Filter, visibleProperty, parent)
		{
			serviceCase = sc.Name;
		}
	}
}
