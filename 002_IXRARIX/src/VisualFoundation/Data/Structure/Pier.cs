/*
 * Models a concrete pier at a point, whose cross-section is a square, rectangle, circle or octagon
 * sized by width, height or radius. Static last-used values seed the shape and sizes of each pier
 * made by the name-and-location constructor, and the Shape, Width, Height and Radius setters
 * update them, so each new pier repeats the latest entry. Every change to shape or size is
 * followed by ResetBoundary, and Area and Weight read the plan outline from GetBoundary. Write and
 * Read share one versioned binary layout, and Read supplies defaults for fields that older files
 * lack.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.Data.Materials;
using IXRARIXMaterials = IXRARIX.Data.Materials.MaterialFactory;
using IXRARIX.Data.Shapes;
using IXRARIXShapeDB = IXRARIX.Data.Shapes.Database.ShapeDatabase;
using IXRARIXShapeFactory = IXRARIX.Data.Shapes.ISectionFactory;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class Pier : DataPoint
    {
        /// <summary>
        /// CreateVisual passes each pier to this callback; while it stays null, no visual is built.
        /// </summary>
        public static Action<Pier> GraphicsFactory = null;

        private Concrete mMaterial;
        private bool mNeedSelfWeight;

        #region SectionInfo Read Compatibility
        /// <summary>
        /// All four sizes are kept whatever the shape: square uses Width, rectangle uses Width and
        /// Height, circle and octagon use Radius, so switching the shape back restores the earlier
        /// sizes.
        /// </summary>
        private PierShape mShape;
        private double mWidth;
        private double mHeight;
        private double mRadius;
        #endregion

        /// <summary>
        /// These are shared by all piers and copied in only by the name-and-location constructor;
        /// copies take the source pier's values instead.
        /// </summary>
        private static PierShape mLastShape = PierShape.Square;
        private static double mLastWidth = 6.0;
        private static double mLastHeight = 6.0;
        private static double mLastRadius = 3.0;
        public Pier() : this("new pier", new Core.Geometry.Point3D())
        {
        }

        public Pier(string name, IPoint3D location) : base(name, location)
        {
            mShape = mLastShape;
            mWidth = mLastWidth;
            mHeight = mLastHeight;
            mRadius = mLastRadius;
            mMaterial = Concrete.Default;
            mNeedSelfWeight = true;
            ResetBoundary();
        }

        /// <summary>
        /// The base takes the new name and location while the shape, sizes, material and flag come
        /// from the given pier; ResetBoundary runs last because the outline depends on them.
        /// </summary>
        public Pier(string name, IPoint3D location, Pier pier) : base(name, location, pier)
        {
            mShape = pier.mShape;
            mWidth = pier.mWidth;
            mHeight = pier.mHeight;
            mRadius = pier.mRadius;
            mMaterial = pier.mMaterial;
            mNeedSelfWeight = pier.mNeedSelfWeight;
            ResetBoundary();
        }

        public Pier(Pier pier) : base(pier)
        {
            mShape = pier.mShape;
            mWidth = pier.mWidth;
            mHeight = pier.mHeight;
            mRadius = pier.mRadius;
            mMaterial = pier.mMaterial;
            mNeedSelfWeight = pier.mNeedSelfWeight;
            ResetBoundary();
        }

        protected override DataPoint Clone() => new Pier(this);

        protected override void CreateVisual()
            => GraphicsFactory?.Invoke(this);

        /// <summary>
        /// The fields set here must stay in step with the copy constructors when a field is added.
        /// </summary>
        public override void PrivateProjectAssignment(IBaseData idata)
        {
            var pier = idata as Pier;
            base.PrivateProjectAssignment(pier);
            mShape = pier.mShape;
            mWidth = pier.mWidth;
            mHeight = pier.mHeight;
            mRadius = pier.mRadius;
            mMaterial = pier.mMaterial;
            mNeedSelfWeight = pier.mNeedSelfWeight;
            ResetBoundary();
        }

        public override string ToString()
             => "Pier " + base.ToString() + " " + this.Shape;

        public override string IsValid()
            => base.IsValid()
            ?? ((Length >= 0) ? null : "Pier length cannot be negative.");

        /// <summary>
        /// The area is measured from the plan polygon, so a circle gives the area of its 25-point
        /// outline.
        /// </summary>
        public double Area
            => GetBoundary().Area;

        public Concrete Material
        {
            [DebuggerStepThrough] get => mMaterial;
            set
            {
                CheckID();
                mMaterial = value;
            }
        }
        public PierShape Shape
        {
            [DebuggerStepThrough] get => mShape;
            set
            {
                CheckID();
                mShape = value;
                mLastShape = value;
                ResetBoundary();
            }
        }

        public ISection BuildSection()
            => BuildReducedSection(1.0);
        /// <summary>
        /// The factor applies to area, so each length is scaled by its square root. A factor of
        /// 0.25 on a square of width 6 gives 0.5 × 6, a 3 by 3 rectangle with area 9, a quarter of
        /// 36. Circle and octagon take a diameter of twice the radius.
        /// </summary>
        public ISection BuildReducedSection(double areaReductionFactor)
        {
            var reductionFactor = Math.Sqrt(areaReductionFactor);

            switch (Shape)
            {
                case PierShape.Square:
                    return new IXRARIX.Data.Shapes.Parametric.RectangleShape(reductionFactor * Width, reductionFactor * Width);
                case PierShape.Rectangle:
                    return new IXRARIX.Data.Shapes.Parametric.RectangleShape(reductionFactor * Height, reductionFactor * Width);
                case PierShape.Circle:
                    return new IXRARIX.Data.Shapes.Parametric.CircleShape(reductionFactor * Radius * 2);
                case PierShape.Octagon:
                    return new IXRARIX.Data.Shapes.Parametric.RegularPolygonShape(8, 1)
                    {
                        Depth = reductionFactor * Radius * 2
                    };
                default:
                    throw new IXRARIXException("Add a new PierShape?");
            }
        }

        /// <summary>
        /// Values of zero or below are ignored without error, leaving the width, the last-used
        /// width and the boundary unchanged; Height and Radius follow the same rule.
        /// </summary>
        public double Width
        {
            [DebuggerStepThrough] get => mWidth;
            set
            {
                CheckID();
                if (value > 0)
                {
                    mWidth = value;
                    mLastWidth = value;
                    ResetBoundary();
                }
            }
        }
        public double Height
        {
            [DebuggerStepThrough] get => mHeight;
            set
            {
                CheckID();
                if (value > 0)
                {
                    mHeight = value;
                    mLastHeight = value;
                    ResetBoundary();
                }
            }
        }
        public double Radius
        {
            [DebuggerStepThrough] get => mRadius;
            set
            {
                CheckID();
                if (value > 0)
                {
                    mRadius = value;
                    mLastRadius = value;
                    ResetBoundary();
                }
            }
        }

        /// <summary>
        /// The weight is plan area times the material's Gamma times length, so a zero-length pier
        /// weighs nothing.
        /// </summary>
        public double Weight
            => (Area * mMaterial.Gamma * Length);

        public bool NeedSelfWeight
        {
            [DebuggerStepThrough] get => mNeedSelfWeight;
            set
            {
                CheckID();
                mNeedSelfWeight = value;
            }
        }

        /// <summary>
        /// The field order must match the newest branch of Read. The version is written at both
        /// ends, and Read passes the trailing copy to ReadFile.DoubleCheckVersion.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            const int VERSION = 20210810;
            stream.Write(VERSION);
            base.Write(stream);

            // 0501
            IXRARIXMaterials.Write(stream, mMaterial);
            stream.Write(mNeedSelfWeight);

            // 0517
            stream.Write((int)mShape);
            stream.Write(mWidth);
            stream.Write(mHeight);
            stream.Write(mRadius);

            stream.Write(VERSION);
        }

        public override void Read(BinaryReader stream, IReadReference project)
        {
            var version = ReadFile.CheckVersion(stream, nameof(Pier), 20210810);
            // The base read consumes the shared DataPoint fields and returns the shape code and
            // sizes in the older layout, which are used below only when the pier's own shape block
            // is absent.
            var legacy = Read(stream, project, version, oldHadTheta: true);

            if (version < 20170913)
            {
                // legacy slave state
                _ = stream.ReadInt32();
            }

            // 0501
            if (version >= 20180501)
            {
                mMaterial = (Concrete)IXRARIXMaterials.Read(stream);
            }
            else
            {
                mMaterial = Concrete.Default;
            }

            // 0509
            if (version >= 20180509)
            {
                mNeedSelfWeight = stream.ReadBoolean();
            }
            else
            {
                mNeedSelfWeight = true;
            }

            // 0517
            if (version >= 20180517)
            {
                mShape = (PierShape)stream.ReadInt32();
                mWidth = stream.ReadDouble();
                mHeight = stream.ReadDouble();
                mRadius = stream.ReadDouble();
            }
            else
            {
                // Item1 to Item4 hold shape, width, height and radius, the same order the pier's
                // own block uses.
                mShape = (PierShape)legacy.Item1;
                mWidth = legacy.Item2;
                mHeight = legacy.Item3;
                mRadius = legacy.Item4;
            }

            ReadFile.DoubleCheckVersion(stream, version);

            // This runs only after every field is loaded, because the outline is built from shape,
            // sizes and Theta.
            ResetBoundary();

            // 0430 pos only
            if (version < 20180430)
            {
                DataUtilities.ModifyData(this, p => p.Length = 0);
            }

        }

        #region IPolygon3D

        /// <summary>
        /// The outline is built around the origin in local coordinates. Square, rectangle and
        /// octagon are turned by Theta, while the circle is drawn with 25 points and no rotation. A
        /// shape that no branch handles leaves the list empty for TryConstructPolygon3D.
        /// </summary>
        protected override IPolygon3D GetBoundary()
        {
            var poly = new List<IPoint3D>();
            var width = Width;
            var height = Height;
            var radius = Radius;

            if (Shape == PierShape.Circle)
            {
                BoundaryCreator.CreateCircle(Point3D.Origin, radius, ref poly, 25);
            }
            else if (Shape == PierShape.Rectangle)
            {
                BoundaryCreator.CreateRectangle(Point3D.Origin, width, height, ref poly, Theta);
            }
            else if (Shape == PierShape.Square)
            {
                BoundaryCreator.CreateSquare(Point3D.Origin, width, ref poly, Theta);
            }
            else if (Shape == PierShape.Octagon)
            {
                BoundaryCreator.CreatePolygon(Point3D.Origin, radius, 8, ref poly, Theta);
            }

            return Polygon3D.TryConstructPolygon3D(poly);
        }

        // overriding base class
        public override Polygon3D OutlineWithOffset(double dOffset)
        {
            // Unlike GetBoundary, this outline sits at the pier's X and Y. The offset grows every
            // side: radius plus offset, and each side plus twice the offset, so a 6 by 4 rectangle
            // with offset 0.5 becomes 7 by 5.
            var outline = new List<IPoint3D>();
            if (Shape == PierShape.Circle)
            {
                BoundaryCreator.CreateCircle(new Point3D(X, Y), Radius + dOffset, ref outline, 25);
            }
            else if (Shape == PierShape.Rectangle)
            {
                BoundaryCreator.CreateRectangle(new Point3D(X, Y), Width + 2.0 * dOffset, Height + 2.0 * dOffset, ref outline, Theta);
            }
            else if (Shape == PierShape.Square)
            {
                BoundaryCreator.CreateSquare(new Point3D(X, Y), Width + 2.0 * dOffset, ref outline, Theta);
            }
            else if (Shape == PierShape.Octagon)
            {
                BoundaryCreator.CreatePolygon(new Point3D(X, Y), Radius + dOffset, 8, ref outline, Theta);
            }
            else
            {
                // Here an unknown shape throws, where GetBoundary only yields an empty point list.
                throw new IXRARIXException("unrecognized PierShape");
            }

            return new Polygon3D(outline);
        }

        #endregion // IPolygon3D
    }
}
