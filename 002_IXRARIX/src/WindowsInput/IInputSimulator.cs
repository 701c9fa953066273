namespace WindowsInput
{
	/// <summary>
	/// Provide access 
	/// </summary>
	public interface IInputSimulator
	{
		/// <summary>
		/// Exposes keyboard simulation
		/// </summary>
		IKeyboardSimulator Keyboard { get; }

		/// <summary>
		/// Exposes mouse simulation.
		/// </summary>
		IMouseSimulator Mouse { get;  }

		/// <summary>
		/// Exposes readonly keyboard and mouse current state
		/// </summary>
		IInputDeviceStateAdaptor InputDeviceState { get; }
	}
}
