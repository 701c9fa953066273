namespace IXRARIX.Data.Report
{
	/// <summary>
	/// One generated cell: the text shown in the report and, for a number, the value it came
	/// from (NaN for text), which sorting and the extreme filter use.
	/// </summary>
	public class TableCell
	{
		internal static readonly TableCell Empty = new TableCell( "", double.NaN, false, "" );

		internal TableCell( string text, double value, bool isNumber, string tipText )
		{
			Text = text ?? "";
			Value = value;
			IsNumber = isNumber;
			TipText = tipText ?? "";
		}

		public string Text { get; }

		public double Value { get; }

		public bool IsNumber { get; }

		/// <summary>
		/// Text shown when the pointer rests on the cell; empty for none.
		/// </summary>
		public string TipText { get; }

		public override string ToString() => Text;
	}
}
