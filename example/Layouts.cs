// Part of the console example that plays Unity's part: registers every scene and prefab layout.
// Registering again replaces the builders, so Register may be called more than once.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
	public static class Layouts
	{
		public static void Register ()
		{
			if (string.IsNullOrEmpty (Engine.resourcesPath)) {
				Engine.resourcesPath = FindResources ();
			}
			LayoutSingleton.Register ();
			LayoutMenu.Register ();
			LayoutJump.Register ();
			LayoutParty.Register ();
			// after the fixed prefabs: the data's prefabs not registered yet
			LayoutPrefab.Register ();
		}

		// src/Assets/Resources in the first folder above the program (or the current folder) that holds it
		public static string FindResources ()
		{
			foreach (string sStart in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory () }) {
				for (DirectoryInfo oDir = new DirectoryInfo (sStart); oDir != null; oDir = oDir.Parent) {
					string sPath = Path.Combine (oDir.FullName, "src", "Assets", "Resources");
					if (Directory.Exists (sPath)) {
						return sPath;
					}
				}
			}
			return string.Empty;
		}
	}
}
