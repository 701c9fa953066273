/*
 * Share of the page width a report table takes: full, half, a third, or two-thirds.
 */
namespace IXRARIX.Data.Report
{
	public enum TableWidthType
	{
		Full, Half, Third, TwoThirds
	}
}
