namespace IXRARIX.Design.Plates.Concrete
{
	/// <summary>
	/// The figures of one slab flexure check: face and direction, strength reduction factor,
	/// effective depth, and the steel required by flexure (null when no steel can give the
	/// strength) and provided, per unit width.
	/// </summary>
	public sealed class FlexureDetails
	{
		public FlexureDetails(bool isPositiveMoment, bool isXDirection, double phi, double d, double? asFlexRequired, double asProvided)
		{
			IsPositiveMoment = isPositiveMoment;
			IsXDirection = isXDirection;
			Phi = phi;
			this.d = d;
			AsFlexRequired = asFlexRequired;
			AsProvided = asProvided;
		}

		public bool IsPositiveMoment { get; }
		public bool IsXDirection { get; }
		public double Phi { get; }
		public double d { get; }
		public double? AsFlexRequired { get; }
		public double AsProvided { get; }
	}
}
