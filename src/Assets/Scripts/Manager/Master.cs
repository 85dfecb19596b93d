/*
 * Loads the game's master data from JSON text assets under Resources into public read-only tables,
 * and builds three hard-coded special characters. Init fills every property in one pass: plain
 * lists and arrays for ordered data, Hashtables keyed by id for lookups, and an array of percent
 * rows for skill draws. Until Init has run, every property stays null, so callers must not read
 * them earlier. It also starts the Util.Timeline.CheckUpdate coroutine on this MonoBehaviour
 * before any loading.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Master : Util.SingletonMonoBehaviour<Master>
{
	/// <summary>
	/// Copied from the deserialized wrapper's array, in file order.
	/// </summary>
	public List<DataMaster.Abyss> Abyss { get; private set; }
	/// <summary>
	/// Keyed by event id; values come back as object and must be cast to DataMaster.Event.
	/// </summary>
	public Hashtable Event { get; private set; }
	public Hashtable Skill { get; private set; }
	public Hashtable Item { get; private set; }
	public Util.PercentRow[] CharacterSkillPR { get; private set; }
	public List<DataMaster.DefaultCharacter> DefaultCharacter { get; private set; }
	public string[] ShopProduct { get; private set; }
	public List<DataMaster.Spchar> SpcharUnlock { get; private set; }
	public Hashtable SPChar { get; private set; }

	// Use this for initialization
	public void Init ()
	{
		StartCoroutine (Util.Timeline.CheckUpdate ());

		// 深淵
		TextAsset ta_abyss = Resources.Load ("data/abyss") as TextAsset;
		// Resources.Load yields null for a missing asset, and the as-cast keeps it null, so
		// ta_abyss.text throws and Init stops here.
		DataMaster.Abysses abyss = JsonUtility.FromJson<DataMaster.Abysses> (ta_abyss.text);
		Abyss = new List<DataMaster.Abyss> (abyss.abysses);

		// イベント
		Event = new Hashtable ();
		TextAsset ta_event = Resources.Load ("data/event") as TextAsset;
		DataMaster.Events events = JsonUtility.FromJson<DataMaster.Events> (ta_event.text);
		foreach (DataMaster.Event i in events.events) {
			// Hashtable.Add throws ArgumentException on a duplicate id, which aborts Init and
			// leaves every later property null.
			Event.Add (i.id, i);
		}

		// スキル
		Skill = new Hashtable ();
		TextAsset ta_skill = Resources.Load ("data/skill") as TextAsset;
		DataMaster.Skills skills = JsonUtility.FromJson<DataMaster.Skills> (ta_skill.text);
		foreach (DataMaster.Skill i in skills.skills) {
			Skill.Add (i.id, i);
		}

		// アイテム
		Item = new Hashtable ();
		TextAsset ta_item = Resources.Load ("data/item") as TextAsset;
		DataMaster.Items items = JsonUtility.FromJson<DataMaster.Items> (ta_item.text);
		foreach (DataMaster.Item i in items.items) {
			Item.Add (i.id, i);
		}

		// スキル抽選
		{
			TextAsset ta_generalSkillPR = Resources.Load ("data/characterSkillPR") as TextAsset;
			DataMaster.CharacterSkillPRs characterSkillPR = JsonUtility.FromJson<DataMaster.CharacterSkillPRs> (ta_generalSkillPR.text);

			List<Util.PercentRow> oPR = new List<Util.PercentRow> ();
			foreach (DataMaster.CharacterSkillPR i in characterSkillPR.characterSkillPRs) {
				// Each row pairs a percent with a skill id, in the file's order.
				oPR.Add (new Util.PercentRow (i.percent, i.id));
			}
			CharacterSkillPR = oPR.ToArray ();
		}

		// Default Character
		TextAsset ta_defaultCharacter = Resources.Load ("data/defaultCharacter") as TextAsset;
		DataMaster.DefaultCharacters defaultCharacters = JsonUtility.FromJson<DataMaster.DefaultCharacters> (ta_defaultCharacter.text);
		DefaultCharacter = new List<DataMaster.DefaultCharacter> (defaultCharacters.defaultCharacters);

		// Shop Product
		TextAsset ta_shopProduct = Resources.Load ("data/shopProduct") as TextAsset;
		DataMaster.ShopProducts shopProducts = JsonUtility.FromJson<DataMaster.ShopProducts> (ta_shopProduct.text);
		// Keeps the deserialized array itself rather than a copy.
		ShopProduct = shopProducts.shopProducts;

		// Unlock Spchar
		SpcharUnlock = new List<DataMaster.Spchar> ();
		TextAsset ta_spchar = Resources.Load ("data/spchar") as TextAsset;
		DataMaster.Spchars spchars = JsonUtility.FromJson<DataMaster.Spchars> (ta_spchar.text);
		foreach (DataMaster.Spchar i in spchars.spchars) {
			// Kept as an ordered list, not keyed by id like Event, Skill and Item.
			SpcharUnlock.Add (i);
		}

		// special characters
		SPChar = new Hashtable ();
		// Each special character is built here in code rather than loaded from a JSON file.
		Game.Character oRiko = new Game.Character ("リコ", string.Empty, "female", new Game.LvStatus (150, 300, "Linear"), new Game.LvStatus (475, 950, "Linear"), new Game.LvStatus (15, 15, "Linear"), "prefab/char/riko", "Linear");
		oRiko.aSkillCount.Add (new Game.SkillCount ("skill-人間遺物録", -1));
		oRiko.aSkillCount.Add (new Game.SkillCount ("skill-ちょろまかし", -1));
		oRiko.aSkillCount.Add (new Game.SkillCount ("skill-旅の左手", -1));
		// Keyed by character Name, so two characters with the same name would make Add throw.
		SPChar.Add (oRiko.Name, oRiko);

		Game.Character oRegu = new Game.Character ("レグ", string.Empty, "male", new Game.LvStatus (475, 950, "Linear"), new Game.LvStatus (150, 300, "Linear"), new Game.LvStatus (15, 15, "Linear"), "prefab/char/regu", "Linear");
		oRegu.aSkillCount.Add (new Game.SkillCount ("skill-火葬砲", -1));
		oRegu.aSkillCount.Add (new Game.SkillCount ("skill-機械の体", -1));
		oRegu.aSkillCount.Add (new Game.SkillCount ("skill-最果ての右手", -1));
		SPChar.Add (oRegu.Name, oRegu);
		Game.Character oNanati = new Game.Character ("ナナチ", string.Empty, "unknown", new Game.LvStatus (300, 600, "Linear"), new Game.LvStatus (300, 600, "Linear"), new Game.LvStatus (30, 30, "Linear"), "prefab/char/nanati", "Linear");
		oNanati.aSkillCount.Add (new Game.SkillCount ("skill-ふわふわ", -1));
		oNanati.aSkillCount.Add (new Game.SkillCount ("skill-アビスの祝福", -1));
		oNanati.aSkillCount.Add (new Game.SkillCount ("skill-アビスクラフター", -1));
		SPChar.Add (oNanati.Name, oNanati);
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
