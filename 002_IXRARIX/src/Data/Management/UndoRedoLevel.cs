namespace IXRARIX.Data.Management
{
	/// <summary>
	/// What an undoable command changes, and so how much of the analysis an undo keeps: a model
	/// step reruns everything, a design step keeps the analysis, a reporting step keeps the
	/// analysis and the design.
	/// </summary>
	public enum UndoRedoLevel
	{
		Model,
		Design,
		Reporting
	}
}
