/*
 * Makes the Grade Beam Design layer, tied to DesignFilter.ShowGradeBeams, and subscribes to the
 * design filter's property changes.
 */
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation.Graphics
{
	public partial class GroupDesignLayer
	{
		public GroupDesignLayer(GraphicObjectLayer parent)
			: base("Grade Beam Design", DesignFilter.Filter, nameof(DesignFilter.ShowGradeBeams), parent)
		{
			DesignFilter.Filter.PropertyChanged += Filter_PropertyChanged;
		}
	}
}
