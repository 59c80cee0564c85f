/*
 * Keeps one wall segment's top and bottom outline points so WallController can read edge heights
 * by sample index.
 */
using UnityEngine;

public class Wall : MonoBehaviour {

	private Vector2[] points_top;
	private Vector2[] points_bot;


	public void set_points(Vector2[] points_top, Vector2[] points_bot)
	{
		this.points_top = points_top;
		this.points_bot = points_bot;
	}

	public Vector2 get_top(int i)
	{
		return points_top[i];
	}

	public Vector2 get_bot(int i)
	{
		return points_bot[i];
	}
}
