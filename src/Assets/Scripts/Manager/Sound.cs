/*
 * Loads a fixed table of sound effects, voice clips and music tracks and plays them by key. Init
 * must run before any other call: it loads each clip from Resources, gives it its own AudioSource
 * on this object with the table's volume and loop flag, and indexes it under both its id and its
 * path. Play starts any entry, while the BGM methods track one current music entry so that
 * starting a new track stops the old one.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class Sound : Util.SingletonMonoBehaviour<Sound>
{
	public class SoundFile
	{
		public string id;
		public string path;
		public float vol;
		public bool loop;
		public AudioSource oAS;
		public AudioClip oAC;
		public SoundFile (string i, string p, float v, bool l)
		{
			id = i;
			path = p;
			vol = v;
			loop = l;
		}
	}

	/// <summary>
	/// Every table entry in declaration order; filled by Init.
	/// </summary>
	SoundFile[] aoSF;
	/// <summary>
	/// Maps both id and path to the same SoundFile, so either string works as a key; Hashtable.Add
	/// throws on a duplicate, so no id may equal another entry's id or path.
	/// </summary>
	Hashtable hSF;
	/// <summary>
	/// The music entry currently playing, or null when none is.
	/// </summary>
	SoundFile oBGM;

	public void Init ()
	{
		// load list
		aoSF = new SoundFile[]{
			// SE
			new SoundFile ("se001", "sound/se/se_noise_1", 0.2f, false),
			new SoundFile ("se002", "sound/se/se_click_2", 0.2f, false),
			new SoundFile ("se003", "sound/se/se_breakout_2", 0.5f, false),
			new SoundFile ("se004", "sound/se/pi22", 0.4f, false),
			new SoundFile ("se005", "sound/se/cyeah", 0.1f, false),
			new SoundFile ("se006", "sound/se/cboo", 0.1f, false),
			new SoundFile ("se007", "sound/se/se_zugyan", 0.5f, false),
			new SoundFile ("se008", "sound/se/se_attacksword_4", 0.5f, false),
			new SoundFile ("se009", "sound/se/se_lockon_1", 0.5f, false),
			new SoundFile ("se010", "sound/se/se_recovery", 0.5f, false),
			new SoundFile ("se011", "sound/se/jingle_item03", 0.5f, false),
			new SoundFile ("se012", "sound/se/05017", 0.5f, false),
			new SoundFile ("se013", "sound/se/bgm_fanfare_1", 0.5f, false),
			new SoundFile ("se014", "sound/se/se_coinget_1", 0.5f, false),
			new SoundFile ("se015", "sound/se/bgm_coinin_3", 0.5f, false),
			new SoundFile ("se016", "sound/se/se_kachi_1", 0.5f, false),
			new SoundFile ("se017", "sound/se/bgm_gameclear_1", 0.5f, false),

			// Voice
			new SoundFile ("voice001", "sound/voice/0000_さとうささら_スリー", 1.0f, false),
			new SoundFile ("voice002", "sound/voice/0001_さとうささら_トゥー", 1.0f, false),
			new SoundFile ("voice003", "sound/voice/0002_さとうささら_ワン", 1.0f, false),
			new SoundFile ("voice004", "sound/voice/0003_さとうささら_ばんじぃぃぃぃぃ", 1.0f, false),

			// BGM
			new SoundFile ("bgm001", "sound/bgm/bgm_stagebgm_10_hq", 0.2f, true),
			new SoundFile ("bgm002", "sound/bgm/arasuji_03", 0.2f, true),
			new SoundFile ("bgm003", "sound/bgm/bgm_stagebgm_01_hq", 0.2f, true),
			new SoundFile ("bgm004", "sound/bgm/bgm_stagebgm_03_hq", 0.2f, true)
		};

		// hashtable
		hSF = new Hashtable ();

		// init
		foreach (SoundFile i in aoSF) {
			i.oAC = Resources.Load<AudioClip> (i.path);
			i.oAS = gameObject.AddComponent<AudioSource> ();
			i.oAS.clip = i.oAC;
			i.oAS.volume = i.vol;
			i.oAS.loop = i.loop;
			hSF.Add (i.id, i);
			hSF.Add (i.path, i);
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Play (string sId)
	{
		// An unknown key gives null from the Hashtable indexer, so nothing plays; each entry owns
		// its AudioSource, so different sounds overlap while replaying one restarts it.
		SoundFile oSF = (SoundFile)hSF [sId];
		if (oSF != null) {
			oSF.oAS.Play ();
		}
	}

	public string GetBGM ()
	{
		return (oBGM != null) ? oBGM.id : null;
	}

	public void PlayBGM (string sId)
	{
		// Requesting the track already playing returns early so it is not restarted.
		if (oBGM != null && oBGM.id == sId) {
			return;
		}

		StopBGM ();
		// For an unknown id the old track is already stopped and oBGM stays null.
		SoundFile oSF = (SoundFile)hSF [sId];
		if (oSF != null) {
			oSF.oAS.Play ();
			oBGM = oSF;
		}
	}

	public void StopBGM ()
	{
		if (oBGM != null) {
			oBGM.oAS.Stop ();
			oBGM = null;
		}
	}

	public void StopBGMFadeout (float FadeTime)
	{
		// oBGM stays set during the fade, and it is cleared afterwards only if it still points at
		// this entry, so a track started by PlayBGM meanwhile stays recorded; the volume is reset
		// so the next Play is heard at the table level.
		if (oBGM != null) {
			SoundFile oSF = oBGM;
			oSF.oAS.DOFade (0.0f, FadeTime).OnComplete (() => {
				oSF.oAS.DOFade (oSF.vol, 0.0f);
				oSF.oAS.Stop ();
				if (oBGM == oSF) {
					oBGM = null;
				}
			});
		}
	}
}
