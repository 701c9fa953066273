using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The provisions slab design reads from a specification. Forces and areas are per the width
	/// b given (per inch of slab for plate results); kip and inch units.
	/// </summary>
	public interface IConcreteSlabSpec
	{
		string Name { get; }

		/// <summary>
		/// The design flexural strength of a width b with tension steel As at depth d.
		/// </summary>
		Strength Flexure(double fc, double fy, double b, double d, double As);

		/// <summary>
		/// The tension steel that gives a design strength of mu, or null when the section cannot
		/// reach it as a tension-controlled (or code-limited) section.
		/// </summary>
		double? RequiredFlexuralSteel(double mu, double fc, double fy, double b, double d);

		/// <summary>
		/// The shrinkage and temperature steel ratio (of the gross area) of a slab.
		/// </summary>
		double MinShrinkageRatio(double fy, Plates.Concrete.EnvironmentalStructureParameters enviro);

		string MinShrinkageReference { get; }

		/// <summary>
		/// The minimum tension steel of a flexural member of width b, depth d and thickness h.
		/// </summary>
		double FlexuralAsMin(double fc, double fy, double b, double d, double h);

		double MaxSlabBarSpacing(double h);

		string MaxSpacingReference { get; }

		/// <summary>
		/// One-way shear strength of a slab without shear reinforcement; rhoW is the ratio of the
		/// tension steel.
		/// </summary>
		Strength OneWaySlabShear(double fc, double b, double d, double h, double rhoW, bool neglectSizeEffect, bool highSeismic);

		/// <summary>
		/// The factor on the flexural demand for environmental durability (ACI 350 Sd); 1 for the
		/// other specifications.
		/// </summary>
		double EnvironmentalDurabilityFactor(double fy, double h, double spacing, double barDiameter, Plates.Concrete.EnvironmentalStructureParameters enviro);
	}
}
