// Stand-in for the Unity engine, which can't be had here: the components and assets, with only the
// members that the game's scripts and the host call. Nothing is drawn or heard; the host prints them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Component
	{
		public float orthographicSize = 5;
		public float aspect = 1;
		public static Camera main => PlayerLoop.objects.Where(o => o.active).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;
		public void Clear() { vertices = null; uv = null; triangles = null; }
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material material;
		// Placeholder art is a unit square, so the bounds are the object's scale around its position.
		public Bounds bounds => new Bounds(transform.position, transform.localScale);
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color color) => colors[name] = color;
		public Color GetColor(string name) => colors.GetValueOrDefault(name);
	}

	public class Collider2D : Component
	{
		public bool isTrigger;
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

		public void Reset()
		{
			points = new[] { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
			isTrigger = false;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Rigidbody2D : Component
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Slider : Component
	{
		public float value;
	}
}
