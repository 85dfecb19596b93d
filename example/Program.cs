// The console example: plays Unity's part for the game. It registers the layouts, loads the title scene and
// runs the frames, then takes typed commands from standard input, one a line:
//   click PATH        a touch on the object at PATH (ExecuteEvents' pointer click)
//   type PATH TEXT    puts TEXT into the InputField at PATH
//   wait SECONDS      runs the frames of that many seconds
//   show              prints the active texts that are not hidden (PATH: text; a text is hidden under a
//                     transparent CanvasGroup or when slid off the screen by a Paper), then the clickable
//                     buttons and toggles, active, enabled and interactable ([button] PATH)
//   quit              ends (so does the end of the input)
//   # …               a comment
// PATH is a full path from a root, as "/ui-canvas/menu/button-start"; where siblings share a name, show
// prints NAME[i] (the i-th active one, from 0) and click and type take it too.
// After each command, about half a second of frames runs so that its effects show.
// Saves go to the folder in the environment variable BJIM_DATA, else to "save" under the current folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public class Program
	{
		const float AFTER_COMMAND = 0.5f;

		public static int Main (string[] aArg)
		{
			Console.OutputEncoding = new UTF8Encoding (false);
			Console.InputEncoding = new UTF8Encoding (false);

			Engine.resourcesPath = Layouts.FindResources ();
			if (Engine.resourcesPath == string.Empty) {
				Console.WriteLine ("error: src/Assets/Resources not found above " + AppContext.BaseDirectory);
				return 1;
			}
			string sData = Environment.GetEnvironmentVariable ("BJIM_DATA");
			Application.persistentDataPath = Path.GetFullPath (string.IsNullOrEmpty (sData) ? Path.Combine (Directory.GetCurrentDirectory (), "save") : sData);
			Directory.CreateDirectory (Application.persistentDataPath);

			Layouts.Register ();
			Engine.sceneLoaded += (string sName) => Console.WriteLine ("scene: " + sName);

			SceneManager.LoadScene ("Resources/scene/title");
			Engine.Run (AFTER_COMMAND);

			bool bEcho = Console.IsInputRedirected;
			if (!bEcho) {
				Console.WriteLine ("commands: click PATH, type PATH TEXT, wait SECONDS, show, quit");
			}
			string sLine;
			while ((sLine = Console.ReadLine ()) != null) {
				sLine = sLine.Trim ();
				if (sLine == string.Empty || sLine.StartsWith ("#", StringComparison.Ordinal)) {
					continue;
				}
				if (bEcho) {
					Console.WriteLine ("> " + sLine);
				}
				if (!Command (sLine)) {
					break;
				}
				Engine.Run (AFTER_COMMAND);
			}
			return 0;
		}

		// Runs one command line; false for quit
		static bool Command (string sLine)
		{
			int nSpace = sLine.IndexOf (' ');
			string sCommand = (nSpace < 0) ? sLine : sLine.Substring (0, nSpace);
			string sRest = (nSpace < 0) ? string.Empty : sLine.Substring (nSpace + 1).Trim ();
			switch (sCommand) {
			case "quit":
				return false;
			case "click":
				Click (sRest);
				break;
			case "type":
				Type (sRest);
				break;
			case "wait":
				Wait (sRest);
				break;
			case "show":
				Show ();
				break;
			default:
				Console.WriteLine ("error: unknown command '" + sCommand + "' (click PATH, type PATH TEXT, wait SECONDS, show, quit)");
				break;
			}
			return true;
		}

		// click PATH: a touch through ExecuteEvents
		static void Click (string sPath)
		{
			GameObject go = Find (sPath);
			if (go == null) {
				Console.WriteLine ("error: no active object at '" + sPath + "'");
				return;
			}
			Selectable o = go.GetComponent<Selectable> ();
			if (o == null) {
				Console.WriteLine ("error: nothing to click at '" + sPath + "'");
				return;
			}
			if (!o.IsInteractable ()) {
				Console.WriteLine ("note: '" + sPath + "' takes no touch now");
			}
			ExecuteEvents.Execute (go, new PointerEventData (EventSystem.current), ExecuteEvents.pointerClickHandler);
		}

		// type PATH TEXT: the InputField's text
		static void Type (string sRest)
		{
			int nSpace = sRest.IndexOf (' ');
			string sPath = (nSpace < 0) ? sRest : sRest.Substring (0, nSpace);
			string sText = (nSpace < 0) ? string.Empty : sRest.Substring (nSpace + 1);
			GameObject go = Find (sPath);
			InputField o = (go == null) ? null : go.GetComponent<InputField> ();
			if (o == null) {
				Console.WriteLine ("error: no active InputField at '" + sPath + "'");
				return;
			}
			o.text = sText;
		}

		// wait SECONDS: runs the frames
		static void Wait (string sSeconds)
		{
			float f;
			if (!float.TryParse (sSeconds, NumberStyles.Float, CultureInfo.InvariantCulture, out f) || f < 0f) {
				Console.WriteLine ("error: wait takes a number of seconds, not '" + sSeconds + "'");
				return;
			}
			Engine.Run (f);
		}

		// show: the active texts and the clickable buttons and toggles of every root (the scene and gm-singleton)
		static void Show ()
		{
			List<string> aButton = new List<string> ();
			foreach (GameObject go in Engine.Roots.ToList ()) {
				if (go.activeInHierarchy) {
					Show (go, "/" + go.name, aButton);
				}
			}
			foreach (string s in aButton) {
				Console.WriteLine (s);
			}
		}

		static void Show (GameObject go, string sPath, List<string> aButton)
		{
			foreach (Text o in go.GetComponents<Text> ()) {
				if (o.enabled && !string.IsNullOrEmpty (o.text) && IsSeen (go)) {
					Console.WriteLine (sPath + ": " + o.text.Replace ("\r", "").Replace ("\n", "\\n"));
				}
			}
			foreach (Button o in go.GetComponents<Button> ()) {
				if (o.IsInteractable ()) {
					aButton.Add ("[button] " + sPath);
				}
			}
			foreach (Toggle o in go.GetComponents<Toggle> ()) {
				if (o.IsInteractable ()) {
					aButton.Add ("[button] " + sPath + " (toggle " + (o.isOn ? "on" : "off") + ")");
				}
			}
			foreach (InputField o in go.GetComponents<InputField> ()) {
				if (o.IsInteractable ()) {
					aButton.Add ("[input] " + sPath + " \"" + o.text + "\"");
				}
			}

			// NAME[i] where active siblings share a name
			List<GameObject> aChild = new List<GameObject> ();
			for (int i = 0; i < go.transform.childCount; i++) {
				GameObject goChild = go.transform.GetChild (i).gameObject;
				if (goChild.activeInHierarchy) {
					aChild.Add (goChild);
				}
			}
			foreach (GameObject goChild in aChild) {
				List<GameObject> aSame = aChild.Where (o => o.name == goChild.name).ToList ();
				string sName = (aSame.Count > 1) ? goChild.name + "[" + aSame.IndexOf (goChild) + "]" : goChild.name;
				Show (goChild, sPath + "/" + sName, aButton);
			}
		}

		// Not hidden as the game hides things: under a transparent CanvasGroup (a faded dialog or text), or
		// slid off the screen (a hidden Paper moves its children a screen's width aside)
		static bool IsSeen (GameObject go)
		{
			if (Math.Abs (go.transform.position.x) >= Screen.width) {
				return false;
			}
			for (Transform t = go.transform; t != null; t = t.parent) {
				CanvasGroup o = t.GetComponent<CanvasGroup> ();
				if (o != null && o.enabled && o.alpha < 0.01f) {
					return false;
				}
			}
			return true;
		}

		// The active object at PATH: GameObject.Find, or, with NAME[i] steps, the i-th active child of that name
		static GameObject Find (string sPath)
		{
			if (sPath == string.Empty) {
				return null;
			}
			if (sPath.IndexOf ('[') < 0) {
				return GameObject.Find (sPath);
			}
			string[] aStep = sPath.TrimStart ('/').Split ('/');
			IEnumerable<GameObject> aCandidate = Engine.Roots.Where (o => o.activeInHierarchy);
			GameObject go = null;
			foreach (string sStep in aStep) {
				string sName = sStep;
				int nIndex = 0;
				int nOpen = sStep.LastIndexOf ('[');
				if (nOpen > 0 && sStep.EndsWith ("]", StringComparison.Ordinal)) {
					if (!int.TryParse (sStep.Substring (nOpen + 1, sStep.Length - nOpen - 2), out nIndex)) {
						return null;
					}
					sName = sStep.Substring (0, nOpen);
				}
				go = aCandidate.Where (o => o.name == sName).Skip (nIndex).FirstOrDefault ();
				if (go == null) {
					return null;
				}
				List<GameObject> aChild = new List<GameObject> ();
				for (int i = 0; i < go.transform.childCount; i++) {
					GameObject goChild = go.transform.GetChild (i).gameObject;
					if (goChild.activeInHierarchy) {
						aChild.Add (goChild);
					}
				}
				aCandidate = aChild;
			}
			return go;
		}
	}
}
