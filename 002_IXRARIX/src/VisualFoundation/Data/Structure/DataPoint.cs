/*
 * Base for structure points in the plan: keeps a location, a rotation theta, a length and an
 * optional mesh refinement, and leaves cloning, outlines and boundary polygons to subclasses.
 * Through IPoint3D the point always reports Z as 0. Its boundary polygon is built lazily from
 * GetBoundary and rebuilt only after ResetBoundary; the Theta setter calls ResetBoundary. Every
 * setter calls CheckID before changing state. Write brackets its fields with a version stamp,
 * while Read decodes several older layouts by version and returns leftover legacy values for the
 * derived class to use.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Preferences;
using IXRARIX.Data.TwoD;

#endregion

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public abstract class DataPoint : StructureObject, IMutablePoint2D, IPoint3D, IRefine
    {
        /// <summary>
        /// Shared by all points: whatever theta was last set through the property becomes the
        /// starting theta of points built with the protected constructor.
        /// </summary>
        private static double mLastTheta;

        private IXRARIX.Core.Geometry.Point3D mLocation;
        private double mTheta;
        private double mLength;
        private Lazy<IPolygon3D> mBoundary;
        private MeshRefinement mRefineMesh;

        #region Abstract

        protected abstract DataPoint Clone();
        protected abstract IPolygon3D GetBoundary();
        #endregion

        #region Constructor

        protected DataPoint(string name, IPoint3D location)
            : base(name)
        {
            Debugging.AssertObject(location, "location sent to DataPoint");

            mLocation = new IXRARIX.Core.Geometry.Point3D(location);
            mTheta = mLastTheta;
            // New points start with a length of 48, while Read assigns 24 for files too old to
            // store the length.
            mLength = 48;
            mRefineMesh = null;
        }

        public DataPoint(string name, IPoint3D location, DataPoint point)
            : base(name)
        {
            Debugging.AssertObject(location, "location sent to DataPoint");

            mLocation = new IXRARIX.Core.Geometry.Point3D(location);
            // Takes orientation, length and refinement from the template point but uses the given
            // location instead of the template's.
            mTheta = point.mTheta;
            mLength = point.mLength;
            mRefineMesh = point.mRefineMesh;
        }

        public DataPoint(DataPoint point)
            : base(point)
        {
            // The location is copied into a new Point3D, but the refinement object is shared by
            // reference with the source point.
            mLocation = new IXRARIX.Core.Geometry.Point3D(point.mLocation);
            mTheta = point.mTheta;
            mLength = point.mLength;
            mRefineMesh = point.mRefineMesh;
        }
        #endregion

        IMutablePoint2D IMutablePoint2D.Clone()
        {
            return Clone();
        }

        #region Properties

        public double X
        {
            get { return mLocation.X; }
            set
            {
                CheckID();
                mLocation.X = value;
            }
        }

        public double Y
        {
            get { return mLocation.Y; }
            set
            {
                CheckID();
                mLocation.Y = value;
            }
        }

        /// <summary>
        /// A point's Z through IPoint3D is always 0, whatever the stored location holds.
        /// </summary>
        double IPoint3D.Z { get { return 0; } }

        public double Length
        {
            get { return mLength; }
            set
            {
                CheckID();
                mLength = value;
            }
        }

        public double Theta
        {
            get { return mTheta; }
            set
            {
                CheckID();
                mTheta = value;
                // Besides updating this point, the value is remembered for later new points, and
                // the boundary is rebuilt because it depends on theta.
                mLastTheta = value;
                ResetBoundary();
            }
        }

        public MeshRefinement Refinement
        {
            get { return mRefineMesh; }
            set 
            { 
                CheckID();
                mRefineMesh = value;
            }
        }

        #endregion

        #region Methods

        public override string IsValid()
        {
            // Reading Value forces the boundary to be built; if a boundary exists, the result
            // comes from the refinement, or is null when there is no refinement.
            if(mBoundary.Value == null)
                return "The point's boundary is invalid.";

            return mRefineMesh?.IsValid();
        }

        public abstract Polygon3D OutlineWithOffset(double dOffset);

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            var data = idata as DataPoint;

            base.PrivateProjectAssignment(data);

            mLocation = new IXRARIX.Core.Geometry.Point3D(data.mLocation);
            mTheta = data.mTheta;
            mLength = data.mLength;
            mRefineMesh = data.mRefineMesh;
        }

        public override void Write(BinaryWriter stream)
        {
            // The same stamp is written before and after the fields; Read checks the first with
            // CheckVersion and the closing one with DoubleCheckVersion.
            stream.Write(20210908); //Version

            base.Write(stream);

            mLocation.Write(stream);
            stream.Write(mTheta);
            stream.Write(mLength);
            // WriteNull records whether a refinement exists, and the callback writes it only when
            // it does.
            ReadFile.WriteNull(mRefineMesh, () => mRefineMesh?.Write(stream), stream);

            stream.Write(20210908);
        }

        /// <summary>
        /// Returns (thickness, length, offset, old offset override) read from legacy layouts, or
        /// zeros when the file has none. derivedVersion is the calling class's file version and
        /// selects the oldest layout.
        /// </summary>
        protected ValueTuple<int, double, double, double> Read(BinaryReader stream, IReadReference project, int derivedVersion, bool oldHadTheta)
        {
            int ret = -1;
            // Files older than 20170913 have no DataPoint stamp, and the fields below are read
            // only to advance the stream. ret stays -1, so every later version test treats the
            // file as the oldest kind: legacy values are read, theta only if oldHadTheta, mLength
            // becomes 24, and no refinement or closing stamp is read.
            if (derivedVersion < 20170913)
            {
                int _verDataPoint = stream.ReadInt32();
                base.Read(stream, project);
                mLocation = new Core.Geometry.Point3D();
                mLocation.Read(stream);
                int _mLocationType = stream.ReadInt32();
                int _m_FlowType = stream.ReadInt32();
                int _mHandedness = stream.ReadInt32();
                string _DrawingID = stream.ReadString();
                bool _mHaveDefaultFlow = stream.ReadBoolean();
                bool _bOverrideForLoad_Dup = stream.ReadBoolean();
                short _m_nPrevAxisPlane = stream.ReadInt16();
                bool _bUseThickness = stream.ReadBoolean();
                int _mThickness = stream.ReadInt32();
                short _mPlacement = stream.ReadInt16();
                double _mOffset = stream.ReadDouble();
                bool _b2DMesh = stream.ReadBoolean();
                int _mm_2DMesher = stream.ReadInt32();
            }
            else
            {
                ret = ReadFile.CheckVersion(stream, nameof(DataPoint), 20210908);

                base.Read(stream, project);
                mLocation = new Core.Geometry.Point3D();
                mLocation.Read(stream);
            }

            int thickness = 0;
            double length = 0, offset = 0, mOldOffsetOverride = 0;
            // For example, a current file with ret 20210908 skips this block, reads theta and
            // length, skips both override fields, reads the refinement and checks the closing
            // stamp.
            if (ret < 20180517)
            {
                int t = stream.ReadInt32();
                length = stream.ReadDouble();
                offset = stream.ReadDouble();
                mOldOffsetOverride = stream.ReadDouble();

                thickness = t;
            }
            mTheta = ret >= 20170913  || oldHadTheta ? stream.ReadDouble() : 0;

            mLength = ret >= 20180430 ? stream.ReadDouble() : 24;
            
            // The && keeps the boolean unread outside the 20180703 to 20210822 range, so the
            // stream is only advanced for files that hold it.
            bool mOldOffsetOverrideChanged = ret >= 20180703  && ret < 20210823 && stream.ReadBoolean();
            double mOldOffsetOverride2 = ret >= 20180703 && ret < 20210823 ? stream.ReadDouble() : 0;
            // Three eras: a flag plus a double up to 20210822, a nullable double from 20210823 to
            // 20210907, and nothing from 20210908 on, giving null.
            this.OldOffsetOverride = mOldOffsetOverrideChanged ? mOldOffsetOverride2 : (ret >= 20210823 && ret < 20210908 ?  ReadFile.ReadNullDouble(stream) : null);

            mRefineMesh = ret >= 20210812 ? ReadFile.ReadNull(() => new MeshRefinement(stream), stream) : null;

            // Files stamped 20210810 or 20210811 hold one extra boolean, which is read and
            // discarded.
            if (ret >= 20210810 && ret < 20210812)
                stream.ReadBoolean();

            // Only files that had an opening stamp carry a closing one.
            if (ret > -1)
                ReadFile.DoubleCheckVersion(stream, ret);

            return new ValueTuple<int, double, double, double>(thickness, length, offset, mOldOffsetOverride);
        }

        /// <summary>
        /// Set only by Read from older files; it stays null for points created in memory.
        /// </summary>
        public double? OldOffsetOverride { get; private set; } = null;

        public IEnumerable<IPoint3D> LocalSection
        {
            // Empty rather than null when the boundary could not be built.
            get { return mBoundary.Value?.CornerPoints ?? Enumerable.Empty<IPoint3D>(); }
        }

        public double LongestSide
        {
            get
            {
                // 0 when there is no boundary.
                return mBoundary.Value?.LongestSide ?? 0;
            }
        }

        /// <summary>
        /// True when the point stands at pt (within DoubleUtility's tolerance).
        /// </summary>
        public bool IsEqual(IPoint3D pt) => this.IsSameLocation(pt);

        protected void ResetBoundary()
        {
            // GetBoundary runs on the first access to Value, and the true flag makes that first
            // build thread-safe; every call replaces the cached polygon.
            mBoundary = new Lazy<IPolygon3D>(GetBoundary, true);
        }

        #endregion
    }
}
