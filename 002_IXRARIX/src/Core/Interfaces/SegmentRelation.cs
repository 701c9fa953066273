namespace IXRARIX.Core.Interfaces
{
	/// <summary>
	/// How two segments lie to each other: on different lines, on one line without sharing a
	/// stretch, or on one line sharing a stretch of length.
	/// </summary>
	public enum SegmentRelation
	{
		NotCollinear,
		Collinear,
		Overlap
	}
}
