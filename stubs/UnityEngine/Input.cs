// Engine stand-in: Input, Touch and the touch keyboard. No touches (taps reach the game as NGUI messages);
// the pointer is where the host puts it (EngineHost.MousePosition); a key that the host presses (EngineHost.PressKey) is down for one frame.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		public static Touch[] touches { get { return new Touch[0]; } }
		static KeyCode s_pressed, s_down;
		internal static void Press(KeyCode key) { s_pressed = key; }
		internal static void NextFrame() { s_down = s_pressed; s_pressed = KeyCode.None; }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == s_down; }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// No on-screen keyboard here; the game only holds a reference to one.
	public class TouchScreenKeyboard { }
}
