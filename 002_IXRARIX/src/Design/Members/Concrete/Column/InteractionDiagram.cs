namespace IXRARIX.Design.Members.Concrete.Column
{
	/// <summary>
	/// The interaction curves of a column section: about z and, for rectangles, about y.
	/// </summary>
	public sealed class InteractionDiagram
	{
		public InteractionDiagram(InteractionCurve aboutZ, InteractionCurve aboutY)
		{
			AboutZ = aboutZ;
			AboutY = aboutY;
		}

		public InteractionCurve AboutZ { get; }

		/// <summary>
		/// Null for round sections, whose curve is the same about every axis.
		/// </summary>
		public InteractionCurve AboutY { get; }
	}
}
