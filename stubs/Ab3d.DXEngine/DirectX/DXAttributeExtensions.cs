// Stand-in for the DirectX renderer's SetDXAttribute: keeps rendering attributes on a WPF object.
using System.Collections.Generic;
using System.Windows;

namespace Ab3d.DirectX
{
	/// <summary>
	/// WPF's own renderer draws in tree order and has no overlay or pixel-positioned lines, so the
	/// attributes are only kept on the object, one value per attribute type.
	/// </summary>
	public static class DXAttributeExtensions
	{
		private static readonly DependencyProperty sAttributesProperty = DependencyProperty.RegisterAttached(
			"DXAttributes", typeof(Dictionary<DXAttributeType, double>), typeof(DXAttributeExtensions));

		public static void SetDXAttribute(this DependencyObject target, DXAttributeType attributeType, double value)
		{
			var attributes = (Dictionary<DXAttributeType, double>)target.GetValue(sAttributesProperty);
			if (attributes == null)
			{
				attributes = new Dictionary<DXAttributeType, double>();
				target.SetValue(sAttributesProperty, attributes);
			}
			attributes[attributeType] = value;
		}
	}
}
