/*
 * Holds the result of designing one plate: the chosen slab reinforcement, or none when design
 * failed, plus minimum steel for each face and direction, demand points, and per-point flexure and
 * shear checks. PlateDesign builds required-steel maps by adding minimum steel at each bending
 * demand point to the requirement from each flexure check. It then keeps the largest value at each
 * location, treating points within 0.001 as the same location, and shear unity factors are reduced
 * the same way. PlateFlexureCheck and PlateShearCheck are get-only records of one check at one
 * point for one result case. PlateShearCheck can also write itself to and read itself back from a
 * binary stream in a fixed field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Plate;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Design.Plates.Concrete;
using IXRARIX.Design.Plates.Model;
using IXRARIX.Design.Plates.Results;
using IXRARIX.Design.Results;
using IXRARIX.VisualFoundation.Data.Design.Plates;

namespace IXRARIX.VisualFoundation.Data.Design
{
    public class PlateDesign
    {
        public PlateDesign(
            int parent,
            IXRARIX.Design.Plates.Model.DesignPlate plate,
            ISlabReinforcement reinforcement,
            double minPositiveX, double minPositiveY, double minNegativeX, double minNegativeY,
            IEnumerable<PlateFlexureCheck> flexureChecks, IEnumerable<PlateShearCheck> shearChecks, PlateDemandSet demands, PlateDesignError error,
            bool isSingleMat)
        {
            // Only the plate is asserted. Reinforcement may be null, and a null reinforcement is
            // what DesignFailed reports.
            Debugging.AssertObject(plate, "plate sent to PlateDesign");
            Parent = parent;
            mBasePlate = plate;
            mReinforcement = reinforcement;
            mMinPositiveX = minPositiveX;
            mMinPositiveY = minPositiveY;
            mMinNegativeX = minNegativeX;
            mMinNegativeY = minNegativeY;
            mDemandPoints = demands;
            Error = error;
            // The caller's sequences are copied with ToList, so later filtering does not re-run
            // their queries. Both sequences must be non-null, or ToList throws.
            FlexureChecks = flexureChecks.ToList();
            ShearChecks = shearChecks.ToList();
            IsSingleMat  = isSingleMat;
        }

        /// <summary>
        /// Returns a copy whose reinforcement is null, so the copy reports DesignFailed, and
        /// carries the given error. Every other input is passed through unchanged, and this
        /// instance is not modified.
        /// </summary>
        public PlateDesign WithFailure(PlateDesignError error)
        {
            return new PlateDesign(Parent, mBasePlate, null, mMinPositiveX, mMinPositiveY, mMinNegativeX, mMinNegativeY, FlexureChecks, ShearChecks, mDemandPoints, error, IsSingleMat);
        }

        public int Parent { get; }
        public int PlateID { get { return mBasePlate.ID; } }
        /// <summary>
        /// Depends only on the reinforcement being null, not on Error, so DesignFailed and HasError
        /// can disagree.
        /// </summary>
        public bool DesignFailed { get { return mReinforcement == null; } }

        public bool HasError => Error != null;
        public PlateDesignError Error { get; }

        public bool IsSingleMat { get; }
        public IEnumerable<PlateFlexureCheck> FlexureChecks { get; }
        public IEnumerable<PlateFlexureCheck> FlexureByResultCase(int resultCaseTag)
        {
            return FlexureChecks.Where(c => c.ResultCaseTag == resultCaseTag);
        }

        public IEnumerable<PlateFlexureCheck> FlexureByLocation(bool positiveBending, bool xDirection)
        {
            // For a single-mat plate positiveBending is ignored, so checks of both moment signs in
            // the requested direction are returned.
            return FlexureChecks.Where(check => (IsSingleMat || positiveBending == check.IsPositiveMoment) && check.IsXDirection == xDirection);
        }

        public IEnumerable<Tuple<IPoint3D, double>> AsRequired(bool positiveBending, bool xDirection)
        {
            // Joins the minimum steel at every distinct bending point with each check's
            // AsRequired, then MaxAtPoint keeps the largest at each location. Example: minimum
            // 0.20 at P and checks needing 0.15 and 0.31 at P give 0.31, while a demand point with
            // no checks keeps 0.20.
            return this.AsMinOnly(positiveBending, xDirection).Concat(FlexureByLocation(positiveBending, xDirection).Select(check => Tuple.Create(check.Point, check.AsRequired))).Map(MaxAtPoint).ToList();
        }
        public SlabRebarSet MomentSteel(bool positiveBending, bool xDirection)
        {
            return MomentSteel(mReinforcement, positiveBending, xDirection);
        }

        /// <summary>
        /// Static so it can also read reinforcement other than this design's own, as
        /// ReinforcingText does with the error's closest candidate. A null reinforcement yields
        /// null, and the bending sign is passed on as +1 or -1.
        /// </summary>
        public static SlabRebarSet MomentSteel(ISlabReinforcement reinf, bool positiveBending, bool xDirection)
        {
            if (reinf == null)
                return null;
            return reinf.GetBars(positiveBending ? 1 : -1, xDirection);
        }


        public ISlabReinforcement Reinforcement => mReinforcement;

        public IEnumerable<PlateShearCheck> ShearChecks { get; }
        /// <summary>
        /// Computed again on every access. Unity values of all result cases and both directions are
        /// reduced to the maximum at each coincident point.
        /// </summary>
        public IEnumerable<Tuple<IPoint3D, double>> ShearFactors => ShearChecks.Select(check => Tuple.Create(check.Point, check.Unity)).Map(MaxAtPoint).ToList();

        public IPoint3D Centroid => ((IPlate)mBasePlate).Centroid;

        /// <summary>
        /// Picks one of the four stored minimums. For example, negative bending in the x direction
        /// returns mMinNegativeX.
        /// </summary>
        double MinSteel(bool positiveBending, bool xDirection)
        {
            return !positiveBending ? xDirection ? mMinNegativeX : mMinNegativeY
                : xDirection ? mMinPositiveX : mMinPositiveY;
        }

        IEnumerable<Tuple<IPoint3D, double>> AsMinOnly(bool positiveBending, bool xDirection)
        {
            double asMin = MinSteel(positiveBending, xDirection);
            // Uses the same 0.001 tolerance as MaxAtPoint, so both steps treat the same points as
            // coincident.
            return mDemandPoints.BendingPoints.Select(pt => pt.Location.Point).DistinctByLocation(0.001)
                .Select(pt => Tuple.Create(pt, asMin));
        }

        IEnumerable<Tuple<IPoint3D, double>> ValueAtNodes(double value)
        {
            // Pairs every corner point of the plate with the same value.
            return mBasePlate.CornerPoints.Select(n => Tuple.Create(n, value));
        }

        static IEnumerable<Tuple<IPoint3D, double>> MaxAtPoint(IEnumerable<Tuple<IPoint3D, double>> allValues)
        {
            // GroupBy keys each group by the first point seen within tolerance. Every group holds
            // at least one value, so Max does not throw here.
            return allValues.GroupBy(pair => pair.Item1, pair => pair.Item2, IPoint3DExtensions.GetComparer<IPoint3D>(0.001)).Select(pair => Tuple.Create(pair.Key, pair.Max()));
        }

        /// <summary>
        /// Falls back in order: the design's own bars, then either the error message or the bars of
        /// the error's closest candidate, then a fixed failure text.
        /// </summary>
        public string ReinforcingText(bool positive, bool x)
        {
            var steel = MomentSteel(positive, x);
            if (steel != null)
                return steel.Text(true);

            if (Error != null)
            {
                // The closest candidate's bars are shown only when the error has specified
                // reinforcement and a closest candidate exists.
                if (!Error.SpecifiedReinf || Error.Closest == null)
                    return Error.FullMessage;

                return MomentSteel(Error.Closest, positive, x).Text(true);
            }
            return "Design Failed";
        }

        private readonly IXRARIX.Design.Plates.Model.DesignPlate mBasePlate;
        private readonly ISlabReinforcement mReinforcement;

        /// <summary>
        /// These four minimums are selected by MinSteel and seed every demand point in AsRequired.
        /// </summary>
        private readonly double mMinPositiveX;
        private readonly double mMinPositiveY;
        private readonly double mMinNegativeX;
        private readonly double mMinNegativeY;
        /// <summary>
        /// Only its bending points are used, as the locations that receive minimum steel.
        /// </summary>
        private readonly PlateDemandSet mDemandPoints;
    }
    public sealed class PlateFlexureCheck
    {
        public PlateFlexureCheck(bool isPositiveMoment, bool isXDirection, IPoint3D point, PlanarLocation? planarLocation, string combination, int resultCaseTag, double mu, double phiMn,
            double phi, double d, double asFlexRequired, double asMinRequired, double asProvided, double unity, IEnumerable<Detail> details)
        {
            IsPositiveMoment = isPositiveMoment;
            IsXDirection = isXDirection;
            Point = point;
            PlanarLocation = planarLocation;
            Combination = combination;
            ResultCaseTag = resultCaseTag;
            Mu = mu;
            PhiMn = phiMn;
            Phi = phi;
            this.d = d;
            AsFlexRequired = asFlexRequired;
            AsMinRequired = asMinRequired;
            // The governing requirement is the larger of flexure and minimum steel. Example:
            // flexure 0.12 and minimum 0.18 give 0.18.
            AsRequired = Math.Max(AsFlexRequired, AsMinRequired);
            AsProvided = asProvided;
            Unity = unity;
            // Duplicate details are removed using Detail's own equality.
            Details = details.Distinct().ToImmutableArrayOrEmpty();
        }

        public bool IsPositiveMoment { get; }
        public bool IsXDirection { get; }
        public IPoint3D Point { get; }
        public PlanarLocation? PlanarLocation { get; }
        public string Combination { get; }
        public int ResultCaseTag { get; }
        public double Mu { get; }
        public double PhiMn { get; }
        public double Phi { get; }
        public double d { get; }
        public double AsRequired { get; }
        public double AsFlexRequired { get; }
        public double AsMinRequired { get; }
        public double AsProvided { get; }
        public double Unity { get; }
        public IReadOnlyList<Detail> Details { get; }
        #region Equality
        public bool Equals(PlateFlexureCheck other)
        {
            // Doubles are compared through DoubleUtility with its tolerance. PhiMn and Details are
            // not part of the comparison.
            return other != null && IsPositiveMoment == other.IsPositiveMoment && IsXDirection == other.IsXDirection
                   && EquD(Point.X, other.Point.X) && EquD(Point.Y, other.Point.Y) && EquD(Point.Z, other.Point.Z)
                   && PlanarLocation == other.PlanarLocation && Combination == other.Combination
                   && ResultCaseTag == other.ResultCaseTag && EquD(Mu, other.Mu) && EquD(Phi, other.Phi) && EquD(d, other.d) && EquD(AsRequired, other.AsRequired) && EquD(AsFlexRequired, other.AsFlexRequired) && EquD(AsMinRequired, other.AsMinRequired) && EquD(AsProvided, other.AsProvided) && EquD(Unity, other.Unity);
        }

        static bool EquD(double a, double b) => DoubleUtility.Equals(a, b);
        public override bool Equals(object obj) => Equals(obj as PlateFlexureCheck);
        /// <summary>
        /// Hashes only ResultCaseTag. Equal checks always share that tag, so the tolerance-compared
        /// doubles never place equal items in different hash buckets.
        /// </summary>
        public override int GetHashCode() => ResultCaseTag.GetHashCode();
        public static bool operator ==(PlateFlexureCheck a, PlateFlexureCheck b)
        {
            // References and nulls are settled here before the instance Equals runs.
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(PlateFlexureCheck a, PlateFlexureCheck b) => !(a == b);
        #endregion
    }

    public class PlateShearCheck
    {
        public PlateShearCheck(IPoint3D point, PlanarLocation? planarLocation, string combination, int resultCaseTag, bool isXDirection, double vu, double phiVn, double unity, double depth, IEnumerable<Detail> details)
        {
            Point = point;
            PlanarLocation = planarLocation;
            Combination = combination;
            ResultCaseTag = resultCaseTag;
            IsXDirection = isXDirection;
            Vu = vu;
            PhiVn = phiVn;
            Unity = unity;
            Depth = depth;
            Details = details.Distinct().ToImmutableArrayOrEmpty();
        }

        public IPoint3D Point { get; }
        public PlanarLocation? PlanarLocation { get; }
        public string Combination { get; }
        public int ResultCaseTag { get; }
        public bool IsXDirection { get; }
        public double Vu { get; }
        public double PhiVn { get; }
        public double Unity { get; }

        public double Depth { get; }
        public IReadOnlyList<Detail> Details { get; }

        public void Write(System.IO.BinaryWriter stream)
        {
            // The version is written both first and last. The reader checks the leading copy with
            // CheckVersion and the trailing copy with DoubleCheckVersion, so any change to the
            // field order must be made in both this method and the reading constructor.
            const int version = 20170211;
            stream.Write(version);
            stream.Write(Point.X);
            stream.Write(Point.Y);
            stream.Write(Point.Z);
            // A nullable location is stored as a presence flag followed by a short only when the
            // value is present, so null writes just false.
            stream.Write(PlanarLocation.HasValue);
            if (PlanarLocation.HasValue)
                stream.Write((short)PlanarLocation.Value);
            // Combination must be non-null, because BinaryWriter.Write(string) throws on null.
            stream.Write(Combination);
            stream.Write(ResultCaseTag);
            stream.Write(IsXDirection);
            stream.Write(Vu);
            stream.Write(PhiVn);
            stream.Write(Unity);
            stream.Write(Depth);
            stream.Write(version);
        }

        public PlateShearCheck(System.IO.BinaryReader stream)
        {
            int version = stream.CheckVersion("PlateShearCheck", 20170211);
            // C# evaluates arguments left to right, which guarantees X, Y, Z are read in the order
            // Write stored them.
            Point = new Point3D(stream.ReadDouble(), stream.ReadDouble(), stream.ReadDouble());
            PlanarLocation = null;
            if (stream.ReadBoolean())
                PlanarLocation = (PlanarLocation) stream.ReadInt16();
            Combination = stream.ReadString();
            ResultCaseTag = stream.ReadInt32();
            IsXDirection = stream.ReadBoolean();
            Vu = stream.ReadDouble();
            PhiVn = stream.ReadDouble();
            Unity = stream.ReadDouble();
            // Depth is read only when the stored version is at least the current constant. Streams
            // with an older version get 0.
            Depth = version >= 20170211 ? stream.ReadDouble() : 0;
            // Confirms the trailing version, catching a read that went out of step with the
            // written fields.
            stream.DoubleCheckVersion(version);
        }
    }
}
