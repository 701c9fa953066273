/*
 * Member result for a member that carries only axial load. Force, displacement and stress are
 * single values that apply at both of its two locations, and every other component reads as zero.
 * The undisplaced line runs from the given point to that point offset along Z by the length, and
 * Length is read back from that line. Stress is force over area, so a zero area gives infinity or
 * NaN.
 */
using System;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;

namespace IXRARIX.VisualFoundation.Data.Results
{
    public class AxialMemberResult : IMemberResult
    {
        private readonly double mForce;
        private readonly double mDisplacement;
        private readonly double mStress;

        public AxialMemberResult(string name, IPoint3D location, double length, double force, double displacement, double area)
        {
            MemberName = name;
            UndisplacedLocation = new ImmutableLine(location, location.WithSubtract(new Point3D(0, 0, -length)));
            mForce = force;
            mDisplacement = displacement;
            mStress = mForce/area;
        }

        public string MemberName { get; }

        public ILine3D UndisplacedLocation { get; }

        public double this[MemberDisplacement type, int location]
        {
            get
            {
                // The location index is ignored; only the axial component is non-zero.
                return type != MemberDisplacement.Axial ? 0 : mDisplacement;
            }
        }

        public double this[MemberForce type, int location]
        {
            get
            {
                return type != MemberForce.Axial ? 0 : mForce;
            }
        }

        public double this[MemberStress type, int location]
        {
            get
            {
                switch (type)
                {
                    case MemberStress.Fa:
                    case MemberStress.Fcpzpy:
                    case MemberStress.Fcpzmy:
                    case MemberStress.Fcmzpy:
                    case MemberStress.Fcmzmy:
                        return mStress;

                    case MemberStress.Fbpz:
                    case MemberStress.Fbmz:
                    case MemberStress.Fbpy:
                    case MemberStress.Fbmy:
                        return 0.0;

                    // The compressive limits split the single stress by sign: -5 gives Fcmax 0 and
                    // Fcmin -5, while 5 gives Fcmax 5 and Fcmin 0.
                    case MemberStress.Fcmax:
                        return Math.Max(mStress,0);

                    case MemberStress.Fcmin:
                        return Math.Min(mStress,0);

                    default:
                        // Any MemberStress value not listed throws, so a new enum member needs a
                        // case here.
                        throw new IXRARIXException("Add a new MemberStress?");
                }
            }
        }

        public int Locations
        {
            get { return 2; }
        }

        public double Offset(int location)
        {
            // Location 0 is the start; any other index, not only 1, maps to the full length.
            return location == 0 ? 0 : Length;
        }

        public double Length
        {
            get { return UndisplacedLocation.Length; }
        }

        /// <summary>
        /// One instance shared by all results and returned by every When overload.
        /// </summary>
        private static readonly StringWhen mWhen = new StringWhen("Now");

        public IWhen When(MemberDisplacement type, int location)
        {
            return mWhen;
        }

        public IWhen When(MemberForce type, int location)
        {
            return mWhen;
        }

        public IWhen When(MemberStress type, int location)
        {
            return mWhen;
        }
    }
}
