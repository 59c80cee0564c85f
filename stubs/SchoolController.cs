// Stand-in for the fish-school flocking asset, which no registry serves: it only keeps the waypoint
// that the school swims to, as WallController reads it back.
using UnityEngine;

public class SchoolController : MonoBehaviour
{
	public Vector3 _posBuffer;

	public void SetWaypointPosition(Vector3 pos)
	{
		_posBuffer = pos;
	}
}
