// Engine stand-in: immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, Event). Nothing is drawn; controls return their given state.
namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		public EventType type { get; set; } = EventType.Layout;
		public static Event current { get; set; } = new Event();
	}

	public class GUIContent
	{
		internal string m_text;
		public GUIContent(string text) { m_text = text; }
		public GUIContent(string text, string tooltip) { m_text = text; }
	}

	public class GUIStyle
	{
		// A stand-in metric: 7 by 16 pixels per character.
		public Vector2 CalcSize(GUIContent content)
		{
			string t = content != null && content.m_text != null ? content.m_text : "";
			int lines = 1, longest = 0, cur = 0;
			foreach (char c in t) { if (c == '\n') { lines++; cur = 0; } else if (++cur > longest) longest = cur; }
			return new Vector2(longest * 7f, lines * 16f);
		}
	}

	public class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color { get; set; } = Color.white;
		public static string tooltip { get; set; } = "";
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		/// <summary>
		/// Always false here; Unity returns true when the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static bool Toggle(Rect position, bool value, GUIContent content) { return value; }
		/// <summary>
		/// Never calls func and returns the rect unchanged; Unity calls the window function to draw
		/// the contents.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
		public static void DragWindow(Rect position) { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
	}
}
