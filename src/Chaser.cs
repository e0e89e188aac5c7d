/*
 * Pauses camera updates while this trigger overlaps an object tagged wall and resumes them when it
 * leaves, through the stopCameraUpdate flag on the scene's CarCameras.
 */
using UnityEngine;

public class Chaser : MonoBehaviour {
    CarCameras cam ;


	// Use this for initialization
	void Start ()
  {
        cam = FindObjectOfType<CarCameras>();
	}
	
	void OnTriggerEnter (Collider obj) 
    {
        if (obj.gameObject.tag == "wall")
        {
            cam.stopCameraUpdate = true;
        } print(obj.gameObject.name);
	}
    void OnTriggerExit(Collider obj)
    {
        if (obj.gameObject.tag == "wall")
        {
            cam.stopCameraUpdate = false;
        }
    }
}
