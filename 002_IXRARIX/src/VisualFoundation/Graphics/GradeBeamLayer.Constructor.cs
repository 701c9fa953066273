/*
 * Makes the Grade Beams layer, tied to ModelFilter.ShowGradeBeams, and subscribes to the model
 * filter's property changes.
 */
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class GradeBeamLayer
	{
		public GradeBeamLayer(GraphicObjectLayer parent)
			: base("Grade Beams", ModelFilter.Filter, nameof(ModelFilter.ShowGradeBeams), parent)
		{
			ModelFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
