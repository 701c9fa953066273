using System.Collections.Generic;

namespace IXRARIX.Data.Report.ReportMapping
{
   /// <summary>
   /// Provides information concerning a sprite and also
   /// provides a method to add a mapped image to the sprite
   /// </summary>
   public interface ISprite
   {
      /// <summary>
      /// Provides the width of the sprite.
      /// </summary>
      int Width { get; }

      /// <summary>
      /// Provides the height of the sprite.
      /// </summary>
      int Height { get; }

      /// <summary>
      /// Provides the sprite area (width * height).
      /// </summary>
      int Area { get; }

      /// <summary>
      /// Provides the list of mapped images.
      /// </summary>
      List<IMappedImageInfo> MappedImages { get; }

      /// <summary>
      /// Allows the caller to populate the list of mapped images
      /// by calling this method for each known image.
      /// </summary>
      /// <param name="mappedImage"></param>
      void AddMappedImage( IMappedImageInfo mappedImage );
   }
}
