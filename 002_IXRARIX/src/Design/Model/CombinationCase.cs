using IXRARIX.Data.Load;

namespace IXRARIX.Design.Model
{
	/// <summary>
	/// One service case of a factored combination as design sees it: its ID, load source and
	/// factor.
	/// </summary>
	public sealed class CombinationCase
	{
		public CombinationCase(int serviceCaseID, LoadSource source, double factor)
		{
			ServiceCaseID = serviceCaseID;
			Source = source;
			Factor = factor;
		}

		public int ServiceCaseID { get; }

		public LoadSource Source { get; }

		public double Factor { get; }
	}
}
