/*
 * Declares allowable stresses for a product identified by name and manufacturer. It derives from
 * IMaterial rather than ISolidWood, so it declares Emin, Ft and Fc itself and splits bending,
 * shear and bearing by axis.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
   public interface ISCL : IMaterial
   {
      string Name { get; }
      string Manufacturer { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Modulus of elasticity for stability calculations" )]
      double Emin { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description("Allowable tension stress")]
      double Ft { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable compression stress parallel to the grain" )]
      double Fc { get; }

      /// <summary>
      /// Bending suffixes name the bending axis: z is the strong axis and y is the weak axis.
      /// </summary>
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable bending stress, about strong axis" )]
      double Fbz { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable bending stress, about weak axis" )]
      double Fby { get; }

      /// <summary>
      /// Shear suffixes are swapped relative to bending: Fvy goes with strong-axis bending and Fvz
      /// with weak-axis bending, unlike the glulam interface, where y means weak throughout.
      /// </summary>
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable flexural shear stress, strong axis bending" )]
      double Fvy { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable flexural shear stress, weak axis bending" )]
      double Fvz { get; }

      /// <summary>
      /// Fcpz takes a reaction parallel to the strong axis, and Fcpy takes one parallel to the weak
      /// axis.
      /// </summary>
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable compression stress perpendicular to the grain, reaction parallel to strong axis" )]
      double Fcpz { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable compression stress perpendicular to the grain, reaction parallel to weak axis" )]
      double Fcpy { get; }
    }
}
