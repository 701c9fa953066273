/*
 * Models a bent thin-plate section: a vertical web, a top and a bottom flange each at its own
 * angle to the web, and a lip at the end of each flange, all with one thickness and one inside
 * bend radius. The nine fields are the only state. Every constructor, every property setter and
 * Read stores values and then calls the base SetupShape; this class supplies SetupShapeOutline and
 * CalculateProperties as its overrides. Flat web height and flat flange widths are not stored.
 * FlangeVerticalExtent, FlatLegLength and HorizontalLegWidth derive them from the stored overall
 * depth and widths, and their setters invert those formulas back into the stored fields.
 * ValidateDimensions, Write/Read and IsSameShape all work over the same nine fields.
 */
using System;
using System.ComponentModel;
using IXRARIX.Core.Utility.Reflection;
namespace IXRARIX.Data.Shapes.Parametric {
    [ShapeImage("BentEaveStrutShape.png", "BentEaveStrutShape.png")]
    [DisplayName("Bent Eave Strut")]
    [Category("Bent Parametric")]
    public class BentEaveStrutShape : BaseParametricShape, IChannel, ICrossSectionProperties, IAnalysisBlob
    {
        /// <summary>
        /// Overall depth. With both angles at or below 90 degrees it spans the outer face of one
        /// flange to the outer face of the other, e.g. default 4 flat + 2 x 0.5 = 5.
        /// </summary>
        double mDepth;
        /// <summary>
        /// The overall horizontal width of each flange is what is stored. Flat leg widths are
        /// derived from it, so changing thickness, radius, angle or lip mode changes the flat
        /// widths while these stay fixed.
        /// </summary>
        double mTopWidth;
        double mBottomWidth;
        double mThickness;
        /// <summary>
        /// ValidateDimensions rejects only negative values here, so zero is allowed and makes the
        /// inner arcs zero-radius.
        /// </summary>
        double mInsideRadius;
        double mLip;
        /// <summary>
        /// Both angles are held in radians (default Math.PI / 2, checked against Math.PI / 4).
        /// Below 90 degrees a flange tilts toward the opposite flange; above, away from it.
        /// </summary>
        double mTopFlangeAngle;
        double mBottomFlangeAngle;
        /// <summary>
        /// When true, each lip is drawn vertical, parallel to the web, whatever the flange angle.
        /// When false, each lip is drawn square to its own flange.
        /// </summary>
        bool mIsLipParallelToWeb;


        /// <summary>
        /// Takes the angles in radians like the fields, and rebuilds with SetupShape(true) once
        /// every field is set.
        /// </summary>
        public BentEaveStrutShape(double depth, double topWidth, double bottomWidth, double thickness, double insideRadius, double lip, double topFlangeAngle, double bottomFlangeAngle, bool lipParallelToWeb) : base("Bent Eave Strut") {
            mDepth = depth;
            mTopWidth = topWidth;
            mBottomWidth = bottomWidth;
            mThickness = thickness;
            mInsideRadius = insideRadius;
            mLip = lip;
            mTopFlangeAngle = topFlangeAngle;
            mBottomFlangeAngle = bottomFlangeAngle;
            mIsLipParallelToWeb = lipParallelToWeb;
            SetupShape( true );
        }

        /// <summary>
        /// Copies the base state through base(toCopy) and the nine fields, then rebuilds; Clone
        /// relies on this.
        /// </summary>
        public BentEaveStrutShape( BentEaveStrutShape toCopy ) : base( toCopy ) {
            mDepth = toCopy.mDepth;
            mTopWidth = toCopy.mTopWidth;
            mBottomWidth = toCopy.mBottomWidth;
            mThickness = toCopy.mThickness;
            mInsideRadius = toCopy.mInsideRadius;
            mLip = toCopy.mLip;
            mTopFlangeAngle = toCopy.mTopFlangeAngle;
            mBottomFlangeAngle = toCopy.mBottomFlangeAngle;
            mIsLipParallelToWeb = toCopy.mIsLipParallelToWeb;
            SetupShape( true );
        }

        /// <summary>
        /// Defaults: 5 deep, 3-wide square flanges, 0.25 thick, 0.25 inside radius, 0.75 lip, lips
        /// parallel to the web. This gives a flat web height of 4 and flat flange widths of 2.
        /// </summary>
        public BentEaveStrutShape() : base( "Bent Eave Strut" ) {
            mDepth = 5.0;
            mTopWidth = 3.0;
            mBottomWidth = 3.0;
            mThickness = 0.25;
            mInsideRadius = 0.25;
            mLip = 3.00 / 4.0;
            mTopFlangeAngle = Math.PI / 2;
            mBottomFlangeAngle = Math.PI / 2;
            mIsLipParallelToWeb = true;
            SetupShape( true );
        }

        /// <summary>
        /// Passes a lambda so that the constructor runs inside the base TryConstruct, whose result
        /// comes back wrapped in Return.
        /// </summary>
        public static IXRARIX.Core.Utility.Return<BentEaveStrutShape> TryConstruct( double depth, double topWidth, double bottomWidth, double thickness, double insideRadius, double lip, double topFlangeAngle, double bottomFlangeAngle, bool lipParallelToWeb )
        {
            return TryConstruct( () => new BentEaveStrutShape( depth, topWidth, bottomWidth, thickness, insideRadius, lip, topFlangeAngle, bottomFlangeAngle, lipParallelToWeb ) );
        }

        public override BaseParametricShape Clone() {
            return new BentEaveStrutShape( this );
        }

        /// <summary>
        /// Uses Width, the larger of the two flange widths, so unequal flanges show only the wider
        /// one: top 3 and bottom 4 shows 4.
        /// </summary>
        public override string DetailedName { get { return string.Format( "{0} {1} x {2} x {3}",
                                                                          Name,
                                                                          Core.Units.Unit.show( Core.Units.ETUnit.LENGTH_SMALL_UNIT, mDepth, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT ),
                                                                          Core.Units.Unit.show( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Width, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT ),
                                                                          Core.Units.Unit.show( Core.Units.ETUnit.LENGTH_SMALL_UNIT, mThickness, Core.Units.ETUnitFormat.NICE_UNIT, -1, Core.Units.ETShowUnit.NO_UNIT ) ); } }

        public override double Depth { get { return mDepth; } set { mDepth = value; SetupShape( false ); } }
        /// <summary>
        /// The getter reports the larger flange width. The setter overwrites both widths, so
        /// setting Width always makes the flanges equal.
        /// </summary>
        public override double Width { get { return Math.Max( mTopWidth, mBottomWidth ); } set { mTopWidth = value; mBottomWidth = value; SetupShape( false ); } }
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE )]
        [Description( "Top flange width, length units." )]
        [Category( "Dimensions" )]
        [DisplayName( "Top flange width, b1" )]
        public double TopWidth { get { return mTopWidth; } set { mTopWidth = value; SetupShape( false ); } }
        [Category( "Dimensions" )]
        [Description( "Bottom flange width, length units." )]
        [DisplayName( "Bottom flange width, b2" )]
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE )]
        public double BottomWidth { get { return mBottomWidth; } set { mBottomWidth = value; SetupShape( false ); } }

        [Category( "Dimensions" )]
        [DisplayName( "Thickness, t" )]
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE )]
        [Description( "Thickness of the web and flanges, length units." )]
        public double Thickness { get { return mThickness; } set { mThickness = value; SetupShape( false ); } }
        /// <summary>
        /// FlangeThickness and WebThickness both report the single thickness; there is no separate
        /// value for either.
        /// </summary>
        [Category( "Derived Dimensions" )]
        [DisplayName( "Flange Thickness, tf" )]
        public double FlangeThickness { get { return mThickness; } }
        [Category( "Derived Dimensions" )]
        [DisplayName( "Web Thickness, tw" )]
        public double WebThickness { get { return mThickness; } }
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE )]
        [Category( "Dimensions" )]
        [Description( "Radius of the inside bend, length units." )]
        [DisplayName( "Inside radius, r" )]
        public double InsideRadius { get { return mInsideRadius; } set { mInsideRadius = value; SetupShape( false ); } }
        [Description( "Length of the straight portion of the lip, length units." )]
        [DisplayName( "Lip" )]
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE )]
        [Category( "Dimensions" )]
        public double Lip { get { return mLip; } set { mLip = value; SetupShape( false ); } }
        /// <summary>
        /// The flat web height is depth minus the two flange zones from VerticalDistance. The
        /// setter keeps the flange zones and moves depth instead: the default gives 5 - (0.5 + 0.5)
        /// = 4, and setting 6 makes depth 7.
        /// </summary>
        [Category( "Dimensions" )]
        [DisplayName( "Flat leg height, h" )]
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE )]
        [Description( "Vertical distance inside the two rounded edges, length units." )]
        public double VerticalFlatLength {
            get { return mDepth - VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle); }
            set { mDepth = value + VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle); SetupShape( false ); }
        }

        /// <summary>
        /// Sums the vertical extents that the top and bottom flange zones take from the overall
        /// depth.
        /// </summary>
        private double VerticalDistance(double topFlangeAngle, double bottomFlangeAngle)
        {
            return FlangeVerticalExtent(topFlangeAngle, true) + FlangeVerticalExtent(bottomFlangeAngle, false);
        }


        /// <summary>
        /// The setter turns a flat width into the stored overall width at the current angle.
        /// Because the width is what is kept, later changes to the angle, thickness, radius or lip
        /// mode change this value.
        /// </summary>
        [Category( "Dimensions" )]
        [DisplayName( "Top flat leg width, w1" )]
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE )]
        [Description( "Distance inside the two rounded edges for the top flange, length units." )]
        public double TopFlatLength {
            get { return FlatLegLength( mTopWidth, mTopFlangeAngle ); }
            set { mTopWidth = HorizontalLegWidth( value, mTopFlangeAngle ); SetupShape( false ); }
        }
        [Description( "Distance inside the two rounded edges for the top flange, length units." )]
        [Units( Core.Units.ETUnit.LENGTH_SMALL_UNIT, Core.Units.ETUnitRange.POSITIVE_VALUE )]
        [DisplayName( "Bottom flat leg width, w2" )]
        [Category( "Dimensions" )]
        public double BottomFlatLength {
            get { return FlatLegLength( mBottomWidth, mBottomFlangeAngle ); }
            set { mBottomWidth = HorizontalLegWidth( value, mBottomFlangeAngle ); SetupShape( false ); }
        }

        /// <summary>
        /// posAngle is the deviation from a square flange, and iw is the outer bend radius. The
        /// usual branch removes two outer radii (web bend and lip bend) from the horizontal width,
        /// then divides by cos to get the length along the slope: 120 degrees, width 3, iw 0.5
        /// gives (3 - 1) / 0.866 ≈ 2.31. For a flange opening past 90 degrees with a lip square to
        /// it, the lip's horizontal projection Lip·sin and the lip bend's iw·cos are removed
        /// instead, giving (3 - 0.5 - 0.433 - 0.375) / 0.866 ≈ 1.95 for a 0.75 lip.
        /// </summary>
        private double FlatLegLength( double widthX, double angle ) {
            var posAngle = Math.Abs(angle - Math.PI / 2);
            var iw = mInsideRadius + mThickness;
            if (angle > Math.PI / 2 && !mIsLipParallelToWeb) {
                return (widthX - iw - iw * Math.Cos(posAngle) - Lip * Math.Sin(posAngle))/(Math.Cos(posAngle));
            }
            return ( widthX - 2 * iw ) / ( Math.Cos( posAngle ) );
        }
        /// <summary>
        /// Exact inverse of FlatLegLength, branch by branch. For example 2.31 x 0.866 + 1 ≈ 3
        /// recovers the width above, so a set followed by a get returns the same flat width.
        /// </summary>
        private double HorizontalLegWidth( double flatLegWidth, double angle ) {
            var posAngle = Math.Abs(angle - Math.PI / 2);
            var iw = mInsideRadius + mThickness;
            if (angle > Math.PI/2 && !mIsLipParallelToWeb) {
                return flatLegWidth * Math.Cos(posAngle) + iw + iw * Math.Cos(posAngle) + Lip * Math.Sin(posAngle);
            }
            return flatLegWidth * Math.Cos( posAngle ) + 2 * iw;
        }
        /// <summary>
        /// Only the angle changes; the stored widths and depth stay, so flat lengths and the flat
        /// web height shift on their next read.
        /// </summary>
        [Category( "Dimensions" )]
        [DisplayName( "Top flange angle, α1" )]
        [Units( Core.Units.ETUnit.ANGLE_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE )]
        [Description( "Angle measured between the web and the top flange, angle units." )]
        public double TopFlangeAngle { get { return mTopFlangeAngle; } set { mTopFlangeAngle = value; SetupShape( false ); } }
        [Units( Core.Units.ETUnit.ANGLE_UNIT, Core.Units.ETUnitRange.NOT_NEGATIVE_VALUE )]
        [Category( "Dimensions" )]
        [Description( "Angle measured between the web and the bottom flange, angle units." )]
        [DisplayName( "Bottom flange angle, α2" )]
        public double BottomFlangeAngle { get { return mBottomFlangeAngle; } set { mBottomFlangeAngle = value; SetupShape( false ); } }
        [Description( "Are the lips parallel to the web?" )]
        [DisplayName( "Lips Parallel?" )]
        [Category( "Dimensions" )]
        public bool IsLipParallelToWeb { get { return mIsLipParallelToWeb; } set { mIsLipParallelToWeb = value; SetupShape( false ); } }

        /// <summary>
        /// Kdes is the outer bend radius, thickness plus inside radius. Wno and SwMax return null
        /// for this shape.
        /// </summary>
        public double Kdes { get { return mThickness + mInsideRadius; } }
        public double? Wno { get { return null; } }
        public double? SwMax { get { return null; } }

        /// <summary>
        /// Returns the first failing message, in this order, or null when all pass. The angle range
        /// is checked last, so an out-of-range angle may first show up as a flat-length message.
        /// The flat checks use &lt; and so allow exactly minDimension, while the plain dimension
        /// checks use &lt;=. Both widths report the same text.
        /// </summary>
        public override string ValidateDimensions() {
            if ( mDepth <= minDimension )
                return "Depth must be positive.";
            if ( mTopWidth <= minDimension )
                return "Width must be positive.";
            if ( mBottomWidth <= minDimension )
                return "Width must be positive.";
            if ( mThickness <= minDimension )
                return "Thickness must be positive.";
            if ( mInsideRadius < 0.0 )
                return "Radius must be positive.";
            if ( mLip <= minDimension )
                return "Lip cannot be zero.";
            // Same formula as VerticalFlatLength, so a shape passes only if that property would be
            // at least minDimension.
            if (mDepth - VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle) < minDimension)
                return "Flat leg height, h, must be positive.";
            if ( FlatLegLength( mTopWidth, mTopFlangeAngle ) < minDimension )
                return "Top flat leg width, w1, must be positive";
            if ( FlatLegLength( mBottomWidth, mBottomFlangeAngle ) < minDimension )
                return "Bottom flat leg width, w2, must be positive";
            // Limits both angles to 45 through 135 degrees inclusive. This keeps the tangent in
            // FlangeVerticalExtent at most 1 and the cosine divisor in FlatLegLength at least
            // about 0.707.
            if ( mTopFlangeAngle < Math.PI/4 )
                return "Top flange angle cannot be less than 45 degrees";
            if ( mTopFlangeAngle > 3*Math.PI/4 )
                return "Top flange angle cannot be greater than 135 degrees";
            if ( mBottomFlangeAngle < Math.PI / 4 )
                return "Bottom flange angle cannot be less than 45 degrees";
            if ( mBottomFlangeAngle > 3 * Math.PI / 4 )
                return "Bottom flange angle cannot be greater than 135 degrees";
            
            return null;
        }

        /// <summary>
        /// The web lies along y, centred on the origin: outer face at x = 0, inner face at x = t,
        /// flat part from -flatLength / 2 to +flatLength / 2. Nulling mOutline2 and mHole leaves
        /// the section as the single mOutline loop.
        /// </summary>
        protected override void SetupShapeOutline() {
            mOutline2 = null;

            mHole = null;

            // Sign that tilts each flange toward the opposite flange when its angle is below 90
            // degrees. At exactly 90 degrees it is -1, but it only ever multiplies sin(0) = 0
            // there.
            var aB = mBottomFlangeAngle < Math.PI / 2 ? 1 : -1;
            var aT = mTopFlangeAngle < Math.PI / 2 ? 1 : -1;

            // Deviation from square, so that cos gives the horizontal share and sin the vertical
            // share of a unit step along a flange.
            var posBottomFlangeAngle = Math.Abs(mBottomFlangeAngle - Math.PI / 2);
            var posTopFlangeAngle = Math.Abs(mTopFlangeAngle - Math.PI / 2);

            var flatLength = mDepth - VerticalDistance(mTopFlangeAngle, mBottomFlangeAngle);
            var t = mThickness;
            var ri = mInsideRadius;
            var ie = mInsideRadius + mThickness;


            // Centre of the bottom web bend. Placing it at x = ie puts the outer web face x = 0 at
            // radius ie and the inner face x = t at radius ri.
            var cg1 = new Geometry.Point3D( ie, -flatLength / 2 );

            // Centre of the bottom flange-to-lip bend, BottomFlatLength along the flange direction
            // (cos, aB·sin) from cg1; the default gives (2.5, -2).
            var coreBottomFlange = new Geometry.Point3D( cg1.X + BottomFlatLength * Math.Cos( posBottomFlangeAngle ), cg1.Y + aB * BottomFlatLength * Math.Sin( posBottomFlangeAngle ) );

            var cg2 = new Geometry.Point3D( ie, flatLength / 2 );

            var coreTopFlange = new Geometry.Point3D( cg2.X + TopFlatLength * Math.Cos( posTopFlangeAngle ), cg2.Y - aT * TopFlatLength * Math.Sin( posTopFlangeAngle ) );

            // o1 and o2 run along the outer (lower) face of the bottom flange, offset ie from the
            // flange line; the defaults are (0.5, -2.5) and (2.5, -2.5).
            var o1x = cg1.X + aB * ie * Math.Sin( posBottomFlangeAngle );
            var o1y = cg1.Y - ie * Math.Cos( posBottomFlangeAngle );

            var o2x = o1x + BottomFlatLength * Math.Cos( posBottomFlangeAngle );
            var o2y = o1y + aB * BottomFlatLength * Math.Sin( posBottomFlangeAngle );

            // These are the lip points for a lip square to the flange: ice1/ice2 on its outer face
            // at ie past the bend centre, oc1/oc2 on its inner face at ri, with the lip running
            // perpendicular to the flange.
            var ice1x = coreBottomFlange.X + ie * Math.Cos( posBottomFlangeAngle );
            var ice1y = coreBottomFlange.Y + aB * ie * Math.Sin( posBottomFlangeAngle );

            var ice2x = ice1x - aB * Lip * Math.Sin( posBottomFlangeAngle );
            var ice2y = ice1y + Lip * Math.Cos( posBottomFlangeAngle );

            var oc1x = coreBottomFlange.X + ri * Math.Cos( posBottomFlangeAngle );
            var oc1y = coreBottomFlange.Y + aB * ri * Math.Sin( posBottomFlangeAngle );

            var oc2x = oc1x - aB * Lip * Math.Sin( posBottomFlangeAngle );
            var oc2y = oc1y + Lip * Math.Cos( posBottomFlangeAngle );

            // A parallel lip overrides them and runs straight up from the bend centre's height.
            // The default gives ice1 (3, -2), ice2 (3, -1.25), oc2 (2.75, -1.25), oc1 (2.75, -2),
            // so the outer lip face lands on the overall width 3.
            if ( mIsLipParallelToWeb ) {
                ice1x = coreBottomFlange.X + ie;
                ice1y = coreBottomFlange.Y;
                ice2x = ice1x;
                ice2y = ice1y + Lip;
                oc2x = ice2x - t;
                oc2y = ice2y;
                oc1x = coreBottomFlange.X + ri;
                oc1y = coreBottomFlange.Y;
            }

            // Inner (upper) face of the bottom flange, offset ri from cg1, parallel to o1 and o2.
            var i1x = cg1.X + aB * ri * Math.Sin( posBottomFlangeAngle );
            var i1y = cg1.Y - ri * Math.Cos( posBottomFlangeAngle );

            var i2x = i1x + BottomFlatLength * Math.Cos( posBottomFlangeAngle );
            var i2y = i1y + aB * BottomFlatLength * Math.Sin( posBottomFlangeAngle );

            // s1 and s2 are the ends of the inner web face at x = t; s3 and s4 further down are
            // the ends of the outer face at x = 0.
            var s1x = t;
            var s1y = -flatLength / 2;

            var s2x = t;
            var s2y = flatLength / 2;

            //TOP FLANGE
            var og1x = cg2.X + aT * ri * Math.Sin( posTopFlangeAngle );
            var og1y = cg2.Y + ri * Math.Cos( posTopFlangeAngle );

            // Mirrors the bottom flange with aT and y flipped. og1/og2 lie on the top flange's
            // lower face at ri from cg2, and i3/i4 below lie on its upper face at ie.
            var og2x = og1x + TopFlatLength * Math.Cos( posTopFlangeAngle );
            var og2y = og1y - aT * TopFlatLength * Math.Sin( posTopFlangeAngle );

            // oc3/oc4 form the inner lip face at ri and ice3/ice4 the outer face at ie, with the
            // lip running downward, square to the flange.
            var oc3x = coreTopFlange.X + ri * Math.Cos( posTopFlangeAngle );
            var oc3y = coreTopFlange.Y - aT * ri * Math.Sin( posTopFlangeAngle );

            var oc4x = oc3x - aT * Lip * Math.Sin( posTopFlangeAngle );
            var oc4y = oc3y - Lip * Math.Cos( posTopFlangeAngle );

            var ice3x = coreTopFlange.X + ie * Math.Cos( posTopFlangeAngle );
            var ice3y = coreTopFlange.Y - aT * ie * Math.Sin( posTopFlangeAngle );

            var ice4x = ice3x - aT * Lip * Math.Sin( posTopFlangeAngle );
            var ice4y = ice3y - Lip * Math.Cos( posTopFlangeAngle );

            // A parallel lip runs straight down. The default gives oc3 (2.75, 2), oc4 (2.75,
            // 1.25), ice4 (3, 1.25), ice3 (3, 2).
            if ( mIsLipParallelToWeb ) {
                oc3x = coreTopFlange.X + ri;
                oc3y = coreTopFlange.Y;
                oc4x = oc3x;
                oc4y = oc3y - Lip;
                ice4x = oc4x + t;
                ice4y = oc4y;
                ice3x = coreTopFlange.X + ie;
                ice3y = coreTopFlange.Y;
            }

            var i3x = cg2.X + aT * ie * Math.Sin( posTopFlangeAngle );
            var i3y = cg2.Y + ie * Math.Cos( posTopFlangeAngle );

            var i4x = i3x + TopFlatLength * Math.Cos( posTopFlangeAngle );
            var i4y = i3y - aT * TopFlatLength * Math.Sin( posTopFlangeAngle );

            var s3x = 0.0;
            var s3y = flatLength / 2;

            var s4x = 0.0;
            var s4y = -flatLength / 2;

            var pO1 = new Geometry.Point3D( o1x, o1y );
            var pO2 = new Geometry.Point3D( o2x, o2y );
            var pIce1 = new Geometry.Point3D( ice1x, ice1y );
            var pOc1 = new Geometry.Point3D( oc1x, oc1y );
            var pI2 = new Geometry.Point3D( i2x, i2y );
            var pI1 = new Geometry.Point3D( i1x, i1y );
            var pS1 = new Geometry.Point3D( s1x, s1y );
            var pS2 = new Geometry.Point3D( s2x, s2y );
            var pOg1 = new Geometry.Point3D( og1x, og1y );
            var pOg2 = new Geometry.Point3D( og2x, og2y );
            var pOc3 = new Geometry.Point3D( oc3x, oc3y );
            var pIce3 = new Geometry.Point3D( ice3x, ice3y );
            var pI4 = new Geometry.Point3D( i4x, i4y );
            var pI3 = new Geometry.Point3D( i3x, i3y );
            var pS3 = new Geometry.Point3D( s3x, s3y );
            var pS4 = new Geometry.Point3D( s4x, s4y );

            // Traces one closed loop, each edge starting where the last ended. It runs out along
            // the bottom flange's outer face, round the bottom lip, back along the inner faces and
            // up the inner web face. It then goes out along the top flange's lower face, round the
            // top lip, back along the top's upper face and down the outer web face to o1. Outer
            // arcs (radius ie) go CounterClockwise and inner arcs (radius ri) go Clockwise; the
            // final flag is true on exactly the Clockwise arcs.
            BaseParametricShape.AddStraightEdge( o1x, o1y, o2x, o2y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pO2, pIce1, coreBottomFlange, Geometry.Sweep.CounterClockwise, mOutline, false );
            BaseParametricShape.AddStraightEdge( ice1x, ice1y, ice2x, ice2y, mOutline, false );
            BaseParametricShape.AddStraightEdge( ice2x, ice2y, oc2x, oc2y, mOutline, false );
            BaseParametricShape.AddStraightEdge( oc2x, oc2y, oc1x, oc1y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pOc1, pI2, coreBottomFlange, Geometry.Sweep.Clockwise, mOutline, true );
            BaseParametricShape.AddStraightEdge( i2x, i2y, i1x, i1y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pI1, pS1, cg1, Geometry.Sweep.Clockwise, mOutline, true );
            BaseParametricShape.AddStraightEdge( s1x, s1y, s2x, s2y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pS2, pOg1, cg2, Geometry.Sweep.Clockwise, mOutline, true );
            BaseParametricShape.AddStraightEdge( og1x, og1y, og2x, og2y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pOg2, pOc3, coreTopFlange, Geometry.Sweep.Clockwise, mOutline, true );
            BaseParametricShape.AddStraightEdge( oc3x, oc3y, oc4x, oc4y, mOutline, false );
            BaseParametricShape.AddStraightEdge( oc4x, oc4y, ice4x, ice4y, mOutline, false );
            BaseParametricShape.AddStraightEdge( ice4x, ice4y, ice3x, ice3y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pIce3, pI4, coreTopFlange, Geometry.Sweep.CounterClockwise, mOutline, false );
            BaseParametricShape.AddStraightEdge( i4x, i4y, i3x, i3y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pI3, pS3, cg2, Geometry.Sweep.CounterClockwise, mOutline, false );
            BaseParametricShape.AddStraightEdge( s3x, s3y, s4x, s4y, mOutline, false );
            BaseParametricShape.AddCurvedEdge( pS4, pO1, cg1, Geometry.Sweep.CounterClockwise, mOutline, false );
        }

        /// <summary>
        /// No closed-form section formulas here; the work is left entirely to the base class's
        /// shape calculator.
        /// </summary>
        protected override void CalculateProperties() {
            CalculatePropertiesUsingShapeCalculator();
        }

        /// <summary>
        /// The same integer tag is written before and after the fields. The base data comes first,
        /// then the nine fields in a fixed order that Read must mirror.
        /// </summary>
        public override void Write( System.IO.BinaryWriter stream ) {
            stream.Write( 20210205 );
            base.Write( stream );
            stream.Write( mDepth );
            stream.Write( mTopWidth );
            stream.Write( mBottomWidth );
            stream.Write( mThickness );
            stream.Write( mInsideRadius );
            stream.Write( mLip );
            stream.Write( mTopFlangeAngle );
            stream.Write( mBottomFlangeAngle );
            stream.Write( mIsLipParallelToWeb );
            stream.Write( 20210205 );
        }

        /// <summary>
        /// Reads in exactly Write's order, handing the version from CheckVersion to
        /// DoubleCheckVersion after the last field. It then rebuilds with SetupShape(true), as the
        /// constructors do.
        /// </summary>
        public override void Read( System.IO.BinaryReader stream ) {
            int Version = IXRARIX.Core.Interfaces.ReadFile.CheckVersion( stream, "Bent Eave Strut", 20210205 );
            base.Read( stream );
            mDepth = stream.ReadDouble();
            mTopWidth = stream.ReadDouble();
            mBottomWidth = stream.ReadDouble();
            mThickness = stream.ReadDouble();
            mInsideRadius = stream.ReadDouble();
            mLip = stream.ReadDouble();
            mTopFlangeAngle = stream.ReadDouble();
            mBottomFlangeAngle = stream.ReadDouble();
            mIsLipParallelToWeb = stream.ReadBoolean();
            IXRARIX.Core.Interfaces.ReadFile.DoubleCheckVersion( stream, Version );
            SetupShape( true );
        }

        /// <summary>
        /// Runs the base comparison first, then requires the same type. It compares each double
        /// through DoubleUtility.Equals and the lip flag exactly, returning false at the first
        /// difference.
        /// </summary>
        public override bool IsSameShape( BaseParametricShape shape ) {
            if ( !base.IsSameShape( shape ) )
                return false;
            if ( !( shape is BentEaveStrutShape ) )
                return false;
            var s = shape as BentEaveStrutShape;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mDepth, s.mDepth ) )
                return false;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mTopWidth, s.mTopWidth ) )
                return false;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mBottomWidth, s.mBottomWidth ) )
                return false;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mThickness, s.mThickness ) )
                return false;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mInsideRadius, s.mInsideRadius ) )
                return false;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mLip, s.mLip ) )
                return false;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mTopFlangeAngle, s.mTopFlangeAngle ) )
                return false;
            if ( !IXRARIX.Core.Utility.DoubleUtility.Equals( mBottomFlangeAngle, s.mBottomFlangeAngle ) )
                return false;
            if ( mIsLipParallelToWeb != s.mIsLipParallelToWeb )
                return false;
            return true;
        }

        /// <summary>
        /// Vertical room a flange zone takes from the depth. At or below 90 degrees it is just the
        /// outer bend radius t + ri. Above 90 degrees, the flat horizontal run (width minus two
        /// outer radii) times the tangent of the excess angle is added: 135 degrees, width 3, t +
        /// ri 0.5 gives 0.5 + 2 x 1 = 2.5.
        /// </summary>
        double FlangeVerticalExtent( double flangeAngle, bool isTopFlange ) {
            var ri = mInsideRadius;
            var t = mThickness;

            if (flangeAngle < Math.PI/2)
                return t + ri;

            return t + ri + ((isTopFlange ? mTopWidth : mBottomWidth) - 2 * (t + ri)) * Math.Tan(  flangeAngle - Math.PI/2);
        }
    }
}
