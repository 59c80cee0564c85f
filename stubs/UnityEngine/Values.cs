// Stand-in for the Unity engine, which can't be had here: its value types and static services, with
// only the members that the game's scripts and the host call.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 max => center + size * 0.5f;
		public Vector3 min => center - size * 0.5f;
	}

	public static class Mathf
	{
		public static float Clamp01(float t) => System.Math.Clamp(t, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Sin(float f) => (float)System.Math.Sin(f);
		public static float Cos(float f) => (float)System.Math.Cos(f);
		public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
		public static float Abs(float f) => System.Math.Abs(f);
		public static float Min(float a, float b) => System.Math.Min(a, b);
		public static float Repeat(float t, float length) => t - (float)System.Math.Floor(t / length) * length;
	}

	public static class Random
	{
		static System.Random rnd = new System.Random();
		public static float value => (float)rnd.NextDouble();
		public static float Range(float min, float max) => min + value * (max - min);
		public static int Range(int min, int max) => rnd.Next(min, max);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	/// <summary>
	/// Holds only the two keys the game reads; Unity's KeyCode has many more.
	/// </summary>
	public enum KeyCode
	{
		Space,
		Escape
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => PlayerLoop.down.Contains(key);
		public static bool GetKey(KeyCode key) => PlayerLoop.held.Contains(key);
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// These are fixed here as a built player in play mode; in Unity they report whether the
		/// game runs in the editor and whether it is playing.
		/// </summary>
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static void LoadLevel(string name) => PlayerLoop.pending = name;
		public static void Quit() => PlayerLoop.quit = true;
	}

	public static class Resources
	{
		// The game's art and sounds are missing: each is a blank asset that only has its name.
		public static T Load<T>(string path) where T : Object, new() => new T { name = path };
	}
}
