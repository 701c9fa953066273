namespace IXRARIX.FEA.Model
{
	/// <summary>
	/// Whether a spring, member or support acts both ways or only while it pushes
	/// (CompressionOnly) or pulls (TensionOnly); a one-way element that would act the other way is
	/// taken out of the analysis.
	/// </summary>
	public enum OneWayAction
	{
		Normal,
		CompressionOnly,
		TensionOnly
	}
}
