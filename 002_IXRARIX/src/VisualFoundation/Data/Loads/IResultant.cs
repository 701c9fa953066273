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

        /// <summary>
        /// The vertical force (DZ) of the part of the load that lies within the boundary.
        /// </summary>
        double ResultantOverBoundary(IPolygon3D boundary);

        BaseData DataElement { get; }
    }
}
