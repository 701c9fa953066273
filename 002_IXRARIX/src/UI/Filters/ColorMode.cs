/*
 * Colour schemes a view filter reports through its ColorMode property.
 */
namespace IXRARIX.UI.Filters
{
	public enum ColorMode
	{
		Default_Colors,
		Name_Colors,
		Material_Colors
	}
}
