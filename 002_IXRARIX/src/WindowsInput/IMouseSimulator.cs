namespace WindowsInput
{
	/// <summary>
	/// The mouse half of an input simulator, reached from the keyboard simulator.
	/// </summary>
	public interface IMouseSimulator
	{
	}
}
