/*
 * A pickup that, when any 2D trigger enters it, plays a grab sound and gives the player oxygen
 * once, then grows and fades out over EXPLOSION_TIME. Once the animation ends, it calls
 * wall_controller.move_treasure every frame until move or restart clears grabbing and restores
 * position, scale and alpha. Start looks up the objects named "Walls" and "Player" and must run
 * before move or grab.
 */
using UnityEngine;

public class TreasureScript : MonoBehaviour
{

	private const int TREASURE_OXYGEN = 1;
	private const float EXPLOSION_TIME = 0.15f;

	private Vector3 initial_position;
	private Vector3 initial_scale;

	private WallController wall_controller;

	public SpriteRenderer renderer;

	private PlayerMovement player;

	private bool grabbing;

	private float exp_start;
	
	private int treasure_type;

	public Sprite sprite_oxygen;

	void Start()
	{

		initial_position = transform.position;
		initial_scale = transform.localScale;

		wall_controller = GameObject.Find("Walls").GetComponent<WallController>();

		grabbing = false;
		renderer = GetComponent<SpriteRenderer>();
		player = GameObject.Find("Player").GetComponent<PlayerMovement>();
		
		SetType(TREASURE_OXYGEN);

    }

	public void restart()
	{
		move(initial_position, true);
	}
	
	public void move(Vector3 pos, bool initial, bool safe_to_boost=false)
	{
		transform.position = pos;
		// Restores the scale saved in Start, undoing the burst enlargement.
		transform.localScale = initial_scale;
		
		grabbing = false;
		Color color = renderer.color;
		color.a = 1;
		renderer.color = color;
		
		SetType(TREASURE_OXYGEN);

	}
	
	void SetType(int t)
	{
		treasure_type = t;
		
		switch(t)
		{
			case TREASURE_OXYGEN:
				renderer.sprite = sprite_oxygen;
				break;
		}
	}

	void Update()
	{
		if (grabbing)
		{
			float t = (Time.time - exp_start)/EXPLOSION_TIME;
			
			if (t >= 1){ //STATE 3 AFTER EXPLOSION
				
				wall_controller.move_treasure();

			}
			else { //STATE 2 DURING EXPLOSION ANIM
				// Scale goes from 0.5 to 5 while alpha drops from 1 to 0; at t = 0.5 the scale is
				// 2.75 and the alpha 0.5.
				float s = Mathf.Lerp(0.5f, 5, t);
				
				transform.localScale = new Vector3(s, s, 0);
				
				Color c = renderer.color;
				
				c.a = 1 - t;
				
				renderer.color = c;
			}

		} else { //STATE 1 JUST FLOATING AROUND
		}
		
	}

	void grab()
	{
		// Repeated trigger contacts during the burst give oxygen only once.
		if (!grabbing){
			
			AudioManager.Instance.GrabTreasure();

			switch(treasure_type){
				case TREASURE_OXYGEN:
				
					player.BumpOxygen();

					break;
			}

			grabbing = true;
			exp_start = Time.time;

		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		grab();
	}

	public void off()
	{
		gameObject.SetActive(false);
	}
}
