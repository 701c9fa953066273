/*
 * Holds the gross area (Ag) and opening area (Ao) of each wall and the roof as an immutable value.
 * It checks those areas against three rules per surface and gives a mutable Builder for editing
 * and binary storage. Values go from the constructor into per-direction read-only dictionaries.
 * ToBuilder copies them into Builder fields, and Builder.ToImmutable passes them back through the
 * same constructor. Validity is reported as the first failing message, or null when every wall and
 * the roof pass.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
  public class CalcEnclosure : BaseEnclosure
  {
    /// <summary>
    /// Shared default: each wall and the roof have Ag 14400 and Ao 0, which passes IsValidWall for
    /// all five surfaces (14400 &gt; 0, 0 &gt;= 0, 0 &lt; 14400).
    /// </summary>
    private static readonly CalcEnclosure mDefault = new CalcEnclosure(
      14400, 14400, 14400, 14400,
      0, 0, 0, 0,
      14400, 0);

    public static CalcEnclosure Default
    {
      get { return mDefault; }
    }

    private readonly IReadOnlyDictionary<CardinalDirection, double> mAg;
    private readonly IReadOnlyDictionary<CardinalDirection, double> mAo;
    private readonly double mRoofAg;
    private readonly double mRoofAo;

    /// <summary>
    /// Arguments come in a fixed order: the four wall Ag values, then the four wall Ao values, then
    /// roof Ag and roof Ao. The default and Builder.ToImmutable rely on this same order.
    /// </summary>
    public CalcEnclosure(
      double agN, double agS, double agE, double agW,
      double aoN, double aoS, double aoE, double aoW,
      double agR, double aoR)
    {
      // Pairs each value with the direction at the same position in Utilities.CardinalDirections,
      // so the N, S, E, W argument order must match that sequence. Zip stops at the shorter input,
      // and ToDictionary throws if a direction repeats.
      mAg = new[] { agN, agS, agE, agW }
        .Enumerate()
        .Zip(Utilities.CardinalDirections, (a, b) => (Direction: b, Area: a))
        .ToDictionary(i => i.Direction, i => i.Area);
      mAo = new[] { aoN, aoS, aoE, aoW }
        .Enumerate()
        .Zip(Utilities.CardinalDirections, (a, b) => (Direction: b, Area: a))
        .ToDictionary(i => i.Direction, i => i.Area);
      mRoofAg = agR;
      mRoofAo = aoR;
    }


    public Builder ToBuilder()
    {
      return new Builder(this);
    }

    public IReadOnlyDictionary<CardinalDirection, double> Ag
    {
      get { return mAg; }
    }

    public IReadOnlyDictionary<CardinalDirection, double> Ao
    {
      get { return mAo; }
    }

    public double RoofAg
    {
      get { return mRoofAg; }
    }

    public double RoofAo
    {
      get { return mRoofAo; }
    }

    /// <summary>
    /// Walls are checked in the order of Utilities.CardinalDirections and the roof last. Because
    /// Select is lazy, FirstOrDefault stops at the first wall with a message, and the roof is
    /// checked only when every wall passes. For example, one wall at Ag 100 and Ao 100 yields the
    /// Ao-less-than-Ag message even if the roof also fails.
    /// </summary>
    public override string IsValid()
    {
      return
        Utilities.CardinalDirections
          .Select(d => IsValidWall(d))
          .Where(e => e != null)
          .FirstOrDefault()
        ?? IsValidWall(RoofAg, RoofAo);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as CalcEnclosure);
    }

    /// <summary>
    /// Every instance returns the same hash, so instances that Equals treats as equal always share
    /// a hash.
    /// </summary>
    public override int GetHashCode()
    {
      return 1;
    }

    /// <summary>
    /// Compares the Ag and Ao value sequences in dictionary enumeration order and the two roof
    /// values, all through DoubleUtility rather than ==. A null argument, or a non-CalcEnclosure
    /// passed through Equals(object), gives false.
    /// </summary>
    public bool Equals(CalcEnclosure other)
    {
      return other != null
        && Ag.Values.SequenceEqual(other.Ag.Values, DoubleUtility.EqualityComparer)
        && Ao.Values.SequenceEqual(other.Ao.Values, DoubleUtility.EqualityComparer)
        && DoubleUtility.Equals(RoofAg, other.RoofAg)
        && DoubleUtility.Equals(RoofAo, other.RoofAo);
    }

    /// <summary>
    /// The reference check comes first so two nulls compare equal; otherwise a single null gives
    /// false before Equals is reached.
    /// </summary>
    public static bool operator ==(CalcEnclosure a, CalcEnclosure b)
    {
      if (ReferenceEquals(a, b))
        return true;
      if (a is null || b is null)
        return false;

      return a.Equals(b);
    }

    public static bool operator !=(CalcEnclosure a, CalcEnclosure b)
    {
      return !(a == b);
    }

    private string IsValidWall(CardinalDirection d)
    {
      return IsValidWall(Ag[d], Ao[d]);
    }

    /// <summary>
    /// Applies three rules in order and returns the message of the first one broken, or null: Ag
    /// &gt; 0, Ao &gt;= 0, then Ao &lt; Ag. For example, Ag 0 with Ao 5 reports only the Ag
    /// message, while Ag 50 with Ao 50 passes the first two rules and reports the Ao message. Being
    /// internal static, it can check raw areas without building an instance.
    /// </summary>
    internal static string IsValidWall(double ag, double ao)
    {
      return (ag > 0
        ? null
        : "Ag must be greater than zero when calculating the building enclosure.")
        ?? (ao >= 0
        ? null
        : "Ao cannot be negative when calculating the building enclosure.")
        ?? (ao < ag
        ? null
        : "Ao must be less than Ag when calculating the building enclosure.");
    }

    /// <summary>
    /// Mutable, UI-facing copy of the ten areas; edits here change no CalcEnclosure until
    /// ToImmutable builds a new one. The attributes supply each field's property-grid label, group
    /// and unit range.
    /// </summary>
    public class Builder : UIObject, IReadWrite
    {
      /// <summary>
      /// Written before and after the state in Write, and passed to CheckVersion when reading.
      /// </summary>
      private const int Version = 20210216;

      private double mAgN;
      private double mAgS;
      private double mAgE;
      private double mAgW;
      private double mAoN;
      private double mAoS;
      private double mAoE;
      private double mAoW;
      private double mAgR;
      private double mAoR;

      /// <summary>
      /// Looks up each direction by key, so data must hold North, South, East and West entries in
      /// both dictionaries.
      /// </summary>
      public Builder(CalcEnclosure data)
      {
        AgN = data.Ag[CardinalDirection.North];
        AgS = data.Ag[CardinalDirection.South];
        AgE = data.Ag[CardinalDirection.East];
        AgW = data.Ag[CardinalDirection.West];
        AoN = data.Ao[CardinalDirection.North];
        AoS = data.Ao[CardinalDirection.South];
        AoE = data.Ao[CardinalDirection.East];
        AoW = data.Ao[CardinalDirection.West];
        AgR = data.RoofAg;
        AoR = data.RoofAo;
      }

      public CalcEnclosure ToImmutable()
      {
        return new CalcEnclosure(
          AgN, AgS, AgE, AgW,
          AoN, AoS, AoE, AoW,
          AgR, AoR);
      }

      [Description("The gross area of the north wall.")]
      [DisplayName("Ag")]
      [Category("North Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double AgN
      {
        get { return mAgN; }
        set { mAgN = value; }
      }

      [Description("The total area of openings in the north wall.")]
      [DisplayName("Ao")]
      [Category("North Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
      public double AoN
      {
        get { return mAoN; }
        set { mAoN = value; }
      }

      [Description("The gross area of the south wall.")]
      [DisplayName("Ag")]
      [Category("South Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double AgS
      {
        get { return mAgS; }
        set { mAgS = value; }
      }

      [Description("The total area of openings in the south wall.")]
      [DisplayName("Ao")]
      [Category("South Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
      public double AoS
      {
        get { return mAoS; }
        set { mAoS = value; }
      }

      [Description("The gross area of the east wall.")]
      [DisplayName("Ag")]
      [Category("East Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double AgE
      {
        get { return mAgE; }
        set { mAgE = value; }
      }

      [Description("The total area of openings in the east wall.")]
      [DisplayName("Ao")]
      [Category("East Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
      public double AoE
      {
        get { return mAoE; }
        set { mAoE = value; }
      }

      [Description("The gross area of the west wall.")]
      [DisplayName("Ag")]
      [Category("West Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double AgW
      {
        get { return mAgW; }
        set { mAgW = value; }
      }

      [Description("The total area of openings in the west wall.")]
      [DisplayName("Ao")]
      [Category("West Wall")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
      public double AoW
      {
        get { return mAoW; }
        set { mAoW = value; }
      }

      [Description("The gross area of the roof.")]
      [DisplayName("Ag")]
      [Category("Roof")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double AgR
      {
        get { return mAgR; }
        set { mAgR = value; }
      }

      [Description("The total area of openings in the roof.")]
      [DisplayName("Ao")]
      [Category("Roof")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
      public double AoR
      {
        get { return mAoR; }
        set { mAoR = value; }
      }

      [Description("The total area of openings in the building envelope.")]
      [DisplayName("Aog")]
      [Category("Building")]
      [Units(ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
      public double Aog
      {
        // Derived from the four wall openings plus the roof opening. It has no setter and is
        // neither written nor read, so it always reflects the current Ao fields. For example, Ao
        // values 10, 20, 0 and 5 with roof 15 give 50.
        get { return AoN + AoS + AoE + AoW + AoR; }
      }

      public void Write(BinaryWriter stream)
      {
        stream.Write(Version);

        // State
        stream.Write(AgN);
        stream.Write(AgS);
        stream.Write(AgE);
        stream.Write(AgW);
        stream.Write(AoN);
        stream.Write(AoS);
        stream.Write(AoE);
        stream.Write(AoW);
        stream.Write(AgR);
        stream.Write(AoR);

        stream.Write(Version);
      }

      /// <summary>
      /// Reads the ten doubles in exactly the order Write emits them. Changing the order in one
      /// method without the other would shift every value into the wrong field.
      /// </summary>
      public void Read(BinaryReader stream)
      {
        int ver = stream.CheckVersion("Builder", Version);

        AgN = stream.ReadDouble();
        AgS = stream.ReadDouble();
        AgE = stream.ReadDouble();
        AgW = stream.ReadDouble();
        AoN = stream.ReadDouble();
        AoS = stream.ReadDouble();
        AoE = stream.ReadDouble();
        AoW = stream.ReadDouble();
        AgR = stream.ReadDouble();
        AoR = stream.ReadDouble();

        stream.DoubleCheckVersion(ver);
      }
    }
  }
}
