// Stand-in for the Unity engine's built-in components (UnityEngine): transforms, cameras, renderers,
// text, animators, audio and sphere physics with triggers. Nothing is drawn or heard: a renderer keeps
// its material, an audio source whether it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		[NonSerialized] Transform up;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		/// <summary>Setting it keeps the world pose; null puts the object at the root.</summary>
		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				attach(value);
				position = p;
				rotation = r;
			}
		}

		internal void attach(Transform to)
		{
			up?.children.Remove(this);
			up = to;
			to?.children.Add(this);
		}

		public Vector3 position
		{
			get { return up is null ? localPosition : up.position + up.rotation * localPosition; }
			set { localPosition = up is null ? value : Quaternion.Inverse(up.rotation) * (value - up.position); }
		}

		public Quaternion rotation
		{
			get { return up is null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up is null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward => rotation * Vector3.forward;

		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) => position += rotation * translation;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public Color backgroundColor;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		/// <summary>Pixels per unit of sideways offset at a depth of one unit.</summary>
		float pixels => Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);

		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * new Vector3((position.x - Screen.width / 2f) / pixels, (position.y - Screen.height / 2f) / pixels, 1));

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width / 2f + local.x / local.z * pixels, Screen.height / 2f + local.y / local.z * pixels, local.z);
		}
	}

	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(string name) { this.name = name; }

		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, int> integers = new Dictionary<string, int>();
		HashSet<string> triggers = new HashSet<string>();

		public void SetTrigger(string name) => triggers.Add(name);
		public void ResetTrigger(string name) => triggers.Remove(name);
		/// <summary>For a trigger: whether it is set and not yet taken.</summary>
		public bool GetBool(string name) => triggers.Contains(name);
		public void SetInteger(string name, int value) => integers[name] = value;
		public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;
	}

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float time;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Here isPlaying stays true until Stop; in Unity it turns false once a clip that does not
		/// loop ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class Rigidbody : Component
	{
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignored.Add((layer1, layer2));
			ignored.Add((layer2, layer1));
		}

		static List<SphereCollider> colliders() => Object.FindObjectsOfType<SphereCollider>().Where(c => c.enabled).ToList();

		/// <summary>The nearest collider on the mask that the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			// Only enabled sphere colliders are tested here, while Unity's raycast tests colliders
			// of every shape.
			foreach (SphereCollider c in colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
			{
				Vector3 offset = ray.origin - c.transform.position;
				float b = Vector3.Dot(offset, ray.direction), outside = Vector3.Dot(offset, offset) - c.radius * c.radius;
				float distance = -b - (float)Math.Sqrt(Math.Max(0, b * b - outside));
				if (outside <= 0 || b * b < outside || distance < 0 || distance > maxDistance) continue;
				if (hitInfo.collider is null || distance < hitInfo.distance)
				{
					hitInfo = new RaycastHit { collider = c, distance = distance, point = ray.origin + ray.direction * distance };
				}
			}
			return !(hitInfo.collider is null);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Raycast(new Ray(start, end - start), out _, (end - start).magnitude, layerMask);

		/// <summary>
		/// Sends OnTriggerEnter, Stay and Exit to both objects of each overlapping pair of which one is
		/// a trigger, except within one object's own hierarchy and between layers that ignore each other.
		/// </summary>
		internal static void Step()
		{
			List<SphereCollider> all = colliders();
			var now = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					SphereCollider a = all[i], b = all[j];
					// A pair needs no Rigidbody here, unlike Unity, which sends trigger messages
					// only when at least one of the two objects has one; this stub also skips
					// pairs within one hierarchy.
					if ((a.isTrigger || b.isTrigger) && !ignored.Contains((a.gameObject.layer, b.gameObject.layer)) && !under(a.transform, b.transform) && !under(b.transform, a.transform)
						&& (a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
					{
						now.Add((a, b));
					}
				}
			}
			foreach (var pair in now)
			{
				string message = touching.Remove(pair) ? "OnTriggerStay" : "OnTriggerEnter";
				Engine.SendAll(pair.Item1.gameObject, message, pair.Item2);
				Engine.SendAll(pair.Item2.gameObject, message, pair.Item1);
			}
			foreach (var pair in touching)
			{
				Engine.SendAll(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
				Engine.SendAll(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
			}
			touching = now;
		}

		static bool under(Transform t, Transform ancestor)
		{
			for (; !(t is null); t = t.parent)
			{
				if (ReferenceEquals(t, ancestor)) return true;
			}
			return false;
		}
	}
}
