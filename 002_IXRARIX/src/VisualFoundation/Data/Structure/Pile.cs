/*
 * Models a pile at a point, with a cross-section from the shape library or a parametric shape, a
 * material, a capacity type and an axial stiffness that is either entered by hand or derived as
 * EA/L. Static last-used values seed each pile made by the name-and-node constructor, and the
 * setters update them; copy constructors and project assignment both go through Copy. Read accepts
 * many older layouts: per-pile soil values are gathered into LegacySoilInfo, old shape codes
 * become parametric sections, and batter values only raise a warning. Outlines are derived from
 * the section's drawing geometry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IXRARIX.Core;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Shapes;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIXMaterial = IXRARIX.Data.Materials.Material;
using IXRARIXMaterials = IXRARIX.Data.Materials.MaterialFactory;
using IXRARIXSection = IXRARIX.Data.Shapes.ISection;
using IXRARIXShapeDB = IXRARIX.Data.Shapes.Database.ShapeDatabase;
using IXRARIXShapeFactory = IXRARIX.Data.Shapes.ISectionFactory;
using IXRARIXSteel = IXRARIX.Data.Materials.Steel;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class Pile : DataPoint
    {
        /// <summary>
        /// CreateVisual calls this with the pile; while it stays null, no visual is built.
        /// </summary>
        public static Action<Pile> GraphicsFactory = null;

        private PileCapacity mCapacityType;
        private IXRARIXMaterial mMaterial;
        private IXRARIXSection mCrossSection;
        private bool mCustomK;
        private double mStiffness;

        private PileSoilCapacity mLegacySoilInfo; // null unless this is a legacy pile read from an older version of the file

        private static PileCapacity mLastCapacityType = PileCapacity.TensionAndCompression;
        private static IXRARIXMaterial mLastMaterial = IXRARIXSteel.Default;
        /// <summary>
        /// This stays null until the first name-and-node construction fills it from the shape
        /// database; after that it holds the uncloned object last given to the Section setter.
        /// </summary>
        private static IXRARIXSection mLastSection = null;
        private static bool mLastCustomK = false;
        private static double mLastStiffness = 87e3;

        public Pile() : this("new pile", new Core.Geometry.Point3D())
        {
        }

        public Pile(string name, IPoint3D node) : base(name, node)
        {
            mCapacityType = mLastCapacityType;
            mLastSection = mLastSection ?? IXRARIXShapeDB.DB.FindShape("HP10X42", true, true);
            mCrossSection = mLastSection.CloneIfMutable();
            mMaterial = mLastMaterial;
            mCustomK = mLastCustomK;
            mStiffness = mLastStiffness;
            ResetBoundary();
        }

        public Pile(string name, IPoint3D node, Pile pile) : base(name, node, pile)
        {
            Copy(pile);
            ResetBoundary();
        }

        public Pile(Pile pile) : base(pile)
        {
            Copy(pile);
            ResetBoundary();
        }

        protected override DataPoint Clone() => new Pile(this);

        public PileCapacity CapacityType
        {
            [DebuggerStepThrough] get => mCapacityType;
            set
            {
                CheckID();
                mCapacityType = value;
                mLastCapacityType = value;
            }
        }

        public bool CustomStiffness
        {
            [DebuggerStepThrough] get => mCustomK;
            set
            {
                CheckID();
                mCustomK = value;
                mLastCustomK = value;
            }
        }

        public double Stiffness
        {
            // Without custom stiffness, the value is computed on every read: area 12.4, E 29000
            // and length 40 give 12.4 × 29000 / 40 = 8990. A stored custom value is kept while
            // unused.
            [DebuggerStepThrough] get => CustomStiffness ? mStiffness : Section.Area * Material.E / Length;
            set
            {
                CheckID();
                // Zero or negative input is ignored silently; values loaded by Read bypass this,
                // so IsValid checks them again.
                if (value > 0)
                {
                    mStiffness = value;
                    mLastStiffness = value;
                }
            }
        }

        public IXRARIXSection Section
        {
            [DebuggerStepThrough] get => mCrossSection;
            set
            {
                CheckID();
                // Null is ignored. The pile keeps a CloneIfMutable copy, mLastSection keeps the
                // object passed in, and later new piles clone from it.
                if (value != null)
                {
                    mCrossSection = value.CloneIfMutable();
                    mLastSection = value;
                }
            }
        }
        public double Height => (Section as ICrossSectionProperties)?.Depth ?? 0;
        public double Width => (Section as ICrossSectionProperties)?.Width ?? 0;
        public bool IsCircle => Section?.IsRound() == true;
        /// <summary>
        /// Height and Width are 0 for a section that is not ICrossSectionProperties. Square means
        /// rectangular with depth equal to width within 0.001.
        /// </summary>
        public bool IsSquare => Section?.IsRectangleOrSquare() == true && Height.EqualsWithTolerance(Width, 0.001);

        public IXRARIXMaterial Material
        {
            [DebuggerStepThrough] get => mMaterial;
            set
            {
                CheckID();
                mMaterial = value;
                mLastMaterial = value;
            }
        }

        public IVector3D DirectionVector => ImmutableVector.MinusGlobalZ;

        protected override void CreateVisual()
            => GraphicsFactory?.Invoke(this);

        public override string IsValid()
        {
            // The first failing check wins: base, then section type, then custom stiffness, then
            // length (zero fails here, unlike Pier), then the material's own check.
            var error = base.IsValid();
            if (error != null) return error;

            if (!(mCrossSection is ICrossSectionProperties))
                return "Analysis Blobs cannot be used as piles.";
            if (mCustomK && mStiffness <= 0)
                return "Custom pile stiffness must be positive";
            if (Length <= 0)
                return "Pile length must be positive";

            return Material.IsValid();
        }

        public override void PrivateProjectAssignment(IBaseData idata)
        {
            var pile = idata as Pile;
            base.PrivateProjectAssignment(pile);
            Copy(pile);
            ResetBoundary();
        }

        /// <summary>
        /// Both copy constructors and PrivateProjectAssignment use this; the material is shared,
        /// the section passes through CloneIfMutable, and LegacySoilInfo is not copied.
        /// </summary>
        private void Copy(Pile pile)
        {
            mCapacityType = pile.mCapacityType;
            mCrossSection = pile.mCrossSection.CloneIfMutable();
            mMaterial = pile.mMaterial;
            mCustomK = pile.mCustomK;
            mStiffness = pile.mStiffness;
        }

        /// <summary>
        /// The field order must match the newest branch of Read, with the version written at both
        /// ends.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            const int VERSION = 20191218;
            stream.Write(VERSION);
            base.Write(stream);

            stream.Write(mCustomK);
            stream.Write(mStiffness);

            stream.Write((int)mCapacityType);

            IXRARIXMaterials.Write(stream, mMaterial);
            IXRARIXShapeFactory.Write(stream, mCrossSection);

            stream.Write(VERSION);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, nameof(Pile), 20191218);
            var legacy = Read(stream, project, version, oldHadTheta: false);

            mLegacySoilInfo = null;
            // In these files tension and compression come first; the check level follows the
            // capacity type and is added to the same record.
            if (version < 20180516)
            {
                // these were project level settings previously
                mLegacySoilInfo = PileSoilCapacity.Default
                    .WithTension(stream.ReadDouble())
                    .WithCompression(stream.ReadDouble());
            }
            // These defaults remain for the window of versions that stored neither value.
            mCustomK = false;
            mStiffness = 87e3;

            if (version < 20180502 || version >= 20180523)
            {
                mCustomK = stream.ReadBoolean();
                mStiffness = stream.ReadDouble();
            }

            mCapacityType = (PileCapacity)stream.ReadInt32();
            if (version < 20180516)
            {
                // more project level settings
                mLegacySoilInfo = mLegacySoilInfo.WithLevel((GeotechCheckLevel)stream.ReadInt32());
            }

            if (version >= 20180502)
            {
                mMaterial = IXRARIXMaterials.Read(stream);
                mCrossSection = IXRARIXShapeFactory.Read(stream);
                // Fields stored only by intermediate versions are read and dropped to keep the
                // stream aligned.
                if (version < 20180521) _ = stream.ReadDouble();
                if (version < 20180523) _ = stream.ReadBoolean();
            }
            else
            {
                // Files written before material and section were stored get default concrete and a
                // parametric section built from the legacy tuple: Item2 width, Item3 height, Item4
                // radius.
                mMaterial = IXRARIX.Data.Materials.Concrete.Default;
                switch (legacy.Item1)
                {
                    case 0: // square
                        mCrossSection = new IXRARIX.Data.Shapes.Parametric.RectangleShape(legacy.Item2, legacy.Item2);
                        break;
                    case 1: // rectangle
                        mCrossSection = new IXRARIX.Data.Shapes.Parametric.RectangleShape(legacy.Item3, legacy.Item2);
                        break;
                    case 2: // circle
                        mCrossSection = new IXRARIX.Data.Shapes.Parametric.CircleShape(legacy.Item4 * 2);
                        break;
                    case 3: // "round" I
                        // Both thicknesses are fractions of Item2, so Item2 12 and Item3 14 give
                        // IShape(14, 12, 3, 1.8).
                        mCrossSection = new IXRARIX.Data.Shapes.Parametric.IShape(legacy.Item3, legacy.Item2, legacy.Item2 * 0.25, legacy.Item2 * 0.15);
                        break;
                    default:
                        throw new IXRARIXException("unknown PileShape");
                }
            }

            // Batter values are still read from the versions that stored them; any non-zero one
            // triggers a project warning and is discarded.
            if (version >= 20180515 && version < 20191218)
            {
                var batterX = stream.ReadDouble();
                var batterY = stream.ReadDouble();
                if (batterX.IsZero() == false || batterY.IsZero() == false)
                    project.SetWarning("The battered pile feature has been removed. Please review your project. See the help file for more information.");
            }

            ReadFile.DoubleCheckVersion(stream, version);

            ResetBoundary();
        }

        public PileSoilCapacity LegacySoilInfo
        {
            get => mLegacySoilInfo;
            set { mLegacySoilInfo = value; }
        }

        /// <summary>
        /// Round sections become a 25-point polygon of radius half the diameter plus offset, so
        /// diameter 12 with offset 1 gives radius 7. Other sections take the convex hull of all
        /// drawing corner points, with X mirrored and the offset applied by the hull. The result is
        /// in section coordinates and unrotated.
        /// </summary>
        private Polygon3D GetBoundary(double offset)
        {
            switch (mCrossSection)
            {
                case ICircle circ:
                    return PileOutline(circ.Diameter);
                case IPipe tube:
                    return PileOutline(tube.OuterDiameter);
                default:
                    return Convex2DHull.TryGetHull(offset, mCrossSection.DrawingGeometry.AllPolygons()
                        .SelectMany(poly => poly.CornerPoints)
                        .Select(pt => new Point3D(-pt.X, pt.Y)));

            }

            Polygon3D PileOutline(double dia) => new Polygon3D(dia / 2 + offset, 25, Point3D.Origin);
        }

        protected override IPolygon3D GetBoundary()
            => GetBoundary(0);

        // overriding the base class
        public override Polygon3D OutlineWithOffset(double dOffset)
        {
            // The local outline is turned by Theta about the origin and then moved to X and Y; a
            // null hull skips both steps and is returned as it is.
            var outline = GetBoundary(dOffset);

            if (outline != null)
            {
                outline.RotateAbout(Point3D.Origin, Theta, Vector3D.GlobalZ);
                outline.MoveBy(X, Y, 0);
            }
            return outline;
        }
    }
}
