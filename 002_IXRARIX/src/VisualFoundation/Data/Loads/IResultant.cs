using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    /// <summary>
    /// A load seen as its total force and moment (the moment about the load location), for the
    /// stability checks.
    /// </summary>
    public interface IResultant
    {
        double Resultant(GlobalDOF dof);

        IPoint3D LoadLocation();

        BaseData DataElement { get; }
    }
}
