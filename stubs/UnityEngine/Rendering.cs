// Stand-in for the Unity engine (UnityEngine): the rendering types the game touches. Nothing is drawn: renderers,
// materials, textures, text meshes, lines and particle systems keep the values the game gives them; Gizmos record what a gizmo pass draws.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Find returns a new shader for any name, even one no shader has, while Unity returns null for
	/// a name it cannot find. Each call here also makes a new object, so two finds of the same name
	/// compare unequal.
	/// </summary>
	public class Shader : Object
	{
		/// <summary>Every built-in shader name is known.</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Sprite : Object { }
	public sealed class Font : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public int renderQueue = 2000;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; shader = source.shader; renderQueue = source.renderQueue; name = source.name; }
		/// <summary>
		/// Only "_Color" changes anything here, and SetTextureOffset ignores its arguments. Unity
		/// sets whatever material property is named.
		/// </summary>
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
		public void SetTextureOffset(string name, Vector2 value) { }
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		bool m_instanced;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		/// <summary>A mesh one unit across, placed by the transform.</summary>
		public Bounds bounds { get { return Bounds.InWorld(transform, new Bounds(Vector3.zero, Vector3.one)); } }
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value; m_instanced = false; } }
		public Material sharedMaterial { get { return m_Materials.FirstOrDefault(); } set { sharedMaterials = new[] { value }; } }

		/// <summary>As in Unity, reading the materials gives this renderer its own copies.</summary>
		public Material[] materials
		{
			get
			{
				if (!m_instanced) { m_Materials = m_Materials.Select(m => m == null ? null : new Material(m)).ToArray(); m_instanced = true; }
				return (Material[])m_Materials.Clone();
			}
			set { m_Materials = value; m_instanced = true; }
		}
		public Material material
		{
			get { return materials.FirstOrDefault(); }
			set { materials = new[] { value }; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Color startColor = Color.white, endColor = Color.white;
		public int positionCount = 2;
		Vector3[] m_positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= m_positions.Length) System.Array.Resize(ref m_positions, index + 1);
			m_positions[index] = position;
		}
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public Color color = Color.white;
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		/// <summary>
		/// The withChildren argument is ignored, so child particle systems are not played or
		/// stopped. In Unity, passing true also plays or stops them.
		/// </summary>
		public void Play(bool withChildren) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { isPlaying = false; }
	}

	public static class Gizmos
	{
		internal static readonly List<string> s_drawn = new List<string>();
		public static Color color { get; set; }
		static string At(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z); }
		static string Colour()
		{
			foreach (var named in new[] { ("red", Color.red), ("green", Color.green), ("blue", Color.blue), ("yellow", Color.yellow), ("white", Color.white) })
				if (named.Item2.r == color.r && named.Item2.g == color.g && named.Item2.b == color.b && named.Item2.a == color.a) return named.Item1;
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", color.r, color.g, color.b, color.a);
		}
		public static void DrawIcon(Vector3 center, string name) { s_drawn.Add("icon " + name + " at " + At(center)); }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { DrawIcon(center, name); }
		public static void DrawWireSphere(Vector3 center, float radius)
		{
			s_drawn.Add(string.Format(CultureInfo.InvariantCulture, "wire sphere at {0} radius {1:0.##} {2}", At(center), radius, Colour()));
		}
		public static void DrawWireCube(Vector3 center, Vector3 size) { s_drawn.Add("wire cube at " + At(center) + " size " + At(size) + " " + Colour()); }
		public static void DrawRay(Vector3 from, Vector3 direction) { s_drawn.Add("ray from " + At(from) + " along " + At(direction) + " " + Colour()); }
	}

	public static class QualitySettings
	{
		static int s_level = 3;
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = index; }
	}

	public static class ColorUtility
	{
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = Color.white;
			string hex = (htmlString ?? "").TrimStart('#');
			// Only a '#' followed by six or eight hex digits parses here. Unity also accepts #RGB
			// and #RGBA, and colour names without '#' such as red; all of these give false in this
			// stub.
			if (hex.Length == (htmlString ?? "").Length || hex.Length != 6 && hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			color = new Color((v >> 24 & 0xFF) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}
	}
}
