using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using System.ComponentModel;

namespace IXRARIX.VisualFoundation.Management.ViewModels.Model
{
	/// <summary>
	/// A grade beam template.
	/// </summary>
	[DisplayName("Grade Beam")]
	public class UITemplateGradeBeam : UIGradeBeam
	{
		public UITemplateGradeBeam(Member p, LoadCase c)
			: base(p, c, isTemplate: true)
		{
		}

		/// <summary>
		/// Templates have no placement of their own, so the end locations are hidden from the
		/// panel.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName == nameof(Location1) || propertyName == nameof(Location2))
			{
				return false;
			}
			// Design height is also hidden for grade beam templates, though not for walls.
			if (propertyName == nameof(DesignHeight)) { return false; }
			return base.Visible(propertyName, categoryName);
		}
	}
}
