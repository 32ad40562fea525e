// Engine stand-in: UnityEngine.Rect, a plain rectangle.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Rect r) { x = r.x; y = r.y; width = r.width; height = r.height; }
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}
}
