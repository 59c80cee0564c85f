/*
 * Shows a running score made of travelled distance plus bonus points, both scaled by the
 * multiplier set through SetBoost. SetDistance feeds positions, BumpScore adds bonus and starts a
 * colour flash that Update fades out, and Respawn saves the best score and clears the run. Start
 * must run first, as it fetches the Text that update_text writes.
 */
using UnityEngine;
using UnityEngine.UI;


public class TextScorePanel : MonoBehaviour
{

	private const float bump_duration = 0.3f;

	public static TextScorePanel Instance = null;



    public Color color_normal;
	public Color color_bump;

	public Text high_score_text;

	Text text;
	
	float prev_distance;
	float distance_score;
	
	int bonus;
	int high_score;

	int boost_factor = 1;

	bool bumping;

	bool got_first_position;

	float bump_time;

	void Start(){
		Instance = this;

		text = GetComponent<Text>();
		
		high_score = 0;

		Respawn();
		update_text();

	}
	
	public void SetBoost(int b){
        boost_factor = b;
    }
	
	public void Respawn(){
        // The score is read before the fields are cleared, so the finished run can become the high
        // score.
        int d = score();
		
		if (d > high_score)
		{
			high_score = d;
		}
		
		distance_score = 0;
		prev_distance = 0;
		bonus = 0;
		
		bumping = false;
		got_first_position = false;
		
		update_text();
		
	}

	public void BumpScore(int d){
		bonus += boost_factor * d;
		bumping = true;
		bump_time = Time.time;
		update_text();
	}

	void Update(){

		if (bumping){
			// Color.Lerp clamps t, so the flash fades over 0.3 s; at 0.15 s the colour is halfway
			// back.
			float t = (Time.time - bump_time)/bump_duration;
			text.color = Color.Lerp(color_bump, color_normal, t);
			if (t >= 1){
				bumping = false;
			}
		}
		else {
			text.color = color_normal;
		}

	}
	
	public int score() {
		return (int) (distance_score + bonus);
	}

	public void SetDistance(float d){

		// The first call only records a baseline; a starting position of 40 adds no points.
		if (got_first_position){
			// Later moves count at the current boost; going from 40 to 42 with boost 3 adds 6.
			distance_score += (d - prev_distance) * boost_factor;
			prev_distance = d;
			
		} else { //initial position
			prev_distance = d;
			got_first_position = true;
		}
		
		update_text();
	}
	
	private void update_text(){

		text.text = score() + "m";

		if (high_score > 0){
			high_score_text.text = "max: " + high_score + "m";
		}
		else {
			high_score_text.text = string.Empty;
		}
	}
}
