// Stand-in for UnityEngine's built-in components and assets: Camera, Physics/Ray/RaycastHit, Collider,
// BoxCollider, Material, MeshFilter, Renderer, MeshRenderer, ParticleSystem, Animator, AudioSource.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A plain pinhole camera looking along its transform's forward.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public int pixelWidth { get; set; } = 1080;
		public int pixelHeight { get; set; } = 1920;
		public static Camera main => (Camera)Engine.Find(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled);

		float Focal => pixelHeight / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Focal / p.z;
			return new Vector3(pixelWidth / 2f + p.x * f, pixelHeight / 2f + p.y * f, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position) =>
			new Ray(transform.position, transform.rotation * new Vector3(position.x - pixelWidth / 2f, position.y - pixelHeight / 2f, Focal));
	}

	public struct Ray
	{
		public Vector3 origin { get; }
		public Vector3 direction { get; }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider ? collider.transform : null;
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		/// <summary>Nearest BoxCollider (enabled, on an active object, in layerMask) the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			float best = maxDistance;
			foreach (var box in Engine.Colliders())
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float? d = box.Intersect(ray);
				if (d.HasValue && d.Value <= best)
				{
					best = d.Value;
					hitInfo = new RaycastHit { collider = box, distance = d.Value, point = ray.GetPoint(d.Value) };
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		Vector3[] Corners()
		{
			var corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1)));
			return corners;
		}

		internal (Vector3 min, Vector3 max) WorldBounds()
		{
			var c = Corners();
			return (new Vector3(c.Min(v => v.x), c.Min(v => v.y), c.Min(v => v.z)), new Vector3(c.Max(v => v.x), c.Max(v => v.y), c.Max(v => v.z)));
		}

		internal static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
			a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

		// Slab test in the box's own space; the ray parameter is the same there, so it is the world distance.
		internal float? Intersect(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float tmin = 0, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float h = Math.Abs(size[i]) / 2;
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < -h || o[i] > h) return null;
					continue;
				}
				float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			bool inside = Math.Abs(o.x) < size.x / 2 && Math.Abs(o.y) < size.y / 2 && Math.Abs(o.z) < size.z / 2;
			return tmin <= tmax && !inside ? tmin : null;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; floats = new Dictionary<string, float>(source.floats); }
		public float GetFloat(string property) => floats.TryGetValue(property, out float v) ? v : 0;
		public void SetFloat(string property, float value) => floats[property] = value;
		internal override Object CloneObject() => new Material(this);
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Behaviour
	{
		Material shared = new Material { name = "Default-Material" };
		[NonSerialized] bool own;
		public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
		/// <summary>As Unity: the first read makes this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!own && shared != null) { shared = Instantiate(shared); shared.name = shared.name.Replace("(Clone)", " (Instance)"); own = true; }
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		double started = double.NegativeInfinity;
		/// <summary>Length of one cycle in seconds (settable here; in Unity it is set in the main module).</summary>
		public float duration { get; set; } = 5;
		public bool isPlaying => Engine.time < started + duration;
		public void Play() => started = Engine.time;
	}

	/// <summary>
	/// Parameters plus plain clips: AddClip(name, length, events). The first clip added is the default state:
	/// it plays from the start each time the Animator becomes enabled (its object activated). A clip named
	/// like a parameter plays when SetBool(name, true) is called. A playing clip advances
	/// by scaled time each frame and, once past each event's time, calls that method by name on the
	/// MonoBehaviours of the Animator's GameObject.
	/// </summary>
	public class Animator : Behaviour
	{
		[Serializable]
		class Clip
		{
			public string name;
			public float length;
			public (float time, string eventName)[] events;
		}

		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		List<Clip> clips = new List<Clip>();
		Clip playing;
		float elapsed;
		int nextEvent;

		public void AddClip(string name, float length, params (float time, string eventName)[] events) =>
			clips.Add(new Clip { name = name, length = length, events = events.OrderBy(e => e.time).ToArray() });

		public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
		public void SetBool(string name, bool value)
		{
			bools[name] = value;
			if (value) Play(name);
		}

		void Play(string name)
		{
			var clip = clips.FirstOrDefault(c => c.name == name);
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
			playing = clip;
			elapsed = 0;
			nextEvent = 0;
		}

		void OnEnable()
		{
			if (clips.Count > 0) Play(clips[0].name);
		}

		void OnDisable() => playing = null;

		void Update()
		{
			if (playing == null) return;
			elapsed += Time.deltaTime;
			var clip = playing;
			while (playing == clip && nextEvent < clip.events.Length && clip.events[nextEvent].time <= elapsed + 1e-6f)
				Engine.SendMessage(gameObject, clip.events[nextEvent++].eventName, null);
			if (playing == clip && elapsed >= clip.length) playing = null;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		double started;
		int playFrame = -1;
		/// <summary>From Play until the clip's length has passed (a clip without length: that frame only).</summary>
		public bool isPlaying => playFrame >= 0 && (Time.frameCount == playFrame || Engine.time < started + (clip ? clip.length : 0));
		public void Play() { playFrame = Time.frameCount; started = Engine.time; }
	}
}
