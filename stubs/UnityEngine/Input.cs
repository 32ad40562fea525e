// Engine stand-in: Input, Touch and the touch keyboard. No device: no touches, no keys; taps reach the game as NGUI messages instead.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	// No on-screen keyboard here; the game only holds a reference to one.
	public class TouchScreenKeyboard { }
}
