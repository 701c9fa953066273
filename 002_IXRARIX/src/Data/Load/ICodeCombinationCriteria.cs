namespace IXRARIX.Data.Load
{
	/// <summary>
	/// The project's seismic values that the building-code combinations use (ASCE 7 Chapter 12).
	/// </summary>
	public interface ICodeCombinationCriteria
	{
		/// <summary>Design spectral acceleration at short periods; vertical seismic effect Ev = 0.2 SDS D.</summary>
		double SDS { get; }

		/// <summary>Redundancy factor for seismic loads along X.</summary>
		double RhoX { get; }

		/// <summary>Redundancy factor for seismic loads along Y.</summary>
		double RhoY { get; }

		/// <summary>Overstrength factor for seismic loads along X.</summary>
		double OmegaX { get; }

		/// <summary>Overstrength factor for seismic loads along Y.</summary>
		double OmegaY { get; }

		/// <summary>
		/// Type 5 horizontal irregularity (nonparallel systems): in categories C to F, seismic loads
		/// are combined 100 % in one direction with 30 % in the other (Sections 12.5.3, 12.5.4).
		/// </summary>
		bool Type5Irregularity { get; }

		SeismicDesignCategory SeismicDesignCategory { get; }
	}
}
