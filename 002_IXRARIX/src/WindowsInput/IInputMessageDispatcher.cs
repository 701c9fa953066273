using WindowsInput.Native;

namespace WindowsInput
{
	/// <summary>
	/// Defines the contract which is responsible for dispatching simulated events and ensuing that if any events are blocked 
	/// to provide useful feedback to the user about this.
	/// </summary>
	internal interface IInputMessageDispatcher
	{
		/// <summary>
		/// Dispatch the given events as a single batch. By dispatching as a single batch you help ensure that other events 
		/// cannot be interleaved by other event sources.
		/// If any events are blocked by another application, a simulated <see cref="VirtualKeyCode.LMENU"/> (which is mapped to Left Alt) key up/down is sent and then the events are resubmitted.
		/// </summary>
		/// <remarks>See this page for the limitations of SendInput http://msdn.microsoft.com/en-us/library/windows/desktop/ms646310(v=vs.85).aspx </remarks>
		void DispatchInput(INPUT[] inputs);
	}
}
