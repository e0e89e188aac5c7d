/*
 * Moves a marker that the camera can follow. Update copies the camera target's position every
 * frame. LerpToVehicle makes the marker the target and glides it to a vehicle. It then hands the
 * target to that vehicle, while LerpHeight steps the camera height to 10.
 */
using UnityEngine;
using System.Collections;

public class Tag : MonoBehaviour {

	public CarCameras cam;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		transform.position = new Vector3(cam.target.position.x, cam.target.position.y,cam.target.position.z);
	}
	
	
	public IEnumerator LerpToVehicle(Transform to)
	{
		cam.target = transform;
		StartCoroutine(LerpHeight (cam.height, 10));
		float speed = 1;
		while(Vector3.Distance(transform.position, to.position) >= 0.25f)
		{
			transform.position = Vector3.Lerp(transform.position, to.position, speed * Time.deltaTime);
			transform.rotation = Quaternion.Lerp(transform.rotation, to.rotation, speed * Time.deltaTime);
			// The lerp factor grows by 0.2 each step, for example reaching speed 3 after 10 steps;
			// the loop ends once within 0.25 units of the vehicle.
			speed += 0.2f;
			yield return new WaitForSeconds(0.01f);
		}
		cam.target = to;
	}
	
	public IEnumerator LerpHeight(float from , float to)
	{
		float difference = Mathf.Abs (from - to);
		// Ten equal steps every 0.025 s; going from 5 to 10 adds 0.5 per step, and equal values do
		// nothing.
		float step = difference / 10;
		if (to > from) {
			while (cam.height < to) {
				cam.height += step;
				yield return new WaitForSeconds (0.025f);
			} 
		} 
		else if (to < from) {
			while (cam.height > to) {
				cam.height -= step;
				yield return new WaitForSeconds (0.025f);
			} 
		}
	}
}
