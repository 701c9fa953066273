/*
 * Holds a load on a member or compound wall as five degree-of-freedom components. The stored
 * numbers are either totals or values per unit length, depending on a resultant-mode flag, and
 * MemberLength converts between the two forms. Static fields remember the last mode choices and
 * the last entered components, so each new load starts from what the user last used. Local-axis
 * getters and setters project the in-plane global components onto the member axes. ToFEA turns the
 * load into uniform FEA member loads, adding torsion for in-plane forces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Properties;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Load;
using IXRARIX.FEA.Load;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    public class MemberLoad : Load<Member>, IResultant
    {
        public static Action<MemberLoad> GraphicsFactory;

        /// <summary>
        /// Last resultant-mode choice, starting as true; each constructor copies it into the new
        /// load.
        /// </summary>
        private static bool mLastResultantValues = true;

        private static bool mLastLocalValues;

        public MemberLoad()
        {
            mResultantValues = mLastResultantValues;
            mLocalValues = mLastLocalValues;
            mLoads = new Components();
        }

        public MemberLoad(Member m)
            : base(m)
        {
            mResultantValues = mLastResultantValues;
            mLocalValues = mLastLocalValues;
            mLoads = new Components();
        }

        /// <summary>
        /// Defaults are set first, and Copy then overwrites the components and both flags with the
        /// source's values.
        /// </summary>
        public MemberLoad(MemberLoad toCopy)
            : base(toCopy)
        {
            mResultantValues = mLastResultantValues;
            mLocalValues = mLastLocalValues;
            mLoads = new Components();
            Copy(toCopy);
        }

        public override Load Clone()
        {
            return new MemberLoad(this);
        }

        public bool IsResultantLoad
        {
            // Compound walls are always in resultant mode, whatever the stored flag says.
            get => OnCompoundWall || mResultantValues;

            set
            {
                CheckID();

                var before = IsResultantLoad;
                mResultantValues = OnCompoundWall || value;
                // The requested value is remembered even when a compound wall forces resultant
                // mode.
                mLastResultantValues = value;
                // Flipping the mode rescales the stored numbers so the physical load stays the
                // same: on a member of length 5, a distribution of 2 becomes a resultant of 10,
                // and switching back divides by 5.
                if (before != IsResultantLoad) mLoads.Scale(IsResultantLoad ? MemberLength : 1 / MemberLength);
            }
        }

        public bool EditInLocalCoordinates
        {
            // Compound walls are never edited in local coordinates.
            get => mLocalValues && !OnCompoundWall;

            set
            {
                CheckID();
                mLocalValues = value && !OnCompoundWall;
                mLastLocalValues = value;
            }
        }

        public double Resultant(GlobalDOF dof)
        {
            // A stored per-length value is multiplied by the length; for example, 2 on a length of
            // 5 gives a resultant of 10.
            var distributedFactor = IsResultantLoad ? 1.0 : MemberLength;
            return mLoads[dof] * distributedFactor;
        }

        public IPoint3D LoadLocation()
        {
            // Compound walls use their centre; other members use their midpoint.
            return Element is CompoundWall cw ? cw.Center : Element.MidPoint();
        }

        public double ResultantOverBoundary(IPolygon3D boundary)
        {
            var point = LoadLocation();
            // All or nothing: only the vertical DZ resultant counts, and only when the load
            // location lies inside the boundary.
            if (!boundary.IsPointContained(point)) return 0.0;
            var resultant = Resultant(GlobalDOF.DZ);
            return resultant;
        }

        public void SetResultant(GlobalDOF dof, double resultant)
        {
            CheckID();
            // The total is converted into the stored form before it is saved and remembered for
            // new loads.
            var val = IsResultantLoad ? resultant : resultant / MemberLength;
            SetAndPersist(dof, val);
        }

        public double Distribution(GlobalDOF dof)
        {
            return Resultant(dof) / MemberLength;
        }

        public void SetDistributed(GlobalDOF dof, double dist)
        {
            CheckID();
            var val = IsResultantLoad ? dist * MemberLength : dist;
            SetAndPersist(dof, val);
        }

        public void Add(MemberLoad other)
        {
            // Summing resultants lets loads on members of different lengths combine by total
            // force.
            foreach (var dof in Components.DOFs) Add(dof, other.Resultant(dof));
        }

        public void Add(GlobalDOF dof, double resultant)
        {
            SetResultant(dof, Resultant(dof) + resultant);
        }

        public double GetLocal(bool isForce, bool isParallel, bool wantUniform)
        {
            // The Z part is set to zero, so only the in-plane X/Y components of forces (DX/DY) or
            // moments (RX/RY) are projected.
            Vector3D Uniform(GlobalDOF x, GlobalDOF y)
            {
                double GetValue(GlobalDOF dof)
                {
                    return wantUniform ? Distribution(dof) : Resultant(dof);
                }

                return new Vector3D(GetValue(x), GetValue(y), 0.0);
            }

            var localAxisI = (isParallel ? Parallel : Perpendicular);
            return (isForce ? Uniform(GlobalDOF.DX, GlobalDOF.DY) : Uniform(GlobalDOF.RX, GlobalDOF.RY)).Dot(localAxisI);
        }

        public void SetLocal(bool isForce, bool isParallel, bool wantUniform, double value)
        {
            void Set(GlobalDOF dof, double v)
            {
                if (wantUniform)
                    SetDistributed(dof, v);
                else
                    SetResultant(dof, v);
            }

            CheckID();
            var localAxisI = (isParallel ? Parallel : Perpendicular);
            var dofs = isForce ? GlobalDOF.DX : GlobalDOF.RX;
            var dofy = isForce ? GlobalDOF.DY : GlobalDOF.RY;
            // The other local component is read back before writing, so setting one axis keeps the
            // other; on a compound wall, setting parallel to 3 while perpendicular is 4 gives DX 3
            // and DY 4.
            var chgI = (isParallel ? value : GetLocal(isForce, true, wantUniform));
            var chgJ = (isParallel ? GetLocal(isForce, false, wantUniform) : value);

            // Global X/Y are rebuilt as chgI times Parallel plus chgJ times Perpendicular, using
            // only the X and Y of each axis.
            var longComponent = chgI * Parallel.X + chgJ * Perpendicular.X;
            var vertComponent = chgI * Parallel.Y + chgJ * Perpendicular.Y;
            Set(dofs, longComponent);
            Set(dofy, vertComponent);
        }

        #region Load Methods

        public override string IsValid()
        {
            if (Element == null) return "Loaded member must be defined";
            // The load is invalid when all five components are zero.
            if (mLoads.Values.All(v => v.IsZero())) return "Member loads must have non-zero magnitude";
            return null;
        }

        public override bool HasInvalidOverlap(Load load)
        {
            // Only member loads are compared; any other load type never overlaps.
            return load is MemberLoad other && base.HasInvalidOverlap(other);
        }

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            var other = idata as MemberLoad;
            base.PrivateProjectAssignment(other);
            // Copy runs after the base assignment, bringing over the components and both mode
            // flags.
            Copy(other);
        }

        protected override void CreateVisual()
        {
            GraphicsFactory?.Invoke(this);
        }

        /// <summary>
        /// The factor and increment apply to the raw stored numbers, so the increment is a total or
        /// a per-length value depending on the mode, and it is not remembered for new loads.
        /// </summary>
        public override void Scale(double factor, double increment)
        {
            CheckID();
            foreach (var dof in Components.DOFs)
            {
                mLoads[dof] *= factor;
                mLoads[dof] += increment;
            }
        }

        /// <summary>
        ///     Writes the load to a specified .NET stream (binary).
        /// </summary>
        /// <param name="stream"> The .NET binary stream. </param>
        public override void Write(BinaryWriter stream)
        {
            const int version = 20180618;
            stream.Write(version);
            base.Write(stream);
            // Five component doubles in DOF order come before the two mode flags, matching the
            // order in Read.
            foreach (var dof in Components.DOFs) stream.Write(mLoads[dof]);
            stream.Write(mResultantValues);
            stream.Write(mLocalValues);
            stream.Write(version);
        }

        /// <summary>
        ///     Reads a load from a specified .NET stream (binary).
        /// </summary>
        /// <param name="stream">
        ///     The .NET binary stream.
        /// </param>
        /// <param name="project">
        ///     The data structure to read object references from.
        /// </param>
        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, "MemberLoad", 20180618);
            base.Read(stream, project);
            foreach (var dof in Components.DOFs) mLoads[dof] = stream.ReadDouble();

            // Files older than this carry one extra double, which is read and discarded.
            if (version < 20160616) stream.ReadDouble();
            // Files before 20180507 have no flag and load in resultant mode; the short-circuit
            // reads the boolean only for newer files.
            mResultantValues = version < 20180507 || stream.ReadBoolean();
            // Files before 20180618 have no local flag and load in global coordinates.
            mLocalValues = version >= 20180618 && stream.ReadBoolean();
            ReadFile.DoubleCheckVersion(stream, version);
        }

        #endregion Load Methods

        public IEnumerable<FEA.Load.MemberLoad> ToFEA(string feaID, IEnumerable<FEA.Model.Member> feaMembers,
            double factor,
            double slabThickness)
        {
            // Only degrees of freedom with a nonzero resultant produce FEA loads.
            var ret = Components.DOFs.Where(dof => !Resultant(dof).IsZero())
                .SelectMany(Distributions);

            IEnumerable<FEA.Load.MemberLoad> Distributions(GlobalDOF dof)
            {
                // The whole member's per-length value, times the factor, is applied over the full
                // length of each FEA member.
                var distribution = factor * Distribution(dof);

                foreach (var feaMember in feaMembers)
                {
                    yield return new FEA.Load.MemberLoad(feaID + "-" + feaMember.ProductID
                        , feaMember, FEA.Load.MemberLoadType.MEMBER_UNIFORM, distribution, distribution,
                        0.0, feaMember.Length, dof);

                    if (dof != GlobalDOF.DX && dof != GlobalDOF.DY) continue; // Only need to model torsion on in-plane forces
                    // DX drives RY with sign +1 and DY drives RX with sign −1. With a distribution
                    // of 2 and a slab 0.4 thick, the offset is 0.2 and the torsion is 0.4; a wall
                    // 3 high raises the offset to 3.2 and the torsion to 6.4.
                    var torsionDof = dof == GlobalDOF.DX ? GlobalDOF.RY : GlobalDOF.RX;
                    var sign = dof == GlobalDOF.DX ? 1.0 : -1.0;
                    var zOffset = 0.5 * slabThickness;
                    if (Element.Source == MemberSource.Wall) zOffset += Element.Height; // FEA block is at slab mid-depth
                    var torsionDistribution = sign * distribution * zOffset;
                    yield return new FEA.Load.MemberLoad(feaID + "-" + feaMember.ProductID,
                        feaMember, FEA.Load.MemberLoadType.MEMBER_UNIFORM, torsionDistribution, torsionDistribution,
                        0.0, feaMember.Length, torsionDof);
                }
            }

            // ToList runs the lazy query at once, so the FEA loads use the current values.
            return ret.ToList();
        }

        #region Private methods and fields

        private readonly Components mLoads;
        private bool mResultantValues;
        private bool mLocalValues;

        private void Copy(MemberLoad toCopy)
        {
            foreach (var dof in Components.DOFs) mLoads[dof] = toCopy.mLoads[dof];
            mResultantValues = toCopy.mResultantValues;
            mLocalValues = toCopy.mLocalValues;
        }

        private double MemberLength
        {
            get {
                if (Element is CompoundWall cw) return cw.Length;
                return Element.Length;
            }
        }

        /// <summary>
        /// Besides storing the value, this records it as the last entry, in its stored form, for
        /// future new loads.
        /// </summary>
        private void SetAndPersist(GlobalDOF dof, double value)
        {
            mLoads[dof] = value;
            Components.Persist(dof, value);
        }

        /// <summary>
        /// Compound walls use global X/Y as their axes; other members use local X and local Z.
        /// </summary>
        private IVector3D Parallel => OnCompoundWall ? Vector3D.GlobalX : Element.LocalX;

        private IVector3D Perpendicular => OnCompoundWall ? Vector3D.GlobalY : Element.LocalZ;

        private bool OnCompoundWall => Element is CompoundWall;

        /// <summary>
        /// Keeps a fixed set of component keys. Writes to any other key are dropped, and reads of
        /// other keys return 0.
        /// </summary>
        private class Components
        {
            public static IEnumerable<GlobalDOF> DOFs => DegreesOfFreedom.DOFs.Take(5);

            static Components()
            {
                mLast = Defaults();
            }

            public Components()
            {
                // A new set copies the last entered values unless they are all zero, in which case
                // it falls back to -1 in DZ.
                mComps = mLast.Values.All(v => v.IsZero()) ? Defaults() : new Dictionary<GlobalDOF, double>(mLast);
            }

            public IEnumerable<double> Values => DOFs.Select(dof => this[dof]);

            public double this[GlobalDOF dof]
            {
                get => mComps.TryGetValue(dof, out var ret) ? ret : 0.0;
                set => Set(mComps, dof, value);
            }

            public static void Persist(GlobalDOF dof, double value)
            {
                Set(mLast, dof, value);
            }

            public void Scale(double x)
            {
                foreach (var dof in DOFs) this[dof] *= x;
            }

            private static Dictionary<GlobalDOF, double> Defaults()
            {
                var ret = DOFs.ToDictionary(dof => dof, dof => 0.0);
                ret[GlobalDOF.DZ] = -1.0;
                return ret;
            }

            private static void Set(Dictionary<GlobalDOF, double> dictionary, GlobalDOF dof, double value)
            {
                // Keys outside the initial set are ignored, so the dictionary never grows.
                if (!dictionary.ContainsKey(dof)) return;
                dictionary[dof] = value;
            }

            private static Dictionary<GlobalDOF, double> mLast;
            private Dictionary<GlobalDOF, double> mComps;
        }

        #endregion
    }
}
