using System.Collections.Generic;
using System.Collections.Immutable;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Results
{
	/// <summary>
	/// A design strength worked out by a specification: the factored capacity, the strength
	/// reduction factor in it, the clause and the working.
	/// </summary>
	public sealed class Strength
	{
		private readonly ImmutableList<Detail> mDetails;

		public Strength(double capacity, double phi, string reference, IEnumerable<Detail> details)
		{
			Capacity = capacity;
			Phi = phi;
			Reference = reference;
			mDetails = details.ToImmutableList();
		}

		public double Capacity { get; }

		public double Phi { get; }

		public string Reference { get; }

		public IReadOnlyList<Detail> Details => mDetails;

		/// <summary>
		/// The unity of a demand against this strength, with its working.
		/// </summary>
		public CheckUnity Check(double demand, ETUnit unit)
		{
			var unity = CheckUnity.FromDemand(demand, Capacity, unit, Reference);
			foreach (var d in mDetails)
			{
				unity = unity.WithDetail(d);
			}
			return unity;
		}
	}
}
