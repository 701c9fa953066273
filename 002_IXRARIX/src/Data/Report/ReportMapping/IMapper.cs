/*
 * Maps images into one sprite S, which is a class implementing ISprite with a parameterless
 * constructor.
 */
using System.Collections.Generic;

namespace IXRARIX.Data.Report.ReportMapping
{
   public interface IMapper<S> where S : class, ISprite, new()
   {
      S Mapping( IEnumerable<IImageInfo> images );
   }
}
