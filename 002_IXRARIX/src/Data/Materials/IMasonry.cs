/*
 * Describes a masonry material by its specified compressive strength f'm, its block type and its
 * grout spacing, on top of the general material members.
 */
using System.ComponentModel;
using Geo;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
   public interface IMasonry : IMaterial, IMeshMaterial
   {
      /// <summary>
      /// The expected ID joins the three defining values with underscores: f'm, then block type,
      /// then grout spacing.
      /// </summary>
      [Description("Identifies this masonry matrial. Usually in the form:\r\n{f'm_block type_grout spacing}")]
      string ID { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [DisplayName( "f'm" ), Description( "Specified compressive strength of masonry" )]
      double Fm { get; }

      [DisplayName( "Block Type" ), Description( "Categorizes the type of block used." )]
      Masonry.BlockType Type { get; }

      [Description( "How often are cells grouted?" )]
      [DisplayName( "Grout Spacing" )]
      Masonry.Grout GroutSpacing { get; }
   }
}
