namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// The view the graphics window shows. Input and Physical are the model view under the names
	/// other screens use for it.
	/// </summary>
	public enum GraphicMode
	{
		Model,
		Results,
		Design,
		ReportView,
		MemberGraph,
		NodeGraph,
		InfluenceDiagram,
		Input = Model,
		Physical = Model
	}
}
