/*
 * Shows a pile template in the property panel, hiding Location because a template has no
 * placement; all other properties follow the UIPile visibility rules.
 */
using IXRARIX.VisualFoundation.Data.Structure;
using System.ComponentModel;

namespace IXRARIX.VisualFoundation.Management.ViewModels.Model
{
	/// <summary>
	/// A pile template.
	/// </summary>
	[DisplayName("Pile")]
	public class UITemplatePile : UIPile
	{
		public UITemplatePile(Pile p)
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
