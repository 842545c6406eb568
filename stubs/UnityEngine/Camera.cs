// Stands in for the Unity engine: the screen, the camera's projection, rays and colliders.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's screen, camera and raycasting. Screen's size and dpi are plain fields the
	/// host sets, and the camera turns by its Euler angles in Z, X, Y order. Every Collider here is
	/// a sphere, whereas Unity's colliders have many shapes.
	/// </summary>
	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static float dpi = 96f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public static Camera mainCamera { get { return main; } }

		private float Aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the view's height at distance 1 (perspective) or in all (orthographic).
		private float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0) * z;
		}

		// Local to world: rotation about Z, then X, then Y.
		private Vector3 Rotate(Vector3 v, bool inverse)
		{
			Vector3 e = transform.eulerAngles * (float)(Math.PI / 180.0);
			if (!inverse)
			{
				v = RotZ(v, e.z);
				v = RotX(v, e.x);
				return RotY(v, e.y);
			}
			v = RotY(v, -e.y);
			v = RotX(v, -e.x);
			return RotZ(v, -e.z);
		}

		private static Vector3 RotX(Vector3 v, float a)
		{
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			return new Vector3(v.x, c * v.y - s * v.z, s * v.y + c * v.z);
		}

		private static Vector3 RotY(Vector3 v, float a)
		{
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			return new Vector3(c * v.x + s * v.z, v.y, -s * v.x + c * v.z);
		}

		private static Vector3 RotZ(Vector3 v, float a)
		{
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			return new Vector3(c * v.x - s * v.y, s * v.x + c * v.y, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((v.x - 0.5f) * 2f * h * Aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + Rotate(local, false);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Rotate(w - transform.position, true);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (2f * h * Aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(s));
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = ScreenToViewportPoint(s);
			// Every ray starts at the camera's position, even for an orthographic camera, whose
			// rays in Unity run parallel, one from each pixel.
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(v.x, v.y, 1f)) - transform.position);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		// The nearest collider on the ray within maxDistance.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float best = maxDistance;
			foreach (Collider c in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>()))
			{
				Vector3 oc = ray.origin - c.transform.position;
				float b = Vector3.Dot(oc, ray.direction);
				float disc = b * b - (Vector3.Dot(oc, oc) - c.radius * c.radius);
				if (disc < 0f)
				{
					continue;
				}
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0f)
				{
					t = -b + (float)Math.Sqrt(disc);
				}
				if (t >= 0f && t <= best)
				{
					best = t;
					hit.collider = c;
					hit.point = ray.origin + ray.direction * t;
				}
			}
			return hit.collider != null;
		}
	}

	// A sphere of radius around its object.
	public class Collider : Component
	{
		public float radius = 0.5f;
	}

	// No physics simulation: it rests while its velocity is zero.
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public bool IsSleeping()
		{
			return velocity == Vector3.zero;
		}
	}
}
