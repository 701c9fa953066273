namespace IXRARIX.Data.Report.ReportMapping
{
   /// <summary>
   /// Totals for the whole mapping run, gathered across all candidate sprites.
   /// </summary>
   public interface IMapperStats
   {
      /// <summary>
      /// Number of candidate sprites that were tried, but rejected due to space limitations in the candidate image.
      /// </summary>
      int CandidateSpriteFails { get; set; }

      /// <summary>
      /// Total number of candidate sprites that were generated during the mapping process.
      /// </summary>
      int CandidateSpritesGenerated { get; set; }

      /// <summary>
      /// Number of times the canvas logic was asked to find location for a rectangle(image).
      /// </summary>
      int CanvasRectangleAddAttempts { get; set; }

      /// <summary>
      /// Number of canvas grid cells generated in the winning sprite. This provides some insight to the accuracy of the entire procedure
      /// as well as well as of the canvas' method of placing rectangles into free space.
      /// </summary>
      int CanvasNbrCellsGenerated { get; set; }
   }
}
