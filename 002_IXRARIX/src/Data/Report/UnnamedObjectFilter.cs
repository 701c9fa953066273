/*
 * Filter for unnamed objects: all, or selected only, with no name match.
 */
namespace IXRARIX.Data.Report
{
	public enum UnnamedObjectFilter
	{
		ShowAll, ShowSelected
	}
}
