/*
 * Toggles a left or right turn-signal indicator in the UI and passes the same state to the
 * player's car through its VehicleControl and Cars components. Pressing one side lights its child
 * image, switches the opposite side off, and schedules StopBlinker to run five seconds later.
 * Pressing the same side again while it is lit turns it off. Each side reaches the other through
 * otherBlinker, so both references must be set in the scene.
 */
using UnityEngine;

public class Blinkers : MonoBehaviour {

	public enum BlinkerType{
		Left,
		Right,
	}
	public BlinkerType myType;
	[HideInInspector]
	public bool blinkerOn;
	public Blinkers otherBlinker;
	public GameObject myChild;

	// Use this for initialization
	void Start () {
		if(myChild != null)
			myChild.GetComponent<UnityEngine.UI.Image> ().rectTransform.sizeDelta = new Vector2(130.2f, 85.3f);


	}

	public void StartBlinker(){
        VehicleControl v = GameManager.gameManager.myCar.GetComponent<VehicleControl>();
        print(v.name);
        Cars c = GameManager.gameManager.myCar.GetComponent<Cars>();
    

		if(!myChild.activeSelf){
            myChild.SetActive(true);
           
            otherBlinker.StopBlinker();
            otherBlinker.blinkerOn = false;
			blinkerOn = false;
			// Cancelling first means repeated presses restart the five-second timer instead of
			// stacking several pending stops.
			CancelInvoke("StopBlinker");
			Invoke("StopBlinker", 5f);

			FlurryHelper.LogEvent ("Blinkers");
			if(myType == BlinkerType.Right){
				v.StartRightBlinker(true);
                    c.StartBlinker();

            }else if(myType == BlinkerType.Left){
				v.StartLeftBlinker(true);
                    c.StartBlinker();
                }
		}else{
			myChild.SetActive(false);
            blinkerOn = true;
			if(myType == BlinkerType.Right){
                    v.StartRightBlinker(false);
				
			}else if(myType == BlinkerType.Left){
				v.StartLeftBlinker(false);
				
			}
		}
	}

	public void StopBlinker(){
        CancelInvoke("StopBlinker");
        VehicleControl v = GameManager.gameManager.myCar.GetComponent<VehicleControl>();
        // This hides the first child, not myChild, but StartBlinker decides on or off by reading
        // myChild, so the two should be the same object.
        transform.GetChild(0).gameObject.SetActive(false);
        Cars c = GameManager.gameManager.myCar.GetComponent<Cars>();

        if (myType == BlinkerType.Right){
                    c.StopBlinker();
                    v.StartRightBlinker(false);
		}else if(myType == BlinkerType.Left){
                    c.StopBlinker();
                    v.StartLeftBlinker (false);
		}
	}

	void UpdateBlinker () {
	
	}
}
