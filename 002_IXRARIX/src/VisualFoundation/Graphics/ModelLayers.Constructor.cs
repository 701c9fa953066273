using System.Collections.Generic;
using System.Linq;
using IXRARIX.Data;
using IXRARIX.Data.UI;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Graphics
{
	/// <summary>
	/// The model's layers: one per kind of object, the meshed plates and one layer per load case.
	/// Each kind's data objects make their visuals through the factories set here.
	/// </summary>
	public partial class ModelLayers
	{
		public ModelLayers()
			: base("Model", ModelFilter.Filter, null, null)
		{
			mAreaLayer = new AreaLayer(this);
			mGradeBeamLayer = new GradeBeamLayer(this);
			mWallLayer = new WallLayer(this);
			mCompoundWallLayer = new CompoundWallLayer(this);
			mPileLayer = new PileLayer(this);
			mPierLayer = new PierLayer(this);
			mColumnLineLayer = new ColumnLineLayer(this, DesignFilter.Filter);
			MeshPlatesGroup = new GraphicObjectLayer("Meshed Plates", ModelFilter.Filter, nameof(ModelFilter.ShowMeshedPlates), this);
			foreach (var layer in new GraphicObjectLayer[] { mAreaLayer, mGradeBeamLayer, mWallLayer, mCompoundWallLayer, mPileLayer, mPierLayer, mColumnLineLayer, MeshPlatesGroup })
				AddChildLayer(layer);

			mServiceCaseLayers = new List<ServiceCaseLayer>();
			mMeshVisuals = new MeshedPlateVisuals(MeshPlatesGroup);

			GradeBeam.GraphicsFactory = GradeBeamUpdated;
			Wall.GraphicsFactory = WallUpdated;
			Pile.GraphicsFactory = PileUpdated;
			Pier.GraphicsFactory = PierUpdated;
			CompoundWall.GraphicsFactory = CompoundWallUpdated;
			PierLoad.GraphicsFactory = PierLoadUpdated;
			MemberLoad.GraphicsFactory = MemberLoadUpdated;
			AreaLoad.GraphicsFactory = AreaLoadUpdated;
			DrawColumnLines = ColumnLinesUpdated;
		}

		/// <summary>
		/// Gives a visual to the objects that do not ask for one themselves: vertices and the
		/// column lines.
		/// </summary>
		public void MakeMissingVisuals(IEnumerable<BaseData> objects)
		{
			foreach (var data in objects.Where(o => o != null && o.Visual == null))
			{
				if (data is Vertex v)
					mAreaLayer.MakeVertexVisual(v);
				else if (data is ColumnLines cl)
					ColumnLinesUpdated(cl);
			}
		}
	}
}
