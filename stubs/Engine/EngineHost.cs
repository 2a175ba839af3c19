// Stand-in for the Unity player's frame loop: what Unity does between the game's scripts and that Unity has no
// public name for. The host (and the tests) use it to step frames, press a key or tap for one frame, send the app to
// the background, build scenes through a hook and mark prefabs. The game's own code never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Builds the named scene; Application.LoadLevel calls it at the end of the frame.</summary>
		public static Action<string> SceneLoader;
		public static Action<string> LogSink = Console.WriteLine;
		public static bool QuitRequested;
		public static string LoadedLevel = "";
		public static int Frame;

		internal static readonly List<GameObject> Objects = new List<GameObject> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> ();
		static readonly List<Object> destroyQueue = new List<Object> ();
		static readonly HashSet<long> overlaps = new HashSet<long> ();
		static readonly List<GameObject> building = new List<GameObject> ();
		static int buildDepth;
		static string pendingLevel;
		static KeyCode? nextKeyUp;
		static Vector3? nextTap;

		/// <summary>Live scene objects, prefabs excluded.</summary>
		public static List<GameObject> SceneObjects { get { return new List<GameObject> (Objects); } }

		/// <summary>Destroys everything and starts again at time zero with prefs kept in memory only.</summary>
		public static void Reset ()
		{
			foreach (GameObject go in new List<GameObject> (Objects))
				DestroyNow (go);
			Objects.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			destroyQueue.Clear ();
			overlaps.Clear ();
			pendingLevel = null;
			nextKeyUp = null;
			nextTap = null;
			QuitRequested = false;
			Frame = 0;
			Time.Reset ();
			PlayerPrefs.Use (null);
		}

		/// <summary>Objects made between BeginBuild and EndBuild get Awake and OnEnable only at EndBuild, once their
		/// fields are set, as a scene's objects do.</summary>
		public static void BeginBuild ()
		{
			buildDepth++;
		}

		public static void EndBuild ()
		{
			if (--buildDepth > 0)
				return;
			List<GameObject> made = new List<GameObject> (building);
			building.Clear ();
			foreach (GameObject go in made)
				if (go.activeInHierarchy)
					foreach (Component c in new List<Component> (go.components))
						Activate (c as Behaviour);
		}

		/// <summary>Makes an object tree a prefab: out of the scene, with no life cycle, for Instantiate.</summary>
		public static T MakePrefab<T> (T root) where T : Object
		{
			GameObject go = root is Component ? ((Component)(Object)root).gameObject : root as GameObject;
			go.asset = true;
			Objects.Remove (go);
			building.Remove (go);
			foreach (Transform child in go.transform)
				MakePrefab (child.gameObject);
			return root;
		}

		public static void KeyUp (KeyCode key)
		{
			nextKeyUp = key;
		}

		public static void Tap (float x, float y)
		{
			nextTap = new Vector3 (x, y, 0);
		}

		/// <summary>The app going to the background (true) or coming back (false).</summary>
		public static void ApplicationPause (bool paused)
		{
			foreach (GameObject go in new List<GameObject> (Objects))
				foreach (Component c in new List<Component> (go.components))
					if (c is MonoBehaviour) {
						object r;
						Call (c, "OnApplicationPause", paused, true, out r);
					}
		}

		/// <summary>
		/// Of Unity's per-frame messages only Start and Update are sent here; unlike Unity, no
		/// FixedUpdate, LateUpdate or OnGUI runs, so code placed in those is never called.
		/// </summary>
		public static void Step (float dt)
		{
			Frame++;
			Time.Advance (dt);
			Input.keyUp = nextKeyUp;
			Input.mouseDown = nextTap.HasValue;
			if (nextTap.HasValue)
				Input.mousePosition = nextTap.Value;
			nextKeyUp = null;
			nextTap = null;

			Physics.Triggers (overlaps);
			foreach (Behaviour b in LiveBehaviours ())
				if (b.awoken && !b.started && b.enabledField && b.gameObject.activeInHierarchy) {
					b.started = true;
					Send (b, "Start");
				}
			foreach (Behaviour b in LiveBehaviours ())
				if (b.started && b.enabledField && b.gameObject.activeInHierarchy && !b.destroyed)
					Send (b, "Update");
			RunCoroutines (false);
			RunInvokes ();
			LeanTween.Tick ();
			RunCoroutines (true);
			foreach (Object o in new List<Object> (destroyQueue))
				DestroyNow (o);
			destroyQueue.Clear ();
			if (pendingLevel != null)
				LoadNow ();
			Input.keyUp = null;
			Input.mouseDown = false;
		}

		static List<Behaviour> LiveBehaviours ()
		{
			List<Behaviour> list = new List<Behaviour> ();
			foreach (GameObject go in new List<GameObject> (Objects))
				foreach (Component c in go.components)
					if (c is Behaviour)
						list.Add ((Behaviour)c);
			return list;
		}

		internal static void Log (string line)
		{
			LogSink (line);
		}

		internal static void Register (GameObject go)
		{
			Objects.Add (go);
			if (buildDepth > 0)
				building.Add (go);
		}

		internal static void ComponentAdded (Component c)
		{
			if (buildDepth == 0 && c.gameObject.activeInHierarchy)
				Activate (c as Behaviour);
		}

		static void Activate (Behaviour b)
		{
			if (b == null || b.destroyed || !b.gameObject.activeInHierarchy)
				return;
			if (!b.awoken) {
				b.awoken = true;
				Send (b, "Awake");
			}
			if (b.enabledField && b.gameObject.activeInHierarchy && !b.live) {
				b.live = true;
				Send (b, "OnEnable");
			}
		}

		static void Deactivate (Behaviour b)
		{
			if (b.live) {
				b.live = false;
				Send (b, "OnDisable");
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			if (buildDepth > 0 || !b.gameObject.activeInHierarchy)
				return;
			if (b.enabledField)
				Activate (b);
			else
				Deactivate (b);
		}

		/// <summary>Runs OnEnable (with Awake the first time) or OnDisable down the tree; deactivating stops the
		/// coroutines and invokes of the tree's behaviours.</summary>
		internal static void ActivationChanged (GameObject go, bool nowActive)
		{
			if (go.asset || (buildDepth > 0 && nowActive && building.Contains (go)))
				return;
			foreach (Component c in new List<Component> (go.components)) {
				if (!(c is Behaviour))
					continue;
				if (nowActive) {
					Activate ((Behaviour)c);
				} else {
					Deactivate ((Behaviour)c);
					if (c is MonoBehaviour) {
						StopCoroutines ((MonoBehaviour)c, null);
						CancelInvokes ((MonoBehaviour)c);
					}
				}
			}
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf && !child.destroyed)
					ActivationChanged (child.gameObject, nowActive);
		}

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		/// <summary>Looked up once per type, name and arity, since Start and Update are asked every frame.</summary>
		internal static MethodInfo Find (Type type, string name, int maxParams)
		{
			string key = type.FullName + "." + name + "/" + maxParams;
			MethodInfo found;
			if (methods.TryGetValue (key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters ().Length <= maxParams && found == null)
						found = m;
			return methods [key] = found;
		}

		/// <summary>Calls a method by name, private ones too; an exception is printed, as Unity does, and the
		/// frame goes on.</summary>
		internal static bool Call (Component c, string name, object value, bool hasValue, out object result)
		{
			result = null;
			MethodInfo m = Find (c.GetType (), name, hasValue ? 1 : 0);
			if (m == null)
				return false;
			try {
				result = m.Invoke (c, m.GetParameters ().Length == 1 ? new object[] { value } : null);
			} catch (TargetInvocationException e) {
				LogException (e.InnerException ?? e);
			}
			return true;
		}

		static void Send (Component c, string name)
		{
			object r;
			Call (c, name, null, false, out r);
		}

		internal static void LogException (Exception e)
		{
			Log (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void SendMessage (GameObject go, string name)
		{
			bool received = false;
			foreach (Component c in new List<Component> (go.components)) {
				object r;
				if (c is MonoBehaviour && Call (c, name, null, false, out r))
					received = true;
			}
			if (!received)
				Debug.LogError ("SendMessage " + name + " has no receiver!");
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = name };
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add (co);
			Advance (co, false);
			return co;
		}

		static void Advance (Coroutine co, bool atEndOfFrame)
		{
			bool more = false;
			try {
				more = co.routine.MoveNext ();
			} catch (Exception e) {
				LogException (e);
			}
			if (!more || co.done) {
				co.done = true;
				coroutines.Remove (co);
				return;
			}
			co.waitFor = co.routine.Current;
			co.frameYielded = Frame;
			co.yieldedAtEndOfFrame = atEndOfFrame;
			if (co.waitFor is WaitForSeconds)
				co.resumeAt = Time.time + ((WaitForSeconds)co.waitFor).seconds;
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine co in new List<Coroutine> (coroutines)) {
				if (co.done)
					continue;
				object w = co.waitFor;
				bool ready;
				// A yielded value other than those tested here resumes on the next frame, unlike
				// Unity, which keeps a coroutine waiting on a custom yield instruction such as
				// WaitUntil until it is satisfied.
				if (w is WaitForEndOfFrame)
					ready = endOfFrame && (co.frameYielded < Frame || !co.yieldedAtEndOfFrame);
				else if (endOfFrame || co.frameYielded >= Frame)
					ready = false;
				else if (w is WaitForSeconds)
					ready = Time.time >= co.resumeAt;
				else if (w is Coroutine)
					ready = ((Coroutine)w).done;
				else if (w is WWW)
					ready = ((WWW)w).isDone;
				else
					ready = true;
				if (ready)
					Advance (co, endOfFrame);
			}
		}

		internal static void StopCoroutines (MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in new List<Coroutine> (coroutines))
				if (co.owner == (object)owner && (name == null || co.methodName == name)) {
					co.done = true;
					coroutines.Remove (co);
				}
		}

		internal static void AddInvoke (MonoBehaviour owner, string name, float delay)
		{
			invokes.Add (new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>> (Time.time + delay, new KeyValuePair<MonoBehaviour, string> (owner, name)));
		}

		internal static void CancelInvokes (MonoBehaviour owner)
		{
			invokes.RemoveAll (i => i.Value.Key == (object)owner);
		}

		static void RunInvokes ()
		{
			List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> due = invokes.FindAll (i => i.Key <= Time.time);
			due.Sort ((a, b) => a.Key.CompareTo (b.Key));
			foreach (var i in due) {
				if (!invokes.Remove (i))
					continue;
				object r;
				MonoBehaviour owner = i.Value.Key;
				if (!Call (owner, i.Value.Value, null, false, out r))
					Debug.LogError ("Trying to Invoke method: " + owner.GetType ().Name + "." + i.Value.Value + " couldn't be called.");
			}
		}

		internal static void QueueDestroy (Object o)
		{
			if (!ReferenceEquals (o, null) && !destroyQueue.Contains (o))
				destroyQueue.Add (o);
		}

		static void DestroyNow (Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			if (go == null) {
				Component c = (Component)o;
				if (c is Behaviour && c.gameObject.activeInHierarchy)
					Deactivate ((Behaviour)c);
				EndComponent (c);
				c.gameObject.components.Remove (c);
				return;
			}
			if (go.activeInHierarchy)
				ActivationChanged (go, false);
			go.destroyed = true;
			foreach (Transform child in go.transform)
				DestroyNow (child.gameObject);
			foreach (Component c in new List<Component> (go.components))
				EndComponent (c);
			go.transform.SetParent (null, false);
			Objects.Remove (go);
		}

		static void EndComponent (Component c)
		{
			if (c is Behaviour && ((Behaviour)c).awoken)
				Send (c, "OnDestroy");
			if (c is MonoBehaviour) {
				StopCoroutines ((MonoBehaviour)c, null);
				CancelInvokes ((MonoBehaviour)c);
			}
			c.destroyed = true;
		}

		internal static void LoadLevel (string name)
		{
			pendingLevel = name;
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, then builds the scene through the hook.</summary>
		static void LoadNow ()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in new List<GameObject> (Objects))
				if (!go.transform.root.gameObject.kept)
					DestroyNow (go);
			overlaps.Clear ();
			LoadedLevel = name;
			Debug.Log ("Loaded level " + name);
			BeginBuild ();
			try {
				if (SceneLoader != null)
					SceneLoader (name);
			} finally {
				EndBuild ();
			}
		}

		/// <summary>Clones the object tree, copies public and [SerializeField] fields and points references
		/// inside the tree at the clones; the clones wake as scene objects do.</summary>
		internal static Object Clone (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			BeginBuild ();
			try {
				GameObject root = CloneTree (src, map);
				root.name = src.name + "(Clone)";
				root.transform.position = position;
				root.transform.rotation = rotation;
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyFields ((Component)pair.Key, (Component)pair.Value, map);
			} finally {
				EndBuild ();
			}
			return map [original];
		}

		static GameObject CloneTree (GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject (src.name);
			go.tag = src.tag;
			go.activeField = src.activeField;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map [src] = go;
			map [src.transform] = go.transform;
			foreach (Component c in src.components) {
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance (c.GetType (), true);
				copy.go = go;
				go.components.Add (copy);
				map [c] = copy;
			}
			foreach (Transform child in src.transform)
				CloneTree (child.gameObject, map).transform.SetParent (go.transform, false);
			return go;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour)
				((Behaviour)to).enabledField = ((Behaviour)from).enabledField;
			// Any public or [SerializeField] field is copied whatever its type, unlike Unity,
			// which leaves fields of types it cannot serialize, such as Dictionary, at their
			// initial values in the clone.
			for (Type t = from.GetType (); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined (typeof(SerializeField), false)) && !f.IsDefined (typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						f.SetValue (to, Remap (f.GetValue (from), map));
		}

		static object Remap (object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals (o, null))
				return map.ContainsKey (o) ? map [o] : o;
			Array a = value as Array;
			if (a != null && typeof(Object).IsAssignableFrom (a.GetType ().GetElementType ())) {
				Array copy = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++)
					copy.SetValue (Remap (a.GetValue (i), map), i);
				return copy;
			}
			// Arrays of non-Object elements, lists and other class instances reach the clone as
			// the very object the original holds, unlike Unity's Instantiate, which gives the
			// clone its own copies of serialized arrays, lists and serializable classes.
			return value;
		}
	}
}
