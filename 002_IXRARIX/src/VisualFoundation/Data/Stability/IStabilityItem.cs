using IXRARIX.Data.Report;
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Data.Stability
{
    /// <summary>
    /// Specificially what is the status of the analysis step known as stability
    /// </summary>
    public enum CurrentStatus {
        /// <summary>
        /// Analysis in this area cannot be completed (required data unavaiable)
        /// </summary>
        UNAVAILABLE, 
        /// <summary>
        /// Analysis in this area has completed and some checks are failing
        /// </summary>
        FAILED,
        /// <summary>
        /// Analysis in this area has completed with no issues.
        /// </summary>
        COMPLETED,
        /// <summary>
        /// Analysis in this area is complete but warnings should be observed
        /// </summary>
        WARNING
    }

    /// <summary>
    /// Defines what the report and UI needs to interact with the results of the stability analysis
    /// </summary>
    public interface IStabilityItem
    {
        /// <summary>
        /// The short description of this result: overturning, shear, bearing with adjective for context
        /// </summary>
        string Text { get; }
        /// <summary>
        /// Longer text for the report
        /// </summary>
        string FlyOverText { get; }
        /// <summary>
        /// The status of the item (that is worst case of any problem) as shown in the UI
        /// </summary>
        CurrentStatus Status { get; }
        /// <summary>
        /// A summary table and an optional detail table should be spit out by the report
        /// </summary>
        IReadOnlyList<IReportTable> Tables { get; }
    }
}
