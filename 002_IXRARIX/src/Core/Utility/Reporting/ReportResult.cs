namespace IXRARIX.Core.Utility.Reporting
{
	/// <summary>One reported value: the property's display name and its value as displayed (with unit).</summary>
	public class ReportResult
	{
		public ReportResult(string name, string value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }

		public string Value { get; }
	}
}
