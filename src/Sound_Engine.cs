using System.Collections.Generic;
using UnityEngine;

// Plays the background music and the sound effects, as the music and sound switches (Main) allow.
public class Sound_Engine : MonoBehaviour {
	public AudioSource BGM_source;
	public AudioSource SFX_source;
	public List<AudioClip> BGM_clips;

	void Awake () {
		Main.getInst().BGM_audio = BGM_source;
		Main.getInst().SFX_event = new List<AudioSource>() { SFX_source };
	}

	// loops background tune number index
	public void BGM_Play(int index) {
		if (!Main.getInst().Music_on) return;
		BGM_source.clip = BGM_clips[index];
		BGM_source.loop = true;
		BGM_source.Play();
	}

	public void BGM_stop() {
		BGM_source.Stop();
	}

	// plays the sound at this resources path, e.g. "sfx/sfx_click"
	public void eventPlay(string path) {
		if (!Main.getInst().SFX_on) return;
		SFX_source.PlayOneShot(Resources.Load<AudioClip>(path));
	}
}
