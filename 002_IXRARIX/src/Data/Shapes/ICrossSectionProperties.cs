/*
 * Common elastic and plastic properties of a cross-section: inertias, elastic moduli on each side
 * of each axis, plastic moduli, shear center, radii of gyration, centroid and overall size. Most
 * shape interfaces in this namespace extend it and add their own dimensions. Every property is
 * read-only and carries attributes for category, display name, description and unit. Values a
 * shape may be unable to supply are typed double? and may be null.
 */
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

namespace IXRARIX.Data.Shapes { 
	public interface ICrossSectionProperties : IAnalysisBlob {
        
        /// <summary>
        /// Zero for a section that is symmetric about either axis. A nonzero value means x and y
        /// are not the principal axes, which is why R1, R2 and PrincipalShearCenter exist
        /// separately from Rx, Ry and the x/y shear center.
        /// </summary>
        [Units(ETUnit.INERTIA_UNIT)]
        [DisplayName("Ixy")]
        [Category("Cross-Section Properties")]
        [Description("Product of inertia about the centroidal x and y axes, length^4 units.")]
        double Ixy { get; }

        [Units(ETUnit.INERTIA_UNIT)]
        [DisplayName("Ix")]
        [Category("Cross-Section Properties")]
        [Description("Moment of inertia about the centroidal x axis, length^4 units.")]
        double Ix { get; }
        [Units(ETUnit.INERTIA_UNIT)]
        [DisplayName("Iy")]
        [Category("Cross-Section Properties")]
        [Description("Moment of inertia about the centroidal y axis, length^4 units.")]
        double Iy { get; }

        [Units(ETUnit.INERTIA_UNIT)]
        [DisplayName("Ip")]
        [Category("Cross-Section Properties")]
        [Description("Polar moment of inertia about the centroid, length^4 units.")]
        double Ip { get; }

        /// <summary>
        /// Plus and minus differ whenever the centroid is off mid-depth. By the usual I/c
        /// definition, Ix = 120 with CentroidY = 4 on a Depth of 10 puts the top fiber at 6 and the
        /// bottom at 4, giving SxPlus 20 and SxMinus 30.
        /// </summary>
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [DisplayName("Sxplus")]
        [Category("Cross-Section Properties")]
        [Description("Elastic Section Modulus about the x axis in the positive y direction, length^3 units.")]
        double SxPlus { get; }
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [DisplayName("Sxminus")]
        [Category("Cross-Section Properties")]
        [Description("Elastic Section Modulus about the x axis in the negative y direction, length^3 units.")]
        double SxMinus { get; }
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [DisplayName("Syplus")]
        [Category("Cross-Section Properties")]
        [Description("Elastic Section Modulus about the y axis in the positive x direction, length^3 units.")]
        double SyPlus { get; }
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [DisplayName("Syminus")]
        [Category("Cross-Section Properties")]
        [Description("Elastic Section Modulus about the y axis in the negative x direction, length^3 units.")]
        double SyMinus { get; }
        
        /// <summary>
        /// Taken about the plastic neutral axes, which need not pass through the centroid used by
        /// the elastic moduli above.
        /// </summary>
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [DisplayName("Zx")]
        [Category("Cross-Section Properties")]
        [Description("Plastic section modulus about the x plastic neutral axis, length^3 units.")]
        double Zx { get; }
        [Units(ETUnit.SECTION_MODULUS_UNIT)]
        [DisplayName("Zy")]
        [Category("Cross-Section Properties")]
        [Description("Plastic section modulus about the y plastic neutral axis, length^3 units.")]
        double Zy { get; }

        
        /// <summary>
        /// Measured from the centroid, not from the bottom-left origin used by CentroidX and
        /// CentroidY. Both coordinates may be null when a shape does not supply a shear center.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Xsc")]
        [Category("Cross-Section Properties")]
        [Description("X coordinate of the shear center relative to the centroid, length units.")]
        double? ShearCenterX { get; }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Ysc")]
        [Category("Cross-Section Properties")]
        [Description("Y coordinate of the shear center relative to the centroid, length units.")]
        double? ShearCenterY { get; }
        /// <summary>
        /// The same point as ShearCenterX and ShearCenterY, expressed in principal axes. For a
        /// section with Ixy of zero, the two systems coincide.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Principal S.C.")]
        [Category("Cross-Section Properties")]
        [Description("Coordinate of the shear center, relative to the centroid,\r\nin the principal coordinate system.")]
        IPoint3D PrincipalShearCenter { get; }


        /// <summary>
        /// R1 and R2 use the principal axes, while Rx and Ry use the geometric x and y axes. The
        /// two pairs agree only when Ixy is zero.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("r1")]
        [Category("Cross-Section Properties")]
        [Description("Radius of gyration about the major principal axis, length units.")]
        double R1 { get; }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("r2")]
        [Category("Cross-Section Properties")]
        [Description("Radius of gyration about the minor principal axis, length units.")]
        double R2 { get; }

        
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("rx")]
        [Category("Cross-Section Properties")]
        [Description("Radius of gyration about the x axis, length units.")]
        double Rx { get; }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("ry")]
        [Category("Cross-Section Properties")]
        [Description("Radius of gyration about the y axis, length units.")]
        double Ry { get; }
        /// <summary>
        /// Nullable, because it is taken about the shear center. H is derived from it and is also
        /// nullable.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("ro")]
        [Category("Cross-Section Properties")]
        [Description("Polar radius of gyration about the shear center, length units.")]
        double? Ro { get; }

        [Units(ETUnit.UNITLESS_UNIT)]
        [DisplayName("H")]
        [Category("Cross-Section Properties")]
        [Description("AISC flexural constant, derived from the polar radius of gyration about the shear center (see AISC 360 E4, unitless.)")]
        double? H { get; }

        /// <summary>
        /// Measured from the extreme left and bottom of the shape, so both values lie between zero
        /// and Width or Depth.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Xc")]
        [Category("Cross-Section Properties")]
        [Description("X coordinate of the cross-section's centroid relative to the extreme left side of the shape, length units.")]
        double CentroidX { get; }
        [Units(ETUnit.LENGTH_SMALL_UNIT)]
        [DisplayName("Yc")]
        [Category("Cross-Section Properties")]
        [Description("Y coordinate of the cross-section's centroid relative to the extreme bottom of the shape, length units.")]
        double CentroidY { get; }

        /// <summary>
        /// Overall extents. ICircle re-declares them as derived from its diameter.
        /// </summary>
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Overall length in the Y direction, length units.")]
        [Abbreviation("d")]
        [DisplayName("Depth")]
        [Category("Dimensions")]
        double Depth { get; }

        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Description("Overall length in the X direction, length units.")]
        [Abbreviation("b")]
        [DisplayName("Width")]
        [Category("Dimensions")]
        double Width { get; }
    }
}
