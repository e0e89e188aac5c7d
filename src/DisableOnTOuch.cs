/*
 * Hides this object's mesh when a Car-tagged collider enters its trigger; nothing here shows it
 * again.
 */
using UnityEngine;

public class DisableOnTOuch : MonoBehaviour {
 
	void OnTriggerEnter (Collider obj)
    {
        if (obj.gameObject.tag == "Car")
        {
            this.gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
	}
}
