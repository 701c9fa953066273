/*
 * Bundles the inputs of one punching-shear perimeter in a concrete plate: the concrete material,
 * the thickness, the value passed as d, three boundary polygons and the punching reinforcement.
 * The constructor sets each value once, and a getter returns it unchanged, so an instance only
 * carries data that code elsewhere fills and reads. Nothing here checks the polygons or whether
 * the loaded, inner and outer boundaries nest. Null arguments are stored as given and come back as
 * null.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Materials;
using System.Runtime.CompilerServices;

namespace IXRARIX.Design.Plates.Concrete
{
    public class PunchingPerimeter
    {
        private readonly IXRARIX.Data.Materials.Concrete concrete;
        private readonly double thickness;
        private readonly double depth;
        private readonly IPolygon3D loadedBoundary;
        private readonly IPolygon3D innerBoundary;
        private readonly PunchingReinforcement reinforcement;
        private readonly IPolygon3D outerBoundary;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PunchingPerimeter(IXRARIX.Data.Materials.Concrete concrete, double thickness, double d, IPolygon3D loadedBoundary, IPolygon3D innerBoundary, PunchingReinforcement reinforcement, IPolygon3D outerBoundary)
        {
            this.concrete = concrete;
            this.thickness = thickness;
            // The constructor parameter d lands in the field depth, which the property d returns.
            depth = d;
            this.loadedBoundary = loadedBoundary;
            this.innerBoundary = innerBoundary;
            this.reinforcement = reinforcement;
            this.outerBoundary = outerBoundary;
        }

        public IXRARIX.Data.Materials.Concrete Concrete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return concrete;
            }
        }

        public double Thickness
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return thickness;
            }
        }

        /// <summary>
        /// Returns the field depth, which holds the value handed to the constructor as d.
        /// </summary>
        public double d
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return depth;
            }
        }

        public IPolygon3D LoadedBoundary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return loadedBoundary;
            }
        }

        public IPolygon3D InnerBoundary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return innerBoundary;
            }
        }

        public PunchingReinforcement Reinforcement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return reinforcement;
            }
        }

        public IPolygon3D OuterBoundary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return outerBoundary;
            }
        }
    }
}
