namespace IXRARIX.Data.Shapes
{
	public static class SectionExtensions
	{
		/// <summary>
		/// Solid or hollow circular sections.
		/// </summary>
		public static bool IsRound( this ISection section ) => section is ICircle || section is IPipe;

		public static bool IsRectangleOrSquare( this ISection section ) => section is IRectangle;
	}
}
