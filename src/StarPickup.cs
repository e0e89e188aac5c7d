/*
 * Destroys the parent star after StarSelfDestructTime. It removes the star earlier when a
 * Car-tagged collider enters, and counts that pickup.
 */
using UnityEngine;

public class StarPickup : MonoBehaviour
{

		// Use this for initialization
		void Start ()
		{
				Destroy (transform.parent.gameObject, GameConstants.StarSelfDestructTime);
		}

		void OnTriggerEnter (Collider col)
		{
				if (col.tag == "Car") {
			
						if (GameManager.gameManager != null) {
								GameManager.gameManager.starCollectedInFreeDrive++;
						}
						Debug.Log (col.gameObject.name);
						GameConstants.collectedStars++;
						transform.parent.gameObject.GetComponent<StarObj> ().DestroyThisStar ();
						// Destroy takes effect at the end of the frame, so deactivating the star
						// hides it now.
						transform.parent.gameObject.SetActive (false);
				}
		}
}
