/*
 * Adds a mapping overload that takes a target width and an IMapperStats object for recording run
 * counts.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Report.ReportMapping
{
   public interface IMapperReturningStats<S> : IMapper<S> where S : class, ISprite, new()
   {
      S Mapping( IEnumerable<IImageInfo> images, IMapperStats mapperStats, int width );
   }
}
