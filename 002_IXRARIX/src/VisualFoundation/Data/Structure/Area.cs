using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    /// <summary>
    /// A slab or hole in plan, outlined by shared vertices. A rectangle, circle or equal-sided
    /// polygon also has a center vertex and keeps its dimensions; its outline vertices are its
    /// control points. Changing a dimension of a template moves the control points off the
    /// vertices (NotUserVertexPolygon) until the model gives the template vertices at them.
    /// A registered area observes its vertices: moving one rebuilds its outline.
    /// </summary>
    public class Area : StructureObject, IEnumerable<Vertex>
    {
        public enum AreaType { CustomizedVertexList, Rectangle, Circle, EqualSidedPolygon }

        public enum PointContainment { Outside, InBoundary, Inside }

        /// <summary>
        /// Sides of the polygon that stands for a circle in the mesh.
        /// </summary>
        private const int CircleSegments = 36;

        public static Action<Area> GraphicsFactory;

        private AreaType mType;
        private Vertex mCenter;
        private List<Vertex> mVertices;
        private Polygon3D mOutsideBoundary;
        private bool mIsHole;
        private MeshSettings mMesh;
        private SlabReinforcement mSlabReinforcement;
        private double mSubgradeModulus;
        private double mWidth;
        private double mHeight;
        private double mRadius;
        private int mSideCount;
        private double mTheta;
        private bool mControlPointsMoved;
        private bool mObserving;

        #region Constructors

        /// <summary>
        /// An area with the preferred properties and no outline yet.
        /// </summary>
        public Area() : base("new area")
        {
            mType = AreaType.CustomizedVertexList;
            mVertices = new List<Vertex>();
            mMesh = new MeshSettings(12.0);
            mSlabReinforcement = SlabReinforcement.Preferred();
            mSubgradeModulus = 0.1;
        }

        /// <summary>
        /// A template with the same properties and outline.
        /// </summary>
        public Area(Area toCopy) : base(toCopy)
        {
            CopyProperties(toCopy);
            mType = toCopy.mType;
            mCenter = toCopy.mCenter;
            mVertices = new List<Vertex>(toCopy.mVertices);
            mOutsideBoundary = toCopy.mOutsideBoundary == null ? null : new Polygon3D(toCopy.mOutsideBoundary);
            mWidth = toCopy.mWidth;
            mHeight = toCopy.mHeight;
            mRadius = toCopy.mRadius;
            mSideCount = toCopy.mSideCount;
            mTheta = toCopy.mTheta;
            mControlPointsMoved = toCopy.mControlPointsMoved;
        }

        /// <summary>
        /// A new shaped area about the center vertex, its outline through the vertices.
        /// </summary>
        public Area(string name, Vertex center, AreaType type, List<Vertex> outsideBoundary) : this()
        {
            Name = name;
            mType = type;
            SetBoundary(type == AreaType.CustomizedVertexList ? null : center, outsideBoundary, true);
        }

        /// <summary>
        /// A new area through the vertices that takes its kind, center and properties from the
        /// template.
        /// </summary>
        public Area(string name, List<Vertex> outsideBoundary, Area template) : base(name)
        {
            CopyProperties(template);
            mType = template.mType;
            SetBoundary(template.mType == AreaType.CustomizedVertexList ? null : template.mCenter, outsideBoundary, true);
        }

        /// <summary>
        /// A new user drawn area with the preferred properties.
        /// </summary>
        public Area(string name, List<Vertex> outsideBoundary) : this()
        {
            Name = name;
            SetBoundary(null, outsideBoundary, true);
        }

        /// <summary>
        /// A template of the original moved onto another center and vertices.
        /// </summary>
        public Area(Vertex center, List<Vertex> outsideBoundary, Area original) : base(original)
        {
            CopyProperties(original);
            mType = original.mType;
            SetBoundary(center, outsideBoundary, false);
        }

        private void CopyProperties(Area other)
        {
            mIsHole = other.mIsHole;
            mMesh = new MeshSettings(other.mMesh);
            mSlabReinforcement = other.mSlabReinforcement;
            mSubgradeModulus = other.mSubgradeModulus;
        }

        #endregion

        #region Outline

        public AreaType Type => mType;

        public Vertex Center
        {
            get => mCenter;
            set
            {
                CheckID();
                mCenter = value;
                if (mType != AreaType.CustomizedVertexList)
                    ControlPointsChanged();
            }
        }

        public IReadOnlyList<Vertex> Vertices => mVertices;

        /// <summary>
        /// Every vertex the area uses: the outline's, then the center.
        /// </summary>
        public IEnumerator<Vertex> GetEnumerator() => AllVertices().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IPolygon3D OutsideBoundary => mOutsideBoundary;

        public bool UsesVertex(Vertex v) => ReferenceEquals(v, mCenter) || mVertices.Contains(v);

        /// <summary>
        /// True when a dimension was changed, so the outline no longer runs through the vertices.
        /// </summary>
        public bool NotUserVertexPolygon => mControlPointsMoved;

        /// <summary>
        /// The points the outline vertices belong at: for a shaped area the ones its center and
        /// dimensions give, for a user drawn one its vertices.
        /// </summary>
        public IEnumerable<IPoint3D> GetControlPoints()
        {
            if (mType == AreaType.CustomizedVertexList || mCenter == null)
                return mVertices.Select(v => (IPoint3D)new Point3D(v.X, v.Y, 0)).ToList();
            var c = mCenter;
            var points = new List<IPoint3D>();
            switch (mType)
            {
                case AreaType.Rectangle:
                    var cos = Math.Cos(mTheta);
                    var sin = Math.Sin(mTheta);
                    foreach (var (u, w) in new[] { (-mWidth / 2, -mHeight / 2), (mWidth / 2, -mHeight / 2), (mWidth / 2, mHeight / 2), (-mWidth / 2, mHeight / 2) })
                        points.Add(new Point3D(c.X + u * cos - w * sin, c.Y + u * sin + w * cos, 0));
                    break;
                case AreaType.Circle:
                    for (int i = 0; i < 4; i++)
                        points.Add(new Point3D(c.X + mRadius * Math.Cos(i * Math.PI / 2), c.Y + mRadius * Math.Sin(i * Math.PI / 2), 0));
                    break;
                case AreaType.EqualSidedPolygon:
                    for (int i = 0; i < mSideCount; i++)
                    {
                        var angle = mTheta + 2 * Math.PI * i / mSideCount;
                        points.Add(new Point3D(c.X + mRadius * Math.Cos(angle), c.Y + mRadius * Math.Sin(angle), 0));
                    }
                    break;
            }
            return points;
        }

        /// <summary>
        /// Puts the outline through the vertices; a template so becomes user drawn when asked.
        /// </summary>
        public void ModifyOutsideBoundary(List<Vertex> outsideBoundary, bool makeUserDrawn)
        {
            CheckID();
            if (makeUserDrawn)
                mType = AreaType.CustomizedVertexList;
            SetBoundary(mType == AreaType.CustomizedVertexList ? null : mCenter, outsideBoundary, mObserving);
        }

        public void PrivateProjectSetBoundary(Vertex center, List<Vertex> outsideBoundary)
        {
            SetBoundary(center, outsideBoundary, mObserving);
        }

        private void SetBoundary(Vertex center, List<Vertex> outsideBoundary, bool observe)
        {
            Unobserve();
            mCenter = center;
            mVertices = new List<Vertex>(outsideBoundary);
            mObserving = observe;
            if (observe)
            {
                foreach (var v in AllVertices())
                    v.ChangeEvent += OnReferenceNotification;
            }
            SetupBoundary();
        }

        private IEnumerable<Vertex> AllVertices() => mCenter == null ? mVertices.Distinct() : mVertices.Append(mCenter).Distinct();

        private void Unobserve()
        {
            if (!mObserving)
                return;
            foreach (var v in AllVertices())
                v.ChangeEvent -= OnReferenceNotification;
            mObserving = false;
        }

        /// <summary>
        /// Rebuilds the outline from the vertices and takes the dimensions from them. False when
        /// they make no outline.
        /// </summary>
        public bool SetupBoundary()
        {
            mControlPointsMoved = false;
            DimensionsFromVertices();
            mOutsideBoundary = BuildOutline(mVertices.Select(v => (IPoint3D)v));
            return mOutsideBoundary != null;
        }

        /// <summary>
        /// After the vertices were turned, the outline and the angle follow them.
        /// </summary>
        public void FixupAfterRotation() => SetupBoundary();

        private void DimensionsFromVertices()
        {
            if (mCenter == null || mVertices.Count == 0)
                return;
            var v0 = mVertices[0];
            switch (mType)
            {
                case AreaType.Rectangle:
                    if (mVertices.Count < 3)
                        return;
                    mWidth = v0.DistanceTo(mVertices[1]);
                    mHeight = mVertices[1].DistanceTo(mVertices[2]);
                    mTheta = Math.Atan2(mVertices[1].Y - v0.Y, mVertices[1].X - v0.X);
                    break;
                case AreaType.Circle:
                    mRadius = mCenter.DistanceTo(v0);
                    break;
                case AreaType.EqualSidedPolygon:
                    mRadius = mCenter.DistanceTo(v0);
                    mSideCount = mVertices.Count;
                    mTheta = Math.Atan2(v0.Y - mCenter.Y, v0.X - mCenter.X);
                    break;
            }
        }

        private Polygon3D BuildOutline(IEnumerable<IPoint3D> points)
        {
            if (mType == AreaType.Circle && mCenter != null)
                return mRadius > 0 ? new Polygon3D(mRadius, CircleSegments, new Point3D(mCenter.X, mCenter.Y, 0)) : null;
            var corners = points.Select(p => (IPoint3D)new Point3D(p.X, p.Y, 0)).ToList();
            if (corners.Count < 3)
                return null;
            var polygon = new Polygon3D(corners);
            return DoubleUtility.IsZero(polygon.Area) ? null : polygon;
        }

        private void ControlPointsChanged()
        {
            mControlPointsMoved = true;
            mOutsideBoundary = BuildOutline(GetControlPoints());
        }

        protected override void OnReferenceNotification(object sender, DataChangeEventArgs args)
        {
            if (args.State == DataState.Modified)
            {
                if (SetupBoundary())
                    NotifyModify(args);
                else
                    NotifyInvalid(args);
            }
            else
            {
                base.OnReferenceNotification(sender, args);
            }
        }

        #endregion

        #region Dimensions

        /// <summary>
        /// Rectangle side along its angle.
        /// </summary>
        public double Width
        {
            get => mWidth;
            set { CheckID(); mWidth = value; ControlPointsChanged(); }
        }

        public double Height
        {
            get => mHeight;
            set { CheckID(); mHeight = value; ControlPointsChanged(); }
        }

        /// <summary>
        /// Circle radius, or the distance from center to corner of an equal-sided polygon.
        /// </summary>
        public double Radius
        {
            get => mRadius;
            set { CheckID(); mRadius = value; ControlPointsChanged(); }
        }

        public int SideCount
        {
            get => mSideCount;
            set { CheckID(); mSideCount = value; ControlPointsChanged(); }
        }

        public double SideLength
        {
            get => mSideCount < 2 ? 0 : 2 * mRadius * Math.Sin(Math.PI / mSideCount);
            set { CheckID(); mRadius = mSideCount < 2 ? value / 2 : value / (2 * Math.Sin(Math.PI / mSideCount)); ControlPointsChanged(); }
        }

        /// <summary>
        /// Angle (radians) of a rectangle's first side, or from an equal-sided polygon's center to
        /// its first corner.
        /// </summary>
        public double Theta
        {
            get => mTheta;
            set { CheckID(); mTheta = value; ControlPointsChanged(); }
        }

        #endregion

        #region Properties

        public bool IsHole
        {
            get => mIsHole;
            set { CheckID(); mIsHole = value; }
        }

        public MeshSettings Mesh
        {
            get => mMesh;
            set { CheckID(); mMesh = value; }
        }

        public double Thickness
        {
            get => mMesh.Thickness;
            set { CheckID(); mMesh = new MeshSettings(mMesh) { Thickness = value }; }
        }

        public bool ApplySelfWeight
        {
            get => mMesh.IncludeSelfWeight;
            set { CheckID(); mMesh = new MeshSettings(mMesh) { IncludeSelfWeight = value }; }
        }

        public SlabReinforcement SlabReinforcement
        {
            get => mSlabReinforcement;
            set { CheckID(); mSlabReinforcement = value; }
        }

        /// <summary>
        /// Modulus of subgrade reaction (force per length cubed).
        /// </summary>
        public double SubgradeModulus
        {
            get => mSubgradeModulus;
            set { CheckID(); mSubgradeModulus = value; }
        }

        /// <summary>
        /// Every area takes part in the automatic mesh through its mesh settings.
        /// </summary>
        public bool AutoMeshPlates => mMesh != null;

        /// <summary>
        /// Normal of the outline's plane, following the order of its corners.
        /// </summary>
        public IVector3D NormalDirection => mOutsideBoundary?.Normal ?? new Vector3D(0, 0, 1);

        public IPoint3D Centroid => mOutsideBoundary?.Centroid ?? (mCenter != null ? new Point3D(mCenter.X, mCenter.Y, 0) : new Point3D());

        /// <summary>
        /// Plan area of the outline as meshed (a circle as its polygon).
        /// </summary>
        public double NetArea => mOutsideBoundary == null ? 0 : Math.Abs(mOutsideBoundary.Area);

        /// <summary>
        /// Plan area of the shape itself (a circle as a circle).
        /// </summary>
        public double GrossArea => mType == AreaType.Circle && mCenter != null ? Math.PI * mRadius * mRadius : NetArea;

        public double MeshedWeight(double unitWeight) => NetArea * Thickness * unitWeight;

        #endregion

        #region Hit tests

        /// <summary>
        /// AREA_HIT (HOLE_HIT for a hole) for a point inside or on the outline, else NO_HIT.
        /// </summary>
        public ETAreaHit HitTest(IPoint3D pt)
        {
            if (mOutsideBoundary == null || !mOutsideBoundary.IsPointContained(pt))
                return ETAreaHit.NO_HIT;
            return mIsHole ? ETAreaHit.HOLE_HIT : ETAreaHit.AREA_HIT;
        }

        public bool IsIn(double x, double y, bool includeBoundary)
        {
            return mOutsideBoundary != null && mOutsideBoundary.IsPointContained(new Point3D(x, y, 0), includeBoundary);
        }

        /// <summary>
        /// Inside or on the outline the mesh follows.
        /// </summary>
        public bool IsInByMesh(double x, double y) => IsIn(x, y, true);

        /// <summary>
        /// Whether the vertex lies on the outline (its perpendicular foot on a side is itself),
        /// inside it or outside.
        /// </summary>
        public PointContainment PerpendicularPointOnBoundary(Vertex v)
        {
            if (mOutsideBoundary == null)
                return PointContainment.Outside;
            if (mOutsideBoundary.IsPointOnBoundary(v))
                return PointContainment.InBoundary;
            return mOutsideBoundary.IsPointContained(v, false) ? PointContainment.Inside : PointContainment.Outside;
        }

        #endregion

        public override string IsValid()
        {
            if (mOutsideBoundary == null)
                return "Area '" + Name + "' has no valid boundary.";
            if (!mOutsideBoundary.IsWellDefined)
                return "The boundary of area '" + Name + "' crosses itself.";
            if (mType != AreaType.CustomizedVertexList && mCenter == null)
                return "Area '" + Name + "' needs a center.";
            var msg = mMesh.IsValid();
            if (msg != null)
                return msg;
            if (mSubgradeModulus < 0)
                return "Subgrade modulus cannot be negative.";
            return mSlabReinforcement.IsValid();
        }

        public override void PrivateProjectAssignment(IBaseData data)
        {
            var other = (Area)data;
            base.PrivateProjectAssignment(other);
            CopyProperties(other);
            mType = other.mType;
            mWidth = other.mWidth;
            mHeight = other.mHeight;
            mRadius = other.mRadius;
            mSideCount = other.mSideCount;
            mTheta = other.mTheta;
            SetBoundary(other.mCenter, other.mVertices, mObserving);
        }

        public override void PrivateProjectDelete()
        {
            base.PrivateProjectDelete();
            Unobserve();
        }

        protected override void CreateVisual() => GraphicsFactory?.Invoke(this);

        #region Write and Read

        public override void Write(BinaryWriter stream)
        {
            const int version = 20160620;
            stream.Write(version);
            base.Write(stream);
            stream.Write((int)mType);
            stream.Write(mCenter?.ID ?? -1);
            stream.Write(mVertices.Count);
            foreach (var v in mVertices)
                stream.Write(v.ID);
            stream.Write(mIsHole);
            mMesh.Write(stream);
            mSlabReinforcement.Write(stream);
            stream.Write(mSubgradeModulus);
            stream.Write(version);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, "Area", 20160620);
            base.Read(stream, project);
            mType = (AreaType)stream.ReadInt32();
            var centerID = stream.ReadInt32();
            var center = centerID < 0 ? null : project.FindObjectByID<Vertex>(centerID);
            var count = stream.ReadInt32();
            var vertices = new List<Vertex>();
            for (int i = 0; i < count; i++)
                vertices.Add(project.FindObjectByID<Vertex>(stream.ReadInt32()));
            mIsHole = stream.ReadBoolean();
            mMesh = new MeshSettings(12.0);
            mMesh.Read(stream, project);
            mSlabReinforcement = new SlabReinforcement(stream);
            mSubgradeModulus = stream.ReadDouble();
            ReadFile.DoubleCheckVersion(stream, version);
            SetBoundary(center, vertices, true);
        }

        #endregion
    }
}
