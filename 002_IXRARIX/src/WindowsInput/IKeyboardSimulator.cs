using System.Collections.Generic;
using WindowsInput.Native;

namespace WindowsInput
{
    /// <summary>
    /// Define an set of methods to expose as a single named keyboard unit
    /// </summary>
    public interface IKeyboardSimulator
    {
        /// <summary>
        /// Allow natural application exension
        /// </summary>
        IMouseSimulator Mouse { get;  }

        /// <summary>
        /// Simulate a key down event
        /// </summary>
        /// <param name="keyCode">Virtual key code</param>
        IKeyboardSimulator  KeyDown(VirtualKeyCode keyCode);

        /// <summary>
        /// Simulate a key press event
        /// </summary>
        /// <param name="keyCode"></param>
        IKeyboardSimulator KeyPress(VirtualKeyCode keyCode);       

        /// <summary>
        /// Simulate key press events for multiple keys in sync
        /// </summary>
        /// <param name="keyCodes">keyCodes to press</param>
        IKeyboardSimulator KeyPress(params VirtualKeyCode[] keyCodes);               

        /// <summary>
        /// Simulate a key up event
        /// </summary>
        /// <param name="keyCode">Virtual key code</param>
		IKeyboardSimulator KeyUp(VirtualKeyCode keyCode);

        /// <summary>
        /// Simulate a key down, key up event sequence
        /// </summary>
        /// <remarks>
        /// This method is named KeyboardStroke instead of KeyStroke to avoid implying a mouse button can be simulated by this method. 
        /// </remarks>
        /// <param name="modifierKeyCodes">A list of modifier keys to press</param> 
        /// <param name="keyCodes">A list of keys to press (e.g Ctrl-C or Ctrl-A)</param>      
        IKeyboardSimulator ModifiedKeyStroke(IEnumerable<VirtualKeyCode> modifierKeyCodes, IEnumerable<VirtualKeyCode> keyCodes);

        /// <summary>
        /// Simulate a key down, key up event sequence
        /// </summary>
        /// <remarks>
        /// This method is named KeyboardStroke instead of KeyStroke to avoid implying a mouse button can be simulated by this method. 
        /// </remarks>
        /// <param name="modifierKeyCodes">A list of modifier keys to press</param> 
        /// <param name="key">A key to press (e.g. Ctrl-C or Ctrl-A)</param>      
        IKeyboardSimulator ModifiedKeyStroke(IEnumerable<VirtualKeyCode> modifierKeyCodes, VirtualKeyCode keyCode);

        /// <summary>
        /// Simulate a key down, key up event sequence
        /// </summary>
        /// <remarks>
        /// This method is named KeyboardStroke instead of KeyStroke to avoid implying a mouse button can be simulated by this method. 
        /// </remarks>
        /// <param name="modifierKey">A modifier key to press</param> 
        /// <param name="keyCodes">A list of key to press (e.g Ctrl-C or Ctrl-A)</param>      
        IKeyboardSimulator ModifiedKeyStroke(VirtualKeyCode modifierKey, IEnumerable<VirtualKeyCode> keyCodes);

        /// <summary>
        /// Simulate a key down, key up event sequence
        /// </summary>
        /// <remarks>
        /// This method is named KeyboardStroke instead of KeyStroke to avoid implying a mouse button can be simulated by this method. 
        /// </remarks>
        /// <param name="modifierKey">a modifier key to press</param> 
        /// <param name="keyCode">A key to press (e.g Ctrl-C or Ctrl-A)</param>      
        IKeyboardSimulator ModifiedKeyStroke(VirtualKeyCode modifierKeyCode, VirtualKeyCode keyCode);

        /// <summary>
        /// Simulate a sequence of key presses to represent text input.
        /// </summary>
        /// <param name="text">The text to simulate input</param>
        IKeyboardSimulator TextEntry(string text);

        /// <summary>
        /// Simluate a single key press that allows unicode characters to be sent. Can be used to input any character even if not on the keyboard.
        /// </summary>
        IKeyboardSimulator TextEntry(char character);

        /// <summary>
        /// Allow synthesized keys to propogate through the focused application.
        /// </summary>
        /// <param name="millsecondsTimeout">number of milliseconds to wait</param>
		IKeyboardSimulator Sleep(int millsecondsTimeout);

        /// <summary>
        /// Allow synthesized keys to propogate through the focused application.
        /// </summary>
        /// <param name="timeout">amount of time is wait</param>
		IKeyboardSimulator Sleep(System.TimeSpan timeout);
    }
}
