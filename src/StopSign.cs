/*
 * A detector trigger for a stop or yield zone that records whether the car slowed enough while
 * inside. The car must reach a speed of 1 or less at a stop sign, or 20 or less at a yield sign.
 * When that happens it sets carStopped and hides myChild, which Start reparents to this object's
 * parent. Leaving the zone clears the car reference and carStopped, shows myChild again and resets
 * the StopSign on it.
 */
using UnityEngine;

public class StopSign : MonoBehaviour {

	public bool carStopped; 
	/*for stop sign main prefab : car stopped becomes true 
		for stop sign 1,2,3,!: this bool indicates if the wrong penalty is given. */
	public VehicleControl playerCar; // only used by stopSign 1, 2,3
	public bool isStopper;		//only used by stopSign 1,2,3, that is real stopSign
    public bool disableAfterStop;
    string[] texts = new string[] { "Careful! You’ll ruin the car.", "Ouch! We could’ve gotten hurt." };
    public string msg1;
    public string msg2;


    public bool instantGameOver;
    public bool isYieldStopSign;

    public Transform myChild;
	// Use this for initialization
	void Start () {
        if (GameManager.gameManager != null)
        {
            if (GameManager.gameManager.CompanionSelect.justin)
            {
                msg1 = "Watch it! You’ll lose a life if you don’t follow the road sign.";
                msg2 = "Careful! You’re down to last life.";
            }
            else
            {
                msg1 = texts[Random.Range(0, texts.Length)];
                msg2 = "Careful! You’re down to last life.";
            }
        }

        // Moving myChild up to the parent level means deactivating this object does not also
        // deactivate it, so it can be shown and hidden on its own.
        if (myChild != null)
            myChild.parent = transform.parent;

    }
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider col){

        if (GameConstants.ComboPurchased)
        {
            return;
        }
	
		if(col.gameObject.tag == "Car" && !isStopper){
			// The car root is taken as the collider's grandparent. OnTriggerStay needs this
			// reference, so with ComboPurchased it stays null and the detector does nothing.
			playerCar = col.transform.parent.parent.GetComponent<VehicleControl>();
		}
	}

	void OnTriggerStay(Collider col){
		 if (col.gameObject.tag == "Car" && !isStopper && playerCar != null) {

            if (isYieldStopSign) {
                if (playerCar.speed <= 20) {
                    carStopped = true;
                    if (myChild != null) {
                        myChild.gameObject.SetActive(false);
                    }
                }
            } else {
                if (playerCar.speed <= 1) {
                    carStopped = true;
                    if (myChild != null) {
                        myChild.gameObject.SetActive(false);
                    }
                }
            }
           
		}
	}

	void OnTriggerExit(Collider col){
		if(col.gameObject.tag == "Car" && !isStopper){
			playerCar = null;
			carStopped = false;

			if (myChild != null) {
				myChild.gameObject.SetActive(true);
				// myChild must carry a StopSign component, or GetComponent returns null here.
				myChild.gameObject.GetComponent<StopSign> ().carStopped = false;
			}

		}
	}
}
