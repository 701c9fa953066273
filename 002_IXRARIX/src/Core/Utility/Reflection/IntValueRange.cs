namespace IXRARIX.Core.Utility.Reflection
{
	/// <summary>The values an int property accepts (both ends inclusive).</summary>
	public class IntValueRange
	{
		public IntValueRange(int minimum, int maximum, bool showSpinner)
		{
			Minimum = minimum;
			Maximum = maximum;
			ShowSpinner = showSpinner;
		}

		public int Minimum { get; }

		/// <summary>int.MaxValue when only a minimum is given.</summary>
		public int Maximum { get; }

		/// <summary>Whether the editor offers up and down buttons to step the value.</summary>
		public bool ShowSpinner { get; }
	}
}
