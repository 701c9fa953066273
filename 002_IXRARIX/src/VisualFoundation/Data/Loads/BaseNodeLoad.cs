/*
 * Holds the six force and moment components of a load on a point element and supports copying,
 * scaling, validating and serializing them. Public setters and Scale call CheckID before changing
 * a value, while the copy constructors and PrivateProjectAssignment fill the fields through Copy.
 * Resultant and ResultantOverBoundary give the stability checks the components by degree of
 * freedom. Write and Read store the base data and the six doubles between two copies of a version
 * number.
 */
using System.IO;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Interfaces;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    /// <summary>
    /// Forces and moments at one point object (a pier top), in global axes.
    /// </summary>
    public abstract class BaseNodeLoad<T> : Load<T>, INodeLoad, IResultant where T : BaseData
    {
        /// <summary>
        /// Forces Fx to Fz and moments Mx to Mz are in global axes and start at zero.
        /// </summary>
        private double mFx;
        private double mFy;
        private double mFz;
        private double mMx;
        private double mMy;
        private double mMz;

        protected BaseNodeLoad()
        {
        }

        protected BaseNodeLoad(T element) : base(element)
        {
        }

        protected BaseNodeLoad(BaseNodeLoad<T> toCopy) : base(toCopy)
        {
            // The base constructor has already copied the element link, so only the components
            // remain.
            Copy(toCopy);
        }

        protected BaseNodeLoad(BaseNodeLoad<T> toCopy, T element) : base(toCopy, element)
        {
            Copy(toCopy);
        }

        private void Copy(BaseNodeLoad<T> other)
        {
            mFx = other.mFx;
            mFy = other.mFy;
            mFz = other.mFz;
            mMx = other.mMx;
            mMy = other.mMy;
            mMz = other.mMz;
        }

        public double Fx { get => mFx; set { CheckID(); mFx = value; } }
        public double Fy { get => mFy; set { CheckID(); mFy = value; } }
        public double Fz { get => mFz; set { CheckID(); mFz = value; } }
        public double Mx { get => mMx; set { CheckID(); mMx = value; } }
        public double My { get => mMy; set { CheckID(); mMy = value; } }
        public double Mz { get => mMz; set { CheckID(); mMz = value; } }

        /// <summary>
        /// Any value not listed, RZ included, falls to the default and returns Mz.
        /// </summary>
        public double Resultant(GlobalDOF dof)
        {
            switch (dof)
            {
                case GlobalDOF.DX: return mFx;
                case GlobalDOF.DY: return mFy;
                case GlobalDOF.DZ: return mFz;
                case GlobalDOF.RX: return mMx;
                case GlobalDOF.RY: return mMy;
                default: return mMz;
            }
        }

        /// <summary>
        /// The load acts at its element's location.
        /// </summary>
        public IPoint3D LoadLocation() => Element as IPoint3D;

        /// <summary>
        /// Only the vertical force counts, all or nothing: Fz when the element's point lies inside
        /// the boundary, otherwise 0.
        /// </summary>
        public double ResultantOverBoundary(IPolygon3D boundary) => boundary.IsPointContained(LoadLocation()) ? mFz : 0.0;

        /// <summary>
        /// Each component c becomes c * factor + increment, so Fz = 10 with factor 2 and increment
        /// 1 gives 21; the increment is added to the moments too.
        /// </summary>
        public override void Scale(double factor, double increment)
        {
            CheckID();
            mFx = mFx * factor + increment;
            mFy = mFy * factor + increment;
            mFz = mFz * factor + increment;
            mMx = mMx * factor + increment;
            mMy = mMy * factor + increment;
            mMz = mMz * factor + increment;
        }

        public override string IsValid()
        {
            // Null means valid; only a missing element is rejected here.
            return Element == null ? "Loaded object must be defined" : null;
        }

        public override void PrivateProjectAssignment(IBaseData data)
        {
            base.PrivateProjectAssignment(data);
            // The cast means data must be a BaseNodeLoad<T> of the same element type.
            Copy((BaseNodeLoad<T>)data);
        }

        public override void Write(BinaryWriter stream)
        {
            // The version opens and closes the record so Read can detect a misaligned stream at
            // either end.
            const int version = 20141009;
            stream.Write(version);
            base.Write(stream);
            stream.Write(mFx);
            stream.Write(mFy);
            stream.Write(mFz);
            stream.Write(mMx);
            stream.Write(mMy);
            stream.Write(mMz);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            // Fields are read in exactly the order Write writes them.
            var version = ReadFile.CheckVersion(stream, "BaseNodeLoad", 20141009);
            base.Read(stream, project);
            mFx = stream.ReadDouble();
            mFy = stream.ReadDouble();
            mFz = stream.ReadDouble();
            mMx = stream.ReadDouble();
            mMy = stream.ReadDouble();
            mMz = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
        }
    }
}
