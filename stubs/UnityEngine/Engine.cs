// Stand-in for the Unity player loop: the host runs frames, lifecycle calls, coroutines,
// tweens, trigger events, Instantiate/Destroy and scene lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<Component> components = new List<Component>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
		static HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();
		static bool started, inFrame;
		internal static double time;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Runs one frame of the given real length (scaled by Time.timeScale).</summary>
		public static void RunFrame(float seconds)
		{
			started = inFrame = true;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			Time.time = (float)time;
			Time.unscaledTime += seconds;
			Time.frameCount++;
			try
			{
				for (var pending = Pending(); pending.Count > 0; pending = Pending())
					foreach (var c in pending)
						if (!c.awakened && Live(c)) Awake(c);
				foreach (var c in components.ToList())
					if (c is Behaviour b && b.awakened && !b.started && b.enabled && Live(b))
					{
						b.started = true;
						if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
					}
				foreach (var c in components.ToList())
					if (c is Behaviour b && b.started && b.enabled && Live(b)) Call(b, "Update");
				foreach (var co in coroutines.ToList())
					if (!co.done && Time.frameCount >= co.resumeFrame && time + 1e-6 >= co.resumeTime && (co.waitFor == null || co.waitFor.done))
					{
						co.waitFor = null;
						Step(co);
					}
				coroutines.RemoveAll(co => co.done);
				DG.Tweening.DOTween.Update(Time.deltaTime);
				// Trigger events come at the end of the frame here, after Update, coroutines and
				// tweens; Unity sends OnTriggerEnter from its physics step, which runs before
				// Update.
				Triggers();
			}
			finally
			{
				inFrame = false;
				var due = destroyQueue.Where(d => d.time <= time + 1e-6).ToList();
				destroyQueue.RemoveAll(d => d.time <= time + 1e-6);
				foreach (var d in due) DestroyNow(d.obj);
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every MonoBehaviour of the scene.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (var c in components.ToList())
				if (c is MonoBehaviour && c.awakened && Live(c)) Call(c, "OnApplicationPause", paused);
		}

		/// <summary>Forgets every object and resets time, input and engine state.</summary>
		public static void Clear()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects = new List<GameObject>();
			components = new List<Component>();
			coroutines = new List<Coroutine>();
			destroyQueue.Clear();
			overlaps.Clear();
			DG.Tweening.DOTween.KillAll();
			Resources.cache.Clear();
			PlayerPrefs.Reload();
			started = inFrame = false;
			time = 0;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.unscaledTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Input.Reset();
		}

		/// <summary>Marks a GameObject (with its children) as an asset: no frames, not found, only instantiated.</summary>
		public static GameObject MakePrefab(GameObject prefab)
		{
			prefab.isAsset = true;
			return prefab;
		}

		static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset;
		static List<Component> Pending() => components.Where(c => !c.awakened && Live(c)).ToList();

		internal static void Register(Component c) => components.Add(c);

		internal static void Added(Component c)
		{
			// Before the first RunFrame, an added component's Awake waits for that frame in this
			// stub, whereas Unity calls Awake inside AddComponent when the object is active.
			if (started && Live(c)) Awake(c);
		}

		static void Awake(Component c)
		{
			c.awakened = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabled && Live(c)) Call(c, "OnEnable");
		}

		internal static List<(GameObject, bool)> ActiveStates(GameObject g)
		{
			var list = new List<(GameObject, bool)>();
			void Walk(Transform t)
			{
				list.Add((t.gameObject, t.gameObject.activeInHierarchy));
				foreach (var ch in t.children) Walk(ch);
			}
			Walk(g.transform);
			return list;
		}

		internal static void ApplyActiveChange(List<(GameObject g, bool was)> before)
		{
			foreach (var (g, was) in before)
			{
				if (g.destroyed || g.activeInHierarchy == was || g.IsAsset) continue;
				foreach (var c in g.components.ToList())
				{
					if (c.destroyed) continue;
					if (!was)
					{
						if (!c.awakened) { if (started) Awake(c); }
						else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
					}
					else if (c.awakened)
					{
						if (c is Behaviour b && b.enabled) Call(c, "OnDisable");
						StopCoroutines(co => co.owner == c);
					}
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out var m)) return m;
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				return methods[(type, name)] = m;
			}
		}

		internal static object Call(Component c, string name, object arg = null)
		{
			var m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void SendMessage(GameObject g, string name, object arg)
		{
			foreach (var c in g.components.ToList())
				if (c is MonoBehaviour && !c.destroyed) Call(c, name, arg);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				bool more;
				try { more = co.stack.Peek().MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.Stop(); return; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				object y = co.stack.Peek().Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.resumeFrame = Time.frameCount + 1;
				co.resumeTime = y is WaitForSeconds w ? time + w.seconds : double.NegativeInfinity;
				co.waitFor = y as Coroutine;
				if (co.waitFor != null && co.waitFor.done) { co.waitFor = null; continue; }
				return;
			}
			co.done = true;
			foreach (var w in coroutines.Where(w => w.waitFor == co && !w.done).ToList())
			{
				w.waitFor = null;
				Step(w);
			}
		}

		internal static void StopCoroutines(Func<Coroutine, bool> match)
		{
			foreach (var co in coroutines.ToList())
				if (!co.done && match(co)) co.Stop();
		}

		internal static IEnumerable<Object> Find(Type type)
		{
			if (type == typeof(GameObject))
				return objects.Where(g => !g.destroyed && g.activeInHierarchy && !g.IsAsset).ToList();
			return components.Where(c => type.IsInstanceOfType(c) && Live(c)).ToList();
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			// Outside RunFrame a zero delay destroys the object at once in this stub; Unity always
			// defers destruction until after the current Update loop.
			if (t > 0 || inFrame) destroyQueue.Add((obj, time + Math.Max(t, 0)));
			else DestroyNow(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy && !g.IsAsset) foreach (var (go, _) in ActiveStates(g)) Disable(go);
				foreach (var (go, _) in ActiveStates(g))
					foreach (var c in go.components.ToList()) Forget(c);
				g.transform.parent?.children.Remove(g.transform);
				foreach (var (go, _) in ActiveStates(g)) { go.destroyed = true; objects.Remove(go); }
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is Behaviour b && b.enabled && c.awakened && Live(c)) Call(c, "OnDisable");
				Forget(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Disable(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (var c in g.components.ToList())
				if (c is Behaviour b && b.enabled && c.awakened && !c.destroyed) Call(c, "OnDisable");
		}

		static void Forget(Component c)
		{
			if (c.destroyed) return;
			StopCoroutines(co => co.owner == c);
			if (c.awakened) Call(c, "OnDestroy");
			c.destroyed = true;
			components.Remove(c);
			DG.Tweening.DOTween.KillTarget(c);
		}

		static void Triggers()
		{
			var boxes = components.OfType<BoxCollider>().Where(b => b.enabled && Live(b)).Select(b => (b, box: b.WorldBounds())).ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var (a, ab) = boxes[i];
					var (b, bb) = boxes[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && BoxCollider.Overlap(ab, bb)) now.Add((a, b));
				}
			foreach (var (a, b) in now)
				if (!overlaps.Contains((a, b)))
				{
					SendTrigger(a, b);
					SendTrigger(b, a);
				}
			overlaps = now;
		}

		static void SendTrigger(Collider self, Collider other)
		{
			if (self.destroyed || !Live(self)) return;
			// Only enabled MonoBehaviours get OnTriggerEnter here, and no Rigidbody is needed on
			// either side; Unity also sends trigger events to disabled MonoBehaviours, requires a
			// Rigidbody on one collider, and sends OnTriggerStay and OnTriggerExit, which this
			// stub never sends.
			foreach (var c in self.gameObject.components.ToList())
				if (c is MonoBehaviour mb && mb.enabled && !c.destroyed) Call(c, "OnTriggerEnter", other);
		}

		internal static IEnumerable<BoxCollider> Colliders() => components.OfType<BoxCollider>().Where(b => b.enabled && Live(b)).ToList();

		internal static Object Instantiate(Object original)
		{
			GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
			if (source == null)
			{
				var copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			GameObject Build(GameObject src, Transform p)
			{
				var t = new Transform();
				var go = new GameObject(src.name, t) { active = src.active, layer = src.layer };
				map[src] = go;
				map[src.transform] = t;
				t.localPosition = src.transform.localPosition;
				t.localRotation = src.transform.localRotation;
				t.localScale = src.transform.localScale;
				if (p != null) t.SetParentRaw(p);
				foreach (var c in src.components)
				{
					if (c is Transform || c.destroyed) continue;
					var nc = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(nc);
					map[c] = nc;
					pairs.Add((c, nc));
				}
				foreach (var ch in src.transform.children) Build(ch.gameObject, t);
				return go;
			}
			var root = Build(source, null);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			root.transform.localScale = source.transform.lossyScale;
			foreach (var (c, nc) in pairs)
			{
				if (c is Behaviour b) ((Behaviour)nc).enabledRaw = b.enabled;
				CopyFields(c, nc, c.GetType(), map);
			}
			if (started && root.activeInHierarchy && !root.IsAsset)
				foreach (var (go, _) in ActiveStates(root))
					if (go.activeInHierarchy)
						foreach (var c in go.components.ToList())
							if (!c.awakened && !c.destroyed) Awake(c);
			return map[original];
		}

		static readonly object Skip = new object();

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || !engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					object v = CopyValue(f.GetValue(from), engine, map);
					if (v != Skip) f.SetValue(to, v);
				}
			}
		}

		static object CopyValue(object v, bool engine, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), engine, map); if (e != Skip) na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) { var x = CopyValue(e, engine, map); nl.Add(x == Skip ? null : x); }
				return nl;
			}
			if (v is IDictionary d && engine)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, engine, map);
				return nd;
			}
			bool own = t.Assembly != typeof(object).Assembly && !(v is Delegate);
			if (own && t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)
			{
				var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, t, map);
				return n;
			}
			return engine ? v : Skip;
		}
	}
}
