/*
 * Exposes a punching demand as one read-only value, Vu.
 */
namespace IXRARIX.Design.Plates.Concrete
{
    using Core.Geometry;
    using Core.Interfaces;

    public interface IPunchingDemand
    {
        double Vu { get; }
    }
}
