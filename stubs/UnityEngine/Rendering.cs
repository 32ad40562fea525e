// Engine stand-in: renderers, materials, textures and render settings. They are the renderer: only their members, values kept, nothing drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_material;
		public bool enabled { get; set; } = true;
		// Reading material makes this renderer's own copy of a shared one, as the engine does.
		public Material material
		{
			get { if (m_material != null && !ReferenceEquals(m_material.m_owner, this)) m_material = new Material(m_material) { m_owner = this }; return m_material; }
			set { m_material = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class Shader : Object
	{
		public static int globalMaximumLOD { get; set; } = int.MaxValue;
	}

	public class Material : Object
	{
		internal Renderer m_owner;
		/// <summary>
		/// The shader is not kept here, unlike Unity, where the new material renders with the
		/// shader it was given.
		/// </summary>
		public Material(Shader shader) { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; mainTextureScale = source.mainTextureScale; mainTextureOffset = source.mainTextureOffset; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Vector2 mainTextureOffset { get; set; }
		/// <summary>
		/// This keeps no value here, while Unity sets the named float property on the material's
		/// shader.
		/// </summary>
		public void SetFloat(string name, float value) { }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class RenderTexture : Texture { }
	public class Sprite : Object { }
	public class Font : Object { }
	public class Light : Behaviour { }

	public static class Graphics
	{
		/// <summary>
		/// This draws nothing here, while Unity renders source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float haloStrength { get; set; } = 0.5f;
		public static float flareStrength { get; set; } = 1f;
		public static float flareFadeSpeed { get; set; } = 3f;
		public static Material skybox { get; set; }
	}

	public static class QualitySettings
	{
		public static float lodBias { get; set; } = 1f;
	}
}
