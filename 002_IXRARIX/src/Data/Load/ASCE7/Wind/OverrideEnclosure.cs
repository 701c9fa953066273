/*
 * Holds one Enclosure value per wall direction as an immutable value, with a mutable Builder for
 * UI editing and binary storage. The constructor spreads its four arguments into a direction-keyed
 * dictionary. ToBuilder copies them into Builder properties, and ToImmutable passes them back
 * through the constructor. There are no areas to check, so every instance reports itself valid.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
  public class OverrideEnclosure : BaseEnclosure
  {
    /// <summary>
    /// The default sets all four directions to Enclosed.
    /// </summary>
    private static readonly OverrideEnclosure mDefault = new OverrideEnclosure(
      IXRARIX.Data.Load.ASCE7.Enclosure.Enclosed,
      IXRARIX.Data.Load.ASCE7.Enclosure.Enclosed,
      IXRARIX.Data.Load.ASCE7.Enclosure.Enclosed,
      IXRARIX.Data.Load.ASCE7.Enclosure.Enclosed);

    public static OverrideEnclosure Default
    {
      get { return mDefault; }
    }

    private readonly IReadOnlyDictionary<CardinalDirection, Enclosure> mEnclosure;

    public OverrideEnclosure(Enclosure n, Enclosure s, Enclosure e, Enclosure w)
    {
      // Uses the same positional pairing as the area-based constructor: n, s, e and w must follow
      // the order of Utilities.CardinalDirections, or each value is stored under another
      // direction.
      mEnclosure = new[] { n, s, e, w }
        .Enumerate()
        .Zip(Utilities.CardinalDirections, (a, b) => (Direction: b, Enclosure: a))
        .ToDictionary(i => i.Direction, i => i.Enclosure);
    }


    public Builder ToBuilder()
    {
      return new Builder(this);
    }

    public IReadOnlyDictionary<CardinalDirection, Enclosure> Enclosure
    {
      get { return mEnclosure; }
    }

    /// <summary>
    /// Any combination of the four Enclosure values is accepted, so Valid is always true.
    /// </summary>
    public override string IsValid()
    {
      return null;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as OverrideEnclosure);
    }

    public override int GetHashCode()
    {
      // Sums the integer values of the four enums, so instances that Equals treats as equal always
      // hash alike. The same values in a different order also give the same sum, and Equals then
      // tells them apart.
      return Enclosure.Values.Sum(i => (int)i);
    }

    public bool Equals(OverrideEnclosure other)
    {
      // Compares the four values in dictionary enumeration order using the enum's default
      // equality. A null argument, or a non-OverrideEnclosure passed through Equals(object), gives
      // false.
      return other != null && Enclosure.Values.SequenceEqual(other.Enclosure.Values);
    }

    public static bool operator ==(OverrideEnclosure a, OverrideEnclosure b)
    {
      if (ReferenceEquals(a, b))
        return true;
      if (a is null || b is null)
        return false;

      return a.Equals(b);
    }

    public static bool operator !=(OverrideEnclosure a, OverrideEnclosure b)
    {
      return !(a == b);
    }

    public class Builder : UIObject, IReadWrite
    {
      private const int Version = 20210216;

      private Enclosure mN;
      private Enclosure mS;
      private Enclosure mE;
      private Enclosure mW;

      /// <summary>
      /// Built at most once, on first use, and shared by every Builder. It keys each entry of
      /// Utilities.Enclosures by the text from Utilities.Name.
      /// </summary>
      private static readonly Lazy<IReadOnlyDictionary<string, Enum>> mEnclosureMap =
      MakeLazyMap(Utilities.Enclosures, i => Utilities.Name(i));

      public Builder(OverrideEnclosure data)
      {
        N = data.Enclosure[CardinalDirection.North];
        S = data.Enclosure[CardinalDirection.South];
        E = data.Enclosure[CardinalDirection.East];
        W = data.Enclosure[CardinalDirection.West];
      }

      public OverrideEnclosure ToImmutable()
      {
        return new OverrideEnclosure(N, S, E, W);
      }

      [Description("The building enclosure when the north wall receives positive wind pressure.")]
      [DisplayName("North")]
      [Category("Enclosure")]
      public Enclosure N
      {
        get { return mN; }
        set { mN = value; }
      }

      [Description("The building enclosure when the south wall receives positive wind pressure.")]
      [DisplayName("South")]
      [Category("Enclosure")]
      public Enclosure S
      {
        get { return mS; }
        set { mS = value; }
      }

      [Description("The building enclosure when the east wall receives positive wind pressure.")]
      [DisplayName("East")]
      [Category("Enclosure")]
      public Enclosure E
      {
        get { return mE; }
        set { mE = value; }
      }

      [Description("The building enclosure when the west wall receives positive wind pressure.")]
      [DisplayName("West")]
      [Category("Enclosure")]
      public Enclosure W
      {
        get { return mW; }
        set { mW = value; }
      }

      /// <summary>
      /// The four direction properties share the enclosure name map; any other property name falls
      /// through to the base UIObject lookup.
      /// </summary>
      public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
      {
        switch (propertyName)
        {
          case nameof(N):
          case nameof(S):
          case nameof(E):
          case nameof(W):
            return mEnclosureMap.Value;
        }

        return base.EnumConverter(propertyName);
      }

      /// <summary>
      /// Each enum is stored as its int value between two copies of Version. Read casts the ints
      /// back in the same N, S, E, W order, so the two methods must change together.
      /// </summary>
      public void Write(BinaryWriter stream)
      {
        stream.Write(Version);

        // State 
        stream.Write((int)N);
        stream.Write((int)S);
        stream.Write((int)E);
        stream.Write((int)W);

        stream.Write(Version);
      }

      public void Read(BinaryReader stream)
      {
        int ver = stream.CheckVersion("Builder", Version);

        N = (Enclosure)stream.ReadInt32();
        S = (Enclosure)stream.ReadInt32();
        E = (Enclosure)stream.ReadInt32();
        W = (Enclosure)stream.ReadInt32();

        stream.DoubleCheckVersion(ver);
      }
    }
  }
}
