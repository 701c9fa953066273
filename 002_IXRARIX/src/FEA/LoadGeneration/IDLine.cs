namespace IXRARIX.FEA.LoadGeneration
{
	/// <summary>
	/// A line that area loads may span onto, tagged with the ID of the object it stands for.
	/// </summary>
	public class IDLine
	{
		public IDLine(int id)
		{
			ID = id;
		}

		public int ID { get; }
	}
}
