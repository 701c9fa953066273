namespace IXRARIX.Design.Demands
{
	/// <summary>
	/// The result case a design demand comes from: its name and the tag of the analysed case.
	/// </summary>
	public class DemandParent
	{
		public DemandParent(string name, int resultCaseTag)
		{
			Name = name;
			ResultCaseTag = resultCaseTag;
		}

		public string Name { get; }

		public int ResultCaseTag { get; }
	}
}
