using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Results;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class PileResultVisual
	{
		/// <summary>
		/// The displaced pile of one pile result; the shared look is built on first use.
		/// </summary>
		public PileResultVisual(PileResult result, GraphicObjectLayer layer)
			: base(result, VisualObjectType.RESULT_OBJECT, layer)
		{
			mResult = result;
			mPile = result.ModelObject;
			firstTime = true;
			lineViewTransform = new VisualTransform(VisualTransform.ETTransformType.PIXEL_XY_TRANSFORM | VisualTransform.ETTransformType.LINE_TRANSFORM
				| VisualTransform.ETTransformType.OFFSET_TRANSFORM | VisualTransform.ETTransformType.BIG_SELECTION_XY_EXPANDER);
			pictureViewTransform = new VisualTransform(VisualTransform.ETTransformType.SHAPE_LINE_TRANSFORM | VisualTransform.ETTransformType.OFFSET_TRANSFORM);
		}
	}
}
