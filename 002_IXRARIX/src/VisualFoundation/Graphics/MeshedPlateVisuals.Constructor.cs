using System.Threading;
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class MeshedPlateVisuals
	{
		/// <summary>
		/// The mesh of the whole project is one visual with no data object of its own; it is drawn
		/// on the thread that makes it.
		/// </summary>
		public MeshedPlateVisuals(GraphicObjectLayer layer)
			: base(null, VisualObjectType.MODEL_OBJECT, layer)
		{
			mHomeID = Thread.CurrentThread.ManagedThreadId;
			mResults = new DrawingResults();
		}
	}
}
