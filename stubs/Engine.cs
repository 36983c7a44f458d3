// Stand-in for Unity 3.x's engine (UnityEngine): time, input, screen, application, debug output,
// and the engine's loop: messages, coroutines, invokes, triggers, destruction and level loading.
// Engine is the host's side: it registers the scenes, loads one, sets input and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// time is the frame count times a fixed 0.02 s, and deltaTime is always that 0.02 s;
		/// neither reads timeScale, so setting it to 0 pauses nothing here, unlike Unity, where
		/// both scale with timeScale and deltaTime follows the real length of the frame.
		/// </summary>
		public static float time { get; internal set; }
		public static float deltaTime { get { return Engine.DeltaTime; } }
		public static float timeScale = 1f;
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { None, Space, Return, Escape, KeypadPlus, KeypadMinus }

	public static class Input
	{
		internal static readonly HashSet<string> sHeld = new HashSet<string>(), sWasHeld = new HashSet<string>();
		internal static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();

		/// <summary>
		/// A button or axis name that the host never set simply reads as not held or as 0 here,
		/// whereas Unity throws an ArgumentException for a name that is not set up in the Input
		/// Manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return sHeld.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return sHeld.Contains(buttonName) && !sWasHeld.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !sHeld.Contains(buttonName) && sWasHeld.Contains(buttonName); }
		public static float GetAxis(string axisName) { float v; return sAxes.TryGetValue(axisName, out v) ? v : 0f; }
		public static bool GetKeyDown(KeyCode key) { return sKeys.Contains(key); }
		public static bool anyKey { get { return sHeld.Count > 0 || sKeys.Count > 0; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 and assignable by any code, while Unity's Screen.width and height
		/// are read-only and report the real window size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static bool showCursor = true;
		public static bool lockCursor;
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return Engine.sScenes[loadedLevel].Key; } }
		public static bool isWebPlayer { get { return Engine.WebPlayer; } }

		// The level loads at the end of the frame, as in Unity.
		public static void LoadLevel(int index) { Load(index, 0); }
		public static void LoadLevel(string name) { LoadLevel(Engine.sScenes.FindIndex(s => s.Key == name)); }
		// In the background: the level is there after one more frame.
		public static AsyncOperation LoadLevelAsync(string name) { return Load(Engine.sScenes.FindIndex(s => s.Key == name), 1); }
		public static AsyncOperation LoadLevelAsync(int index) { return Load(index, 1); }

		static AsyncOperation Load(int index, int frames) {
			// An index outside the registered scenes, including the -1 that an unknown name gives,
			// throws here; Unity instead logs an error and stays on the current level.
			if (index < 0 || index >= Engine.sScenes.Count)
				throw new ArgumentException("Level not in the build: " + index);
			Engine.sPendingLevel = index;
			Engine.sPendingFrame = Time.frameCount + frames;
			Engine.sPendingOp = new AsyncOperation();
			return Engine.sPendingOp;
		}

		/// <summary>
		/// Only sets a flag that makes Engine.Run skip its remaining frames; nothing is torn down
		/// and no OnApplicationQuit message is sent, unlike a Unity player quitting.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("[log] " + message); }
		public static void LogWarning(object message) { Engine.Print("[warning] " + message); }
		/// <summary>
		/// The Debug drawing calls do nothing here, while Unity draws the line in the Scene view
		/// for a frame.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) {}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) {}
		public static void DrawLine(Vector3 start, Vector3 end) {}
	}

	// Printed when the host asks for the gizmos.
	public static class Gizmos
	{
		public static Color color = Color.white;
		static void Draw(string what) { Engine.Print("[gizmo] " + what + " " + color); }
		public static void DrawLine(Vector3 from, Vector3 to) { Draw("line " + from + " -> " + to); }
		public static void DrawRay(Vector3 from, Vector3 direction) { Draw("ray " + from + " dir " + direction); }
		public static void DrawSphere(Vector3 center, float radius) { Draw("sphere " + center + " r " + radius); }
		public static void DrawWireSphere(Vector3 center, float radius) { Draw("wire sphere " + center + " r " + radius); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { Draw("wire cube " + center + " size " + size); }
	}

	public static class Engine
	{
		public const float DeltaTime = 0.02f;
		public static TextWriter Out = Console.Out;
		public static bool QuitRequested;
		public static bool WebPlayer;
		public static Exception LastException;

		internal static readonly List<KeyValuePair<string, Action>> sScenes = new List<KeyValuePair<string, Action>>();
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static List<Invocation> sInvokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> sDestroy = new List<KeyValuePair<Object, float>>();
		internal static HashSet<Tuple<Collider, Collider>> sTouching = new HashSet<Tuple<Collider, Collider>>();
		internal static List<GuiCall> sGui = new List<GuiCall>();
		internal static Vector2? sClick, sNextClick;
		internal static int sPendingLevel = -1, sPendingFrame;
		internal static AsyncOperation sPendingOp;
		static bool sBuilding;
		static int sFrame;
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> sMethods = new Dictionary<Tuple<Type, string>, MethodInfo>();

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public Invocation(MonoBehaviour o, string m, float t) { owner = o; method = m; time = t; }
		}

		// ---- the host's side ----

		public static void AddScene(string name, Action build) { sScenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void SetLayerName(int layer, string name) { LayerMask.sNames[layer] = name; }

		// Starts the program at a level: time from zero, no input; during frames use Application.LoadLevel.
		public static void LoadLevel(string name) {
			sFrame = 0;
			Time.time = 0;
			Time.frameCount = 0;
			Input.sHeld.Clear();
			Input.sWasHeld.Clear();
			Input.sAxes.Clear();
			QuitRequested = false;
			Application.LoadLevel(name);
			DoPendingLoad();
		}

		// A prefab: an object tree kept out of the scene, for Instantiate.
		public static GameObject MakePrefab(GameObject root) {
			foreach (GameObject g in Tree(root))
				Unregister(g);
			return root;
		}

		public static IList<GuiCall> Gui { get { return sGui; } }
		public static IEnumerable<GameObject> Objects { get { return sObjects.Where(g => !g.mDestroyed); } }

		public static void SetButton(string button, bool held) { if (held) Input.sHeld.Add(button); else Input.sHeld.Remove(button); }
		public static void SetAxis(string axis, float value) { Input.sAxes[axis] = value; }
		public static void PressKey(KeyCode key) { Input.sKeys.Add(key); }
		public static void Click(float x, float y) { sNextClick = new Vector2(x, y); }

		public static void Run(float seconds) {
			int frames = Math.Max(1, (int)Math.Round(seconds / DeltaTime));
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}

		// Calls OnDrawGizmos of the active objects once, and OnDrawGizmosSelected as if all were selected;
		// what they draw is printed.
		public static void DrawGizmos() {
			foreach (Behaviour b in ActiveBehaviours()) {
				Send(b, "OnDrawGizmos", null);
				Send(b, "OnDrawGizmosSelected", null);
			}
		}

		public static void Print(string line) { Out.WriteLine(line); }

		// One frame: Starts, triggers, Updates, coroutines and invokes, animations, GUI, destruction, level load.
		public static void Step() {
			sFrame++;
			Time.frameCount = sFrame;
			Time.time = (float)(sFrame * (double)DeltaTime);

			StartPending();
			UpdateTriggers();
			StartPending();

			foreach (MonoBehaviour b in ActiveBehaviours().OfType<MonoBehaviour>())
				if (b.enabled && b.mStarted && !b.mDestroyed && b.gameObject.mActive)
					Send(b, "Update", null);

			foreach (Coroutine co in sCoroutines.ToArray())
				if (!co.mDone && Ready(co))
					Advance(co);
			sCoroutines.RemoveAll(co => co.mDone);

			foreach (Invocation inv in sInvokes.Where(i => i.time <= Time.time).ToArray()) {
				sInvokes.Remove(inv);
				if (!inv.owner.mDestroyed)
					Send(inv.owner, inv.method, null);
			}

			foreach (Animation a in ActiveBehaviours().OfType<Animation>())
				a.Advance(DeltaTime);

			sGui = new List<GuiCall>();
			sClick = sNextClick;
			sNextClick = null;
			foreach (MonoBehaviour b in ActiveBehaviours().OfType<MonoBehaviour>())
				if (b.enabled && b.mStarted)
					Send(b, "OnGUI", null);
			sClick = null;

			foreach (var d in sDestroy.Where(d => d.Value <= Time.time).ToArray()) {
				sDestroy.Remove(d);
				DestroyNow(d.Key);
			}

			Input.sWasHeld.Clear();
			Input.sWasHeld.UnionWith(Input.sHeld);
			Input.sKeys.Clear();
			foreach (string axis in Input.sAxes.Keys.Where(k => k.StartsWith("Mouse")).ToArray())
				Input.sAxes[axis] = 0;

			DoPendingLoad();
		}

		// ---- the engine's inside ----

		// Start, before the first Update of each enabled behaviour on an active object.
		static void StartPending() {
			foreach (MonoBehaviour b in ActiveBehaviours().OfType<MonoBehaviour>())
				if (b.enabled && !b.mStarted && !b.mDestroyed) {
					b.mStarted = true;
					object r = Send(b, "Start", null);
					if (r is IEnumerator)
						StartCoroutine(b, (IEnumerator)r, null);
				}
		}

		static IEnumerable<Behaviour> ActiveBehaviours() {
			foreach (GameObject g in sObjects.ToArray())
				if (g.mActive && !g.mDestroyed)
					foreach (Component c in g.mComponents.ToArray())
						if (c is Behaviour)
							yield return (Behaviour)c;
		}

		static void DoPendingLoad() {
			if (sPendingLevel < 0 || sFrame < sPendingFrame)
				return;
			int level = sPendingLevel;
			AsyncOperation op = sPendingOp;
			sPendingLevel = -1;
			foreach (GameObject g in sObjects)
				MarkDestroyed(g);
			sObjects = new List<GameObject>();
			sCoroutines = new List<Coroutine>();
			sInvokes = new List<Invocation>();
			sDestroy.Clear();
			sTouching = new HashSet<Tuple<Collider, Collider>>();
			Application.loadedLevel = level;
			sBuilding = true;
			try {
				sScenes[level].Value();
			} finally {
				sBuilding = false;
			}
			foreach (GameObject g in sObjects.ToArray())
				if (ReferenceEquals(g.transform.parent, null))
					AwakeTree(g);
			op.isDone = true;
		}

		internal static void Register(GameObject g) {
			g.mInScene = true;
			sObjects.Add(g);
		}

		static void Unregister(GameObject g) {
			g.mInScene = false;
			sObjects.Remove(g);
		}

		static IEnumerable<GameObject> Tree(GameObject root) {
			yield return root;
			foreach (Transform child in root.transform.mChildren.ToArray())
				foreach (GameObject g in Tree(child.gameObject))
					yield return g;
		}

		// Awake for the active objects of a tree that is in the scene (all Awakes before any Start).
		internal static void AwakeTree(GameObject root) {
			if (sBuilding)
				return;
			foreach (GameObject g in Tree(root).ToArray())
				if (g.mActive && g.mInScene && !g.mAwoken)
					AwakeObject(g);
		}

		static void AwakeObject(GameObject g) {
			g.mAwoken = true;
			foreach (Component c in g.mComponents.ToArray())
				Awake(c);
		}

		internal static void Awake(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.mAwoken)
				return;
			b.mAwoken = true;
			Send(b, "Awake", null);
		}

		/// <summary>
		/// No OnEnable or OnDisable message is sent when the object is switched on or off, which
		/// Unity does send; turning an object off does stop the coroutines its scripts own, as in
		/// Unity.
		/// </summary>
		internal static void SetActive(GameObject g, bool value) {
			if (g.mActive == value)
				return;
			g.mActive = value;
			if (value) {
				if (g.mInScene && !g.mAwoken && !sBuilding)
					AwakeObject(g);
			} else {
				foreach (Coroutine co in sCoroutines)
					if (co.mOwner.gameObject == g)
						co.mDone = true;
			}
		}

		internal static void ScheduleDestroy(Object obj, float time) { sDestroy.Add(new KeyValuePair<Object, float>(obj, time)); }

		/// <summary>
		/// Destruction here sends no OnDisable or OnDestroy message, neither for Destroy nor when a
		/// level load clears the scene, whereas Unity sends both to the scripts of a destroyed
		/// object.
		/// </summary>
		static void DestroyNow(Object obj) {
			if (obj.mDestroyed)
				return;
			GameObject g = obj as GameObject;
			if (g != null) {
				g.transform.parent = null;
				foreach (GameObject d in Tree(g).ToArray()) {
					MarkDestroyed(d);
					Unregister(d);
				}
			} else if (obj is Component) {
				((Component)obj).gameObject.mComponents.Remove((Component)obj);
				obj.mDestroyed = true;
			} else {
				obj.mDestroyed = true;
			}
		}

		static void MarkDestroyed(GameObject g) {
			g.mDestroyed = true;
			foreach (Component c in g.mComponents)
				c.mDestroyed = true;
		}

		// Finds a message's method by name on the most derived class that has one, public or not.
		internal static object Send(Component target, string methodName, object arg) {
			Type type = target.GetType();
			var key = Tuple.Create(type, methodName);
			MethodInfo m;
			if (!sMethods.TryGetValue(key, out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
				sMethods[key] = m;
			}
			if (m == null)
				return null;
			try {
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				// As in Unity, a script's exception is printed and the frame goes on.
				LastException = e.InnerException;
				Print("[exception] " + type.Name + "." + methodName + ": " + e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name) {
			Coroutine co = new Coroutine { mOwner = owner, mName = name };
			if (routine == null)
				return co;
			co.mStack.Push(routine);
			sCoroutines.Add(co);
			Advance(co);
			return co;
		}

		static bool Ready(Coroutine co) {
			if (co.mOwner.mDestroyed) {
				co.mDone = true;
				return false;
			}
			if (co.mWaitOp != null)
				return co.mWaitOp.isDone;
			if (co.mWaitCo != null)
				return co.mWaitCo.mDone;
			return sFrame >= co.mResumeFrame && Time.time >= co.mWaitUntil - 1e-4f;
		}

		// Runs a coroutine to its next yield and reads what it waits for.
		static void Advance(Coroutine co) {
			co.mWaitOp = null;
			co.mWaitCo = null;
			while (co.mStack.Count > 0) {
				IEnumerator top = co.mStack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					LastException = e;
					Print("[exception] coroutine of " + co.mOwner.GetType().Name + ": " + e);
					co.mStack.Clear();
					break;
				}
				if (!more) {
					co.mStack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					co.mStack.Push((IEnumerator)y);
					continue;
				}
				co.mWaitUntil = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).mSeconds : 0;
				co.mResumeFrame = sFrame + 1;
				co.mWaitOp = y as AsyncOperation;
				co.mWaitCo = y as Coroutine;
				return;
			}
			co.mDone = true;
		}

		// Enter, Stay and Exit for each trigger and body that overlap, sent to both objects
		// and to the objects of their rigidbodies.
		static void UpdateTriggers() {
			Collider[] all = Collider.Active().ToArray();
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					Collider a = all[i], b = all[j];
					if ((!a.isTrigger && !b.isTrigger) || (!a.IsBody && !b.IsBody) || a.transform.root == b.transform.root
						|| !Physics.Collides(a.gameObject.layer, b.gameObject.layer) || !a.Overlaps(b))
						continue;
					var pair = Tuple.Create(a, b);
					now.Add(pair);
					TriggerMessage(sTouching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", a, b);
				}
			foreach (var gone in sTouching.Where(p => !now.Contains(p)))
				if (!gone.Item1.mDestroyed && !gone.Item2.mDestroyed && gone.Item1.gameObject.mActive && gone.Item2.gameObject.mActive)
					TriggerMessage("OnTriggerExit", gone.Item1, gone.Item2);
			sTouching = now;
		}

		static void TriggerMessage(string message, Collider a, Collider b) {
			Deliver(message, a, b);
			Deliver(message, b, a);
		}

		static void Deliver(string message, Collider to, Collider other) {
			var targets = new List<GameObject> { to.gameObject };
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
				targets.Add(body.gameObject);
			foreach (GameObject g in targets)
				foreach (Component c in g.mComponents.ToArray())
					if (c is MonoBehaviour && !c.mDestroyed)
						Send(c, message, other);
		}

		// Instantiate's copy of a tree: engine components copy their state, scripts their public fields;
		// references to objects inside the tree are pointed at the copies, lists and arrays are copied.
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			// Only public fields of scripts are carried over to the copy, so private fields marked
			// [SerializeField] start at their defaults in the clone, unlike Unity's Instantiate,
			// which copies those as well.
			GameObject copy = CopyObject(source, null, map);
			foreach (var pair in map.ToArray())
				if (pair.Value is MonoBehaviour)
					foreach (FieldInfo f in pair.Value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			return copy;
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			g.mActive = source.mActive;
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.parent = parent;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.mComponents.Skip(1)) {
				Component copy;
				if (c is MonoBehaviour) {
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.mGameObject = g;
					((Behaviour)copy).enabled = ((Behaviour)c).enabled;
				} else {
					copy = c.CloneFor(g);
				}
				g.mComponents.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.mChildren.ToArray())
				CopyObject(child.gameObject, g.transform, map);
			return g;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
				return map.ContainsKey(o) ? map[o] : o;
			Array array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
