// Stand-in for the Unity player loop, scenes and resources (Engine, SceneManager, Resources, Application,
// Time, Debug, Screen): a frame loop with a fixed delta time that runs the lifecycle, coroutines and tweens,
// builds each scene and prefab from a builder registered under its name, and loads the data files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> aRoot = new List<GameObject> ();
		static readonly List<MonoBehaviour> aBehaviour = new List<MonoBehaviour> ();
		static readonly List<Coroutine> aCoroutine = new List<Coroutine> ();
		static readonly List<Object> aDestroy = new List<Object> ();
		static readonly Dictionary<string, Action> hScene = new Dictionary<string, Action> ();
		static readonly Dictionary<string, Action<GameObject>> hPrefab = new Dictionary<string, Action<GameObject>> ();
		static readonly Dictionary<string, GameObject> hPrefabLoaded = new Dictionary<string, GameObject> ();
		static readonly Dictionary<string, MethodInfo> hMethod = new Dictionary<string, MethodInfo> ();
		static string sPendingScene;
		static int nBuild;
		internal static bool bBuildingPrefab;

		// folder holding data/*.json for Resources.Load
		public static string resourcesPath = string.Empty;
		// exceptions thrown by scripts and callbacks (each is also printed)
		public static readonly List<Exception> exceptions = new List<Exception> ();
		// called with the scene's name once it is built
		public static event Action<string> sceneLoaded;

		public static void RegisterScene (string sName, Action fBuild)
		{
			hScene[sName] = fBuild;
		}

		public static void RegisterPrefab (string sPath, Action<GameObject> fBuild)
		{
			hPrefab[sPath] = fBuild;
		}

		public static bool IsPrefabRegistered (string sPath)
		{
			return hPrefab.ContainsKey (sPath);
		}

		public static IEnumerable<GameObject> Roots {
			get { return aRoot.Where (go => !go.bDestroyed).ToList (); }
		}

		internal static IEnumerable<GameObject> AllObjects ()
		{
			List<GameObject> a = new List<GameObject> ();
			foreach (GameObject go in Roots) {
				Collect (go, a);
			}
			return a;
		}

		static void Collect (GameObject go, List<GameObject> a)
		{
			a.Add (go);
			foreach (Transform t in go.transform.aChild) {
				Collect (t.owner, a);
			}
		}

		internal static void AddRoot (GameObject go)
		{
			if (!aRoot.Contains (go)) {
				aRoot.Add (go);
			}
		}

		internal static void RemoveRoot (GameObject go)
		{
			aRoot.Remove (go);
		}

		internal static void Added (Component c)
		{
			if (c is MonoBehaviour mb && !c.owner.bPrefab) {
				aBehaviour.Add (mb);
				if (nBuild == 0 && c.owner.activeInHierarchy) {
					Awake (mb);
				}
			}
		}

		static void Awake (MonoBehaviour mb)
		{
			mb.bAwoken = true;
			Call (mb, "Awake");
		}

		static void AwakeAll ()
		{
			foreach (MonoBehaviour mb in aBehaviour.ToList ()) {
				if (!mb.bAwoken && !mb.bDestroyed && mb.owner.activeInHierarchy) {
					Awake (mb);
				}
			}
		}

		// Calls a lifecycle method by name, as Unity does, printing what it throws
		internal static void Call (MonoBehaviour mb, string sMethod)
		{
			string sKey = mb.GetType ().FullName + ":" + sMethod;
			if (!hMethod.TryGetValue (sKey, out MethodInfo mi)) {
				for (Type t = mb.GetType (); t != null && mi == null; t = t.BaseType) {
					mi = t.GetMethod (sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				hMethod[sKey] = mi;
			}
			if (mi != null) {
				Catch (() => mi.Invoke (mb, null));
			}
		}

		internal static void Catch (Action f)
		{
			try {
				f ();
			} catch (Exception e) {
				Debug.LogException ((e is TargetInvocationException && e.InnerException != null) ? e.InnerException : e);
			}
		}

		internal static GameObject LoadPrefab (string sPath)
		{
			if (!hPrefabLoaded.TryGetValue (sPath, out GameObject go) && hPrefab.TryGetValue (sPath, out Action<GameObject> fBuild)) {
				bBuildingPrefab = true;
				try {
					go = new GameObject (sPath.Substring (sPath.LastIndexOf ('/') + 1));
					fBuild (go);
					go.fBuild = fBuild;
				} finally {
					bBuildingPrefab = false;
				}
				hPrefabLoaded[sPath] = go;
			}
			return go;
		}

		// A fresh copy of the prefab, made by its builder again
		internal static GameObject Instantiate (GameObject goPrefab, Vector3 v3Position, Quaternion qRotation)
		{
			if (goPrefab == null || goPrefab.fBuild == null) {
				throw new ArgumentException ("The Object you want to instantiate is null or not a prefab.");
			}
			nBuild++;
			GameObject go;
			try {
				go = new GameObject (goPrefab.name + "(Clone)");
				go.transform.localPosition = v3Position;
				go.transform.rotation = qRotation;
				goPrefab.fBuild (go);
			} finally {
				nBuild--;
			}
			if (nBuild == 0) {
				AwakeAll ();
			}
			return go;
		}

		internal static void Destroy (Object o)
		{
			if (o != null && !aDestroy.Contains (o)) {
				aDestroy.Add (o);
			}
		}

		static void DestroyNow (Object o)
		{
			if (ReferenceEquals (o, null) || o.bDestroyed) {
				return;
			}
			if (o is GameObject go) {
				foreach (Transform t in go.transform.aChild.ToList ()) {
					DestroyNow (t.owner);
				}
				foreach (Component c in go.aComponent.ToList ()) {
					DestroyNow (c);
				}
				if (go.transform.parent != null) {
					go.transform.parent.aChild.Remove (go.transform);
				}
				aRoot.Remove (go);
				go.bDestroyed = true;
			} else if (o is Component c) {
				if (c is MonoBehaviour mb) {
					if (mb.bAwoken) {
						Call (mb, "OnDestroy");
					}
					aBehaviour.Remove (mb);
				}
				c.bDestroyed = true;
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour mb, IEnumerator e)
		{
			Coroutine o = new Coroutine { oOwner = mb, oRoutine = e };
			aCoroutine.Add (o);
			return o;
		}

		internal static void LoadScene (string sName)
		{
			sPendingScene = sName;
		}

		// One frame: Start, Update, coroutines, tweens, then the destroys and the scene load of this frame
		public static void Frame ()
		{
			Time.time += Time.deltaTime;
			for (int nLoop = 0; nLoop < 10; nLoop++) {
				bool bAny = false;
				foreach (MonoBehaviour mb in aBehaviour.ToList ()) {
					if (mb.bDestroyed || !mb.owner.activeInHierarchy) {
						continue;
					}
					if (!mb.bAwoken) {
						Awake (mb);
					}
					if (!mb.bStarted && mb.enabled) {
						mb.bStarted = true;
						bAny = true;
						Call (mb, "Start");
					}
				}
				if (!bAny) {
					break;
				}
			}
			foreach (MonoBehaviour mb in aBehaviour.ToList ()) {
				if (mb.bStarted && !mb.bDestroyed && mb.enabled && mb.owner.activeInHierarchy) {
					Call (mb, "Update");
				}
			}
			foreach (Coroutine o in aCoroutine.ToList ()) {
				bool bGoing = false;
				if (!o.oOwner.bDestroyed) {
					// Only MoveNext is called and the yielded value is never read, so each
					// coroutine advances one step per frame whatever it yields; Unity waits on
					// WaitForSeconds, nested coroutines and the like.
					Catch (() => bGoing = o.oRoutine.MoveNext ());
				}
				if (!bGoing) {
					aCoroutine.Remove (o);
				}
			}
			DG.Tweening.DOTween.Update (Time.deltaTime);
			while (aDestroy.Count > 0) {
				Object o = aDestroy[0];
				aDestroy.RemoveAt (0);
				DestroyNow (o);
			}
			if (sPendingScene != null) {
				string sName = sPendingScene;
				sPendingScene = null;
				BuildScene (sName);
			}
		}

		static void BuildScene (string sName)
		{
			foreach (GameObject go in aRoot.ToList ()) {
				if (!go.bKeep) {
					DestroyNow (go);
				}
			}
			if (!hScene.TryGetValue (sName, out Action fBuild)) {
				Debug.LogException (new ArgumentException ("Scene '" + sName + "' couldn't be loaded because it has not been registered."));
				return;
			}
			nBuild++;
			try {
				Catch (fBuild);
			} finally {
				nBuild--;
			}
			AwakeAll ();
			if (sceneLoaded != null) {
				sceneLoaded (sName);
			}
		}

		// Runs the frames of that many seconds
		public static void Run (float fSeconds)
		{
			int n = (int)Math.Round (fSeconds / Time.deltaTime);
			for (int i = 0; i < n; i++) {
				Frame ();
			}
		}

		// Drops every object, tween, coroutine and pending load
		public static void Reset ()
		{
			foreach (GameObject go in aRoot.ToList ()) {
				DestroyNow (go);
			}
			aRoot.Clear ();
			aBehaviour.Clear ();
			aCoroutine.Clear ();
			aDestroy.Clear ();
			hPrefabLoaded.Clear ();
			exceptions.Clear ();
			sPendingScene = null;
			DG.Tweening.DOTween.KillAll ();
			AudioListener.volume = 1f;
			Time.time = 0f;
		}
	}

	public static class Time
	{
		public static float deltaTime {
			// A fixed 0.02 seconds every frame, unlike Unity, where deltaTime is the measured
			// length of the last frame.
			get { return 0.02f; }
		}

		public static float time { get; internal set; }
	}

	public static class Screen
	{
		public static int width {
			// Fixed at 1920 by 1080 in this stub; Unity reports the real window or display size.
			get { return 1920; }
		}

		public static int height {
			get { return 1080; }
		}
	}

	public static class Debug
	{
		public static void Log (object o)
		{
			Console.WriteLine (o);
		}

		public static void LogException (Exception e)
		{
			Engine.exceptions.Add (e);
			Console.WriteLine ("Exception: " + e);
		}
	}

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine (Path.GetTempPath (), "bjim");

		// no browser here: the address is printed
		public static void OpenURL (string sUrl)
		{
			Console.WriteLine ("OpenURL: " + sUrl);
		}
	}

	public static class Resources
	{
		public static Object Load (string sPath)
		{
			return Load<Object> (sPath);
		}

		public static T Load<T> (string sPath) where T : Object
		{
			if (typeof (T).IsAssignableFrom (typeof (GameObject)) && Engine.IsPrefabRegistered (sPath)) {
				return Engine.LoadPrefab (sPath) as T;
			}
			if (typeof (T) == typeof (AudioClip)) {
				// Any path gives a new clip named after it, and nothing is checked; Unity's
				// Resources.Load returns null when no such asset exists.
				return new AudioClip { name = sPath } as T;
			}
			// Text is found only as a .json file under resourcesPath; Unity's TextAsset also loads
			// .txt, .csv and other text extensions.
			string sFile = Path.Combine (Engine.resourcesPath, sPath + ".json");
			if (typeof (T).IsAssignableFrom (typeof (TextAsset)) && File.Exists (sFile)) {
				return new TextAsset (File.ReadAllText (sFile)) as T;
			}
			return null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// at the end of the frame
		public static void LoadScene (string sName)
		{
			Engine.LoadScene (sName);
		}
	}
}
