using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using IXRARIX.Core.Units;

namespace IXRARIX.Design.Results
{
	/// <summary>
	/// The outcome of one limit state: demand against capacity (in Unit), their ratio, the code
	/// clause, the working shown in reports and any error or warning. Immutable.
	/// </summary>
	public sealed class CheckUnity
	{
		/// <summary>
		/// The ratio reported when a capacity is zero or negative while there is a demand.
		/// </summary>
		public const double FailedRatio = 10.0;

		private readonly double mDemand;
		private readonly double mCapacity;
		private readonly double mRatio;
		private readonly ETUnit mUnit;
		private readonly string mSpecReference;
		private readonly string mError;
		private readonly string mWarning;
		private readonly ImmutableList<Detail> mDetails;

		private CheckUnity(double demand, double capacity, double ratio, ETUnit unit, string specReference, string error, string warning, ImmutableList<Detail> details)
		{
			mDemand = demand;
			mCapacity = capacity;
			mRatio = ratio;
			mUnit = unit;
			mSpecReference = specReference;
			mError = error;
			mWarning = warning;
			mDetails = details;
		}

		/// <summary>
		/// A unity given as a bare ratio (demand = ratio, capacity = 1).
		/// </summary>
		public CheckUnity(double ratio, string specReference)
			: this(ratio, ETUnit.UNITLESS_UNIT, specReference, null)
		{
		}

		public CheckUnity(double ratio, ETUnit unit, string specReference, string error)
			: this(ratio, 1.0, ratio, unit, specReference, error, null, ImmutableList<Detail>.Empty)
		{
		}

		/// <summary>
		/// Demand over capacity; a capacity that is not positive gives FailedRatio for any demand
		/// above zero.
		/// </summary>
		public static CheckUnity FromDemand(double demand, double capacity, ETUnit unit, string specReference)
		{
			double ratio = capacity > 0 ? demand / capacity : (demand > 0 ? FailedRatio : 0.0);
			return new CheckUnity(demand, capacity, ratio, unit, specReference, null, null, ImmutableList<Detail>.Empty);
		}

		public double Demand => mDemand;
		public double Capacity => mCapacity;
		public double Ratio => mRatio;
		public ETUnit Unit => mUnit;
		public string SpecReference => mSpecReference;
		public string Error => mError;
		public string Warning => mWarning;
		public IReadOnlyList<Detail> Details => mDetails;

		public static implicit operator double(CheckUnity unity) => unity.mRatio;

		public CheckUnity WithDetail(string name, double value, ETUnit unit) => WithDetail(new PhysicalDetail(name, value, unit));

		public CheckUnity WithDetail(Detail detail) =>
			new CheckUnity(mDemand, mCapacity, mRatio, mUnit, mSpecReference, mError, mWarning, mDetails.Add(detail));

		public CheckUnity WithText(string text) => WithDetail(new TextDetail(text));

		/// <summary>
		/// A second warning is appended to the first on a new line.
		/// </summary>
		public CheckUnity WithWarning(string warning) =>
			new CheckUnity(mDemand, mCapacity, mRatio, mUnit, mSpecReference, mError, mWarning == null ? warning : mWarning + "\n" + warning, mDetails);

		/// <summary>
		/// An error makes the check fail: the ratio becomes at least FailedRatio.
		/// </summary>
		public CheckUnity WithError(string error) =>
			new CheckUnity(mDemand, mCapacity, System.Math.Max(mRatio, FailedRatio), mUnit, mSpecReference, mError == null ? error : mError + "\n" + error, mWarning, mDetails);

		/// <summary>
		/// The value of the first physical detail of that name, or null.
		/// </summary>
		public double? TryGetDetailValue(string name) =>
			mDetails.OfType<PhysicalDetail>().FirstOrDefault(d => d.Name == name)?.Value;

		public override string ToString() => mRatio.ToString("0.###") + " (" + mSpecReference + ")";
	}
}
