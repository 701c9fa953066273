using System.Threading;

namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// Base of every object of an analysis model: a name given by the product and an ID that no
	/// other object (of any kind) shares.
	/// </summary>
	public abstract class FEAObject
	{
		private static int sLastID;

		protected FEAObject(string productID)
		{
			ID = Interlocked.Increment(ref sLastID);
			ProductID = productID;
		}

		public int ID { get; }

		public string ProductID { get; set; }
	}
}
