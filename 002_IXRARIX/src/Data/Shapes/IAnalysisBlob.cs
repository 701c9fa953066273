/*
 * Declares the cross-section constants an analysis reads, all under the Cross-Section Properties
 * category. These are area, principal moments of inertia, the torsion and warping constants,
 * section moduli on each side of both principal axes, optional shear areas and the principal-axis
 * angle. The unit kinds track the power of length involved, from area in length squared up to the
 * warping constant in length to the sixth.
 */
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Data.Report;

namespace IXRARIX.Data.Shapes
{
	public interface IAnalysisBlob
	{
		[DisplayName( "Area" )]
		[Units( ETUnit.AREA_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
		[Description( "Cross-sectional area, length^2 units" )]
		[Category( "Cross-Section Properties" )]
		double Area { get; }

		[Category( "Cross-Section Properties" )]
		[DisplayName( "I1" )]
		[Description( "Moment of inertia about the major principal axis, length^4 units" )]
		[Units( ETUnit.INERTIA_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double I1 { get; }

		[Category( "Cross-Section Properties" )]
		[DisplayName( "I2" )]
		[Description( "Moment of inertia about the minor principal axis, length^4 units" )]
		[Units( ETUnit.INERTIA_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double I2 { get; }

		/// <summary>
		/// J and Cw are nullable, so callers must handle a missing value; J is tagged positive when
		/// present, while Cw may be zero.
		/// </summary>
		[Category( "Cross-Section Properties" )]
		[DisplayName( "J" )]
		[Description( "Torsional moment of inertia, length^4 units" )]
		[Units( ETUnit.INERTIA_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double? J { get; }

		[Category( "Cross-Section Properties" )]
		[DisplayName( "Cw" )]
		[Description( "Warping constant or warping moment of inertia, length^6 units." )]
		[Units( ETUnit.WARPING_CONSTANT_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
		double? Cw { get; }

		/// <summary>
		/// The plus and minus moduli differ when a section is unsymmetric about that axis. For a
		/// symmetric 2 by 6 rectangle, I1 = 2·6³/12 = 36, and both S1 values are 36/3 = 12.
		/// </summary>
		[Category( "Cross-Section Properties" )]
		[DisplayName( "S1plus" )]
		[Description( "Elastic Section Modulus about the major principal axis in the positive minor principal direction, length^3 units." )]
		[Units( ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double S1Plus { get; }

		[Category( "Cross-Section Properties" )]
		[DisplayName( "S1minus" )]
		[Description( "Elastic Section Modulus about the major principal axis in the negative minor principal direction, length^3 units." )]
		[Units( ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double S1Minus { get; }

		[Category( "Cross-Section Properties" )]
		[DisplayName( "S2plus" )]
		[Description( "Elastic Section Modulus about the minor principal axis in the positive major principal direction, length^3 units." )]
		[Units( ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double S2Plus { get; }

		[Category( "Cross-Section Properties" )]
		[DisplayName( "S2minus" )]
		[Description( "Elastic Section Modulus about the minor principal axis in the negative major principal direction, length^3 units." )]
		[Units( ETUnit.SECTION_MODULUS_UNIT, ETUnitRange.POSITIVE_VALUE )]
		double S2Minus { get; }

		/// <summary>
		/// Shear areas accept zero, which the descriptions treat as ignoring shear deformation in
		/// that direction.
		/// </summary>
		[DisplayName( "SA1" )]
		[Category( "Cross-Section Properties" )]
		[Description( "Optional, Area of the cross section that is effective in resisting shear deformation in the major principal direction, generally 0 (ignored), length^2 units" )]
		[Units( ETUnit.AREA_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
		double ShearArea1 { get; }

		[DisplayName( "SA2" )]
		[Category( "Cross-Section Properties" )]
		[Description( "Optional, Area of the cross section that is effective in resisting shear deformation in the minor principal direction, generally 0 (ignored), length^2 units" )]
		[Units( ETUnit.AREA_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE )]
		double ShearArea2 { get; }

		/// <summary>
		/// The principal angle carries a unit kind but no range argument, unlike every other member
		/// here, and it is measured counterclockwise from x.
		/// </summary>
		[DisplayName( "α" )]
		[Category( "Cross-Section Properties" )]
		[Description( "Orientation of the major principal axis, counterclockwise from the x axis, angle units." )]
		[Units( ETUnit.ANGLE_UNIT )]
		double PrincipalAngle { get; }
	}
}
