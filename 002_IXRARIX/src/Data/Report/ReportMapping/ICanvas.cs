namespace IXRARIX.Data.Report.ReportMapping
{
   /// <summary>
   /// Places rectangles on a canvas and reports how much height is missing when one does not fit.
   /// </summary>
   public interface ICanvas
   {
      /// <summary>
      /// The value of UnlimitedSize is used throughout the algorithm to establish a very large width or height
      /// for purposes of estimating the extents of the combined image. Lowest Free point estimation, for
      /// instance, will be confused if the Canvas appears too small.
      /// </summary>
      int UnlimitedSize { get; }

      /// <summary>
      /// Establishes the size of the canvas
      /// </summary>
      void SetCanvasDimensions( int canvasWidth, int canvasHeight );

      /// <summary>
      /// Adds a rectangle of the given dimensions to the canvas. If a suitable location is available on the canvas,
      /// returns the XY location the rectangle resides and returns true. If a suitable location cannot be found,
      /// returns false, and the lowest free height deficit that can be used to establish a taller canvas that
      /// will be able to contain the rectangle.
      /// </summary>
      bool AddRectangle( int rectangleWidth, int rectangleHeight,
          out int rectangleXOffset, out int rectangleYOffset,
          out int lowestFreeHeightDeficit );

      /// <summary>
      /// Called at the end of mapping to return stats information. The provided ICanvasStats object has some
      /// previously filled statistics. Add the statistics estimated by the canvas, if any.
      /// </summary>
      /// <param name="canvasStats"></param>
      void GetStatistics( ICanvasStats canvasStats );
   }
}
