/*
 * Models a closed wall that runs around a circular or rectangular plan shape, with the wall height
 * and thickness it gets from Member. GetShape turns the shape into a polygon: a regular polygon
 * with SegmentCount corners for a circle, or four corners for a rectangle. WallModel splits that
 * polygon into one straight Member per side and caches the list. Every setter that changes the
 * shape, and NeedSelfWeight, drops that cache so the next WallModel read rebuilds it. Write and
 * Read persist the shape fields and then any cached side members, and Read must consume fields in
 * exactly the order Write emits them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Geometry;

namespace IXRARIX.VisualFoundation.Data.Structure
{
    public class CompoundWall : Member
    {

        /// <summary>
        /// Defaults to a circle of radius 60 split into 10 sides. The base Height and Width, set
        /// last, are the wall's height (120) and thickness (6), which are separate from the shape
        /// size held in mWidth and mHeight.
        /// </summary>
        public CompoundWall() : base(MemberSource.Wall)
        {
            mShape = Shape.Circular;
            mCenter = new Point3D();
            mWidth = mHeight = 60;
            mSegmentCount = 10;
            mSource = MemberSource.Wall;
            Height = 120;
            Width = 6;
        }

        /// <summary>
        /// For a circle mWidth holds the radius; mHeight is filled too, but GetShape only reads it
        /// for rectangles.
        /// </summary>
        public CompoundWall(IPoint3D center, double radius) : base(MemberSource.Wall)
        {
            mCenter = center;
            mShape = Shape.Circular;
            mWidth = mHeight = radius;
            mSegmentCount = 10;
            mSource = MemberSource.Wall;
            Height = 120;
            Width = 6;
        }

        /// <summary>
        /// Width and height here are the full plan sizes of the rectangle, centred on center; the
        /// wall height and thickness still start at 120 and 6.
        /// </summary>
        public CompoundWall(IPoint3D center, double width, double height) : base(MemberSource.Wall)
        {
            mCenter = center;
            mShape = Shape.Rectangular;
            mWidth = width;
            mHeight = height;
            mSegmentCount = 10;
            mSource = MemberSource.Wall;
            Height = 120;
            Width = 6;
        }

        /// <summary>
        /// Only the shape fields are copied here; the side-member cache starts empty and is rebuilt
        /// on the first WallModel read.
        /// </summary>
        public CompoundWall(CompoundWall template) : base(template)
        {
            Copy(template);
        }

        /// <summary>
        /// Name and Center are set after the copy through their property setters, so the Center
        /// setter's CheckID call also runs for the new wall.
        /// </summary>
        public static CompoundWall BuildFromTemplate(IPoint3D center, string name, CompoundWall template)
        {
            CompoundWall newWall = new CompoundWall(template) { Name = name, Center = center };
            return newWall;
        }

        /// <summary>
        /// Expects idata to be a CompoundWall, since the as cast yields null for any other type.
        /// The base part is assigned before the shape fields are copied.
        /// </summary>
        public override void PrivateProjectAssignment(IXRARIX.Data.IBaseData idata)
        {
            CompoundWall source = idata as CompoundWall;

            base.PrivateProjectAssignment(source);
            Copy(source);
        }
        public enum Shape { Circular, Rectangular }

        public static double DefaultThickness { get { return Member.defaultWallThickness; } }
        public static double DefaultHeight { get { return Member.defaultWallHeight; } }

        /// <summary>
        /// Each shape setter below clears mInteralWalls so WallModel cannot return sides built from
        /// the old geometry.
        /// </summary>
        public IPoint3D Center { get { return mCenter; }
            set
            {
                CheckID();
                mCenter = value;
                mInteralWalls = null;
            }
        }
        public Shape Type { get { return mShape; }
            set
            {
                CheckID();
                mShape = value;
                mInteralWalls = null;
            }
        }
        /// <summary>
        /// Values of 2 or less are ignored without error, so a circle keeps at least three corners.
        /// </summary>
        public int SegmentCount { get { return mSegmentCount; }
            set
            {
                if (value > 2)
                {
                    CheckID();
                    mSegmentCount = value;
                    mInteralWalls = null;
                }
            }
        }
        /// <summary>
        /// ShapeRadius and ShapeWidth read and write the same field, and Type decides which meaning
        /// applies. Zero or negative values are ignored.
        /// </summary>
        public double ShapeRadius { get { return mWidth; }
            set
            {
                if (value > 0)
                {
                    CheckID();
                    mWidth = value;
                    mInteralWalls = null;
                }
            }
        }
        public double ShapeWidth { get { return mWidth; }
            set
            {
                if (value > 0)
                {
                    CheckID();
                    mWidth = value;
                    mInteralWalls = null;
                }
            }
        }
        public double ShapeHeight { get { return mHeight; }
            set
            {
                if (value > 0)
                {
                    CheckID();
                    mHeight = value;
                    mInteralWalls = null;
                }
            }
        }
        /// <summary>
        /// Wall thickness times wall height times the polygon perimeter times the unit weight
        /// gamma. With the defaults (thickness 6, height 120, 10 sides at radius 60), each side is
        /// 120·sin 18° ≈ 37.08, so the perimeter is ≈ 370.8 and the weight ≈ 266,976·gamma. The
        /// polygon perimeter is a little shorter than the true circle's 377.
        /// </summary>
        public override double Weight(double gamma) { return Width * Height * GetShape.Perimeter * gamma; }
        public double Length { get { return GetShape.Perimeter; } }
        public Polygon3D GetShape
        {
            get
            {
                Polygon3D ans = null;
                List<IPoint3D> pts;
                switch (mShape)
                {
                    case Shape.Circular:
                        pts = new List<IPoint3D>();
                        double angle = 0;
                        // Corners lie on the circle at equal angles, starting on the +X axis. With
                        // 10 segments inc is 36°, so the first corner is (X+r, Y) and the second
                        // is (X+r·cos36°, Y+r·sin36°). Only X and Y are passed, so the centre's Z
                        // is not used.
                        double inc = 2 * Math.PI / SegmentCount;
                        for (int i = 0; i < SegmentCount; i++)
                        {
                            pts.Add(new Point3D(mCenter.X + mWidth * Math.Cos(angle), mCenter.Y + mWidth * Math.Sin(angle)));
                            angle += inc;
                        }
                        ans = new Polygon3D(pts);
                        break;
                    case Shape.Rectangular:
                        // Corners run counter-clockwise from the lower-left when Y points up. For
                        // example, a 10 by 20 rectangle at the origin gives (-5,-10), (5,-10),
                        // (5,10), (-5,10).
                        pts = new List<IPoint3D>() { new Point3D(mCenter.X - mWidth / 2, mCenter.Y - mHeight / 2),
                                                     new Point3D(mCenter.X + mWidth / 2, mCenter.Y - mHeight / 2),
                                                     new Point3D(mCenter.X + mWidth / 2, mCenter.Y + mHeight / 2),
                                                     new Point3D(mCenter.X - mWidth / 2, mCenter.Y + mHeight / 2), };
                        ans = new Polygon3D(pts);
                        break;
                }
                // Null if mShape holds a value that neither case matches.
                return ans;
            }
        }
        public Polygon3D GetDrawingShape
        {
            get
            {
                Polygon3D ans = null;
                List<IPoint3D> pts;
                switch (mShape)
                {
                    case Shape.Circular:
                        pts = new List<IPoint3D>();
                        double angle = 0;
                        // Drawing always uses 15 corners for a circle, whatever SegmentCount is,
                        // so the drawn outline and the analysed polygon can differ.
                        double inc = 2 * Math.PI / 15;
                        for (int i = 0; i < 15; i++)
                        {
                            pts.Add(new Point3D(mCenter.X + mWidth * Math.Cos(angle), mCenter.Y + mWidth * Math.Sin(angle)));
                            angle += inc;
                        }
                        ans = new Polygon3D(pts);
                        break;
                    case Shape.Rectangular:
                        return GetShape;
                }
                return ans;
            }
        }
        
        /// <summary>
        /// Clearing the cache makes WallModel rebuild its side members, which are built with this
        /// wall as template.
        /// </summary>
        public override bool NeedSelfWeight { get { return base.NeedSelfWeight; }
            set
            {
                base.NeedSelfWeight = value;
                mInteralWalls = null;
            }
        }

        public IEnumerable<Member> WallModel
        {
            get
            {
                // A cache with fewer than three members, such as one loaded with only one or two
                // sides, is discarded and rebuilt.
                if (mInteralWalls == null || mInteralWalls.Count < 3)
                {
                    mInteralWalls = new List<Member>();
                    // Each side gets its own two nodes, so neighbouring sides do not share a node
                    // at their common corner.
                    foreach (var l in GetShape.Sides)
                    {
                        var n1 = new Node(l.StartPoint, Name + l.StartPoint.Print(-1, false));
                        // IDCounter is static, so IDs count down from Int32.MaxValue across all
                        // compound walls in the process, and each side uses three of them (start
                        // node, end node, member). On a fresh counter the first side's nodes get
                        // MaxValue−1 and MaxValue−2, and its member gets MaxValue−3.
                        ++IDCounter;
                        n1.PrivateProjectSetID(System.Int32.MaxValue - IDCounter);
                        var n2 = new Node(l.EndPoint, Name + l.EndPoint.Print(-1, false));
                        ++IDCounter;
                        n2.PrivateProjectSetID(System.Int32.MaxValue - IDCounter);
                        Member nm = Member.BuildFromTemplate(n1, n2, Name + l.PrintLine(), this);
                        ++IDCounter;
                        nm.PrivateProjectSetID(System.Int32.MaxValue - IDCounter);
                        mInteralWalls.Add(nm);
                    }
                }
                return mInteralWalls;
            }
        }

        public override void Write(System.IO.BinaryWriter stream)
        {
            // The same version marker opens and closes the record, and Read checks both.
            stream.Write(20180514);
            base.Write(stream);
            stream.Write(mCenter.X);
            stream.Write(mCenter.Y);
            stream.Write(mCenter.Z);
            stream.Write(mWidth);
            stream.Write(mHeight);
            stream.Write((UInt16)mShape);
            stream.Write(mSegmentCount);

            // Only an already built cache is saved. An unbuilt one writes a count of 0, and Read
            // then leaves the cache null.
            if (mInteralWalls != null)
            {
                stream.Write(mInteralWalls.Count());
                foreach (var wall in mInteralWalls)
                {
                    // The ID is written as four bytes of UInt32 and Read takes them back as Int32;
                    // IDs from WallModel are below Int32.MaxValue, so the value survives.
                    stream.Write((UInt32)(wall.ID));
                    stream.Write(wall.Name);
                    wall.Node1.Write(stream);
                    wall.Node2.Write(stream);
                }
            }
            else
            {
                stream.Write(0);
            }
            stream.Write(20180514);
        }

        public override void Read(System.IO.BinaryReader stream, IReadReference project)
        {
            // Base data is read first, so Height and Width are already known when the side members
            // are rebuilt below.
            int version = stream.CheckVersion("CompoundWall", 20180514);
            base.Read(stream, project);

            Point3D pt = new Point3D();
            pt.X = stream.ReadDouble();
            pt.Y = stream.ReadDouble();
            pt.Z = stream.ReadDouble();
            mCenter = pt;

            mWidth = stream.ReadDouble();
            mHeight = stream.ReadDouble();
            mShape = (Shape)(stream.ReadUInt16());
            mSegmentCount = stream.ReadInt32();

            mInteralWalls = null;
            // Records older than this version end after the segment count, so side members are
            // read only from this version on.
            if (version >= 20180514)
            {
                int walls = stream.ReadInt32();
                if (walls > 0)
                {
                    mInteralWalls = new List<Member>();
                    for (int i = 0; i < walls; ++i)
                    {
                        int id = stream.ReadInt32();
                        string nm = stream.ReadString();
                        var n1 = new Node();
                        n1.Read(stream, project);
                        var n2 = new Node();
                        n2.Read(stream, project);

                        // Side members are rebuilt with this wall's current height, thickness and
                        // self-weight flag, not with values of their own.
                        Member wall = new Member(nm, n1, n2, Height, Width, MemberSource.Wall);
                        wall.NeedSelfWeight = NeedSelfWeight;
                        wall.PrivateProjectSetID(id);
                        mInteralWalls.Add(wall);
                    }
                }
            }
            stream.DoubleCheckVersion(version);
        }

        /// <summary>
        /// Resets the source to Wall and empties the side cache, so a copy never reuses another
        /// wall's side members.
        /// </summary>
        private void Copy(CompoundWall wall)
        {
            mShape = wall.mShape;
            mCenter = wall.mCenter;
            mWidth = wall.mWidth;
            mHeight = wall.mHeight;
            mSegmentCount = wall.mSegmentCount;
            mSource = MemberSource.Wall;
            mInteralWalls = null;
        }


        /// <summary>
        /// Returns the message of the first rule that fails, or null when all pass, and the shape
        /// checks come first. For example, a circle of radius 3 with thickness 6 fails because its
        /// diameter of 6 is not larger than 6. A rectangle must have both plan sizes larger than
        /// the thickness.
        /// </summary>
        public override string IsValid()
        {
            if (Type == Shape.Circular)
            {
                if ((2.0 * ShapeRadius) <= Width)
                {
                    return "Shape diameter must be larger than wall thickness.";
                }
            }
            else
            {
                if (mHeight <= Width)
                {
                    return "Shape height must be larger than wall thickness.";
                }
                if (mWidth <= Width)
                {
                    return "Shape width must be larger than wall thickness.";
                }
            }
            if (Height <= 0)
            {
                return "Wall height must be positive.";
            }
            if (Width <= 0)
            {
                return "Wall thickness must be positive.";
            }
            return null;
        }

        /// <summary>
        /// True when the wall is centred at pt (within DoubleUtility's tolerance).
        /// </summary>
        public bool IsEqual(IPoint3D pt) => mCenter.IsSameLocation(pt);

        /// <summary>
        /// Static hook shared by all instances; CreateVisual does nothing while it is null.
        /// </summary>
        public static Action<CompoundWall> GraphicsFactory;

        protected override void CreateVisual()
        {
            GraphicsFactory?.Invoke(this);
        }


        /// <summary>
        /// mWidth is the radius for circles and the full width for rectangles; mHeight matters only
        /// for rectangles.
        /// </summary>
        private IPoint3D mCenter;
        private double mWidth;
        private double mHeight;
        private Shape mShape;
        private int mSegmentCount;
        private List<Member> mInteralWalls; // Only for 3D Graphics and analysis

        static int IDCounter = 0;// Used only in WallModel
    }

}
