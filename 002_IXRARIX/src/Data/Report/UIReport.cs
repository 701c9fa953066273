namespace IXRARIX.Data.Report
{
	/// <summary>
	/// A report or style in a report tree.
	/// </summary>
	public class UIReport
	{
		public UIReport( ITextReport report, bool isStyle )
		{
			Report = report;
			IsStyle = isStyle;
		}

		public ITextReport Report { get; }

		public bool IsStyle { get; }
	}
}
