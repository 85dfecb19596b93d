// Plays the game as the example does: the example's layouts registered, a save folder of its own,
// scenes loaded through SceneManager, buttons clicked through ExecuteEvents, frames run.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Engine, Timeline and the singletons are static, so the assembly runs tests one at a time.
	/// </summary>
	public class Play : IDisposable
	{
		/// <summary>
		/// Each Play has its own save folder, which Dispose deletes, so saves never pass between
		/// tests.
		/// </summary>
		public readonly string sSave = Path.Combine (Path.GetTempPath (), "bjim-test-" + Guid.NewGuid ().ToString ("N"));

		// the last scene built
		public string sScene = string.Empty;

		public Play ()
		{
			Engine.sceneLoaded += Loaded;
			Engine.Reset ();
			Util.Timeline.ClearLink ();
			Application.persistentDataPath = sSave;
			Example.Layouts.Register ();
			// A fixed seed makes every random pick repeat from run to run.
			UnityEngine.Random.InitState (1);
		}

		void Loaded (string sName)
		{
			sScene = sName;
		}

		public static UserData User {
			get { return Util.SingletonMonoBehaviour<UserData>.Instance; }
		}

		public static Master Data {
			get { return Util.SingletonMonoBehaviour<Master>.Instance; }
		}

		// Loads Resources/scene/NAME and runs its frames
		public void Load (string sScene, float fWait = 2f)
		{
			SceneManager.LoadScene ("Resources/scene/" + sScene);
			Engine.Frame ();
			Engine.Run (fWait);
		}

		// A game past the prologue, with the tutorial ended, on the title
		public void NewGame ()
		{
			Load ("title", 0.1f);
			User.bPrologue = true;
			User.nTutorialState = -1;
		}

		// A unit hired as party-offer hires it
		public Game.Character Hire (string sName, string sSex = "female")
		{
			Game.Character oChar = Game.Character.Create (sName, sSex);
			User.aCharacter.Add (oChar);
			Game.Character.RefreshAll ();
			return oChar;
		}

		// A touch on the object at sPath, then the frames of fWait seconds
		public void Click (string sPath, float fWait = 1.5f)
		{
			GameObject go = GameObject.Find (sPath);
			// Fails with the path named, instead of a null reference inside ExecuteEvents.
			Assert.True (go != null, "no active object at " + sPath);
			ExecuteEvents.Execute (go, new PointerEventData (EventSystem.current), ExecuteEvents.pointerClickHandler);
			Engine.Run (fWait);
		}

		// OK on the dialog shown (either of its OK buttons)
		public void DialogOK ()
		{
			// A dialog shows either button-ok-1 or button-ok, and the first one found is clicked.
			Click (GameObject.Find ("/gm-singleton/modal-dialog/button-ok-1") != null ? "/gm-singleton/modal-dialog/button-ok-1" : "/gm-singleton/modal-dialog/button-ok");
		}

		public string DialogText ()
		{
			return Text ("/gm-singleton/modal-dialog/paper-text/text");
		}

		public string Text (string sPath)
		{
			// A missing path ends in a NullReferenceException.
			return GameObject.Find (sPath).GetComponent<Text> ().text;
		}

		public void Wait (float f)
		{
			Engine.Run (f);
		}

		public void Dispose ()
		{
			// The exception is read before Reset. It is asserted last so that the handler and the
			// save folder are cleaned up even when a test fails.
			Exception e = Engine.exceptions.Count > 0 ? Engine.exceptions[0] : null;
			Engine.sceneLoaded -= Loaded;
			Engine.Reset ();
			Util.Timeline.ClearLink ();
			if (Directory.Exists (sSave)) {
				Directory.Delete (sSave, true);
			}
			Assert.True (e == null, "exception while playing: " + e);
		}
	}
}
