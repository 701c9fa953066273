using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.Data.Load.ASCE7.Wind
{
  /// <summary>
  /// Base for the two ways of giving the enclosure; Valid is derived from IsValid, so subclasses
  /// only supply the reason string.
  /// </summary>
  public abstract class BaseEnclosure : IValid
  {
    ///
    /// Is this object valid to use in future calculations. Will return null if valid, or the reason
    /// the object is invalid
    ///
    public abstract string IsValid();

    ///
    /// Is this object valid to use in future calculations. Will return true if valid.
    ///
    public bool Valid
    {
      get { return IsValid() == null; }
    }
  }
}
