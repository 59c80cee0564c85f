/*
 * Shows sprite_on or sprite_off on its object's SpriteRenderer, as SetOn asks.
 */
using UnityEngine;

public class DiveButton : MonoBehaviour
{
	public Sprite sprite_on;
	public Sprite sprite_off;

	public void SetOn(bool on)
	{
		GetComponent<SpriteRenderer>().sprite = on ? sprite_on : sprite_off;
	}
}
