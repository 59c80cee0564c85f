/*
 * Runs the main menu. Start switches the audio to menu mode and collects the SplashBubble children
 * of the "Bubbles" object. Each play-mode frame then quits on Escape, launches bubbles in timed
 * bursts and advances every bubble. The play handlers hide the button panel and set
 * PlayerMovement.game_type before loading "_gameplay". The audio toggles refresh the button states
 * after each change.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MenuController : MonoBehaviour
{
	public GameObject button_panel;
	public GameObject button_panel_dev;
	public DiveButton button_music;
	public DiveButton button_sounds;
	public DiveButton button_info;

	SplashBubble[] bubbles;
	int next_bubble;
	bool first_update = true;
	float start_ts;
	float BUBBLE_CHANCE = 0.5f;
	float BREATH_CYCLE = 10;
	float BREATH_LENGTH = 3;

	void Start()
	{
		AudioManager.Instance.EnterMenu();
		bubbles = GameObject.Find("Bubbles").GetComponentsInChildren<SplashBubble>();
		start_ts = Time.time;
	}

	void Update()
	{
		//to fix settings bug, return if the application is in the editor mode and not playing 
		if (Application.isEditor && !Application.isPlaying)
			return;

		// Runs once, on the first play-mode frame, so the music and sound buttons match the
		// AudioManager state.
		if (first_update) {
			first_update = false;
			UpdateButtonState();
		}
		//if the escape key is pressed, the application will close
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();

		// Bubbles spawn only in the first BREATH_LENGTH seconds of every BREATH_CYCLE, with a 0.5
		// chance per frame. At Time.time 23.5 the repeat gives 3.5, which is not below 3, so no
		// bubble spawns.
		if (Mathf.Repeat(Time.time, BREATH_CYCLE) < BREATH_LENGTH && Random.value < BUBBLE_CHANCE) {
			// Starts the bubble at height -6 within 1.5 units either side of this object's x.
			bubbles[next_bubble].Go(transform.position.x + 3 * (Random.value - 0.5f), -6, 0, 0.2f * Random.value);
			// Bubbles are reused round-robin, so the next one in the ring is restarted even if it
			// is still rising.
			next_bubble = (next_bubble + 1) % bubbles.Length;
		}
		foreach (var bubble in bubbles) 
			bubble.DoUpdate();
	}

	public void Click_about()
	{
		Application.LoadLevel("_about");
	}

	public void Click_play_zen()
	{
		ShowLoading();
		PlayerMovement.game_type = PlayerMovement.GAMETYPE_ZEN;
		Application.LoadLevel("_gameplay");
	}

	public void Click_play_zen_short()
	{
		ShowLoading();
		PlayerMovement.game_type = PlayerMovement.GAMETYPE_ZENSHORT;
		Application.LoadLevel("_gameplay");
	}

	public void Click_play_arcade()
	{
		ShowLoading();
		PlayerMovement.game_type = PlayerMovement.GAMETYPE_ARCADE;
		Application.LoadLevel("_gameplay");
	}

	public void ShowLoading()
	{
		button_panel.SetActive(false);
	}

	public void Click_ToggleMusic()
	{
		AudioManager.Instance.ToggleMusic();
		UpdateButtonState();
	}

	public void Click_ToggleSounds()
	{
		AudioManager.Instance.ToggleSounds();
		UpdateButtonState();
	}

	void UpdateButtonState()
	{
		var a = AudioManager.Instance;
		button_music.SetOn(a.IsMusicOn());
		button_sounds.SetOn(a.IsSoundOn());
	}
}
