using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PlateResultVisual
	{
		/// <summary>
		/// The displaced, coloured plate of one plate result; it stands for the result, so it shows
		/// with the result's case.
		/// </summary>
		public PlateResultVisual(PlateResult result, GraphicObjectLayer layer)
			: base(result.ModelObject, VisualObjectType.RESULT_OBJECT, layer)
		{
			mResult = result;
			mPlate = result.ModelObject;
			dataObject = result;
		}
	}
}
