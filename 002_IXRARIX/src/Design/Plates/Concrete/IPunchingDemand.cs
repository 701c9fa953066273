namespace IXRARIX.Design.Plates.Concrete
{
    using Core.Geometry;
    using Core.Interfaces;
    using Nodes;
    using VisualFoundation.Data.Structure;

    public interface IPunchingDemand
    {
        /// <summary>
        /// Shear demand that a punching check reads.
        /// </summary>
        double Vu { get; }
    }
}
