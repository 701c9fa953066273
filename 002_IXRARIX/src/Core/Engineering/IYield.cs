namespace IXRARIX.Core.Engineering
{
	/// <summary>A material with a yield stress (internal units, ksi).</summary>
	public interface IYield
	{
		double Fy { get; }
	}
}
