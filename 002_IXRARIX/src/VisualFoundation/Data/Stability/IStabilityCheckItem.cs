using IXRARIX.Data;
using System;

namespace IXRARIX.VisualFoundation.Data.Stability
{
	/// <summary>
	/// Describes a single stability check. Note that checks may have sub-checks.
	/// </summary>
	public interface IStabilityCheckItem
	{
		/// <summary>
		/// Gets the equation that was used for the check
		/// </summary>
		string EffectiveEquationName { get; }

		/// <summary>
		/// Gets the applied effect (moment, force, percent, etc)
		/// </summary>
		Double Applied { get; }

		/// <summary>
		/// Gets the resitance to the effect
		/// </summary>
		Double Resistance { get; }

		/// <summary>
		/// Gets the factor of safety
		/// </summary>
		Double FactorOfSafety { get; }
	}
}
