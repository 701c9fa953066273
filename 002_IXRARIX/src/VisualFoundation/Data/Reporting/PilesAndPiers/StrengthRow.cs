/*
 * Holds one immutable report row of a pile or pier strength check: the source object, result case,
 * reference, demand, capacity, unity and details text. Rows compare equal when they share the same
 * source object, matching strings, and doubles judged equal by SubTable.Equ.
 */
using IXRARIX.Data;

namespace IXRARIX.VisualFoundation.Data.Reporting.PilesAndPiers
{
	public class StrengthRow : IRow
	{
		private readonly BaseData mData;
		private readonly string mResultCase;
		private readonly string mReference;
		private readonly double mDemand;
		private readonly double mCapacity;
		/// <summary>
		/// Stored as given, not derived here from demand and capacity.
		/// </summary>
		private readonly double mUnity;
		private readonly string mDetails;

		public BaseData Data
		{
			get { return mData; }
		}

		public string ResultCase
		{
			get { return mResultCase; }
		}

		public string Reference
		{
			get { return mReference; }
		}

		public double Demand
		{
			get { return mDemand; }
		}

		public double Capacity
		{
			get { return mCapacity; }
		}

		public double Unity
		{
			get { return mUnity; }
		}
		
		public string Details
		{
			get { return mDetails; }
		}

		public StrengthRow(BaseData data, string resultCase, string reference, double demand, double capacity, double unity, string details)
		{
			this.mData = data;
			this.mResultCase = resultCase;
			this.mReference = reference;
			this.mDemand = demand;
			this.mCapacity = capacity;
			this.mUnity = unity;
			this.mDetails = details;
		}

        /// <summary>
        /// Data is compared by object identity through the casts, so any overloaded == is bypassed.
        /// </summary>
        public override bool Equals(object obj)
        {
            StrengthRow other = obj as StrengthRow;
            return other != null
                && (object)Data == (object)other.Data
                && ResultCase == other.ResultCase
                && Reference == other.Reference
                && SubTable.Equ(Demand, other.Demand)
                && SubTable.Equ(Capacity, other.Capacity)
                && SubTable.Equ(Unity, other.Unity)
                && Details == other.Details
                ;
        }

        /// <summary>
        /// Every row returns the same hash, so equal rows always hash alike whatever SubTable.Equ
        /// accepts. The cost is that all rows fall into one hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
