/*
 * Selects which model objects a report shows: all, selected, or those matching by name.
 */
namespace IXRARIX.Data.Report
{
	public enum ModelObjectFilter
	{
		ShowAll, ShowSelected, ShowNameMatch
	}
}
