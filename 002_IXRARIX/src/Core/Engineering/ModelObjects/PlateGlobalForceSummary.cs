/*
 * Summarises a plate's moments MomentX, MomentY and MomentXY and its shears ShearX and ShearY as
 * ranges, each in its component's unit. The single-result constructor takes each range through
 * PlateExtremes over that one result. The other constructor envelopes existing summaries component
 * by component.
 */
using System.Collections.Generic;
using System.Linq;
using IXRARIX.Core.Engineering.Results;
using IXRARIX.Core.Units;

namespace IXRARIX.Core.Engineering.ModelObjects
{
	/// <summary>
	/// Extreme bending forces over the corners of one plate, or the envelope of several summaries.
	/// </summary>
	public class PlateGlobalForceSummary
	{
		public PlateGlobalForceSummary(IPlateResult result)
		{
			MomentX = Range(result, PlateGlobalForce.MomentX);
			MomentY = Range(result, PlateGlobalForce.MomentY);
			MomentXY = Range(result, PlateGlobalForce.MomentXY);
			ShearX = Range(result, PlateGlobalForce.ShearX);
			ShearY = Range(result, PlateGlobalForce.ShearY);
		}

		public PlateGlobalForceSummary(IEnumerable<PlateGlobalForceSummary> summaries)
		{
			// The summaries are listed once because they are read for each of the five components.
			var list = summaries.ToList();
			// EnvelopeOrEmpty still yields a range when no summaries are given, so every property
			// is always set.
			MomentX = ResultRange.EnvelopeOrEmpty(list.Select(s => s.MomentX), PlateGlobalForce.MomentX.Unit());
			MomentY = ResultRange.EnvelopeOrEmpty(list.Select(s => s.MomentY), PlateGlobalForce.MomentY.Unit());
			MomentXY = ResultRange.EnvelopeOrEmpty(list.Select(s => s.MomentXY), PlateGlobalForce.MomentXY.Unit());
			ShearX = ResultRange.EnvelopeOrEmpty(list.Select(s => s.ShearX), PlateGlobalForce.ShearX.Unit());
			ShearY = ResultRange.EnvelopeOrEmpty(list.Select(s => s.ShearY), PlateGlobalForce.ShearY.Unit());
		}

		public ResultRange MomentX { get; }

		public ResultRange MomentY { get; }

		public ResultRange MomentXY { get; }

		public ResultRange ShearX { get; }

		public ResultRange ShearY { get; }

		/// <summary>
		/// Wrapping the one result in an array lets the same PlateExtremes.Range that serves plate
		/// collections serve a single plate, reading the component l[type] at each location.
		/// </summary>
		private static ResultRange Range(IPlateResult result, PlateGlobalForce type)
		{
			return PlateExtremes.Range(new[] { result }, l => l[type], type.Unit());
		}
	}
}
