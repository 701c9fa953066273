/*
 * Holds the warping and torsional section properties taken from a GruttmannSectionProperties
 * result, moved into global coordinates by an offset. The constructor copies the base values,
 * shifts the centroid and shear center by dx and dy, derives the polar radius of gyration and the
 * flexural constant, then validates and throws IXRARIXException if any value is invalid. Every
 * value is set once in the constructor, and the properties only read the fields back.
 */
using System;
using System.Linq;
using IXRARIX.Core.Utility;
using System.ComponentModel;              // For Description
using IXRARIX.Core.Utility.Reflection;        // For Units
using IXRARIX.Core.Units;
using IXRARIX.FEA.Engine;
using System.Diagnostics.CodeAnalysis;


namespace IXRARIX.FEA.ShapeAnalysis
{
    /// <summary>
    /// Advanced (warping) section properties for a section.
    /// </summary>
    public class AdvancedShapeProperties
    {
        [Description("Cross-sectional area"), Units(ETUnit.AREA_SMALL_UNIT)]
        public double Area
        {
            get
            {
                return mdArea;
            }
        }



        [Description("Moment of inertia about the centroidal x axis"), Units(ETUnit.INERTIA_UNIT)]
        public double Ix
        {
            get
            {
                return mdIx;
            }
        }




        [Description("Moment of inertia about the centroidal y axis"), Units(ETUnit.INERTIA_UNIT)]
        public double Iy
        {
            get
            {
                return mdIy;
            }
        }



        [Description("Product of inertia about the centroidal x and y axes"), Units(ETUnit.INERTIA_UNIT)]
        public double Ixy
        {
            get
            {
                return mdIxy;
            }
        }



        /// <summary>
        /// Derived in the constructor from the inertias, the area and the shear-center-to-centroid
        /// offset; it is not read from the source properties.
        /// </summary>
        [Description("Polar radius of gyration about the shear center"), DisplayName("ro"), Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Ro
        {
            get
            {
                return mdRo;
            }
        }



        /// <summary>
        /// Derived as 1 minus the squared offset over Ro squared, so a larger shear-center offset
        /// gives a smaller value.
        /// </summary>
        [Description("AISC flexural constant, derived from the polar radius of gyration about the shear center (see AISC 360-10 E4), unitless"), Units(ETUnit.UNITLESS_UNIT)]
        public double H
        {
            get
            {
                return mdH;
            }
        }



        /// <summary>
        /// The source shear center shifted by dx; ShearCenterY is shifted by dy in the same way.
        /// </summary>
        [Description("X coordinate of the shear center relative to the global origin"), Units(ETUnit.LENGTH_SMALL_UNIT), DisplayName("Xsc")]
        public double ShearCenterX
        {
            get
            {
                return mdXsc;
            }
        }



        [Description("Y coordinate of the shear center relative to the global origin"), Units(ETUnit.LENGTH_SMALL_UNIT), DisplayName("Ysc")]
        public double ShearCenterY
        {
            get
            {
                return mdYsc;
            }
        }

        

        [Description("X coordinate of the cross-section's centroid relative to the global origin"), DisplayName("Xcg"), Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double CentroidX
        {
            get
            {
                return mdXcg;
            }
        }




        [Description("Y coordinate of the cross-section's centroid relative to the global origin"), DisplayName("Ycg"), Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double CentroidY
        {
            get
            {
                return mdYcg;
            }
        }


        /// <summary>
        /// Returns the source properties' Cm value.
        /// </summary>
        [Description("Warping constant/Warping moment of inertia"), Units(ETUnit.WARPING_CONSTANT_UNIT)]
        public double Cw
        {
            get
            {
                return mdCm;
            }
        }

        /// <summary>
        /// Returns the source properties' It value.
        /// </summary>
        [Description("Torsional moment of inertia"), Units(ETUnit.INERTIA_UNIT)]
        public double J
        {
            get
            {
                return mdIt;
            }
        }

        
        /// <summary>
        /// Stored exactly as passed to the constructor; it is not derived and not validated.
        /// </summary>
        [Description("Mono-Symmetry factor about major principal axis.  May not be meaningful for all shapes."), DisplayName("Β1"), Units(ETUnit.LENGTH_SMALL_UNIT)]
        public double Beta1
        {
            get
            {
                return mdBeta1;
            }
        }
        /// <summary>
        /// The dx and dy offsets move only the centroid and the shear center; the area and inertias
        /// are copied unchanged.
        /// </summary>
        public AdvancedShapeProperties(GruttmannSectionProperties props, double beta1, double dx, double dy)
        {

            // Both checks expect the source section to be analyzed with its centroid within 0.1 of
            // the origin.
            Debugging.AssertCondition( Math.Abs( props.XCentroid ) < 0.1, "I prefer to analyze shapes that use their centroid as the origin" );
            Debugging.AssertCondition( Math.Abs( props.YCentroid ) < 0.1, "I prefer to analyze shapes that use their centroid as the origin" );

            mdIx = props.Ix;
            mdIy = props.Iy;
            mdIxy = props.Ixy;
            mdXsc = props.XShearCenter + dx;
            mdYsc = props.YShearCenter + dy;
            mdXcg = (props.XCentroid + dx);
            mdYcg = (props.YCentroid + dy);
            mdArea = (props.A);
            mdCm = (props.Cm);
            mdIt = (props.It);

            // Cheap to recalc

            double dDx = mdXsc - mdXcg;
            // Both points are shifted by the same dx and dy, so the offset does not depend on
            // them. For example, a shear center at (3,0) and a centroid at (0,0) give (3,0) for
            // any shift.
            double dDy = mdYsc - mdYcg;

            // The next line divides by the area, so the area is checked first.
            Debugging.AssertCondition( Area > 0.0, "area in GruttmannSectionProperties should be greater than zero" );
            // Worked example: Ix=100, Iy=50, A=10 and an offset of (3,0) give Ro² = (150 +
            // 10·9)/10 = 24, so Ro ≈ 4.899.
            mdRo = Math.Sqrt( ( props.Ix + props.Iy + props.A * (dDx*dDx + dDy*dDy) ) / props.A );

            Debugging.AssertCondition( Ro > 0.0, "unable to calculate good Ro in AdvancedShapeProperties" );
            // Continuing the example: H = 1 − 9/24 = 0.625. When the offset is zero, H is 1.
            mdH = 1.0 - (dDx * dDx + dDy * dDy) / (Ro * Ro);

            mdBeta1 = beta1;

            // Validation runs after every field is assigned, because IsValid reads them through
            // the properties.
            string sInvalid = IsValid();
            if ( sInvalid != null )
            {
                throw new IXRARIXException( sInvalid );
            }

        }




        /// <summary>
        /// A property is valid if it returns a legitimate value over an infinitesimally small range of values (position).
        /// </summary>
        /// <returns>Reason if property is invalid, else null</returns>
        string IsValid()
        {
            // Checks run in a fixed order, and only the first failing message is returned. Ixy,
            // Beta1 and the coordinates are not checked.
            if ( Area <= 0.0 )
            {
                return "Area must be positive.";
            }
            if ( Ix <= 0.0 )
	        {
	            return "Ix must be positive.";
	        }
	        if ( Iy <= 0.0 )
	        {
                return "Iy must be positive.";
	        }
            if (Ro <= 0.0)
            {
                return "Ro must be positive.";
            }
            if (H <= 0.0)
            {
                return "H must be positive.";
            }
            if (Cw <= 0.0)
            {
                return "Cw must be positive.";
            }
	        if (J <= 0.0)
	        {
		        return "J must be positive.";
	        }

            return null;
        }


        /// <summary>
        /// All fields are readonly and set only in the constructor, so an instance cannot change
        /// after it is built.
        /// </summary>
        readonly double mdArea;
        readonly double mdIx;
        readonly double mdIy;
        readonly double mdIxy;
        readonly double mdRo;
        readonly double mdH;
        readonly double mdXsc;
        readonly double mdYsc;
        readonly double mdXcg;
        readonly double mdYcg;
        readonly double mdCm;
        readonly double mdIt;
        readonly double mdBeta1;

    }
}
