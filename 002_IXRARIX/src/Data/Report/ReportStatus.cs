/*
 * Origin or saved state of a report: unsaved, project, customer style, IXRARIX style, or system.
 */
namespace IXRARIX.Data.Report
{
   public enum ReportStatus
   {
      Unsaved,
      ProjectReport,
      CustomerStyle,
      IXRARIXStyle,
      SystemReport
   }
}
