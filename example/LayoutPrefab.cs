// Part of the console example that plays Unity's part: the prefabs that the code loads with Resources.Load
// (characters, antiquities, effects, popups, list nodes, and the floor and event prefabs named in the data),
// as their prefab files would hold them: only the objects and components that the scripts look up, no art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class LayoutPrefab
	{
		public static void Register ()
		{
			// キャラクター
			foreach (string sName in new string[] { "commonboy_A", "commonboy_B", "commonboy_C", "commongirl_A", "commongirl_B", "commongirl_C" }) {
				Engine.RegisterPrefab ("prefab/char/" + sName, Character);
			}

			// 遺物: Jump reads the rank from the sprite's name
			for (int i = 1; i <= 4; i++) {
				string sSprite = "prop_antiquity_0" + i;
				Engine.RegisterPrefab ("prefab/prop/antiquity_0" + i, (GameObject go) => Antiquity (go, sSprite));
			}

			Engine.RegisterPrefab ("prefab/effect/effect-kira", EffectKira);

			foreach (string sName in new string[] { "popup-ppdamage", "popup-mpdamage", "popup-ppcure", "popup-mpcure" }) {
				Engine.RegisterPrefab ("prefab/ui/" + sName, Popup);
			}
			Engine.RegisterPrefab ("prefab/ui/node-item", NodeItem);
			Engine.RegisterPrefab ("prefab/ui/node-equip", NodeEquip);

			RegisterData ();
		}

		// The prefabs named in the data files (src/Assets/Resources/data/*.json) that are not registered above:
		// characters for the special characters (spchar.json) and prefab/char/…, a SpriteRenderer for the rest
		static void RegisterData ()
		{
			string sFolder = Path.Combine (Engine.resourcesPath, "data");
			Regex oRegex = new Regex ("\"(prefab/[^\"]+)\"");
			string[] aFile = Directory.GetFiles (sFolder, "*.json");
			Array.Sort (aFile, StringComparer.Ordinal);
			foreach (string sFile in aFile) {
				bool bChar = Path.GetFileNameWithoutExtension (sFile) == "spchar";
				foreach (Match oMatch in oRegex.Matches (File.ReadAllText (sFile))) {
					string sPath = oMatch.Groups[1].Value;
					if (Engine.IsPrefabRegistered (sPath)) {
						continue;
					}
					if (bChar || sPath.StartsWith ("prefab/char/", StringComparison.Ordinal)) {
						Engine.RegisterPrefab (sPath, Character);
					} else {
						Engine.RegisterPrefab (sPath, Sprite);
					}
				}
			}
		}

		// A character: Behalf on the root, child img with Animator and SpriteRenderer
		static void Character (GameObject go)
		{
			go.AddComponent<MbStaging.Behalf> ();
			Build.Go (go, "img", typeof (Animator), typeof (SpriteRenderer));
		}

		// An antiquity: SpriteRenderer with the sprite named prop_antiquity_0N, Antiquity
		static void Antiquity (GameObject go, string sSprite)
		{
			go.AddComponent<SpriteRenderer> ().sprite = new UnityEngine.Sprite (sSprite);
			go.AddComponent<MbProp.Antiquity> ();
		}

		// きらきら: SpriteRenderer, EffectKira
		static void EffectKira (GameObject go)
		{
			go.AddComponent<SpriteRenderer> ();
			go.AddComponent<MbEffect.EffectKira> ();
		}

		// Damage or cure popup: PopupDamageCure, CanvasGroup, children image (Image) and text (Text)
		static void Popup (GameObject go)
		{
			go.AddComponent<TallaVik.PopupDamageCure> ();
			go.AddComponent<CanvasGroup> ();
			Build.Go (go, "image", typeof (Image));
			Build.Text (go, "text");
		}

		// A shop list row: text, desc, money (Text), toggle (Toggle)
		static void NodeItem (GameObject go)
		{
			Build.Text (go, "text");
			Build.Text (go, "desc");
			Build.Text (go, "money");
			Build.Go (go, "toggle", typeof (Toggle));
		}

		// An equipment list row: text, desc (Text), button (flower button)
		static void NodeEquip (GameObject go)
		{
			Build.Text (go, "text");
			Build.Text (go, "desc");
			Build.Flower (go, "button");
		}

		// A floor or an event's picture: a SpriteRenderer
		static void Sprite (GameObject go)
		{
			go.AddComponent<SpriteRenderer> ();
		}
	}
}
