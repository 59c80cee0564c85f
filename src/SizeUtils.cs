using UnityEngine;

public static class SizeUtils
{
	// Puts the object at these fractions of the main camera's view, counted from its bottom-left corner.
	public static void PutInBottomLeft(GameObject obj, float fx, float fy)
	{
		var cam = Camera.main;
		float h = cam.orthographicSize;
		float w = h * cam.aspect;
		var c = cam.transform.position;
		obj.transform.position = new Vector3(c.x - w + 2 * w * fx, c.y - h + 2 * h * fy, obj.transform.position.z);
	}
}
