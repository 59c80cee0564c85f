// Stand-in for the Unity engine, which can't be had here: the frame loop that Unity runs, called by
// the host one frame at a time. Messages are found by name, private ones too, as Unity does.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// The host's level builders, by level name.
		public static Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
		public static bool quit;
		internal static string pending;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static void Press(KeyCode key)
		{
			held.Add(key);
			down.Add(key);
		}

		public static void Release(KeyCode key) => held.Remove(key);

		// Drops every object, kept ones too, as a fresh start of the program.
		public static void Reset()
		{
			Drop(o => true);
			held.Clear();
			quit = false;
			Time.time = 0;
		}

		static void Drop(System.Func<GameObject, bool> which)
		{
			foreach (var o in objects.Where(which).ToList())
			{
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
				objects.Remove(o);
			}
			invokes.RemoveAll(i => i.target.destroyed);
			touching.Clear();
		}

		static IEnumerable<MonoBehaviour> Behaviours() => objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

		public static void Step(float dt)
		{
			if (pending != null)
			{
				Drop(o => !o.kept);
				Application.loadedLevelName = pending;
				pending = null;
				levels[Application.loadedLevelName]();
			}
			Time.time += dt;
			Time.deltaTime = dt;
			foreach (var b in Behaviours().Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start", null);
			}
			foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(i);
				Call(i.target, i.method, null);
			}
			foreach (var b in Behaviours().Where(b => b.started))
				if (b.gameObject.active && !b.destroyed)
					Call(b, "Update", null);
			Contacts();
			down.Clear();
		}

		internal static void Call(Component target, string method, object arg)
		{
			var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Exceptions from the method go straight to the caller and end the frame; Unity logs
			// them and goes on with the other scripts.
			m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
		}

		/// <summary>
		/// Finds trigger entries only, between a circle and a circle or an edge, and moves no body;
		/// Unity's 2D physics also sends stay and exit messages and lets gravity move a dynamic
		/// Rigidbody2D.
		/// </summary>
		static void Contacts()
		{
			var now = new HashSet<(Collider2D, Collider2D)>();
			var live = objects.Where(o => o.active).ToList();
			foreach (var body in live.Where(o => o.GetComponent<Rigidbody2D>() != null))
				foreach (var a in body.GetComponents<Collider2D>())
					foreach (var b in live.Where(o => o != body).SelectMany(o => o.GetComponents<Collider2D>()))
						if ((a.isTrigger || b.isTrigger) && Touch(a, b))
							now.Add((a, b));
			foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
			{
				a.gameObject.SendMessage("OnTriggerEnter2D", b);
				b.gameObject.SendMessage("OnTriggerEnter2D", a);
			}
			touching = now;
		}

		static bool Touch(Collider2D a, Collider2D b)
		{
			if (!(a is CircleCollider2D))
				(a, b) = (b, a);
			if (!(a is CircleCollider2D c))
				return false;
			var p = c.transform.position;
			var r = Radius(c);
			if (b is CircleCollider2D d)
			{
				var q = d.transform.position;
				return System.MathF.Sqrt((q.x - p.x) * (q.x - p.x) + (q.y - p.y) * (q.y - p.y)) < r + Radius(d);
			}
			// An edge's points are scaled by its object's localScale and placed at its position.
			var o = b.transform.position;
			var s = b.transform.localScale;
			var pts = ((EdgeCollider2D)b).points.Select(e => new Vector2(o.x + e.x * s.x, o.y + e.y * s.y)).ToArray();
			for (int i = 1; i < pts.Length; i++)
				if (Distance(p, pts[i - 1], pts[i]) < r)
					return true;
			return false;
		}

		static float Radius(CircleCollider2D c) => c.radius * System.Math.Max(System.Math.Abs(c.transform.localScale.x), System.Math.Abs(c.transform.localScale.y));

		static float Distance(Vector3 p, Vector2 a, Vector2 b)
		{
			float dx = b.x - a.x, dy = b.y - a.y, len = dx * dx + dy * dy;
			float t = len == 0 ? 0 : Mathf.Clamp01(((p.x - a.x) * dx + (p.y - a.y) * dy) / len);
			float x = a.x + t * dx - p.x, y = a.y + t * dy - p.y;
			return System.MathF.Sqrt(x * x + y * y);
		}
	}
}
