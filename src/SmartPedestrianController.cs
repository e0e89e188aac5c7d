/*
 * Spawns one random pedestrian prefab into each child group of pedestrianParent, placing it at
 * waypoint 0 of that group's waypoint container. It then activates the groups within 1000 units of
 * the player's car. UpdatePedestrians runs only from Start and only activates groups; it never
 * deactivates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = System.Random;

using UnityEngine;
using Object = UnityEngine.Object;

public class SmartPedestrianController : MonoBehaviour
{
		List<GameObject> pedestrians;
		public List<GameObject> pedestrianPrefabs;
		public GameObject pedestrianParent;
		private float timer;
		private Vector3 lastUpdatePos;

		// Use this for initialization
		void Start ()
		{
				pedestrians = new List<GameObject> ();
		
				foreach (Transform child in pedestrianParent.transform) {
						// Range with ints excludes the upper bound, so any index from 0 to Count-1
						// can be chosen. An empty prefab list fails here.
						GameObject go = GameObject.Instantiate (pedestrianPrefabs [UnityEngine.Random.Range (0, pedestrianPrefabs.Count)]);
						go.transform.parent = child;
						foreach (Transform t in child) {
								if (t.GetComponent<SAICWaypointsContainer> () != null) {
				
										go.transform.position = t.GetComponent<SAICWaypointsContainer> ().waypoints [0].position;
								}
						}
						// The group object is stored rather than the spawned instance, so
						// activation applies to the whole group.
						pedestrians.Add (child.gameObject);
				}
				UpdatePedestrians ();
		}

		// Update is called once per frame
		void Update ()
		{
		}

		private void UpdatePedestrians ()
		{

				foreach (GameObject go in pedestrians) {
						if (Vector3.Distance (GameManager.gameManager.myCar.transform.position, go.transform.position) < 1000) {

								go.SetActive (true);
						}
				}
				lastUpdatePos = GameManager.gameManager.myCar.transform.position;
		}
}
