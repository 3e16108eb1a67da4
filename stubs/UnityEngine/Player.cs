// Stand-in for the game engine player's runtime: the scene, lifecycle calls, coroutines, destroys, scene loads and Instantiate's copies. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int steppedFrame;
		internal double resumeAt;
		internal Coroutine waitingFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// The engine player's part: the host registers scene builders and calls Frame 30 times a second
	/// of game time.
	/// </summary>
	public static class Player
	{
		/// <summary>
		/// Every frame advances exactly this much game time, so runs repeat exactly; in Unity the
		/// step follows the real frame time.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		const float FixedStep = 0.02f;

		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static bool QuitRequested;
		public static int FrameCount { get { return frame; } }

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Component> all = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pending = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building, makingPrefab;
		static string sceneToLoad;
		static int frame, order;
		static double fixedTime;

		/// <summary>Clears the whole engine: every object, kept or not, time, input and the pending load.</summary>
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) {
				Remove(go);
			}
			roots.Clear();
			all.Clear();
			coroutines.Clear();
			pending.Clear();
			sceneToLoad = null;
			frame = 0;
			fixedTime = 0;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Application.loadedLevelName = "";
			Application.isLoadingLevel = false;
		}

		/// <summary>Builds a prefab: an object outside the scene that no lookup finds and that never wakes.</summary>
		public static GameObject Prefab(string name)
		{
			makingPrefab = true;
			try {
				return new GameObject(name);
			} finally {
				makingPrefab = false;
			}
		}

		public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

		internal static void Created(GameObject go)
		{
			if (!makingPrefab) {
				roots.Add(go);
			}
		}

		internal static void Added(Component c)
		{
			c.order = ++order;
			all.Add(c);
			if (!building && InScene(c.go) && c.go.activeInHierarchy) {
				Wake(c);
			}
		}

		public static bool InScene(GameObject go) { return !go.isDestroyed && roots.Contains(go.tr.root.go); }

		// ---- lookups ----

		internal static GameObject Find(string path)
		{
			bool anchored = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject root in roots.ToArray()) {
				GameObject found = FindUnder(root, parts, anchored);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		static GameObject FindUnder(GameObject go, string[] parts, bool anchored)
		{
			if (!go.selfActive) {
				return null;
			}
			if (go.name == parts[0]) {
				Transform t = go.tr;
				for (int i = 1; i < parts.Length && t != null; i++) {
					t = t.Find(parts[i]);
				}
				if (t != null && t.go.activeInHierarchy) {
					return t.go;
				}
			}
			if (anchored) {
				return null;
			}
			foreach (Transform child in go.tr.children.ToArray()) {
				GameObject found = FindUnder(child.go, parts, false);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The stub keeps no list of defined tags, so an unknown tag just gives an empty array;
		/// Unity throws a UnityException for a tag that is not defined.
		/// </summary>
		internal static GameObject[] FindAllWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) {
				CollectTag(root, tag, found);
			}
			return found.ToArray();
		}

		static void CollectTag(GameObject go, string tag, List<GameObject> found)
		{
			if (!go.selfActive) {
				return;
			}
			if (go.tag == tag) {
				found.Add(go);
			}
			foreach (Transform child in go.tr.children) {
				CollectTag(child.go, tag, found);
			}
		}

		// ---- hierarchy ----

		internal static void SetParent(Transform t, Transform parent)
		{
			Vector3 world = t.position;
			bool wasInScene = InScene(t.go);
			if (t.parentT != null) {
				t.parentT.children.Remove(t);
			} else {
				roots.Remove(t.go);
			}
			t.parentT = parent;
			if (parent != null) {
				parent.children.Add(t);
			} else if (wasInScene) {
				roots.Add(t.go);
			}
			t.position = world;
			if (!building && InScene(t.go) && t.go.activeInHierarchy) {
				WakeTree(t.go);
			}
		}

		/// <summary>
		/// Only wakes and coroutine stops follow from here: OnEnable and OnDisable, which Unity
		/// calls when a script's object turns active or inactive, are never called in this stub.
		/// </summary>
		internal static void SetActive(GameObject go, bool value)
		{
			if (go.selfActive == value) {
				return;
			}
			go.selfActive = value;
			if (!InScene(go)) {
				return;
			}
			if (value) {
				if (!building && go.activeInHierarchy) {
					WakeTree(go);
				}
			} else {
				foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) {
					StopCoroutines(mb);
				}
			}
		}

		static void WakeTree(GameObject go)
		{
			List<Component> sleeping = new List<Component>();
			foreach (Component c in go.GetComponentsInChildren<Component>()) {
				if (!c.awoken) {
					sleeping.Add(c);
				}
			}
			sleeping.Sort((a, b) => a.order.CompareTo(b.order));
			foreach (Component c in sleeping) {
				if (!c.awoken && !c.isDestroyed && c.go.activeInHierarchy) {
					Wake(c);
				}
			}
		}

		/// <summary>
		/// Awake alone is called, while Unity follows it with OnEnable on an enabled behaviour.
		/// </summary>
		static void Wake(Component c)
		{
			c.awoken = true;
			Call(c, "Awake");
		}

		// ---- destroy ----

		internal static void Destroy(Object o)
		{
			if ((object)o != null && !pending.Contains(o)) {
				pending.Add(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.isDestroyed) {
				return;
			}
			if (o is GameObject) {
				GameObject go = (GameObject)o;
				if (go.tr.parentT != null) {
					go.tr.parentT.children.Remove(go.tr);
				}
				Remove(go);
			} else if (o is Component && !(o is Transform)) {
				Component c = (Component)o;
				c.isDestroyed = true;
				c.go.components.Remove(c);
				if (c is MonoBehaviour) {
					StopCoroutines((MonoBehaviour)c);
				}
			} else if (!(o is Component)) {
				o.isDestroyed = true;
			}
		}

		/// <summary>
		/// Objects go without any OnDestroy call, while Unity calls OnDestroy on each destroyed
		/// behaviour that had woken.
		/// </summary>
		static void Remove(GameObject go)
		{
			roots.Remove(go);
			foreach (Transform child in go.tr.children.ToArray()) {
				Remove(child.go);
			}
			foreach (Component c in go.components) {
				c.isDestroyed = true;
				if (c is MonoBehaviour) {
					StopCoroutines((MonoBehaviour)c);
				}
			}
			go.isDestroyed = true;
		}

		internal static void Keep(Object o)
		{
			GameObject go = o is Component ? ((Component)o).go : o as GameObject;
			if (go != null) {
				go.tr.root.go.kept = true;
			}
		}

		// ---- scene loads ----

		internal static void RequestLoad(string name)
		{
			sceneToLoad = name;
			Application.isLoadingLevel = true;
		}

		/// <summary>Destroys the scene objects that are not kept, builds the named scene and wakes it.</summary>
		public static void LoadNow(string name)
		{
			Action builder;
			if (!Scenes.TryGetValue(name, out builder)) {
				Console.WriteLine("scene: no scene named " + name);
				Application.isLoadingLevel = false;
				return;
			}
			foreach (GameObject go in roots.ToArray()) {
				if (!go.kept) {
					Remove(go);
				}
			}
			all.RemoveAll(c => c.isDestroyed);
			Application.loadedLevelName = name;
			building = true;
			try {
				builder();
			} finally {
				building = false;
			}
			Console.WriteLine("scene: " + name);
			foreach (Component c in all.ToArray()) {
				if (!c.awoken && !c.isDestroyed && InScene(c.go) && c.go.activeInHierarchy) {
					Wake(c);
				}
			}
			Application.isLoadingLevel = false;
		}

		// ---- frames ----

		public static void Frame()
		{
			frame++;
			Time.Advance(FrameTime);
			Input.NextFrame();

			foreach (Component c in all.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !mb.started && Live(mb)) {
					mb.started = true;
					object result = Call(mb, "Start");
					if (result is IEnumerator) {
						StartCoroutine(mb, (IEnumerator)result);
					}
				}
			}

			fixedTime += Time.deltaTime;
			while (fixedTime >= FixedStep - 1e-6) {
				fixedTime -= FixedStep;
				CallAll("FixedUpdate");
			}
			CallAll("Update");

			foreach (Coroutine co in coroutines.ToArray()) {
				if (!co.done && co.steppedFrame < frame && Ready(co)) {
					Step(co);
				}
			}
			coroutines.RemoveAll(co => co.done);

			while (pending.Count > 0) {
				Object o = pending[0];
				pending.RemoveAt(0);
				DestroyNow(o);
			}
			all.RemoveAll(c => c.isDestroyed);

			if (sceneToLoad != null) {
				string name = sceneToLoad;
				sceneToLoad = null;
				LoadNow(name);
			}
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.isDestroyed && mb.enabled && mb.go.activeInHierarchy && InScene(mb.go);
		}

		static void CallAll(string method)
		{
			foreach (Component c in all.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.started && Live(mb) && Method(mb.GetType(), method, 0) != null) {
					Call(mb, method);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines) {
				if (co.owner == (object)owner) {
					co.done = true;
				}
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co.owner.isDestroyed || !co.owner.go.activeInHierarchy) {
				co.done = true;
				return false;
			}
			if (co.waitingFor != null) {
				return co.waitingFor.done;
			}
			return Time.timeAsDouble >= co.resumeAt - 1e-6;
		}

		static void Step(Coroutine co)
		{
			co.steppedFrame = frame;
			co.waitingFor = null;
			co.resumeAt = 0;
			bool more;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Report(e);
				more = false;
			}
			if (!more) {
				co.done = true;
				return;
			}
			object current = co.routine.Current;
			if (current is WaitForSeconds) {
				co.resumeAt = Time.timeAsDouble + ((WaitForSeconds)current).seconds;
			} else if (current is Coroutine) {
				co.waitingFor = (Coroutine)current;
			} else if (current is IEnumerator) {
				co.waitingFor = StartCoroutine(co.owner, (IEnumerator)current);
			}
		}

		// ---- calls by name ----

		static MethodInfo Method(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == argCount) {
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		static object Call(Component c, string name)
		{
			MethodInfo m = Method(c.GetType(), name, 0);
			return m == null ? null : Invoke(m, c, new object[0]);
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
			return null;
		}

		internal static void Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				MethodInfo m = Method(c.GetType(), name, value == null ? 0 : 1) ?? Method(c.GetType(), name, 1);
				if (m != null && !c.isDestroyed) {
					received = true;
					Invoke(m, c, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
				}
			}
			if (!received) {
				Console.WriteLine("error: SendMessage " + name + " has no receiver on " + go.name);
			}
		}

		public static void Report(Exception e)
		{
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Console.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		// ---- Instantiate ----

		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).go : original as GameObject;
			if (source == null) {
				throw new ArgumentException("Instantiate needs a GameObject or a Component");
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			bool wasPrefab = makingPrefab;
			makingPrefab = true;
			GameObject copy;
			try {
				copy = CopyTree(source, null, map, made);
			} finally {
				makingPrefab = wasPrefab;
			}
			copy.name = source.name + "(Clone)";
			copy.tr.localPosition = position ?? source.tr.position;
			copy.tr.rotation = rotation ?? source.tr.rotation;
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
				}
			}
			roots.Add(copy);
			foreach (Component c in made) {
				c.order = ++order;
				all.Add(c);
			}
			if (!building && copy.activeInHierarchy) {
				WakeTree(copy);
			}
			return original is Component ? map[original] : copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.selfActive = source.selfActive;
			copy.tr.localPosition = source.tr.localPosition;
			copy.tr.localScale = source.tr.localScale;
			copy.tr.rotation = source.tr.rotation;
			if (parent != null) {
				copy.tr.parentT = parent;
				parent.children.Add(copy.tr);
			}
			map[source] = copy;
			map[source.tr] = copy.tr;
			foreach (Component c in source.components) {
				if (c is Transform || c.isDestroyed) {
					continue;
				}
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(nc);
				made.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.tr.children) {
				CopyTree(child.go, copy.tr, map, made);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) {
						continue;
					}
					object value;
					if (CopyValue(f.GetValue(from), f.FieldType, map, out value)) {
						f.SetValue(to, value);
					}
				}
			}
		}

		static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2) || type == typeof(Vector3)
				|| type == typeof(Quaternion) || type == typeof(Color) || type == typeof(Color32)) {
				return true;
			}
			if (typeof(Object).IsAssignableFrom(type)) {
				Object mapped;
				if (value != null && map.TryGetValue((Object)value, out mapped)) {
					result = mapped;
				}
				return true;
			}
			if (type.IsArray && type.GetArrayRank() == 1) {
				Type element = type.GetElementType();
				if (!Serialisable(element)) {
					return false;
				}
				if (value == null) {
					return true;
				}
				Array source = (Array)value;
				Array copy = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++) {
					object item;
					CopyValue(source.GetValue(i), element, map, out item);
					copy.SetValue(item, i);
				}
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				Type element = type.GetGenericArguments()[0];
				if (!Serialisable(element)) {
					return false;
				}
				if (value == null) {
					return true;
				}
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object entry in (IList)value) {
					object item;
					CopyValue(entry, element, map, out item);
					copy.Add(item);
				}
				result = copy;
				return true;
			}
			if (SerialisableClass(type)) {
				if (value == null) {
					return true;
				}
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, type, map);
				result = copy;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only classes pass, so a field holding a [Serializable] struct of the game's own is not
		/// copied by Instantiate and stays as the new component's constructor left it; Unity copies
		/// such structs.
		/// </summary>
		static bool SerialisableClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(type) && (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}

		static bool Serialisable(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Vector2) || type == typeof(Vector3)
				|| type == typeof(Quaternion) || type == typeof(Color) || type == typeof(Color32)
				|| typeof(Object).IsAssignableFrom(type) || SerialisableClass(type);
		}
	}
}
