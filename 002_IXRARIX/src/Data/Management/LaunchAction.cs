namespace IXRARIX.Data.Management
{
	/// <summary>
	/// What the program does after start-up: go on, or quit because it could not start.
	/// </summary>
	public enum LaunchAction
	{
		Normal,
		Exit
	}
}
