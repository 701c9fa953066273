/*
 * An image together with the X and Y position where it was placed.
 */
namespace IXRARIX.Data.Report.ReportMapping
{
   public interface IMappedImageInfo
   {
      int X { get; }
      int Y { get; }
      IImageInfo ImageInfo { get; }
   }
}
