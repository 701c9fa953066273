/*
 * Declares the read-only design values of a softwood glulam bending combination. Strong-axis
 * values use an x suffix and weak-axis values a y suffix. Every numeric member is tagged as a
 * positive stress through the Units attribute. DisplayName and Description supply each member's
 * label and help text.
 */
using System.ComponentModel;
using Geo;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.Data.Materials
{
   public interface IGlulamSoftwoodBending : IGlulam
   {
      /// <summary>
      /// Per the description format, the class string joins Fbx in hundreds of psi and Ex in
      /// millions of psi, so Fbx 2400 psi with Ex 1.8e6 psi reads 24F-1.8E.
      /// </summary>
      [DisplayName( "Stress Class" )]
      [Description( "{Fbx/(100 psi)}F-{Ex/(1e6 psi)}E" )]
      string StressClass { get; }

      [DisplayName( "Combination Symbol" )]
      string CombinationSymbol { get; }

      string Species { get; }

      /// <summary>
      /// Strong-axis bending carries two values because the two zones differ: Fbxplus stresses the
      /// tension zone in tension, and Fbxminus stresses the compression zone in tension.
      /// </summary>
      [DisplayName( "Fbx+" )]
      [Description( "Bending about the strong axis, tension zone stressed in tension" )]
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      double Fbxplus { get; }

      [Description( "Bending about the strong axis, compression zone stressed in tension" )]
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [DisplayName( "Fbx-" )]
      double Fbxminus { get; }

      /// <summary>
      /// The x in FcpxT and FcpxC marks a reaction parallel to the weak axis, split by which face
      /// bears; Fcpy below is the reaction parallel to the strong axis.
      /// </summary>
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable compression stress perpendicular to the grain, reaction parallel to weak axis (bearing on tension face)." )]
      double FcpxT { get; }

      [Description( "Allowable compression stress perpendicular to the grain, reaction parallel to weak axis (bearing on compression face)." )]
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      double FcpxC { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable flexural shear stress, strong axis bending" )]
      double Fvx { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Modulus of elasticity, strong axis bending" )]
      double Ex { get; }

      /// <summary>
      /// Exmin serves strong-axis buckling and stays separate from Ex, which serves strong-axis
      /// bending; Eymin pairs with Ey the same way.
      /// </summary>
      [Description( "Modulus of elasticity for stability calculations, buckling about strong axis" )]
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      double Exmin { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Bending about the weak axis" )]
      double Fby { get; }

      [Description( "Allowable compression stress perpendicular to the grain, reaction parallel to strong axis" )]
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      double Fcpy { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Allowable flexural shear stress, weak axis bending" )]
      double Fvy { get; }

      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      [Description( "Modulus of elasticity, weak axis bending" )]
      double Ey { get; }

      [Description( "Modulus of elasticity for stability calculations, buckling about weak axis" )]
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      double Eymin { get; }

      [Description( "Allowable compression stress parallel to the grain" )]
      [Units( ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE )]
      double Fc { get; }
   }
}
