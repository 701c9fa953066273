namespace IXRARIX.Design.Results
{
	/// <summary>
	/// One line of the working that a design check shows in its report.
	/// </summary>
	public abstract class Detail
	{
		public abstract string Name { get; }

		public abstract string Display { get; }

		public override string ToString() => Display;
	}
}
