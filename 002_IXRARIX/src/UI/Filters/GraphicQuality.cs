/*
 * Visuals show their picture-view group for PICTURE_VIEW and their line-view group otherwise.
 */
namespace IXRARIX.UI.Filters
{
	public enum GraphicQuality
	{
		/// <summary>
		/// Visuals without a filter fall back to this quality.
		/// </summary>
		LINE_VIEW,
		PICTURE_VIEW
	}
}
