// Stand-in for Unity 3.x's engine (UnityEngine): objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && mDestroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!IsNull(obj))
				Engine.ScheduleDestroy(obj, Time.time + t);
		}

		// Copies the whole object tree with its components and their inspector values;
		// references inside the tree point at the copies.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only GameObject and Component originals work here: any other Object fails this cast,
			// while Unity can instantiate any Object, such as a material.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Engine.CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.AwakeTree(copy);
			return map[original];
		}

		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mAwoken;
		internal bool mInScene;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name) {
			this.name = name;
			Transform t = new Transform();
			t.mGameObject = this;
			mComponents.Add(t);
			Engine.Register(this);
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool active {
			get { return mActive; }
			set { Engine.SetActive(this, value); }
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.mChildren.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (mAwoken && mActive)
				Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return mComponents.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return mComponents.FirstOrDefault(c => c.GetType().Name == type); }

		// As in Unity, only components on active objects are found, depth first.
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) { return ComponentsInChildren(type).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return ComponentsInChildren(typeof(T)).Cast<T>().ToArray(); }

		internal IEnumerable<Component> ComponentsInChildren(Type type) {
			if (mActive) {
				foreach (Component c in mComponents)
					if (type.IsInstanceOfType(c))
						yield return c;
			}
			foreach (Transform child in transform.mChildren.ToArray())
				foreach (Component c in child.gameObject.ComponentsInChildren(type))
					yield return c;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) {
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour)
					Engine.Send(c, methodName, value);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			// A tag that no object has just gives an empty array in this stub, while Unity throws
			// when the tag is not defined in the tag manager.
			return Engine.sObjects.Where(g => g.mActive && !g.mDestroyed && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public bool CompareTag(string t) { return mGameObject.tag == t; }

		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return mGameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(); }

		public Collider collider { get { return mGameObject.collider; } }
		public Animation animation { get { return mGameObject.animation; } }
		public Rigidbody rigidbody { get { return mGameObject.rigidbody; } }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }

		// Engine components copy their own state when a tree is instantiated.
		internal virtual Component CloneFor(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.mGameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so changing it calls no OnEnable or OnDisable, which Unity calls
		/// when a behaviour's enabled property changes.
		/// </summary>
		public bool enabled = true;
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal string mName;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal float mWaitUntil;
		internal int mResumeFrame;
		internal AsyncOperation mWaitOp;
		internal Coroutine mWaitCo;
		internal bool mDone;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;

		public void Invoke(string methodName, float time) { Engine.sInvokes.Add(new Engine.Invocation(this, methodName, Time.time + time)); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName, value), methodName);
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine co in Engine.sCoroutines)
				if (co.mOwner == this && co.mName == methodName)
					co.mDone = true;
		}

	}
}
