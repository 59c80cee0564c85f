/*
 * Links the music-volume slider and its label to AudioManager.MusicVolume. The label is redrawn
 * only on change, and the handlers forward slider moves and menu or game music switches to
 * AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingMusicVolumeLabelScript : MonoBehaviour
{
	float last_v = 0.12f;

	void Start()
	{
		GameObject.Find("MusicVolume_slider").GetComponent<Slider>().value = AudioManager.Instance.MusicVolume;
	}

	void Update()
	{
		var v = AudioManager.Instance.MusicVolume;
		if (v == last_v)
			return;
		gameObject.GetComponent<Text>().text = "Music: " + string.Format("{0:F2}", v);
		last_v = v;
	}

	public void Change(float v)
	{
		AudioManager.Instance.MusicVolume = v;
	}

	public void SetMenu()
	{
		AudioManager.Instance.EnterMenu();
	}

	public void SetGame()
	{
		AudioManager.Instance.StartGame();
	}
}
