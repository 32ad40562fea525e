// Engine stand-in: UnityEngine.Camera. Nothing is drawn; its settings are kept and the screen/world conversions are plain projection maths.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is drawn, so settings such as cullingMask and targetTexture are only stored, where
	/// Unity renders into that target.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }

		/// <summary>
		/// Always scaled by the screen's size, even with a targetTexture set, where Unity measures
		/// the rect against the target texture.
		/// </summary>
		Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		float aspect { get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }
		float tanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// world -> viewport (0..1 across the camera's rect, z = depth in front of the camera)
		Vector3 WorldToViewport(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic)
				return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
			float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3(l.x / (z * tanHalf * aspect) * 0.5f + 0.5f, l.y / (z * tanHalf) * 0.5f + 0.5f, l.z);
		}

		Vector3 ViewportToWorld(Vector3 v)
		{
			float hx = orthographic ? orthographicSize * aspect : tanHalf * aspect * v.z;
			float hy = orthographic ? orthographicSize : tanHalf * v.z;
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2f * hx, (v.y - 0.5f) * 2f * hy, v.z);
		}

		Vector3 ScreenToViewport(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (s.x - p.x) / p.width : 0f, p.height != 0f ? (s.y - p.y) / p.height : 0f, s.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewport(p);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorld(ScreenToViewport(s)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewport(s);
			Vector3 near = ViewportToWorld(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.rotation * Vector3.forward : near - transform.position);
		}
	}
}
