// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with Unity's life cycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull (Object o)
		{
			return ReferenceEquals (o, null) || o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			return an || bn ? an && bn : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return o is Object ? this == (Object)o : o == null && destroyed;
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().Name + ")";
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy (Object o)
		{
			EngineHost.QueueDestroy (o);
		}

		public static void DontDestroyOnLoad (Object o)
		{
			// Unity honours this call only for a root object or a component on one, and warns
			// otherwise; this stub instead marks the root of whatever object it is given as kept.
			GameObject go = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (go != null)
				go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return EngineHost.Clone (original, position, rotation);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeField = true;
		internal bool kept;
		internal bool asset;
		readonly Transform tf;

		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
		/// defined is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject (string name)
		{
			this.name = name;
			tf = new Transform ();
			tf.go = this;
			components.Add (tf);
			EngineHost.Register (this);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public bool activeSelf { get { return activeField; } }

		public bool activeInHierarchy {
			get { return !asset && !destroyed && activeField && (tf.parent == null || tf.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (value == activeField)
				return;
			bool was = activeInHierarchy;
			activeField = value;
			if (was != activeInHierarchy)
				EngineHost.ActivationChanged (this, !was);
		}

		public T GetComponent<T> () where T : class
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return c as T;
			return null;
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType (c) && !c.destroyed)
					return c;
			return null;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			c.go = this;
			components.Add (c);
			EngineHost.ComponentAdded (c);
			return c;
		}

		public void SendMessage (string methodName)
		{
			EngineHost.SendMessage (this, methodName);
		}

		/// <summary>Active scene objects only, in creation order.</summary>
		public static GameObject FindGameObjectWithTag (string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (GameObject go in EngineHost.Objects)
				if (go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Collider collider { get { return go.collider; } }

		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}

		public override string name {
			get { return go.name; }
			set { go.name = value; }
		}

		public T GetComponent<T> () where T : class
		{
			return go.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return go.GetComponent (type);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;
		internal bool awoken, started, live;

		public bool enabled {
			get { return enabledField; }
			set {
				if (value == enabledField)
					return;
				enabledField = value;
				EngineHost.EnabledChanged (this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return EngineHost.StartCoroutine (this, routine, null);
		}

		/// <summary>Starts the method by name, passing the value only where it takes one; as in Unity, a method
		/// that returns no IEnumerator can't be started.</summary>
		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			object result = null;
			MethodInfo m = EngineHost.Find (GetType (), methodName, value != null ? 1 : 0);
			if (m == null || m.ReturnType != typeof(IEnumerator) || !EngineHost.Call (this, methodName, value, value != null, out result))
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
			IEnumerator routine = result as IEnumerator;
			return routine == null ? null : EngineHost.StartCoroutine (this, routine, methodName);
		}

		public void StopCoroutine (string methodName)
		{
			EngineHost.StopCoroutines (this, methodName);
		}

		public void Invoke (string methodName, float time)
		{
			EngineHost.AddInvoke (this, methodName, time);
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	/// <summary>What StartCoroutine returns; yielding it waits until that coroutine ends.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitFor;
		internal float resumeAt;
		internal int frameYielded;
		internal bool yieldedAtEndOfFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public sealed class WaitForFixedUpdate
	{
	}

	/// <summary>Position and rotation compose through the parents; a parent's scale is not applied to its
	/// children.</summary>
	public sealed class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Transform parentTf;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation {
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 position {
			get { return parentTf == null ? localPos : parentTf.rotation * localPos + parentTf.position; }
			set { localPos = parentTf == null ? value : Quaternion.Inverse (parentTf.rotation) * (value - parentTf.position); }
		}

		public Quaternion rotation {
			get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
			set { localRot = parentTf == null ? value : Quaternion.Inverse (parentTf.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent { get { return parentTf; } }

		/// <summary>Every caller passes false: the local position and rotation are kept.</summary>
		public void SetParent (Transform newParent, bool worldPositionStays)
		{
			// The worldPositionStays argument is ignored, so the local position and rotation are
			// kept even when it is true; Unity would then change them so the world position and
			// rotation stay the same.
			if (parentTf != null)
				parentTf.children.Remove (this);
			parentTf = newParent;
			if (newParent != null)
				newParent.children.Add (this);
		}

		public Transform root { get { return parentTf == null ? this : parentTf.root; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public IEnumerator GetEnumerator ()
		{
			return new List<Transform> (children).GetEnumerator ();
		}

		public void Translate (Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Translate (float x, float y, float z)
		{
			Translate (new Vector3 (x, y, z));
		}

		public void LookAt (Transform target)
		{
			LookAt (target.position);
		}

		public void LookAt (Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-9f)
				rotation = Quaternion.LookRotation (dir);
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
