/*
 * A trigger volume that streams city and road-sign scenes as the car passes, with each behaviour
 * switched on by an inspector flag. A load starts only when the named root object is absent, and
 * unloads run two seconds after entry. With isFade set, it instead saves the car's position,
 * rotation and velocity and the camera pose into GameConstants.constants. It then loads cityday
 * plus another level by build index and skips all the other flags.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SeamlessLevelManager : MonoBehaviour {

	public bool createCity;
	public bool createRoadSigns;
	public bool destroyCity;
	public bool destroyRoadSigns;
    public bool isFade;

	// Use this for initialization
	void Start () {
	    // Start adds the tunnel scene once, treating the presence of an object named
	    // HS_Tunnel_Part as the sign that it is already loaded.
	    if (GameObject.Find("HS_Tunnel_Part") == null)
        {
            Application.LoadLevelAdditiveAsync("HS_TunnelPart");
             
            
        }   
	}

	void OnTriggerEnter (Collider col) {
		if (col.gameObject.tag == "Car") {

            
            if (isFade) {
                print(FindObjectOfType<VehicleControl>().transform.position);
                GameConstants.constants.keepPlayerStats = true;
                // The collider's grandparent is treated as the car root, which holds the
                // Rigidbody.
                GameConstants.constants.playerPos = col.transform.parent.parent.position;
                GameConstants.constants.playerRot = col.transform.parent.parent.eulerAngles;
                GameConstants.constants.cameraPos = Camera.main.transform.position;
                GameConstants.constants.cameraRot = Camera.main.transform.eulerAngles;
                GameConstants.constants.playerVelocity = col.transform.parent.parent.GetComponent<Rigidbody>().velocity;
                Application.LoadLevelAsync("cityday");
                Application.LoadLevelAdditive(140);

                return;
            }

            //only loads, never unloads
			if (createCity) {

				StartCoroutine("LoadCity");
			}
			if (createRoadSigns) {
				StartCoroutine ("LoadRoadSigns");
			}

			if (destroyCity) {
				Invoke ("DestroyCity", 2f);
			}
			if (destroyRoadSigns) {
				Invoke ("DestroyRoadSigns", 2f);
			}
		}
	}
	void DestroyCity(){
        SceneManager.UnloadScene("cityday");

        CancelInvoke ("DestroyCity");
	}

	void DestroyRoadSigns(){
        SceneManager.UnloadScene("roadsigns");
        
        CancelInvoke ("DestroyRoadSigns");
	}

	IEnumerator LoadCity(){
		if (GameObject.Find ("City") == null) {
			Application.LoadLevelAdditiveAsync("cityday");
		} 
		yield return new WaitForSeconds (0.01f);
	}

	IEnumerator LoadRoadSigns(){
		if (GameObject.Find ("RoadSigns") == null) {
			Application.LoadLevelAdditiveAsync ("roadsigns");
		}
		yield return new WaitForSeconds (0.01f);
	}
}
