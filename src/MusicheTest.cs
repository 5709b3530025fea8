/*
 * Test harness for music. Start maxes the audio volumes, lists every music name and plays the
 * first. Keypad plus and minus step through the list with wraparound, G plays one sound effect,
 * and the label shows the current index and name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MusicheTest : MonoBehaviour
{
	private List<string> mus;

	private int musID;

	public Text text;

	private void Start()
	{
		EvilAudioManager.Self.maxMusicVolume = 1f;
		EvilAudioManager.Self.masterAudioVolume = 1f;
		EvilAudioManager.Self.SetAllSfxGroupsMaxVolume(1f);
		this.musID = 0;
		this.mus = new List<string>();
		for (int i = 0; i < EvilAudioManager.Self.MUSICS.Length; i++)
		{
			this.mus.Add(EvilAudioManager.Self.MUSICS[i].NAME);
		}
		this.PlayMus();
	}

	private void Update()
	{
		int num = 1;
		if (Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			this.musID += num;
			this.PlayMus();
		}
		if (Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			this.musID -= num;
			this.PlayMus();
		}
		if (Input.GetKeyDown(KeyCode.G))
		{
			EvilAudioManager.Self.PlaySFX("GLOBAL", "caneOver", EvilAudioManager.LoopType.NoLoop);
		}
		this.text.text = this.musID.ToString() + " - " + this.mus[this.musID];
	}

	private void PlayMus()
	{
		// Wraps in both directions before playing; with 5 tracks, minus at index 0 gives -1, which
		// becomes 4.
		if (this.musID < 0)
		{
			this.musID = this.mus.Count - 1;
		}
		if (this.musID >= this.mus.Count)
		{
			this.musID = 0;
		}
		EvilAudioManager.Self.PlayMusic(this.mus[this.musID], true, true);
	}
}
