// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): a GameObject tree with components and Unity's lifecycle, run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException (string s) : base (s) { }
	}

	public class Object
	{
		string sName = string.Empty;
		internal bool bDestroyed;

		public virtual string name {
			get { return sName; }
			set { sName = value; }
		}

		public static bool operator == (Object a, Object b)
		{
			bool bNullA = ReferenceEquals (a, null) || a.bDestroyed;
			bool bNullB = ReferenceEquals (b, null) || b.bDestroyed;
			if (bNullA || bNullB) {
				return bNullA && bNullB;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object o)
		{
			return ReferenceEquals (this, o);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public static void Destroy (Object o)
		{
			Engine.Destroy (o);
		}

		public static T Instantiate<T> (T o) where T : Object
		{
			// Only a GameObject reaches Engine; a Component or any other Object is passed on as
			// null. Unity instead clones the component's whole GameObject and returns the copied
			// component.
			return (T)(Object)Engine.Instantiate (o as GameObject, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T> (T o, Vector3 v3Position, Quaternion qRotation) where T : Object
		{
			return (T)(Object)Engine.Instantiate (o as GameObject, v3Position, qRotation);
		}

		public static void DontDestroyOnLoad (Object o)
		{
			GameObject go = (o is Component c) ? c.gameObject : o as GameObject;
			// This stub marks the root of any object's hierarchy. Unity only warns and keeps
			// nothing when the object is not a root GameObject or a component on one.
			go.transform.root.gameObject.bKeep = true;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return (T)FindObjectOfType (typeof (T));
		}

		public static Object FindObjectOfType (Type oType)
		{
			foreach (GameObject go in Engine.AllObjects ()) {
				if (go.activeInHierarchy) {
					Component c = go.GetComponent (oType);
					if (c != null) {
						return c;
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> aComponent = new List<Component> ();
		internal bool bActive = true;
		internal bool bKeep;
		internal bool bPrefab;
		internal Action<GameObject> fBuild;

		public Transform transform { get; private set; }

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string sName)
		{
			name = sName;
			transform = new Transform ();
			transform.Attach (this);
			aComponent.Add (transform);
			bPrefab = Engine.bBuildingPrefab;
			if (!bPrefab) {
				Engine.AddRoot (this);
			}
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return bActive; }
		}

		public bool activeInHierarchy {
			get { return !bDestroyed && !bPrefab && bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool b)
		{
			bActive = b;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type oType)
		{
			Component c = (Component)Activator.CreateInstance (oType);
			c.Attach (this);
			aComponent.Add (c);
			Engine.Added (c);
			return c;
		}

		public T GetComponent<T> ()
		{
			return (T)(object)GetComponent (typeof (T));
		}

		public Component GetComponent (Type oType)
		{
			return aComponent.FirstOrDefault (c => !c.bDestroyed && oType.IsInstanceOfType (c));
		}

		public T[] GetComponents<T> ()
		{
			return aComponent.Where (c => !c.bDestroyed && c is T).Cast<T> ().ToArray ();
		}

		public T GetComponentInChildren<T> ()
		{
			Component c = GetComponent (typeof (T));
			if (c != null && activeInHierarchy) {
				return (T)(object)c;
			}
			for (int i = 0; i < transform.childCount; i++) {
				GameObject go = transform.GetChild (i).gameObject;
				if (go.activeInHierarchy) {
					T o = go.GetComponentInChildren<T> ();
					if (o != null) {
						return o;
					}
				}
			}
			return default (T);
		}

		// "/a/b" from a root; "a/b" or "name" from any active object
		public static GameObject Find (string sPath)
		{
			bool bAbsolute = sPath.StartsWith ("/");
			string[] aName = sPath.TrimStart ('/').Split ('/');
			IEnumerable<GameObject> aStart = bAbsolute ? Engine.Roots : Engine.AllObjects ();
			foreach (GameObject goStart in aStart) {
				if (goStart.name != aName[0] || !goStart.activeInHierarchy) {
					continue;
				}
				Transform t = goStart.transform;
				for (int i = 1; i < aName.Length && t != null; i++) {
					t = t.FindChild (aName[i], true);
				}
				if (t != null) {
					return t.gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		GameObject goOwner;

		internal void Attach (GameObject go)
		{
			goOwner = go;
		}

		public GameObject gameObject {
			get {
				if (bDestroyed) {
					throw new MissingReferenceException ("The object of type '" + GetType ().Name + "' has been destroyed but you are still trying to access it.");
				}
				return goOwner;
			}
		}

		internal GameObject owner {
			get { return goOwner; }
		}

		public override string name {
			get { return goOwner.name; }
			set { goOwner.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponents<T> ()
		{
			return gameObject.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return gameObject.GetComponentInChildren<T> ();
		}
	}

	public class Transform : Component
	{
		Transform tParent;
		internal readonly List<Transform> aChild = new List<Transform> ();

		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			// World position here is only the sum of local positions up the parents. Parent
			// rotation and scale are ignored, unlike Unity. For the same reason, SetParent keeps
			// only position and never rotation or scale.
			get { return (tParent == null) ? localPosition : tParent.position + localPosition; }
			set { localPosition = (tParent == null) ? value : value - tParent.position; }
		}

		public Transform parent {
			get { return tParent; }
			set { SetParent (value); }
		}

		public Transform root {
			get { return (tParent == null) ? this : tParent.root; }
		}

		public int childCount {
			get { return aChild.Count; }
		}

		public Transform GetChild (int i)
		{
			return aChild[i];
		}

		public void SetParent (Transform t)
		{
			SetParent (t, true);
		}

		public void SetParent (Transform t, bool bWorldPositionStays)
		{
			Vector3 v3 = position;
			if (tParent != null) {
				tParent.aChild.Remove (this);
			} else {
				Engine.RemoveRoot (owner);
			}
			tParent = t;
			if (t != null) {
				t.aChild.Add (this);
			} else if (!owner.bPrefab) {
				Engine.AddRoot (owner);
			}
			if (bWorldPositionStays) {
				position = v3;
			}
		}

		public Transform Find (string sPath)
		{
			Transform t = this;
			foreach (string sName in sPath.Split ('/')) {
				t = t.FindChild (sName, false);
				if (t == null) {
					return null;
				}
			}
			return t;
		}

		internal Transform FindChild (string sName, bool bActiveOnly)
		{
			return aChild.FirstOrDefault (t => t.name == sName && !t.bDestroyed && (!bActiveOnly || t.owner.activeInHierarchy));
		}

		public void Rotate (Vector3 v3)
		{
			// The angles are simply added to the stored Euler angles. Unity applies the turn as a
			// quaternion product in local space, which gives other results once more than one axis
			// is involved.
			rotation = Quaternion.Euler (rotation.eulerAngles + v3);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bAwoken;
		internal bool bStarted;

		public Coroutine StartCoroutine (IEnumerator e)
		{
			return Engine.StartCoroutine (this, e);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour oOwner;
		internal IEnumerator oRoutine;
	}
}
