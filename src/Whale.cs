using UnityEngine;

public class Whale : MonoBehaviour
{
	public static Whale Instance;
	public GameObject player;
	Vector3 speed;
	bool start;

	void Start()
	{
		Instance = this;
		start = true;
	}

	public void Restart()
	{
		Vector3 pl = player.transform.position;
		Reposition(pl, pl.x + 100f + 50f * Random.value);
		randomize_speed_and_direction();
	}

	void randomize_speed_and_direction()
	{
		float sp = Random.Range(5f, 10f); // set boundaries for speed
		transform.localEulerAngles = new Vector3(0, 90, 0);
		speed = new Vector3(-0.2f * sp, Random.Range(-0.1f, 0.1f) * sp, 0);
	}

	void Reposition(Vector3 pl, float new_x)
	{
		if (new_x == 0)
			new_x = pl.x + 100f + 50f * Random.value;
		if (new_x > WallController.Instance.GetMaxLevelX() - 20) {
			gameObject.SetActive(false);
			return;
		}
		transform.position = new Vector3(new_x, Random.Range(-8, 8), 100f);
		randomize_speed_and_direction();
	}
		
	void Update()
	{
		Vector3 pl = player.transform.position;
		if (start) {
			start = false;
			Restart();  
		}
		if (transform.position.x - pl.x - transform.localScale.x > 20) { 
			return; // if whale is far off to the rider's right, don't even bother to update it's position 
		}
		if (pl.x > transform.position.x + transform.localScale.x + 20)
			Reposition(pl, 0);
		transform.position += speed * Time.deltaTime; //move the whale the whole time
	}
}
