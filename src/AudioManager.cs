/*
 * Plays the music, breathing and effect sounds through three sources on one object that Instance
 * makes on first use and keeps across level loads; music and breath loop, and effects play once.
 * Each play loads its clip by name and restarts its source. The mute toggles and the volume
 * setters all end in UpdateVolumes, so a muted source sits at 0 while its stored volume waits.
 * Breath and effects share the effect volume and the sound toggle.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	static AudioManager instance;

	AudioSource music;
	AudioSource breath;
	AudioSource effects;

	bool music_on = true;
	bool sound_on = true;
	float music_volume = 1;
	float effect_volume = 1;

	// Made on first use and kept across level loads: no scene holds it.
	public static AudioManager Instance
	{
		get
		{
			// A destroyed instance also counts as none here, and the new one starts with both
			// toggles on and both volumes at 1.
			if (!instance) {
				var obj = new GameObject("AudioManager");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<AudioManager>();
				instance.music = obj.AddComponent<AudioSource>();
				instance.music.loop = true;
				instance.breath = obj.AddComponent<AudioSource>();
				instance.breath.loop = true;
				instance.effects = obj.AddComponent<AudioSource>();
			}
			return instance;
		}
	}

	public float MusicVolume
	{
		get { return music_volume; }
		set { music_volume = value; UpdateVolumes(); }
	}

	public float EffectVolume
	{
		get { return effect_volume; }
		set { effect_volume = value; UpdateVolumes(); }
	}

	void UpdateVolumes()
	{
		music.volume = music_on ? music_volume : 0;
		breath.volume = sound_on ? effect_volume : 0;
		effects.volume = sound_on ? effect_volume : 0;
	}

	void Play(AudioSource source, string clip)
	{
		source.clip = Resources.Load<AudioClip>(clip);
		source.Play();
	}

	public void EnterMenu()
	{
		Play(music, "music_menu");
	}

	public void StartGame()
	{
		Play(music, "music_game");
	}

	public void ToggleMusic()
	{
		music_on = !music_on;
		UpdateVolumes();
	}

	public void ToggleSounds()
	{
		sound_on = !sound_on;
		UpdateVolumes();
	}

	public bool IsMusicOn()
	{
		return music_on;
	}

	public bool IsSoundOn()
	{
		return sound_on;
	}

	public void BreatheIn()
	{
		Play(breath, "breath_in");
	}

	public void BreatheOut()
	{
		Play(breath, "breath_out");
	}

	public void BreatheStop()
	{
		breath.Stop();
	}

	public void GrabTreasure()
	{
		Play(effects, "grab");
	}
}
