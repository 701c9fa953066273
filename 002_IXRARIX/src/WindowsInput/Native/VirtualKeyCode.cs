namespace WindowsInput.Native
{
	/// <summary>
	/// Windows virtual key codes, as KEYBDINPUT.KeyCode takes them.
	/// </summary>
	public enum VirtualKeyCode : ushort
	{
		/// <summary>Left Alt.</summary>
		LMENU = 0xA4,
	}
}
