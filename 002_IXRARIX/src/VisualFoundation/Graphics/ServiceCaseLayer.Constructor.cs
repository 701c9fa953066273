using IXRARIX.VisualFoundation.Data.Loads;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class ServiceCaseLayer
	{
		/// <summary>
		/// The loads of one load case, one layer per kind of load.
		/// </summary>
		public ServiceCaseLayer(LoadCase sc, ModelLayers parent)
			: base("Service Case " + sc.Name, ModelFilter.Filter, null, parent)
		{
			LoadCaseID = sc.ID;
			mModelLayersParent = parent;
			mPierLoadLayer = new PierLoadLayer(sc, this);
			mGradeBeamLoadLayer = new GradeBeamLoadLayer(sc, this);
			mWallLoadLayer = new WallLoadLayer(sc, this);
			mAreaLoadLayer = new AreaLoadLayer(sc, this);
			AddChildLayer(mPierLoadLayer);
			AddChildLayer(mGradeBeamLoadLayer);
			AddChildLayer(mWallLoadLayer);
			AddChildLayer(mAreaLoadLayer);
		}
	}
}
