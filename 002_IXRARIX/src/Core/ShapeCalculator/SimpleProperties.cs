/*
 * Holds the computed properties of one cross-section in two immutable dictionaries, one keyed by
 * Prop and one by PlasticProp, together with a list of per-part results and two flags. Instances
 * are only created through the nested Builder. A Builder either starts with every enum key
 * pre-seeded or copies an existing instance; callers then set entries by indexer, add parts and
 * call ToImmutable to freeze a new object. Each public property reads a single dictionary entry,
 * and the ComponentModel attributes give it a display name, description and category for
 * property-grid style display. To change a value, call ToBuilder, edit, then ToImmutable; the
 * source instance is left untouched.
 */
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;


namespace IXRARIX.Core.ShapeCalculator
{
  /// <summary>
  /// Stores a collection of section properties calculated by the FastShapeCalculator. This module is heavily dependenant in the
  /// reflection API present in NET rather than careful coding otherwise. Applicability of each property is defined by adding
  /// attributes like "Elastic" and "Plastic". These attributes can then later be used to manipulate this class in a cleaner way.
  /// </summary>
  public class SimpleProperties
  {
    /// <summary>
    /// Elastic and overall values. The fresh Builder adds every member of Extensions.Props with
    /// 0.0, so lookups through the properties below find their key unless the enum member is
    /// missing from that collection, in which case the indexer throws KeyNotFoundException.
    /// </summary>
    readonly ImmutableDictionary<Prop, double>        mData;
    /// <summary>
    /// Plastic values are nullable, and the fresh Builder seeds each key with null. A plastic
    /// quantity that no caller assigned therefore reads as null rather than being mistaken for a
    /// real zero.
    /// </summary>
    readonly ImmutableDictionary<PlasticProp, double?> mPlastic;
    readonly bool                                      mMultipleModuli;  // True if multiple moduli of elasticities were used in the calculations.
    readonly bool                                      mMultipleFy;   // True if multiple yield stresses were used in the calculations.
    /// <summary>
    /// Kept in the order AddPart was called; FindPart relies on this order when names repeat.
    /// </summary>
    readonly ImmutableList<PartProperties> mParts;  // If the section consisted of various components with varying properties, theses individual component's properties are stored here.
    /// <summary>
    /// Private, so the Builder is the only way to create an instance. All arguments are
    /// already-frozen immutable collections, so nothing outside can mutate them afterwards.
    /// </summary>
    SimpleProperties(
      ImmutableDictionary<Prop, double> data,
      ImmutableDictionary<PlasticProp, double?> plastic,
      ImmutableList<PartProperties> parts,
      bool multipleE, bool multipleFy)
    {
      mData = data;
      mPlastic = plastic;
      mParts = parts;
      mMultipleModuli = multipleE;
      mMultipleFy = multipleFy;
    }

    /// <summary>
    /// Copies the current state into a mutable Builder. Example: b = props.ToBuilder();
    /// b[Prop.Area] = 12.5; b.ToImmutable().Area is 12.5 while props.Area keeps its old value.
    /// </summary>
    public Builder ToBuilder() => new( this );

    /// <summary>
    /// The overall dimensions below have no Elastic or Plastic marker, unlike the Geometric and
    /// Principal groups. Those marker attributes are empty classes that carry no data of their own.
    /// </summary>
    [DisplayName( "Depth" )]
    [Description( "Overall maximum dimension in the Y direction" )]
    [Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
    [Category( "Overall" )]
    public double Depth => mData[ Prop.Depth ];

    [DisplayName( "Width" )]
    [Description( "Overall maximum dimension in the X direction" )]
    [Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
    [Category( "Overall" )]
    public double Width => mData[ Prop.Width ];

    [DisplayName( "Perimeter" )]
    [Description( "Distance around the boundary of the shape" )]
    [Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
    [Category( "Overall" )]
    public double Perimeter => mData[ Prop.Perimeter ];

    [DisplayName( "Weight" )]
    [Description( "Weight per unit-length of the net section, if it were extruded out of plane." )]
    [Units( ETUnit.LINEAR_FORCE_UNIT, ETUnitRange.POSITIVE_VALUE )]
    [Category( "Overall" )]
    public double Weight => mData[ Prop.Weight ];

    /// <summary>
    /// Reference modulus for transformed properties. A fresh Builder leaves it at 0.0 until the
    /// calculator sets it.
    /// </summary>
    [DisplayName( "E_base" )]
    [Description( "Base modulus of elasticity. Used in calculations having transformed properties (n = E/Ebase)" )]
    [Units( ETUnit.STRESS_UNIT )]
    [Category( "Overall" )]
    public double EBase => mData[ Prop.EBase ];

    [DisplayName( "Fy_base" )]
    [Description( "Base yield stress. Used in calculations having transformed properties (Fy/Fybase)" )]
    [Units( ETUnit.STRESS_UNIT )]
    [Category( "Overall" )]
    public double FyBase => mData[ Prop.FyBase ];

    /// <summary>
    /// From here to rp, each property is tagged Elastic and reads a non-nullable value from mData.
    /// </summary>
    [DisplayName( "Area" )]
    [Description( "Cross-sectional area" )]
    [Elastic]
    [Units( ETUnit.AREA_SMALL_UNIT )]
    [Category( "Geometric Properties" )]
    public double Area => mData[ Prop.Area ];

    [DisplayName( "Ix" )]
    [Description( "Moment of inertia about the centroidal x-axis" )]
    [Elastic]
    [Units( ETUnit.INERTIA_UNIT )]
    [Category( "Geometric Properties" )]
    public double Ix => mData[ Prop.Ix ];

    [DisplayName( "Iy" )]
    [Description( "Moment of inertia about the centroidal y-axis" )]
    [Elastic]
    [Units( ETUnit.INERTIA_UNIT )]
    [Category( "Geometric Properties" )]
    public double Iy => mData[ Prop.Iy ];

    [DisplayName( "Ixy" )]
    [Description( "Product of inertia about the centroidal x and y-axes" )]
    [Elastic]
    [Units( ETUnit.INERTIA_UNIT )]
    [Category( "Geometric Properties" )]
    public double Ixy => mData[ Prop.Ixy ];

    [DisplayName( "rx" )]
    [Description( "Radius of gyration about the x-axis" )]
    [Elastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Geometric Properties" )]
    public double rx => mData[ Prop.rx ];

    [DisplayName( "ry" )]
    [Description( "Radius of gyration about the y-axis" )]
    [Elastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Geometric Properties" )]
    public double ry => mData[ Prop.ry ];

    /// <summary>
    /// The Plus and Minus moduli are stored as separate entries because the distance from the
    /// centroid to the extreme fibre can differ on each side of an unsymmetrical section.
    /// </summary>
    [DisplayName( "Sx+" )]
    [Description( "Elastic section modulus about the x-axis in the positive y direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Geometric Properties" )]
    public double SxPlus => mData[ Prop.SxPlus ];

    [DisplayName( "Sx-" )]
    [Description( "Elastic section modulus about the x-axis in the negative y direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Geometric Properties" )]
    public double SxMinus => mData[ Prop.SxMinus ];

    [DisplayName( "Sy+" )]
    [Description( "Elastic section modulus about the y-axis in the positive x direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Geometric Properties" )]
    public double SyPlus => mData[ Prop.SyPlus ];

    [DisplayName( "Sy-" )]
    [Description( "Elastic section modulus about the y-axis in the negative x direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Geometric Properties" )]
    public double SyMinus => mData[ Prop.SyMinus ];

    [DisplayName( "Xc" )]
    [Description( "X coordinate of the cross-section's centroid relative to the global origin" )]
    [Elastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Geometric Properties" )]
    public double CentroidX => mData[ Prop.CentroidX ];

    [DisplayName( "Yc" )]
    [Description( "Y coordinate of the cross-section's centroid relative to the global origin" )]
    [Elastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Geometric Properties" )]
    public double CentroidY => mData[ Prop.CentroidY ];

    [DisplayName( "I1" )]
    [Description( "Moment of inertia about the major principal axis" )]
    [Elastic]
    [Units( ETUnit.INERTIA_UNIT )]
    [Category( "Principal Properties" )]
    public double I1 => mData[ Prop.I1 ];

    [DisplayName( "I2" )]
    [Description( "Moment of inertia about the minor principal axis" )]
    [Elastic]
    [Units( ETUnit.INERTIA_UNIT )]
    [Category( "Principal Properties" )]
    public double I2 => mData[ Prop.I2 ];

    /// <summary>
    /// Stored in the same dictionary as the other doubles; the Units attribute records it as an
    /// angle.
    /// </summary>
    [DisplayName( "α" )]
    [Description( "Orientation of the major principal axis, counterclockwise from the x-axis" )]
    [Elastic]
    [Units( ETUnit.ANGLE_UNIT )]
    [Category( "Principal Properties" )]
    public double PrincipalAngle => mData[ Prop.PrincipalAngle ];

    [DisplayName( "r1" )]
    [Description( "Radius of gyration about the major principal axis" )]
    [Elastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Principal Properties" )]
    public double r1 => mData[ Prop.r1 ];

    [DisplayName( "r2" )]
    [Description( "Radius of gyration about the minor principal axis" )]
    [Elastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Principal Properties" )]
    public double r2 => mData[ Prop.r2 ];

    [DisplayName( "S1+" )]
    [Description( "Elastic section modulus about the major principal axis in the positive minor principal direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Principal Properties" )]
    public double S1Plus => mData[ Prop.S1Plus ];

    [DisplayName( "S1-" )]
    [Description( "Elastic section modulus about the major principal axis in the negative minor principal direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Principal Properties" )]
    public double S1Minus => mData[ Prop.S1Minus ];

    [DisplayName( "S2+" )]
    [Description( "Elastic section modulus about the minor principal axis in the positive major principal direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Principal Properties" )]
    public double S2Plus => mData[ Prop.S2Plus ];

    [DisplayName( "S2-" )]
    [Description( "Elastic section modulus about the minor principal axis in the negative major principal direction" )]
    [Elastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Principal Properties" )]
    public double S2Minus => mData[ Prop.S2Minus ];

    [DisplayName( "Ip" )]
    [Description( "Polar moment of inertia about the centroid" )]
    [Elastic]
    [Units( ETUnit.INERTIA_UNIT )]
    [Category( "Polar Properties" )]
    public double Ip => mData[ Prop.Ip ];

    [DisplayName( "rp" )]
    [Description( "Polar radius of gyration" )]
    [Elastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Polar Properties" )]
    public double rp => mData[ Prop.rp ];

    /// <summary>
    /// Returns double? straight from mPlastic, so it is null whenever no value was assigned through
    /// the Builder.
    /// </summary>
    [DisplayName( "Zx" )]
    [Description( "Plastic section modulus about the x plastic neutral axis" )]
    [Plastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Plastic Properties" )]
    public double? Zx => mPlastic[ PlasticProp.Zx ];

    [DisplayName( "Zy" )]
    [Description( "Plastic section modulus about the y plastic neutral axis" )]
    [Plastic]
    [Units( ETUnit.SECTION_MODULUS_UNIT )]
    [Category( "Plastic Properties" )]
    public double? Zy => mPlastic[ PlasticProp.Zy ];

    [DisplayName( "Xpna" )]
    [Description( "Location of the cross-section's Y plastic neutral axis relative to the global origin." )]
    [Plastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Plastic Properties" )]
    public double? Xpna => mPlastic[ PlasticProp.Xpna ];

    /// <summary>
    /// Note that Ypna is the location of the X plastic neutral axis, and Xpna is that of the Y
    /// axis.
    /// </summary>
    [DisplayName( "Ypna" )]
    [Description( "Location of the cross-section's X plastic neutral axis relative to the global origin." )]
    [Plastic]
    [Units( ETUnit.LENGTH_SMALL_UNIT )]
    [Category( "Plastic Properties" )]
    public double? Ypna => mPlastic[ PlasticProp.Ypna ];

    /// <summary>
    /// True if multiple moduli of elasticity were used in the calculations.
    /// </summary>
    [Browsable( false )]
    public bool HadMultipleModuli => mMultipleModuli;

    /// <summary>
    /// True if multiple yield stresses were used in the calculations.
    /// </summary>
    [Browsable( false )]
    public bool HadMultipleFy => mMultipleFy;

    /// <summary>
    /// If the section consisted of various components with varying properties, theses individual component's properties an be found here.
    /// </summary>
    [Elastic]
    public ImmutableList<PartProperties> Parts => mParts;

    /// <summary>
    /// Returns the first part whose name matches, ignoring case under the current culture, or null
    /// if none does. When names repeat, the earliest added part wins. A null name matches only a
    /// part whose Name is also null.
    /// </summary>
    public PartProperties FindPart( string name ) => Parts.FirstOrDefault( p => string.Equals( name, p.Name, System.StringComparison.CurrentCultureIgnoreCase ) );

    /// <summary>
    /// Mutable counterpart used to assemble a SimpleProperties. It can be edited and frozen
    /// repeatedly, and each ToImmutable call produces an independent instance.
    /// </summary>
    public class Builder
    {
      readonly ImmutableDictionary<Prop, double>.Builder        mData;
      readonly ImmutableDictionary<PlasticProp, double?>.Builder mPlastic;
      readonly ImmutableList<PartProperties>.Builder             mParts;

      /// <summary>
      /// Starts a blank section with every known key present, so the getters on the built object do
      /// not fail on missing keys.
      /// </summary>
      public Builder()
      {
        mData = ImmutableDictionary.CreateBuilder<Prop, double>();
        // Every Prop member listed by Extensions.Props starts at 0.0.
        foreach( var p in Extensions.Props )
          mData.Add( p, 0.0 );

        mPlastic = ImmutableDictionary.CreateBuilder<PlasticProp, double?>();
        // Every PlasticProp starts at null, marking it as not yet computed.
        foreach( var p in Extensions.PlasticProps )
          mPlastic.Add( p, null );

        mParts = ImmutableList.CreateBuilder<PartProperties>();

        // Both flags start false; only the calculator sets them when it sees more than one modulus
        // or yield stress.
        HadMultipleModuli = false;
        HadMultipleFy = false;
      }

      /// <summary>
      /// Copies another instance's state, including the flags and parts list, so a caller can
      /// adjust a few values without recomputing the rest.
      /// </summary>
      public Builder( SimpleProperties props )
      {
        // ToBuilder on an immutable dictionary yields a separate mutable copy, so later edits here
        // never reach props.
        mData = props.mData.ToBuilder();
        mPlastic = props.mPlastic.ToBuilder();
        mParts = props.Parts.ToBuilder();

        HadMultipleModuli = props.HadMultipleModuli;
        HadMultipleFy = props.HadMultipleFy;
      }

      public bool HadMultipleModuli { get; set; }
      public bool HadMultipleFy     { get; set; }

      /// <summary>
      /// Read and write access by enum key. Reading a key absent from the dictionary throws, while
      /// assigning a key adds it if it is missing or overwrites it if present.
      /// </summary>
      public double this[ Prop p ]
      {
        get => mData[ p ];
        set => mData[ p ] = value;
      }
      /// <summary>
      /// Accepts null, which puts a plastic entry back to the unset state.
      /// </summary>
      public double? this[ PlasticProp p ]
      {
        get => mPlastic[ p ];
        set => mPlastic[ p ] = value;
      }

      /// <summary>
      /// Appends a part without checking for an existing name. Duplicates are kept, and FindPart
      /// will return the first one.
      /// </summary>
      public void AddPart( PartProperties flow )
      {
        mParts.Add( flow );
      }

      /// <summary>
      /// Freezes the current contents into a new SimpleProperties. The builder stays usable
      /// afterwards, and later edits do not affect instances already returned.
      /// </summary>
      public SimpleProperties ToImmutable()
      {
        return new SimpleProperties( mData.ToImmutable(), mPlastic.ToImmutable(), mParts.ToImmutable(), HadMultipleModuli, HadMultipleFy );
      }
    }
  }
}
