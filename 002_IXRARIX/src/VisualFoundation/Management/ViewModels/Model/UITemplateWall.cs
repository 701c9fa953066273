using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.VisualFoundation.Data.Structure;
using System.ComponentModel;

namespace IXRARIX.VisualFoundation.Management.ViewModels.Model
{
	/// <summary>
	/// A wall template.
	/// </summary>
	[DisplayName("Wall")]
	public class UITemplateWall : UIWall
	{
		public UITemplateWall(Member p, LoadCase c)
			: base(p, c, isTemplate: true)
		{
		}

		/// <summary>
		/// Wall templates have no placement of their own, so the end locations are hidden.
		/// </summary>
		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName == nameof(Location1) || propertyName == nameof(Location2))
			{
				return false;
			}
			return base.Visible(propertyName, categoryName);
		}
	}
}
