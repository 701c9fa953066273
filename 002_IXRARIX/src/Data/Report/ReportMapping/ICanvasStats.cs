namespace IXRARIX.Data.Report.ReportMapping
{
   /// <summary>
   /// This class passes runtime statistics back to any interested callers
   /// </summary>
   public interface ICanvasStats
   {
      /// <summary>
      /// Number of times the successive rectangle-add routine was called in the mapping process
      /// </summary>
      int RectangleAddAttempts { get; set; }

      /// <summary>
      /// Number of grid cells that were generated.
      /// </summary>
      int NbrCellsGenerated { get; set; }

      /// <summary>
      /// The lowest free point calculation produces a minimum "top" height found based upon the iterations
      /// to that point. This value measures the difference between the provided Canvas height and that
      /// recommended value.
      /// </summary>
      int LowestFreeHeightDeficit { get; set; }
   }
}
