// Stand-in for the Simple Waypoint System plugin's minimalMove: after StartMove() the
// object moves at `speed` towards each of its waypoints in turn, facing the next one,
// and stops at the last.
using UnityEngine;

namespace SWS
{
	public class minimalMove : MonoBehaviour
	{
		public Transform[] waypoints;
		public float speed = 5f;

		bool moving;
		int currentPoint;

		public void StartMove ()
		{
			if (waypoints == null || waypoints.Length == 0)
				return;
			currentPoint = 0;
			moving = true;
		}

		void Update ()
		{
			if (!moving)
				return;
			Transform point = waypoints [currentPoint];
			if (point == null) {
				NextPoint ();
				return;
			}
			Vector3 target = point.position;
			if (transform.position != target)
				transform.LookAt (target);
			transform.position = Vector3.MoveTowards (transform.position, target, speed * Time.deltaTime);
			if (transform.position == target)
				NextPoint ();
		}

		void NextPoint ()
		{
			currentPoint++;
			if (currentPoint >= waypoints.Length)
				moving = false;
		}
	}
}
