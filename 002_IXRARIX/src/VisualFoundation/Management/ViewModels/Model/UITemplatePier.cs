/*
 * Shows a pier template in the property panel, hiding Location because a template has no
 * placement; all other properties follow the UIPier visibility rules.
 */
using IXRARIX.VisualFoundation.Data.Structure;
using System.ComponentModel;

namespace IXRARIX.VisualFoundation.Management.ViewModels.Model
{
	/// <summary>
	/// A pier template.
	/// </summary>
	[DisplayName("Pier")]
	public class UITemplatePier : UIPier
	{
		public UITemplatePier(Pier p)
			: base(p)
		{
		}

		public override bool Visible(string propertyName, string categoryName)
		{
			if (propertyName == nameof(Location))
			{
				return false;
			}
			return base.Visible(propertyName, categoryName);
		}
	}
}
