/*
 * Horizontal alignment of report column content: left, center or right.
 */
namespace IXRARIX.Data.Report
{
	public enum Justification
	{
		Left,
		Center,
		Right
	}
}
