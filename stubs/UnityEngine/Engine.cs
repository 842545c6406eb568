// Stands in for the Unity engine: the frame loop that the host drives (host-facing, not a Unity API).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives frames for the host in place of Unity's player loop, in a simpler form. Frame calls
	/// Start, Update and OnGUI by reflection on a snapshot of the behaviours, so ones added during
	/// a frame first run in the next one. OnTriggerEnter fires when any two active colliders begin
	/// to overlap, with no Rigidbody or trigger flag needed, unlike Unity. Destroyed objects leave
	/// only at the frame's end.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Every object in the scene, in creation order.
		public static IReadOnlyList<GameObject> Objects { get { return objects; } }

		// Empties the scene, the registered resources, input, GUI state and time.
		public static void Reset()
		{
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			touching.Clear();
			Resources.registered.Clear();
			Input.Reset();
			GUI.Reset();
			Time.time = 0f;
			Application.quitRequested = false;
			PlayerPrefs.Reset();
		}

		// One frame: Start, Update, triggers, OnGUI, then the input edges end and destroyed objects leave.
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			MonoBehaviour[] list = behaviours.ToArray();
			foreach (MonoBehaviour b in list)
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in list)
			{
				if (b.started && Runs(b))
				{
					Call(b, "Update");
				}
			}
			Triggers();
			GUI.BeginFrame();
			foreach (MonoBehaviour b in list)
			{
				if (b.started && Runs(b))
				{
					Call(b, "OnGUI");
				}
			}
			Input.EndFrame();
			EndFrame();
		}

		// Runs frames for the given seconds (at least one).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
			for (int i = 0; i < frames && !Application.quitRequested; i++)
			{
				Frame();
			}
		}

		private static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy;
		}

		private static void Call(Component target, string name, params object[] args)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				Type[] types = args.Select(a => a.GetType()).ToArray();
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
				}
				methods[(type, name)] = method;
			}
			method?.Invoke(target, args);
		}

		// Two colliders that begin to overlap call OnTriggerEnter on the behaviours of both objects.
		private static void Triggers()
		{
			Collider[] colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>()).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
					{
						continue;
					}
					now.Add((a, b));
					if (touching.Contains((a, b)))
					{
						continue;
					}
					Enter(a, b);
					Enter(b, a);
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		private static void Enter(Collider self, Collider other)
		{
			if (pendingDestroy.Contains(self.gameObject) || pendingDestroy.Contains(other.gameObject))
			{
				return;
			}
			foreach (MonoBehaviour b in self.gameObject.GetComponents<MonoBehaviour>())
			{
				Call(b, "OnTriggerEnter", other);
			}
		}

		private static void EndFrame()
		{
			foreach (Object obj in pendingDestroy.ToArray())
			{
				if (obj is GameObject go)
				{
					DestroyNow(go);
				}
				else if (obj is Component c)
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
			}
			pendingDestroy.Clear();
		}

		private static void DestroyNow(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			go.transform.parent = null;
			go.LeaveScene();
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
			behaviours.RemoveAll(b => ReferenceEquals(b.gameObject, go));
		}
	}
}
