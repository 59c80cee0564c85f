// Stand-in for the Unity engine, which can't be had here: the scene objects, with only the members
// that the game's scripts and the host call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static void DontDestroyOnLoad(Object target)
		{
			((target as Component)?.gameObject ?? (GameObject)target).kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.objects.Where(o => o.active).SelectMany(o => o.components.Prepend<Object>(o)).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		public string tag;
		public Transform transform;
		public bool activeSelf = true;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			PlayerLoop.objects.Add(this);
		}

		internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T[] GetComponentsInChildren<T>() => PlayerLoop.objects.Where(o => o.IsUnder(transform)).SelectMany(o => o.components.OfType<T>()).ToArray();

		bool IsUnder(Transform root)
		{
			for (var t = transform; t != null; t = t.parent)
				if (t == root)
					return true;
			return false;
		}

		/// <summary>
		/// Does nothing when no component has the method; Unity logs an error when a message has no
		/// receiver.
		/// </summary>
		public void SendMessage(string method, object arg = null)
		{
			foreach (var c in components.ToList())
				PlayerLoop.Call(c, method, arg);
		}

		/// <summary>
		/// Matches the whole name only; Unity's Find also accepts a slash-separated path.
		/// </summary>
		public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.active && o.name == name);

		public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.objects.Where(o => o.active && o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;
		public Transform parent;

		public Vector3 position
		{
			// Adds the parent's position only; Unity also applies the parent's rotation and scale.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void Invoke(string method, float time) => PlayerLoop.invokes.Add((this, method, Time.time + time));
	}

	public class ExecuteInEditModeAttribute : System.Attribute
	{
	}
}
