namespace IXRARIX.Data.Grids
{
	/// <summary>
	/// The spacings of the grid every project starts with, in internal units; the program sets
	/// its own at start-up.
	/// </summary>
	public static class PrePopulatedGrids
	{
		/// <summary>
		/// A spacing the program can change.
		/// </summary>
		public sealed class Spacing
		{
			public Spacing( double value )
			{
				DoubleValue = value;
			}

			public double DoubleValue { get; set; }
		}

		public static Spacing DefaultXSpacing { get; } = new Spacing( 12.0 );

		public static Spacing DefaultYSpacing { get; } = new Spacing( 12.0 );
	}
}
