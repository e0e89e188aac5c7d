/*
 * Walks a pedestrian around a looping list of waypoints and switches it off while the player's car
 * is more than 100 units away. Start finds the waypoint container among its parent's children and
 * faces the first waypoint. Update turns the pedestrian toward the next waypoint on arrival. When
 * the car is far, it disables MoveForward, the Animator and all children. A one-second timer then
 * rechecks distance before turning them back on. MoveTowards only rotates.
 */
using System;
using Random = System.Random;

using UnityEngine;
using Object = UnityEngine.Object;

public class SmartPedestrian : MonoBehaviour
{
		public SAICWaypointsContainer waypointsContainer;
		private Animator anim;
		private int currentWaypoint;
		private bool triggered;
		public float timer;

		// Use this for initialization
		void Start ()
		{
				transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
				// If several siblings carry a container, the last one found is used.
				foreach (Transform child in transform.parent) {
						if (child.GetComponent<SAICWaypointsContainer> () != null) {
				
								waypointsContainer = new SAICWaypointsContainer ();
								waypointsContainer = child.GetComponent<SAICWaypointsContainer> ();
						}
				}

				MoveTowards (waypointsContainer.waypoints [currentWaypoint].position);
				anim = gameObject.GetComponent<Animator> ();
				anim.Play ("Walk");
		
		}

		// Update is called once per frame
		void Update ()
		{
				// Waypoint steering pauses while the timer runs. The far check below resets the
				// timer to 1 on every frame beyond 100 units, so the countdown finishes only after
				// the car has stayed within range for about a second.
				if (timer > 0) {
						timer -= Time.deltaTime;
						if (timer <= 0) {
								if (Vector3.Distance (GameManager.gameManager.myCar.transform.position, transform.position) < 100) {
										GetComponent<MoveForward> ().enabled = true;
										GetComponent<Animator> ().enabled = true;
										foreach (Transform Child in gameObject.transform) {
												Child.gameObject.SetActive (true);
										}
								} else {
										timer = 1;
								}
				
						}
				} else {
						if (Vector3.Distance (transform.position, waypointsContainer.waypoints [currentWaypoint].position) < 1f) {
								currentWaypoint++;
								// The index wraps to loop the route. With 4 waypoints, it goes 3 →
								// 4 → 0.
								if (currentWaypoint > waypointsContainer.waypoints.Count - 1) {
										currentWaypoint = 0;
								}
								MoveTowards (waypointsContainer.waypoints [currentWaypoint].position);
						}
				}
				if (Vector3.Distance (GameManager.gameManager.myCar.transform.position, transform.position) > 100) {
						GetComponent<MoveForward> ().enabled = false;
						GetComponent<Animator> ().enabled = false;
						foreach (Transform Child in gameObject.transform) {
								Child.gameObject.SetActive (false);
						}
						timer = 1;
				}
		}

		void MoveTowards (Vector3 Destination)
		{
				transform.LookAt (Destination);
		}

	
}
