/*
 * Moves the diver forward at a steady speed each frame, rising while Space is held and sinking
 * otherwise, and keeps the main camera level with it while reporting distance to the score panel.
 * Start readies the walls and shapes and starts the game music. Running out of oxygen, or touching
 * a wall in arcade mode, leads to Respawn, which puts the diver, oxygen, treasure, whale and
 * shapes back as they started.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	public const int GAMETYPE_ZEN = 0;
	public const int GAMETYPE_ZENSHORT = 1;
	public const int GAMETYPE_ARCADE = 2;

	/// <summary>
	/// Static, so the mode set before gameplay survives both level loads and a full reset.
	/// </summary>
	public static int game_type = GAMETYPE_ZEN;

	float SPEED = 4;
	float VERTICAL_SPEED = 3;
	float OXYGEN_MAX = 60;
	float OXYGEN_BUMP = 20;
	int TREASURE_SCORE = 10;

	WallController walls;
	Vector3 start_position;
	float oxygen;
	bool breathing_in;

	void Start()
	{
		walls = GameObject.Find("Walls").GetComponent<WallController>();
		walls.DoStart();
		walls.shape_controller.Restart();
		AudioManager.Instance.StartGame();
		start_position = transform.position;
		oxygen = OXYGEN_MAX;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.LoadLevel("_menu");

		bool breathe_in = Input.GetKey(KeyCode.Space);
		if (breathe_in != breathing_in) {
			breathing_in = breathe_in;
			if (breathing_in)
				AudioManager.Instance.BreatheIn();
			else
				AudioManager.Instance.BreatheOut();
		}
		transform.position += new Vector3(SPEED, breathing_in ? VERTICAL_SPEED : -VERTICAL_SPEED, 0) * Time.deltaTime;
		var cam = Camera.main.transform;
		cam.position = new Vector3(transform.position.x, cam.position.y, cam.position.z);
		TextScorePanel.Instance.SetDistance(transform.position.x * walls.WALL_UNITS_TO_M);

		oxygen -= Time.deltaTime;
		if (oxygen <= 0)
			Respawn();
	}

	public void BumpOxygen()
	{
		// Oxygen is capped: 50 s left plus 20 gives 60, not 70.
		oxygen = Mathf.Min(oxygen + OXYGEN_BUMP, OXYGEN_MAX);
		TextScorePanel.Instance.BumpScore(TREASURE_SCORE);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag != "Wall")
			return;
		walls.Collide();
		if (game_type == GAMETYPE_ARCADE)
			Respawn();
	}

	void Respawn()
	{
		transform.position = start_position;
		oxygen = OXYGEN_MAX;
		TextScorePanel.Instance.Respawn();
		walls.treasure.gameObject.SetActive(true);
		walls.treasure.restart();
		Whale.Instance.gameObject.SetActive(true);
		Whale.Instance.Restart();
		walls.shape_controller.Restart();
	}
}
