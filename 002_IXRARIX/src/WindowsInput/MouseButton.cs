namespace WindowsInput
{
    /// <summary>
    /// Simulation of button presses
    /// </summary>
    public enum MouseButton
    {
        /// <summary>
        /// Left most button
        /// </summary>
        LeftButton,

        /// <summary>
        /// In between button
        /// </summary>
        MiddleButton,

        /// <summary>
        /// Right most button
        /// </summary>
        RightButton
    }
}
