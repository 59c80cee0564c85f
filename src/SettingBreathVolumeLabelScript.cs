/*
 * Links the effects-volume slider and its label to AudioManager.EffectVolume. Start copies the
 * stored volume into the slider, and Update rewrites the label only when the value changes. The
 * public handlers forward slider moves and breathe in, out and stop requests to AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingBreathVolumeLabelScript : MonoBehaviour
{
	float last_v = 0.12f;

	void Start()
	{
		GameObject.Find("BreathVolume_slider").GetComponent<Slider>().value = AudioManager.Instance.EffectVolume;
	}

	void Update()
	{
		var v = AudioManager.Instance.EffectVolume;
		if (v == last_v)
			return;
		gameObject.GetComponent<Text>().text = "Effects: " + string.Format("{0:F2}", v);
		last_v = v;
	}

	public void Change(float v)
	{
		AudioManager.Instance.EffectVolume = v;
	}

	public void SetIn()
	{
		AudioManager.Instance.BreatheIn();
	}

	public void SetOut()
	{
		AudioManager.Instance.BreatheOut();
	}

	public void SetOff()
	{
		AudioManager.Instance.BreatheStop();
	}
}
