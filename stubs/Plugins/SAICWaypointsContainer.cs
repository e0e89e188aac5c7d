// Stand-in for the SAIC (pedestrian / traffic AI kit) waypoint container: the ordered
// points of a pedestrians' path, set in the scene.
using System.Collections.Generic;
using UnityEngine;

public class SAICWaypointsContainer : MonoBehaviour
{
	public List<Transform> waypoints = new List<Transform> ();
}
