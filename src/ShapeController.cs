/*
 * Shows one wreck at a time from a shuffled copy of wrecks, advancing through that order on each
 * Move. Restart must run first, since it creates rnd_shape and the copy; MoveForward passes next_x
 * a range 17 to 27 units past the current wreck's bounds, and DoUpdate places the object at 2 plus
 * delta plus 0.85 of the camera position.
 */
using UnityEngine;

public class ShapeController : MonoBehaviour {
	public GameObject[] wrecks;
	private GameObject[] shuffled_wrecks;
	public float delta;

	private int moves;
	private int visible_wreck;

	private float max_x;
	private Randomish rnd_shape;
	private Renderer current_renderer;

	public void Restart(){
		rnd_shape = new Randomish (3);
		shuffled_wrecks = new GameObject[wrecks.Length];
		wrecks.CopyTo(shuffled_wrecks, 0);
		visible_wreck = 0;

		for (int i=0; i<shuffled_wrecks.Length; i++) {
			GameObject tmp = shuffled_wrecks [i];
			int other_one = rnd_shape.next_i (0, shuffled_wrecks.Length);
			shuffled_wrecks [i] = shuffled_wrecks [other_one];
			shuffled_wrecks [other_one] = tmp;
		}

		moves = 0;

		Move(5f);
	}

	public void MoveForward(){
		float last_pos = getMaxX();
		Move(rnd_shape.next_x(last_pos+17f, last_pos+27f));
	}

	public void Move(float new_pos){

		delta = new_pos;

		// With three wrecks, moves 0, 1, 2, 3 show indices 0, 1, 2, 0.
		visible_wreck = moves % shuffled_wrecks.Length;

		for (int i=0; i<shuffled_wrecks.Length; i++) {
			shuffled_wrecks [i].SetActive (i == visible_wreck);
		}

		moves++; // increased AFTER setting the one that will be hidden at the moment

		current_renderer = shuffled_wrecks [visible_wreck].GetComponent<MeshRenderer> ();
	}

	public void DoUpdate(float cam_pos){
		transform.position = new Vector3 (2f + delta + cam_pos * 0.85f, transform.position.y, transform.position.z);
	}

	public float getMaxX(){
		return current_renderer.bounds.max.x;
	}
}
