// Stand-in for the charting library's grid line styles.
namespace Gigasoft.ProEssentials.Enums
{
	public enum GridStyle
	{
		Thin,
		Thick,
		Dotted,
		Dashed
	}
}
