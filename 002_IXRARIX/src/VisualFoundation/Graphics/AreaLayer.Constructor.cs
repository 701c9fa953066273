using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class AreaLayer
	{
		/// <summary>
		/// Slabs and holes, with their corner vertices in a layer of their own.
		/// </summary>
		public AreaLayer(GraphicObjectLayer parent)
			: base("Areas", ModelFilter.Filter, nameof(ModelFilter.ShowAreas), parent)
		{
			AreasGroup = new GraphicObjectLayer("Slabs", ModelFilter.Filter, null, this);
			VertexGroup = new GraphicObjectLayer("Vertices", ModelFilter.Filter, nameof(ModelFilter.ShowAreaVertices), this);
			AddChildLayer(AreasGroup);
			AddChildLayer(VertexGroup);
			ModelFilter.Filter.PropertyChanged += Filter_PropertyChanged;
			Area.GraphicsFactory = MakeVisuals;
		}

		public void MakeVertexVisual(Vertex v) => MakeVisuals(v);
	}
}
