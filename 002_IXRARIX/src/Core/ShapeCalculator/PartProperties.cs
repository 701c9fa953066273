using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility;

namespace IXRARIX.Core.ShapeCalculator
{
  /// <summary>
  /// In areas of multi-material shapes, this contains some pre-computed properties of the material used in that area, its bounding shape
  /// ,and its location relative to the origin.
  /// </summary>
  public class PartProperties
  {
    readonly string              mName;
    readonly IMeshMaterial       mMaterial;
    readonly SimpleProperties mProperties;

    /// <summary>
    /// The name of the part (if supplied by the user, possibly null)
    /// </summary>
    public string Name => mName;
    /// <summary>
    /// The material this shape was computed using.
    /// </summary>
    public IMeshMaterial      Material => mMaterial;
    /// <summary>
    /// A group of properties computed for this region of the shape.
    /// </summary>
    public SimpleProperties   Properties => mProperties;

    public PartProperties( string name, IMeshMaterial material, SimpleProperties properties )
    {
      // These checks only flag bad arguments during debugging; the values are stored as given.
      Debugging.AssertString( name, "name sent to PartProperties" );
      Debugging.AssertObject( material, "material sent to PartProperties" );
      Debugging.AssertObject( properties, "properties sent to PartProperties" );

      mName = name;
      mMaterial = material;
      mProperties = properties;
    }
  }

}
