/*
 * Integer width and height of one image to be placed by a mapper.
 */
namespace IXRARIX.Data.Report.ReportMapping
{
   public interface IImageInfo
   {
      int Width { get; }
      int Height { get; }
   }
}
