// Stands in for the Unity engine: objects, components and the scene they live in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static Object Instantiate(Object original)
		{
			if (ReferenceEquals(original, null))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is GameObject go)
			{
				return go.Clone(null);
			}
			if (original is Component comp)
			{
				GameObject copy = comp.gameObject.Clone(null);
				return copy.components[comp.gameObject.components.IndexOf(comp)];
			}
			if (original is Material mat)
			{
				return new Material(mat);
			}
			return (Object)original.MemberwiseClone();
		}

		/// <summary>
		/// The rotation argument is ignored in this stub and only the position is applied, unlike
		/// Unity, which also sets the copy's rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null)
			{
				go.transform.position = position;
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
			{
				return;
			}
			Engine.pendingDestroy.Add(obj);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		private bool active = true;

		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			inScene = true;
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			active = value;
		}

		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : class
		{
			return components.OfType<T>().ToArray();
		}

		public Component AddComponent(string type)
		{
			Type found = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(type, false))
				.FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));
			if (found == null)
			{
				found = AppDomain.CurrentDomain.GetAssemblies()
					.Select(a => a.GetType("UnityEngine." + type, false))
					.FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));
			}
			return found == null ? null : AddComponent(found);
		}

		public Component AddComponent(Type type)
		{
			Component comp = (Component)Activator.CreateInstance(type, true);
			comp.gameObject = this;
			comp.bornTime = Time.time;
			components.Add(comp);
			if (comp is MonoBehaviour mb)
			{
				Engine.behaviours.Add(mb);
			}
			return comp;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// This stub matches only the whole name, unlike Unity, which treats a name containing '/'
		/// as a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}

		// A copy whose components are new instances with the original's public fields.
		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.active = active;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			copy.transform.position = transform.position;
			if (parent != null)
			{
				copy.transform.parent = parent;
			}
			foreach (Component c in components.Skip(1))
			{
				Component nc = copy.AddComponent(c.GetType());
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					object value = f.GetValue(c);
					f.SetValue(nc, value is Array arr ? arr.Clone() : value);
				}
				nc.CopyFrom(c);
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}

		internal void LeaveScene()
		{
			inScene = false;
			Engine.objects.Remove(this);
			foreach (Transform child in transform.children)
			{
				child.gameObject.LeaveScene();
			}
		}
	}

	public class Component : Object
	{
		internal float bornTime;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public GUIText guiText { get { return gameObject.guiText; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }

		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }

		// What a clone takes over beyond the public fields.
		internal virtual void CopyFrom(Component source)
		{
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>
		/// This stub writes the message to the console, unlike Unity, which sends it to the log the
		/// way Debug.Log does.
		/// </summary>
		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class Transform : Component
	{
		private Vector3 pos;
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// In this stub localScale and eulerAngles are plain fields, so setting them leaves the
		/// children untouched, unlike Unity, where scaling or rotating a parent also scales or
		/// rotates its children and moves them around it.
		/// </summary>
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 eulerAngles;

		// World position; the children move with it.
		public Vector3 position
		{
			get { return pos; }
			set
			{
				Vector3 delta = value - pos;
				pos = value;
				foreach (Transform child in children)
				{
					child.position += delta;
				}
			}
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}
}
