/*
 * Lets a report row hand back the data object it describes.
 */
using IXRARIX.Data.Report;

namespace IXRARIX.VisualFoundation.Data.Reporting.PilesAndPiers
{
    internal interface IRow
    {
        IXRARIX.Data.BaseData Data { get; }
    }
}
