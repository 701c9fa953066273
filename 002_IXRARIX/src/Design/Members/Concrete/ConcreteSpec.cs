using System;
using IXRARIX.Design.Plates.Concrete;

using IXRARIX.Design.Results;

namespace IXRARIX.Design.Members.Concrete
{
	/// <summary>
	/// The provisions of one concrete specification that the slab, beam, column and punching
	/// checks read. Kip, inch and ksi units; strengths are design (factored) strengths.
	/// </summary>
	public abstract class ConcreteSpec : IConcreteSlabSpec
	{
		/// <summary>
		/// Modulus of elasticity of reinforcement.
		/// </summary>
		public const double Es = 29000.0;

		public abstract string Name { get; }

		public string Ref(string clause) => Name + " " + clause;

		/// <summary>
		/// The reference of a provision, given its clause in ACI 318, ACI 350 and CSA A23.3.
		/// </summary>
		internal abstract string Clause(string aci318, string aci350, string csa);

		/// <summary>
		/// The square root of f'c taken in psi, expressed in ksi (as the ACI equations use it).
		/// </summary>
		protected static double SqrtFc(double fc) => Math.Sqrt(fc * 1000.0) / 1000.0;

		#region Slabs
		public abstract Strength Flexure(double fc, double fy, double b, double d, double As);
		public abstract double? RequiredFlexuralSteel(double mu, double fc, double fy, double b, double d);
		public abstract double MinShrinkageRatio(double fy, EnvironmentalStructureParameters enviro);
		public abstract string MinShrinkageReference { get; }
		public abstract double FlexuralAsMin(double fc, double fy, double b, double d, double h);
		public abstract double MaxSlabBarSpacing(double h);
		public abstract string MaxSpacingReference { get; }
		public abstract Strength OneWaySlabShear(double fc, double b, double d, double h, double rhoW, bool neglectSizeEffect, bool highSeismic);
		public virtual double EnvironmentalDurabilityFactor(double fy, double h, double spacing, double barDiameter, EnvironmentalStructureParameters enviro) => 1.0;
		#endregion

		#region Beams
		/// <summary>
		/// Shear strength of a member with stirrups of area av at spacing s (av 0 for none) under
		/// an axial compression nu (negative for tension) on a gross area ag.
		/// </summary>
		public abstract Strength MemberShear(double fc, double fyt, double bw, double d, double h, double rhoW, double av, double s, double nu, double ag, bool neglectSizeEffect, bool highSeismic);

		/// <summary>
		/// The least stirrup area at spacing s, and the shear above which it is required.
		/// </summary>
		public abstract double MinShearReinforcement(double fc, double fyt, double bw, double s);

		public abstract string MinShearReinforcementReference { get; }

		/// <summary>
		/// The factored shear above which the minimum stirrups are required.
		/// </summary>
		public abstract double MinShearReinforcementThreshold(double fc, double bw, double d, double h, double phiVc);

		public abstract double MaxStirrupSpacing(double fc, double bw, double d, double h, double vu, double vs);

		public abstract string MaxStirrupSpacingReference { get; }

		/// <summary>
		/// The factored torsion below which torsion may be neglected, for a solid section of area
		/// acp and perimeter pcp.
		/// </summary>
		public abstract double TorsionThreshold(double fc, double acp, double pcp);

		/// <summary>
		/// The factored torsional strength of closed stirrups of one-leg area at at spacing s
		/// around an area aoh.
		/// </summary>
		public abstract double TorsionStrength(double aoh, double at, double fyt, double s);

		/// <summary>
		/// The combined shear and torsion stress limit of a solid section (left, right of the
		/// inequality).
		/// </summary>
		public abstract (double Stress, double Limit) TorsionSectionLimit(double fc, double vu, double tu, double bw, double d, double h, double aoh, double ph, double phiVc);

		public abstract string TorsionReference { get; }
		#endregion

		#region Columns
		/// <summary>
		/// The uniform stress of the compression block and its depth over the neutral axis depth.
		/// </summary>
		public abstract (double Stress, double Beta1) StressBlock(double fc);

		/// <summary>
		/// The concrete strain at the extreme compression fiber at failure.
		/// </summary>
		public virtual double UltimateStrain => 0.003;

		/// <summary>
		/// The factor on reinforcement stresses (the material factor where the code has one).
		/// </summary>
		public virtual double SteelFactor => 1.0;

		/// <summary>
		/// The strength reduction factor of a section with the extreme tension steel strained
		/// epsT.
		/// </summary>
		public abstract double AxialFlexurePhi(double epsT, double fy, bool spiral);

		/// <summary>
		/// The factor on the design axial strength at zero eccentricity that gives the largest
		/// design axial strength.
		/// </summary>
		public double MaxAxialFactor(bool spiral) => spiral ? 0.85 : 0.80;

		public abstract string InteractionReference { get; }

		public double MinColumnSteelRatio => 0.01;

		public double MaxColumnSteelRatio => 0.08;

		public abstract string ColumnSteelReference { get; }

		public double MaxTieSpacing(double db, double dTie, double leastDimension) => Math.Min(Math.Min(16 * db, 48 * dTie), leastDimension);

		public abstract string TieSpacingReference { get; }

		public abstract double MinClearBarSpacing(double db);

		public abstract string BarSpacingReference { get; }

		public double MinSpiralRatio(double fc, double fyt, double ag, double ach) => 0.45 * (ag / ach - 1) * fc / fyt;

		public abstract string SpiralReference { get; }

		/// <summary>
		/// The least moment of a slender column, as an eccentricity of the axial load.
		/// </summary>
		public abstract double MinimumEccentricity(double h);

		/// <summary>
		/// The slenderness ratio up to which slenderness effects may be neglected (sway frames).
		/// </summary>
		public abstract double SlendernessLimit { get; }

		public abstract string SlendernessReference { get; }
		#endregion

		#region Punching
		/// <summary>
		/// The design two-way shear stress of concrete without shear reinforcement at a critical
		/// section of perimeter bo; beta is the long over the short side of the loaded area.
		/// </summary>
		public abstract Strength PunchingStress(double fc, double d, double bo, double beta, PunchingLocation location, bool neglectSizeEffect);

		/// <summary>
		/// The design two-way shear stress at the critical section next to the column of a slab
		/// with shear reinforcement of area av per peripheral line at spacing s.
		/// </summary>
		public abstract Strength PunchingStressReinforced(double fc, double d, double bo, double beta, PunchingLocation location, bool neglectSizeEffect, bool studs, double av, double fyt, double s);

		/// <summary>
		/// The design two-way shear stress at the critical section beyond the shear reinforcement.
		/// </summary>
		public abstract Strength PunchingStressOutside(double fc, double d, double bo, bool neglectSizeEffect);
		#endregion
	}
}
