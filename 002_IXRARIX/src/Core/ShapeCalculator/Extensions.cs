using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;

namespace IXRARIX.Core.ShapeCalculator
{
  /// <summary>
  /// Attributes used to add meta-data to the data members in the SimpleProperties class that provide information about
  /// how those properties should be "handled". Specifically, this will allow us to understand when transforming a section
  /// from one base material to another which properties require what kind of calculations to transform. Additionally, use
  /// these properties to understand what quantities are Plastic and can be included in IS or LRFD code calculations. Not complete.
  /// </summary>
  public class ElasticAttribute : System.Attribute { }
  /// <summary>
  /// Marker only; SimpleProperties uses it to tag nullable values that hold plastic results.
  /// </summary>
  public class PlasticAttribute : System.Attribute { }

  /// <summary>
  /// Extensions used to pre-calculate the property keys of SimpleProperties, both elastic and plastic.
  /// </summary>
  public static class Extensions
  {
    /// <summary>
    /// Built lazily on first use and then shared, so every Builder reuses the same key list.
    /// </summary>
    static readonly System.Lazy<IReadOnlyList<Prop>> mProps = Utility.EnumHelpers.BuildLazyCollection<Prop>();

    public static IEnumerable<Prop> Props => mProps.Value;

    /// <summary>
    /// Holds the keys each new Builder seeds with null, so every PlasticProp needs an entry here or
    /// its getter will throw.
    /// </summary>
    static readonly System.Lazy<IReadOnlyList<PlasticProp>> mPlasticProps = Utility.EnumHelpers.BuildLazyCollection<PlasticProp>();

    public static IEnumerable<PlasticProp> PlasticProps => mPlasticProps.Value;
  }
}
