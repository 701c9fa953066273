// Stand-in for the charting library's data shadow styles.
namespace Gigasoft.ProEssentials.Enums
{
	public enum DataShadows
	{
		None,
		Shadow,
		_3D
	}
}
