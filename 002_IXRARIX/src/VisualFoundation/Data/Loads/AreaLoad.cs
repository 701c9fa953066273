/*
 * Models a pressure load spread over a region of a foundation. The region can be a whole slab
 * area, the entire foundation, or a rectangle, circle, rectangular tube or ring placed by a center
 * point. The region is kept in two lazily cached forms. FullArea is a single outline, built from
 * the shape parameters, the linked Area, or the first mesh from the geometry delegate; its
 * centroid and second moments are cached with it. Geometry holds the delegate's meshes, each
 * paired with an integration calculator. LoadFunction combines a uniform or linear pressure with a
 * moment term built from those cached properties, and shape-changing setters discard both caches.
 * Write and Read must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Mesher;
using IXRARIX.Core.ShapeCalculator;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.FEA.LoadGeneration;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Data.Loads
{
    /// <summary>
    /// A load tied to an Area element that also carries its own shape, pressure distribution and
    /// two moments, and exposes them to plate-load generation through IAreaLoad.
    /// </summary>
    public class AreaLoad : Load<Area>, IAreaLoad
    {
        /// <summary>
        /// Selects how the loaded region is built. AreaSpecificLoad uses the linked Area's outside
        /// boundary, and AllBoundariesLoad uses the first mesh returned by the geometry delegate.
        /// The other four types are built in FullArea from the center point and the stored
        /// dimensions.
        /// </summary>
        public enum AreaLoadType
        {
            AreaSpecificLoad,
            Rectangle,
            Circle,
            Tube,
            Ring,
            AllBoundariesLoad
        }

        /// <summary>
        /// Uniform uses StartPressure everywhere. LinearX and LinearY interpolate from
        /// StartPressure to EndPressure along global X or Y, across the extent reported by Start
        /// and End.
        /// </summary>
        public enum PressureType
        {
            Uniform,
            LinearX,
            LinearY
        }

        /// <summary>
        /// Static hook that CreateVisual invokes with this load so another layer can build its
        /// graphics; when it is null, no visual is created.
        /// </summary>
        [NonSerialized]
        public static Action<AreaLoad> GraphicsFactory;
        /// <summary>
        /// Display labels for each region type, one entry per AreaLoadType value.
        /// </summary>
        public  Dictionary<AreaLoadType, string> AreaLoadTypeName = new Dictionary<AreaLoadType, string>
        {
            {AreaLoadType.AreaSpecificLoad, "Full Slab"},
            {AreaLoadType.Rectangle, "Rectangular"},
            {AreaLoadType.Circle, "Circular"},
            {AreaLoadType.Tube, "Rectangular Tube"},
            {AreaLoadType.Ring, "Ring"},
            {AreaLoadType.AllBoundariesLoad, "Entire Foundation"}
        };

        public const double DefaultPressure = -0.00034722222222222224;

        private AreaLoadType                     mType;
        private IPoint3D                         mCenterPoint;
        private double                           mWidth;
        private double                           mHeight;
        private double                           mRadius;
        private double                           mThickness;
        /// <summary>
        /// Plate loads generated elsewhere and stored here through PrivateProjectAddLoad; the list
        /// is created in every constructor and is never replaced, only cleared.
        /// </summary>
        private readonly List<GeneratedPlateLoad> mPlateLoads;

        /// <summary>
        /// Pressure distribution settings. For linear types, the start and end pressures apply at
        /// the Start and End coordinates.
        /// </summary>
        private PressureType mPressureType;
        private double mStartPressure;
        private double mEndPressure;
        /// <summary>
        /// Moments that add a term varying linearly over the full area, about its centroid (see
        /// LoadFunction).
        /// </summary>
        private double mMx;
        private double mMy;

        /// <summary>
        /// Delegate that turns this load into meshes. Geometry and the AllBoundariesLoad case of
        /// FullArea both depend on it, so it must be set before either is read.
        /// </summary>
        Func<AreaLoad, IEnumerable<IMeshArea>> GeometryCalculator = null;
        /// <summary>
        /// Cached result of GeometryCalculator, rebuilt on the next Geometry read after being set
        /// to null.
        /// </summary>
        IEnumerable<IMeshArea> mGeometry = null;
        /// <summary>
        /// Cached single outline used for centroid, inertia and the Start/End extents; null means
        /// FullArea rebuilds it.
        /// </summary>
        private IMeshArea mFullGeometry = null;
        private Point3D mFullAreaCentroid = null;
        /// <summary>
        /// One integration calculator per mesh in mGeometry, in the same order; null when the
        /// delegate gave no meshes.
        /// </summary>
        private List<SCalculator> mCalculator;


        /// <summary>
        /// Second moments of the full area about its centroid, refreshed whenever FullArea is
        /// evaluated; LoadFunction reads them directly.
        /// </summary>
        private double mIx = 0;
        private double mIy = 0;
        private double mIxy = 0;

        #region constructor
        
        /// <summary>
        /// Used before Read fills the fields. It sets defaults for a 24 by 24 rectangle with
        /// uniform default pressure and leaves the geometry delegate unset.
        /// </summary>
        public AreaLoad() //serialize constructor
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            mType = AreaLoadType.Rectangle;
            mWidth = 24.0;
            mHeight = 24.0;
            mThickness = 6.0;
            mRadius = 24.0;
            mStartPressure = DefaultPressure;
            mEndPressure = DefaultPressure;
            mPressureType = PressureType.Uniform;
            GeometryCalculator = null;
            mGeometry = null;
            mFullGeometry = null;
        }

        /// <summary>
        /// Builds an entire-foundation load at once. It calls the delegate immediately, so the
        /// delegate must not be null. The first returned mesh becomes the full area, and its
        /// centroid becomes the center. Width, height, radius and thickness stay at zero.
        /// </summary>
        public AreaLoad(double w, double mx, double my, Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            mType = AreaLoadType.AllBoundariesLoad;
            mStartPressure = w;
            mEndPressure = w;
            mPressureType = PressureType.Uniform;
            mMx = mx;
            mMy = my;
            GeometryCalculator = geometryGenerator;
            mGeometry = null;
            mFullGeometry = null;
            IEnumerable<IMeshArea> passer = GeometryCalculator(this);
            Debugging.AssertCondition(passer != null,"no flat area");
            // When the delegate returns no meshes, the full area, centroid and inertias stay
            // unset, and FullArea will call the delegate again on first access.
            if (passer != null && passer.Any())
            {
                mFullGeometry = passer.ElementAt(0);
                mFullAreaCentroid = new Point3D(mFullGeometry.Boundary.Centroid);
                mIx = CalculateInertiaX();
                mIy = CalculateInertiaY();
                mIxy = CalculateInertiaXY();
                mCenterPoint = mFullAreaCentroid;
            }
        }

        /// <summary>
        /// Loads the whole of the given Area. The center starts at the Area's centroid, and the
        /// stored dimensions are placeholders unused by this type.
        /// </summary>
        public AreaLoad(Area area, Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator) : base(area)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            // Subscribes to the area so this load follows it; the subscription handling lives in
            // the base class.
            Subscribe(area);
            mType = AreaLoadType.AreaSpecificLoad;
            mWidth = 24.0;
            mHeight = 24.0;
            mThickness = 6.0;
            mRadius = 24.0;
            mStartPressure = DefaultPressure;
            mEndPressure = DefaultPressure;
            mCenterPoint = area.Centroid;
            mPressureType = PressureType.Uniform;
            GeometryCalculator = geometryGenerator;
            mGeometry = null;
            mFullGeometry = null;
        }

        /// <summary>
        /// Circular load of the given radius around a copy of center.
        /// </summary>
        public AreaLoad(IPoint3D center, double radius, Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            mType = AreaLoadType.Circle;
            mRadius = radius;
            mCenterPoint = new Point3D(center);
            mStartPressure = DefaultPressure;
            mEndPressure = DefaultPressure;
            mPressureType = PressureType.Uniform;
            GeometryCalculator = geometryGenerator;
            mGeometry = null;
            mFullGeometry = null;
        }

        /// <summary>
        /// Ring load: the tuple supplies the outer radius first, then the wall thickness measured
        /// inward from that radius.
        /// </summary>
        public AreaLoad(IPoint3D center, Tuple<double, double> tup,Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            mType = AreaLoadType.Ring;
            mRadius = tup.Item1;
            mThickness = tup.Item2;
            mCenterPoint = new Point3D(center);
            mStartPressure = DefaultPressure;
            mEndPressure = DefaultPressure;
            mPressureType = PressureType.Uniform;
            GeometryCalculator = geometryGenerator;
            mGeometry = null;
            mFullGeometry = null;
        }

        /// <summary>
        /// Rectangular load of width along X and height along Y, centered on a copy of center.
        /// </summary>
        public AreaLoad(IPoint3D center, double width, double height, Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            mType = AreaLoadType.Rectangle;
            mWidth = width;
            mHeight = height;
            mCenterPoint = new Point3D(center);
            mStartPressure = DefaultPressure;
            mEndPressure = DefaultPressure;
            mPressureType = PressureType.Uniform;
            GeometryCalculator = geometryGenerator;
            mGeometry = null;
            mFullGeometry = null;
        }

        /// <summary>
        /// Rectangular tube: an outer width by height rectangle with a hole inset by thickness on
        /// every side.
        /// </summary>
        public AreaLoad(IPoint3D center, double width, double height, double thickness, Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            mType = AreaLoadType.Tube;
            mWidth = width;
            mHeight = height;
            mThickness = thickness;
            mCenterPoint = new Point3D(center);
            mStartPressure = DefaultPressure;
            mEndPressure = DefaultPressure;
            mPressureType = PressureType.Uniform;
            GeometryCalculator = geometryGenerator;
            mGeometry = null;
            mFullGeometry = null;
        }


        /// <summary>
        /// Copy constructor to be used in the base class's clone call   
        /// </summary>
        public AreaLoad(AreaLoad toCopy) : base(toCopy)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            GeometryCalculator = toCopy.GeometryCalculator;
            Copy(toCopy);
        }

        /// <summary>
        /// Copies everything from toCopy but binds the base to newArea. The full area is cleared so
        /// it is rebuilt from the new element instead of reusing toCopy's outline.
        /// </summary>
        public AreaLoad(AreaLoad toCopy, Area newArea) : base(toCopy, newArea)
        {
            mPlateLoads = new List<GeneratedPlateLoad>();
            GeometryCalculator = toCopy.GeometryCalculator;
            Copy(toCopy);
            mFullGeometry = null;
        }

        public override Load Clone()
        {
            return new AreaLoad(this);
        }

        #endregion


        #region public members

        /// <summary>
        /// Forces both the outline and the meshes to be rebuilt on next access, for when something
        /// outside this object changes the region they depend on.
        /// </summary>
        public void ResetGeometry()
        {
            mGeometry = null;
            mFullGeometry = null;
        }

        /// <summary>
        /// Installs the geometry delegate and, if Read deferred a legacy pressure conversion,
        /// completes it now that Start and End can be evaluated.
        /// </summary>
        public void SetCalculatorDelegate(Func<AreaLoad, IEnumerable<IMeshArea>> geometryGenerator)
        {
            GeometryCalculator = geometryGenerator;
            if (mNeedLegacyLoadUpdate)
            {
                // Re-bases a linear pressure stored against old start/end coordinates onto the
                // current extents. Example: legacy range 0 to 10 with pressures 1 to 3 gives slope
                // 0.2. With current Start 5 and End 15, the new pressures become 2 and 4.
                double slope = (mEndPressure - mStartPressure) / (mLegacyLoadEnd - mLegacyLoadStart);
                double AlphaX(double xx) => mStartPressure + slope * (xx - mLegacyLoadStart);
                double s = AlphaX(Start);
                double e = AlphaX(End);
                mStartPressure = s;
                mEndPressure = e;
                mNeedLegacyLoadUpdate = false;
            }
        }

        public IEnumerable<IMeshArea> Geometry
        {
            get
            {
                // Lazily calls the delegate once and caches the meshes, building one calculator
                // per mesh so CalculateResultant can integrate over each.
                if (mGeometry == null)
                {
                    mGeometry = GeometryCalculator(this);
                    if (mGeometry != null && mGeometry.Any())
                    {
                        mCalculator = new List<SCalculator>();
                        foreach (IMeshArea mesh in mGeometry)
                            mCalculator.Add(new SCalculator(mesh, 1.0, 1.0));
                    }
                    else mCalculator = null;
                }

                return mGeometry;
            }
        }


        /// <summary>
        /// Builds and caches the single outline for the load type. The four shape types fall
        /// through to the shared centroid and inertia code below the switch. AreaSpecificLoad and
        /// AllBoundariesLoad return from inside the switch after setting their own centroid and
        /// inertias.
        /// </summary>
        public IMeshArea FullArea
        {
            get
            {
                if (mFullGeometry == null)
                {
                    switch (mType)
                    {
                    case AreaLoadType.Rectangle:
                    {
                        // Corners run counter-clockwise from the lower-left, half the width and
                        // height either side of the center.
                        Polygon3D boundary = new Polygon3D(new List<IPoint3D>
                        {
                            new Point3D(mCenterPoint.X - mWidth / 2.0, mCenterPoint.Y - mHeight / 2.0),
                            new Point3D(mCenterPoint.X + mWidth / 2.0, mCenterPoint.Y - mHeight / 2.0),
                            new Point3D(mCenterPoint.X + mWidth / 2.0, mCenterPoint.Y + mHeight / 2.0),
                            new Point3D(mCenterPoint.X - mWidth / 2.0, mCenterPoint.Y + mHeight / 2.0)
                        });

                        mFullGeometry = new MeshArea(boundary);
                    }

                        break;
                    case AreaLoadType.Circle:
                    {
                        List<Point3D> allPoints = new List<Point3D>();
                        double angle = 0;
                        // Fifteen vertices at 24-degree steps cover the full 360 degrees, so the
                        // circle is approximated by a regular 15-sided polygon with vertices on
                        // the radius.
                        double incr = Math.PI * 24.0 / 180;
                        for (int i = 0; i < 15; i++)
                        {
                            allPoints.Add(new Point3D(mCenterPoint.X + mRadius * Math.Cos(angle),
                                mCenterPoint.Y + mRadius * Math.Sin(angle), 0.0));

                            angle += incr;
                        }

                        mFullGeometry = new MeshArea(new Polygon3D(allPoints));
                    }
                        break;
                    case AreaLoadType.Ring:
                    {
                        List<Point3D> pts = new List<Point3D>();
                        double angle = 0;
                        double incr = Math.PI * 24.0 / 180;
                        for (int i = 0; i < 15; i++)
                        {
                            pts.Add(new Point3D(mCenterPoint.X + mRadius * Math.Cos(angle),
                                mCenterPoint.Y + mRadius * Math.Sin(angle), 0.0));

                            angle += incr;
                        }

                        // The outer 15-gon becomes the boundary, and a second 15-gon of radius
                        // minus thickness becomes its hole. Example: radius 24 and thickness 6
                        // give an inner radius of 18.
                        mFullGeometry = new MeshArea(new Polygon3D(pts));
                        List<Point3D> pts2 = new List<Point3D>();
                        angle = 0;
                        for (int i = 0; i < 15; i++)
                        {
                            pts2.Add(new Point3D(mCenterPoint.X + (mRadius - mThickness) * Math.Cos(angle),
                                mCenterPoint.Y + (mRadius - mThickness) * Math.Sin(angle), 0.0));

                            angle += incr;
                        }
                        ((MeshArea) mFullGeometry).AddHole(new Polygon3D(pts2));
                    }
                        break;
                    case AreaLoadType.Tube:
                    {
                        Polygon3D ptsc = new Polygon3D(new List<IPoint3D>
                        {
                            new Point3D(mCenterPoint.X - mWidth / 2.0, mCenterPoint.Y - mHeight / 2.0),
                            new Point3D(mCenterPoint.X + mWidth / 2.0, mCenterPoint.Y - mHeight / 2.0),
                            new Point3D(mCenterPoint.X + mWidth / 2.0, mCenterPoint.Y + mHeight / 2.0),
                            new Point3D(mCenterPoint.X - mWidth / 2.0, mCenterPoint.Y + mHeight / 2.0)
                        });


                        mFullGeometry = new MeshArea(ptsc);
                        // Inner rectangle inset by thickness on all sides. Example: 24 by 24 with
                        // thickness 6 leaves a 12 by 12 hole.
                        Polygon3D ptsc2 = new Polygon3D(new List<IPoint3D>
                        {
                            new Point3D(mCenterPoint.X - mWidth / 2.0 + mThickness,
                                mCenterPoint.Y - mHeight / 2.0 + mThickness),
                            new Point3D(mCenterPoint.X + mWidth / 2.0 - mThickness,
                                mCenterPoint.Y - mHeight / 2.0 + mThickness),
                            new Point3D(mCenterPoint.X + mWidth / 2.0 - mThickness,
                                mCenterPoint.Y + mHeight / 2.0 - mThickness),
                            new Point3D(mCenterPoint.X - mWidth / 2.0 + mThickness,
                                mCenterPoint.Y + mHeight / 2.0 - mThickness)
                        });
                        ((MeshArea) mFullGeometry).AddHole(ptsc2);
                    }

                        break;
                    case AreaLoadType.AreaSpecificLoad:
                        // Without a linked, non-hole area, nothing is cached and null is returned,
                        // so the next access tries again.
                        if (Area == null || Area.IsHole)
                            return null;
                        mFullGeometry = new MeshArea(Area.OutsideBoundary);
                        mFullAreaCentroid = new Point3D(Area.OutsideBoundary.Centroid);
                        mIx = CalculateInertiaX();
                        mIy = CalculateInertiaY();
                        mIxy = CalculateInertiaXY();
                        return mFullGeometry;
                    case AreaLoadType.AllBoundariesLoad:
                        // Each access with no cached outline calls the delegate again. An empty
                        // result leaves the cache null and returns null.
                        var passer = GeometryCalculator(this);
                        mFullGeometry = null;
                        if (passer != null && passer.Count() > 0)
                        {
                            mFullGeometry = passer.ElementAt(0);
                            mFullAreaCentroid = new Point3D(mFullGeometry.Boundary.Centroid);
                            mIx = CalculateInertiaX();
                            mIy = CalculateInertiaY();
                            mIxy = CalculateInertiaXY();
                            mCenterPoint = mFullAreaCentroid;
                        }
                        return mFullGeometry;
                    }
                }

                // Reached for the four shape types and on every later read once the outline is
                // cached, so centroid and inertias are recomputed each time. The copy is reversed
                // if its signed area is negative, so the outer area counts as positive.
                var fulllArea = new Polygon3D(mFullGeometry.Boundary);
                if (fulllArea.Area < 0)
                    fulllArea.ReverseCorners();

                IPoint3D localCent = fulllArea.Centroid;
                // Composite centroid: area-weighted centroid sums of the outline minus those of
                // each hole, divided by the net area. Example: outline of area 100 at x=5 and a
                // hole of area 20 at x=2 give (500-40)/80 = 5.75.
                double pt2 = fulllArea.Area*localCent.X;
                double pt3 = fulllArea.Area*localCent.Y;
                double pt4 = fulllArea.Area;
                foreach (var hole in mFullGeometry.Holes)
                {
                    pt2 -= Math.Abs(hole.Area)*hole.Centroid.X;
                    pt3 -= Math.Abs(hole.Area)*hole.Centroid.Y;
                    pt4 -= Math.Abs(hole.Area);
                }
                // A non-positive net area, such as holes covering the outline, has no meaningful
                // centroid, so the origin is used after the debug assertion.
                if (pt4 > 0.0)
                    mFullAreaCentroid = new Point3D(pt2/pt4, pt3/pt4);
                else
                {
                    Debugging.AssertCondition(false,"bad centroid");
                    mFullAreaCentroid = new Point3D();
                }

                // The inertias must follow the centroid assignment, because CalculateInertia
                // measures them about FullAreaCentroid.
                mIx = CalculateInertiaX();
                mIy = CalculateInertiaY();
                mIxy = CalculateInertiaXY();
                return mFullGeometry;
            }
        }

        /// <summary>
        /// Exposes the plate loads stored through PrivateProjectAddLoad, in insertion order.
        /// </summary>
        public IEnumerable<GeneratedPlateLoad> GeneratePlateLoads => mPlateLoads;

        public void PrivateProjectAddLoad(GeneratedPlateLoad load) => mPlateLoads.Add(load);

        public void PrivateProjectClearLoads() => mPlateLoads.Clear();

        public AreaLoadType Type => mType;

        /// <summary>
        /// Only an AreaSpecificLoad exposes its element as an Area; for every other type this is
        /// null even when an element is attached.
        /// </summary>
        public Area Area => mType == AreaLoadType.AreaSpecificLoad ? Element : null;
        #endregion

        /// <summary>
        /// Returns HOLE_HIT for an AreaSpecificLoad with no area. For the other types, each mesh's
        /// holes are tested before its boundary, so a point inside a hole reports HOLE_HIT even
        /// though the boundary also contains it. NO_HIT is returned when no mesh contains the
        /// point.
        /// </summary>
        private ETAreaHit HitTest(IPoint3D global, double? toleranceOverride)
        {
            switch (mType)
            {
            case AreaLoadType.AreaSpecificLoad:
                if (Area != null)
                    return Area.HitTest(global);
                return ETAreaHit.HOLE_HIT;
            default:
                if (Geometry != null)
                {
                    foreach (var mesh in Geometry)
                    {

                        foreach (var hole in mesh.Holes)
                        {
                            if (hole.IsPointContained(global, false, toleranceOverride))
                                return ETAreaHit.HOLE_HIT;
                        }
                        if (mesh.Boundary.IsPointContained(global, true, toleranceOverride))
                            return ETAreaHit.AREA_HIT;
                    }
                }
                return ETAreaHit.NO_HIT;
            }
        }

        public double MagnitudeAtPoint(IPoint3D global)
        {
            ETAreaHit item2 = HitTest(global, null);
            return MagnitudeAtPoint(global, item2);
        }

        /// <summary>
        /// Returns the load function value at the point if any mesh reports an area hit, otherwise
        /// zero, so points in holes or outside the region carry no load.
        /// </summary>
        public double MagnitudeAtPoint(IPoint3D global, ETAreaHit hitResult)
        {
            if (Geometry != null)
            {
                foreach (MeshArea mesh in Geometry)
                {
                    if (mesh.HitTest(global,null) == ETAreaHit.AREA_HIT)
                        return LoadFunction(global.X, global.Y);
                }
            }
            return 0.0;
        }


        #region Public Read/Write Interface

        /// <summary>
        /// Changing the distribution does not touch the stored pressures, so switching to a linear
        /// type reinterprets StartPressure and EndPressure at the new Start and End extents.
        /// </summary>
        public PressureType PressureLoadType
        {
            get => mPressureType;
            set
            {
                CheckID();
                mPressureType = value;
            }
        }

        public double StartPressure
        {
            get => mStartPressure;
            set
            {
                CheckID();
                mStartPressure = value;
            }
        }

        public double EndPressure
        {
            get => mEndPressure;
            set
            {
                CheckID();
                mEndPressure = value;
            }
        }

        /// <summary>
        /// Lower end of the linear range, taken from the full area's points: the minimum X for
        /// LinearX, the minimum Y for LinearY. For Uniform it is the smallest X or Y coordinate.
        /// Example: points (2,5) and (8,1) give 1 for Uniform. Reading it builds FullArea if
        /// needed.
        /// </summary>
        public double Start => mPressureType == PressureType.LinearX ?
                FullArea.AllPoints.Min(pt => pt.X) : mPressureType == PressureType.LinearY ?
                    FullArea.AllPoints.Min(pt => pt.Y) :
                    FullArea.AllPoints.Min(pt => Math.Min(pt.X, pt.Y));

        /// <summary>
        /// Upper end of the linear range, mirroring Start with maxima. With points (2,5) and (8,1),
        /// LinearX gives 8 and Uniform also gives 8.
        /// </summary>
        public double End => mPressureType == PressureType.LinearX ?
            FullArea.AllPoints.Max(pt => pt.X) : mPressureType == PressureType.LinearY ?
                FullArea.AllPoints.Max(pt => pt.Y) :
                FullArea.AllPoints.Max(pt => Math.Max(pt.X, pt.Y));

        public double Mx
        {
            get => mMx;
            set
            {
                CheckID();
                mMx = value;
            }
        }

        public double My
        {
            get => mMy;
            set
            {
                CheckID();
                mMy = value;
            }
        }


        /// <summary>
        /// True only when an element is attached and the type is AreaSpecificLoad.
        /// </summary>
        public bool IsFullBoundaryLoad => Element != null && mType == AreaLoadType.AreaSpecificLoad;

        public bool IsFullFoundationLoad => Element != null && mType == AreaLoadType.AllBoundariesLoad;

        /// <summary>
        /// Non-positive values are ignored silently. Accepted values discard both caches so the
        /// shape is rebuilt.
        /// </summary>
        public double Radius
        {
            get => mRadius;
            set
            {
                CheckID();
                if (value > 0)
                {
                    mRadius = value;
                    mFullGeometry = null;
                    mGeometry = null;
                }
            }
        }

        public double Thickness
        {
            get => mThickness;
            // Accepted only for a Ring thinner than its radius, or a Tube thinner than its smaller
            // side. For other types, and for values outside those limits, the setter leaves
            // everything unchanged.
            set
            {
                CheckID();
                if (value > 0)
                {
                    if (mType == AreaLoadType.Ring && value < mRadius ||
                        mType == AreaLoadType.Tube && value < Math.Min(mWidth, mHeight))
                    {
                        mThickness = value;
                        mFullGeometry = null;
                        mGeometry = null;
                    }
                }
            }
        }

        public double Width
        {
            get => mWidth;
            set
            {
                CheckID();
                if (value > 0)
                {
                    mWidth = value;
                    mFullGeometry = null;
                    mGeometry = null;
                }
            }
        }

        public double Height
        {
            get => mHeight;
            set
            {
                CheckID();
                if (value > 0)
                {
                    mHeight = value;
                    mFullGeometry = null;
                    mGeometry = null;
                }
            }
        }

        /// <summary>
        /// Stores a copy of the point so later changes to the caller's object do not move the load,
        /// then discards both caches.
        /// </summary>
        public IPoint3D Center
        {
            get => mCenterPoint;
            set
            {
                CheckID();
                mCenterPoint = new Point3D(value);
                mFullGeometry = null;
                mGeometry = null;
            }
        }

        /// <summary>
        /// Applies value * factor + increment to both pressures and both moments. Example: factor 2
        /// and increment 0 double them all. Only the mesh cache is cleared, since the outline does
        /// not depend on magnitudes.
        /// </summary>
        public override void Scale(double factor, double increment)
        {
            CheckID();
            mStartPressure = mStartPressure * factor + increment;
            mEndPressure = mEndPressure * factor + increment;
            mMx = mMx * factor + increment;
            mMy = mMy * factor + increment;
            mGeometry = null;
        }

        /// <summary>
        /// Returns null when valid, otherwise the message for the first failed check. Checks run in
        /// order: all four magnitudes zero, a linear load with a zero-length range, then the
        /// dimension rules for the load's type.
        /// </summary>
        public override string IsValid()
        {
            if (DoubleUtility.IsZero(mStartPressure) &&
                DoubleUtility.IsZero(mEndPressure) &&
                DoubleUtility.IsZero(mMx) &&
                DoubleUtility.IsZero(mMy))
                return "Invalid load magnitude";

            if (mPressureType != PressureType.Uniform)
            {
                // A linear load with nonzero pressure needs distinct Start and End, because
                // LoadFunction divides by their difference.
                if (DoubleUtility.NotZero(mStartPressure) || DoubleUtility.NotZero(mEndPressure))
                {
                    if (DoubleUtility.Equals(Start, End))
                        return "Invalid linear start and end coordinates";
                }
            }
            if (mType == AreaLoadType.Circle)
            {
                if (mRadius <= 0)
                    return "Invalid circle radius";
            }
            else if (mType == AreaLoadType.Ring)
            {
                if (mRadius <= 0)
                    return "Invalid ring radius";
                if (mThickness <= 0)
                    return "Invalid ring thickness";
                if (mThickness >= mRadius)
                    return "Invalid ring thickness";
            }
            else if (mType == AreaLoadType.Rectangle)
            {
                if (mWidth <= 0)
                    return "Invalid rectangle width";
                if (mHeight <= 0)
                    return "Invalid rectangle height";
            }
            else if (mType == AreaLoadType.Tube)
            {
                if (mWidth <= 0)
                    return "Invalid tube width";
                if (mHeight <= 0)
                    return "Invalid tube height";

                // The tube's hole must stay open, so thickness has to be under half of each side.
                // Example: a 24 by 20 tube allows thickness below 10.
                if (mThickness >= mWidth / 2.0 || mThickness >= mHeight / 2)
                    return "Invalid tube thickness";
                if (mThickness <= 0)
                    return "Invalid tube thickness";
            }
            else
            {
                // AreaSpecificLoad and AllBoundariesLoad have no dimensions of their own, so they
                // are valid only if an outline can be built.
                if (FullArea == null)
                    return "Invalid polygon boundary";
            }

            return null;
        }

        /// <summary>
        /// Only other area loads in the same parent, or where either parent is null, can conflict.
        /// Two entire-foundation loads conflict, and so do two slab loads on the same data element.
        /// </summary>
        public override bool HasInvalidOverlap(Load other)
        {
            if (other != null && other != this)
            {
                if (other.Parent == Parent || Parent == null || other.Parent == null)
                {
                    if (other is AreaLoad thisA)
                    {
                        return AllBndOverlap(thisA) || SpecificAreaOverlap(thisA);
                    }
                }
            }

            return false;
        }

        private bool AllBndOverlap(AreaLoad oA)
        {
            return mType == AreaLoadType.AllBoundariesLoad && oA.mType == AreaLoadType.AllBoundariesLoad;
        }

        private bool SpecificAreaOverlap(AreaLoad oA)
        {
            return mType == AreaLoadType.AreaSpecificLoad &&
                   oA.mType == AreaLoadType.AreaSpecificLoad && DataElement == oA.DataElement;
        }




        #endregion

        /// <summary>
        /// Takes all data from another AreaLoad after the base assignment. The cast gives null for
        /// other types, and the delegate is then read from it.
        /// </summary>
        public override void PrivateProjectAssignment(IBaseData idata)
        {
            AreaLoad thisA = idata as AreaLoad;
            base.PrivateProjectAssignment(thisA);
            GeometryCalculator = thisA.GeometryCalculator;
            Copy(thisA);
        }

        /// <summary>
        /// Copies shape and magnitude fields. The center point is copied into a new object, while
        /// the cached outline is shared by reference. The mesh cache is cleared so this load asks
        /// its own delegate for meshes.
        /// </summary>
        private void Copy(AreaLoad toCopy)
        {
            mType = toCopy.mType;
            mCenterPoint = new Point3D(toCopy.mCenterPoint);
            mWidth = toCopy.mWidth;
            mHeight = toCopy.mHeight;
            mRadius = toCopy.mRadius;
            mThickness = toCopy.mThickness;

            mPressureType = toCopy.mPressureType;
            mStartPressure = toCopy.mStartPressure;
            mEndPressure = toCopy.mEndPressure;
            mMx = toCopy.mMx;
            mMy = toCopy.mMy;
            mFullGeometry = toCopy.mFullGeometry;
            mGeometry = null;
        }

        protected override void CreateVisual() => GraphicsFactory?.Invoke(this);

        /// <summary>
        /// When no centroid is cached yet, reading FullArea may compute one. If the outline's area
        /// is non-positive, or still no centroid exists, the origin is returned instead.
        /// </summary>
        public IPoint3D FullAreaCentroid
        {
            get
            {
                if (mFullAreaCentroid == null)
                {
                    if (FullArea.Boundary.Area <= 0 || mFullAreaCentroid == null)
                        return new Point3D();
                }

                return mFullAreaCentroid;
            }
        }

        #region inertia calculator

        private double CalculateInertiaX() => CalculateInertia((c, b) => c.Ix(b));
        private double CalculateInertiaY() => CalculateInertia((c, b) => c.Iy(b));
        private double CalculateInertiaXY() => CalculateInertia((c, b) => c.Ixy(b));

        /// <summary>
        /// Returns zero with no cached outline. Otherwise it measures the requested second moment
        /// of the whole outline with the origin moved to the full area centroid.
        /// </summary>
        private double CalculateInertia(Func<SCalculator, bool, double> func)
        {
            if (mFullGeometry == null)
                return 0.0;

            SCalculator SC = new SCalculator(mFullGeometry, 1.0, 1.0);
            SC.setNewOrigin(0.0, FullAreaCentroid.X, FullAreaCentroid.Y);
            return func(SC,false);
        }



        #endregion

        /// <summary>
        /// The integer marker is written before and after the fields so Read can check the version
        /// and detect a misaligned stream. Field order here must match Read exactly.
        /// </summary>
        public override void Write(BinaryWriter stream)
        {
            stream.Write(20170919);
            base.Write(stream);
            stream.Write((Int16)mType);
            stream.Write(mCenterPoint.X);
            stream.Write(mCenterPoint.Y);
            stream.Write(mCenterPoint.Z);
            stream.Write(mWidth);
            stream.Write(mHeight);
            stream.Write(mRadius);
            stream.Write(mThickness);
            stream.Write((Int16)mPressureType);
            stream.Write(mStartPressure);
            stream.Write(mEndPressure);
            stream.Write(mMx);
            stream.Write(mMy);
            stream.Write(20170919);
        }

        public override void Read(BinaryReader stream, Core.Interfaces.IReadReference project)
        {
            // The marker read here decides whether the two legacy range doubles are present.
            int version = Core.Interfaces.ReadFile.CheckVersion(stream, "AreaLoad", 20170919);
            base.Read(stream, project);
            mType = (AreaLoadType) stream.ReadInt16();
            double x = stream.ReadDouble();
            double y = stream.ReadDouble();
            double z = stream.ReadDouble();
            mCenterPoint = new Point3D(x, y, z);
            mWidth = stream.ReadDouble();
            mHeight = stream.ReadDouble();
            mRadius = stream.ReadDouble();
            mThickness = stream.ReadDouble();
            mPressureType = (PressureType) stream.ReadInt16();
            mStartPressure = stream.ReadDouble();
            mEndPressure = stream.ReadDouble();
            // Streams older than the marker store the legacy linear range between the pressures
            // and the moments; they are only read here, never written.
            if (version < 20170919)
            {
                mLegacyLoadStart = stream.ReadDouble();
                mLegacyLoadEnd = stream.ReadDouble();
            }
            mMx = stream.ReadDouble();
            mMy = stream.ReadDouble();
            Core.Interfaces.ReadFile.DoubleCheckVersion(stream, version);
            // Caches are cleared so shape data from the stream is used on next access.
            mFullGeometry = null;
            mGeometry = null;

            // For old linear loads, pressures are re-based from the stored legacy range onto the
            // current Start and End, using the same remapping as SetCalculatorDelegate.
            if (version < 20160919 && mPressureType != PressureType.Uniform && mLegacyLoadEnd != mLegacyLoadStart)
            {
                double slope = (mEndPressure - mStartPressure) / (mLegacyLoadEnd - mLegacyLoadStart);
                if (DoubleUtility.NotZero(slope))
                {
                    // These two types need the delegate or linked area to build the outline that
                    // Start and End depend on. If the delegate is missing, the conversion is
                    // flagged and finished by SetCalculatorDelegate.
                    if (mType == AreaLoadType.AreaSpecificLoad || mType == AreaLoadType.AllBoundariesLoad)
                    {
                        if (GeometryCalculator == null)
                        {
                            mNeedLegacyLoadUpdate = true;
                            return;
                        }
                    }
                    double AlphaX(double xx) => mStartPressure + slope * (xx - mLegacyLoadStart);
                    double s = AlphaX(Start);
                    double e = AlphaX(End);
                    mStartPressure = s;
                    mEndPressure = e;
                }
            }
        }

        /// <summary>
        /// Net loaded area across all meshes: each boundary area minus the absolute area of its
        /// holes. Example: a 24 by 24 tube with thickness 6 gives 576 - 144 = 432.
        /// </summary>
        public double LoadArea
        {
            get
            {
                if (Geometry == null)
                    return 0.0;
                double passer = 0;
                foreach (var mesh in Geometry)
                {
                    passer += mesh.Boundary.Area;
                    foreach (var hole in mesh.Holes)
                        passer -= Math.Abs(hole.Area);

                }
                return passer;
            }
        }

        /// <summary>
        /// Pressure at a global point. The uniform or linear part comes first. Example: Start 0,
        /// End 10, pressures 1 and 3, at coordinate 5 gives 1 + 0.2*5 = 2. Nonzero moments then add
        /// the unsymmetric bending term about the centroid, ((Mx*Iy + My*Ixy)*y - (My*Ix +
        /// Mx*Ixy)*x) / (Ix*Iy - Ixy^2).
        /// </summary>
        protected double LoadFunction(double xPt, double yPt)
        {
            Point3D globPt = new Point3D(xPt, yPt, 0.0);
            double passer = 0;
            if (PressureLoadType == PressureType.Uniform)
                passer = StartPressure;
            else
            {
                double vv = 0;
                if (PressureLoadType == PressureType.LinearX)
                    vv = globPt.X;
                else if (PressureLoadType == PressureType.LinearY)
                    vv = globPt.Y;
                // A zero-length range gives zero for the linear part rather than dividing by zero.
                if (DoubleUtility.Equals(End, Start))
                    passer = 0;
                else
                    passer = mStartPressure +
                             (mEndPressure - mStartPressure) / (End - Start) *
                             (vv - Start);
            }
            if (DoubleUtility.IsZero(mMx) && DoubleUtility.IsZero(mMy))
                return passer;

            // Reading FullArea here refreshes mIx, mIy and mIxy before they are used below. A null
            // outline gives zero.
            if (FullArea == null)
                return 0;

            double Axx = mIx;
            double Ayy = mIy;
            double Axy = mIxy;

            var det = Axx * Ayy - Axy * Axy;
            // If either inertia or their determinant is zero, the moment term cannot be formed, so
            // only the pressure part is returned.
            if (DoubleUtility.IsZero(Axx) || DoubleUtility.IsZero(Ayy) || DoubleUtility.IsZero(det))
                return passer;
            IPoint3D centroid = FullAreaCentroid;
            var yy = globPt.Y - centroid.Y;
            var xx = globPt.X - centroid.X;
            double temp = 1.0 / det * ((mMx * Ayy + mMy * Axy) * yy - (mMy * Axx + mMx * Axy) * xx);
            passer += temp;

            return passer;
        }


        /// <summary>
        /// Integrates LoadFunction over every mesh and sums the results. Each calculator's origin
        /// is reset first so the integration uses the same global coordinates that LoadFunction
        /// takes.
        /// </summary>
        public double CalculateResultant()
        {
            if (Geometry == null || mCalculator == null)
                return 0.0;

            foreach (var calc in mCalculator)
            {
                calc.setNewOrigin(0.0, 0.0, 0.0);

            }
            return mCalculator.Sum(c => c.CustomFunction(LoadFunction, false));
        }

        #region IAreaLoad

        bool IAreaLoad.LoadPlates => true;

        bool IAreaLoad.IsTwoWaySpan => false;

        IVector3D IAreaLoad.OneWaySpanDirection => ImmutableVector.GlobalX;

        AreaLoadDirection IAreaLoad.Direction => AreaLoadDirection.PERPENDICULAR_TO_PLANE;

        string IAreaLoad.AreaName => Area?.Name ?? mType.ToString();

        string IAreaLoad.LoadCaseName => Parent.Name;

        /// <summary>
        /// An AreaSpecificLoad with a linked area reports that area's outside boundary; every other
        /// case reports FullArea's boundary.
        /// </summary>
        IPolygon3D IAreaLoad.Boundary => mType != AreaLoadType.AreaSpecificLoad || Area == null ? FullArea.Boundary : Area.OutsideBoundary;

        ETAreaHit IAreaLoad.HitTest(IPoint3D global, double? tolerance) => HitTest(global, tolerance);

        double IAreaLoad.MagnitudeAtPoint(IPoint3D global, ILoadCriteria criteria)
        {
            return ReverseForGenerator(MagnitudeAtPoint(global));
        }

        double IAreaLoad.MagnitudeAtPoint(IPoint3D global, ETAreaHit hitResult, ILoadCriteria criteria)
        {
            return ReverseForGenerator(MagnitudeAtPoint(global, hitResult));
        }

        double IAreaLoad.CalculateResultant(ILoadCriteria criteria)
        {
            return ReverseForGenerator(CalculateResultant());
        }

        /// <summary>
        /// Flips the sign when the linked Area's outside boundary is clockwise. Only an
        /// AreaSpecificLoad has an Area, so other types are never flipped.
        /// </summary>
        private double ReverseForGenerator(double value)
        {
            return HasClockwiseBoundary ? -1.0 * value : value;
        }

        private bool HasClockwiseBoundary
        {
            get
            {
                var wall = Area;
                return wall?.OutsideBoundary?.HasClockwiseOrdering == true;
            }
        }

        /// <summary>
        /// Set by Read when an old linear load's pressures could not be re-based yet; cleared by
        /// SetCalculatorDelegate once it does the conversion with the stored legacy range.
        /// </summary>
        private bool mNeedLegacyLoadUpdate = false;
        private double mLegacyLoadStart;
        private double mLegacyLoadEnd;

        #endregion
    }
}
