/*
 * Holds a pile's soil capacities and the combination level they apply to, plus the result of
 * comparing one axial force with them. PileSoilCapacity is immutable: the With methods return new
 * copies. Write and the stream constructor keep the same field order between two matching marker
 * numbers. PileSoilCheck stores a force, the capacity it was compared with, the combination info
 * and a displacement, and derives a unity ratio from the force and capacity.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Data.Load;
using System.IO;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class PileSoilCapacity
    {
        private static readonly PileSoilCapacity mDefault = new PileSoilCapacity();
        private readonly GeotechCheckLevel mDemandLevel;
        private readonly double mTension;
        private readonly double mCompression;
        public static PileSoilCapacity Default => mDefault;
        public GeotechCheckLevel DemandLevel => mDemandLevel;
        public double Tension => mTension;
        public double Compression => mCompression;

        /// <summary>
        /// Service level with unit capacities; this single instance is shared through Default.
        /// </summary>
        private PileSoilCapacity()
        {
            mDemandLevel = GeotechCheckLevel.Service;
            mTension = 1;
            mCompression = 1;
        }

        public PileSoilCapacity(GeotechCheckLevel level, double tension, double compression)
        {
            mDemandLevel = level;
            mTension = tension;
            mCompression = compression;
        }

        public PileSoilCapacity WithLevel(GeotechCheckLevel level) => new PileSoilCapacity(level, Tension, Compression);
        public PileSoilCapacity WithTension(double t) => new PileSoilCapacity(DemandLevel, t, Compression);
        public PileSoilCapacity WithCompression(double c) => new PileSoilCapacity(DemandLevel, Tension, c);

        /// <summary>
        /// Zero passes and only negative values are rejected. Tension is checked first, so when
        /// both are negative only its message is returned.
        /// </summary>
        public string IsValid()
        {
            if (Tension < 0)
            {
                return "Tension capacity must be positive.";
            }

            if (Compression < 0)
            {
                return "Compression capacity must be positive.";
            }

            return null;
        }

        public void Write(BinaryWriter stream)
        {
            stream.Write(20180518);
            stream.Write((short)DemandLevel);
            stream.Write(Tension);
            stream.Write(Compression);
            stream.Write(20180518);
        }

        /// <summary>
        /// Must read the fields in the order Write writes them; the level is stored as a 16-bit
        /// value and cast back.
        /// </summary>
        public PileSoilCapacity(BinaryReader stream)
        {
            int version = ReadFile.CheckVersion(stream, "PileSoilCapacity", 20180518);
            mDemandLevel = (GeotechCheckLevel)stream.ReadInt16();
            mTension = stream.ReadDouble();
            mCompression = stream.ReadDouble();

            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
    public class PileSoilCheck
    {
        private readonly double mForce;
        private readonly double mCapacity;
        private readonly FactoredCombinationInfo mFCInfo;
        private readonly double mDisplacement;
        public double Force => mForce;
        public double Capacity => mCapacity;
        public FactoredCombinationInfo FCInfo => mFCInfo;
        public double Displacement => mDisplacement;
        /// <summary>
        /// The sign of the force is dropped, so force -50 against capacity 100 gives 0.5. A
        /// capacity of zero or less yields 10 instead of dividing.
        /// </summary>
        public double Unity => Capacity > 0 ? System.Math.Abs(Force) / Capacity : 10;

        public PileSoilCheck(double force, double capacity, FactoredCombinationInfo fcInfo, double disp)
        {
            mForce = force;
            mCapacity = capacity;
            mFCInfo = fcInfo;
            mDisplacement = disp;
        }
    }
}
