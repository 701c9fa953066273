using IXRARIX.Core.Engineering;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;
using System.ComponentModel;

namespace IXRARIX.Data.Materials
{
	/// <summary>
	/// Native IXRARIX object for handling aluminum materials.
	/// </summary>
	public interface IAluminum : IMaterial, IMeshMaterial, IYield
	{
		/// <summary>
		/// Alloy designation.
		/// </summary>
		string Alloy { get; }

		/// <summary>
		/// Used to make the artifically aged distinction (e.g. "T" tempers)
		/// </summary>
		[Description("Used to make the artifically aged distinction \n(e.g. \"T\" tempers)")]
		string Temper { get; }

		/// <summary>
		/// Valid material applications: 
		///		B	= bar
		///		DT	= drawn tube
		///		E	= extrusion
		///		P 	= pipe
		///		PL	= plate
		///		R 	= rod
		///		S 	= sheet
		/// </summary>
		[Description("Valid material applications: \nB = bar \nDT = drawn tube \nE = extrusion \nP = pipe \nPL = plate \nR = rod \nS = sheet")]
		string Product { get; }

		/// <summary>
		/// Tensile yield strength.
		/// </summary>
		[Description("Tensile yield strength")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fty { get; }

		/// <summary>
		/// Tensile ultimate strength.
		/// </summary>
		[Description("Tensile ultimate strength")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Ftu { get; }

		/// <summary>
		/// Tensile ultimate strength of weld-affected zones
		/// </summary>
		[Description("Tensile ultimate strength of weld-affected zones")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		double Ftuw { get; }

		/// <summary>
		/// Tensile yield strength of weld-affected zones
		/// </summary>
		[Description("Tensile yield strength of weld-affected zones")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		double Ftyw { get; }

		/// <summary>
		/// Shear ultimate strength.
		/// </summary>
		[Description("Shear ultimate strength")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fsu { get; }

		/// <summary>
		/// Shear ultimate strength of weld-affected zones.
		/// </summary>
		[Description("Shear ultimate strength of weld-affected zones")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		double Fsuw { get; }

		/// <summary>
		/// Compressive yield strength.
		/// </summary>
		[Description("Compressive yield strength")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double Fcy { get; }

		/// <summary>
		/// Compressive yield strength of weld-affected zones.
		/// </summary>
		[Description("Compressive yield strength of weld-affected zones")]
		[Units(ETUnit.STRESS_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
		double Fcyw { get; }

		/// <summary>
		/// Tension coefficient.
		/// </summary>
		[Description("Tension coefficient")]
		[Units(ETUnit.UNITLESS_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.99, 1.26)]
		double Kt { get; }

		/// <summary>
		/// Maximum valid element thickness.
		/// </summary>
		[Description("Maximum valid element thickness")]
		[DisplayName("Tmax")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double MaxThickness { get; }

		/// <summary>
		/// Minimum valid element thickness.
		/// </summary>
		[Description("Minimum valid element thickness")]
		[DisplayName("Tmin")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		double MinThickness { get; }
	}
}
