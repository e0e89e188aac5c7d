/*
 * A stop sign with two roles. A detector instance (isStopper false) watches the car's speed inside
 * its trigger and sets carStopped. Its first child, a stopper instance (isStopper true), applies
 * the penalty when the car reaches it without having stopped. The detector hides the stopper once
 * the car slows to 1 or less (20 or less for yield signs), so the penalty trigger gets no events.
 * Leaving the detector shows the stopper again and clears its carStopped. The penalty follows the
 * shared sign flow.
 */
using UnityEngine;

public class StopSign1 : MonoBehaviour {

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


    public Transform myChild;
    public bool isYieldStopSign;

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

        // A detector takes its first child to be the stopper, so it needs at least one child.
        if (!isStopper)
            myChild = transform.GetChild(0);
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
			playerCar = col.transform.parent.parent.GetComponent<VehicleControl>();
		}

		if(isStopper && col.gameObject.tag == "Car"){

            // On a stopper, carStopped is set after its first penalty and cleared only by the
            // detector's OnTriggerExit, so one pass costs at most one life.
            if (carStopped) {
                return;
            }

            if (GameManager.gameManager == null)
                return;

            CustomPlayerController c = GameManager.gameManager.myCar.GetComponent<CustomPlayerController>();

            // A real hit here does not arm noDamage, so this branch only clears a flag that was
            // already armed.
            if (c.noDamage) {
                c.noDamage = false;
            } else {
                GameManager.gameManager.currentDamage--;
                GameManager.gameManager.ignoredRule = true;
                GameConstants.signaldemage++;
                GameManager.gameManager.notificationTime = 5;

            }
            if (GameManager.gameManager.currentDamage == 3 && GameManager.gameManager.maxDamage == 4)
            {
                UIManager.ui.ShowNotificationPanel(msg1, false);
                UIManager.ui.instructorFace.sprite = UIManager.ui.happyFace;
            }

            if (GameManager.gameManager.currentDamage == 2)
            {
                UIManager.ui.ShowNotificationPanel(msg1, false);
                UIManager.ui.instructorFace.sprite = UIManager.ui.happyFace;
            }
            else if (GameManager.gameManager.currentDamage == 1)
            {
                UIManager.ui.ShowNotificationPanel(msg2, false);
                UIManager.ui.instructorFace.sprite = UIManager.ui.angryFace;
            }

            if (GameManager.gameManager.currentDamage < 1 && GameConstants.isReviveOn && GameConstants.Revives > 0)
                GameConstants.Revives--;

            // instantGameOver zeroes lives and forces GAMELOSE directly. The checks below still
            // run afterwards and may set the same state again.
            if (instantGameOver) {
                GameManager.gameManager.currentDamage = 0;
                GameManager.gameManager.isReviveOn = true;
                GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
                print("here");
            }


            UIManager.ui.UpdateDamage ();
			if (GameManager.gameManager.currentDamage <= 0 && !GameConstants.isReviveOn) {
				GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
				print ("death from here");
			}else if(GameConstants.Revives <= 0 && GameConstants.isReviveOn && GameManager.gameManager.currentDamage <1){
				GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
				print ("death from there");
			}
			// This is set even when the game was lost, marking the stopper as used. With
			// disableAfterStop the whole object is deactivated, so it receives no further trigger
			// events.
			carStopped = true;
            if (disableAfterStop)
            {
                gameObject.SetActive(false);
            }
		}
	}

	void OnTriggerStay(Collider col){
        // Only a detector that is tracking a car tests speed. With ComboPurchased, OnTriggerEnter
        // returns early, so playerCar stays null and this does nothing.
        if (col.gameObject.tag == "Car" && !isStopper && playerCar != null)
        {
            if (isYieldStopSign)
            {
                if (playerCar.speed <= 20)
                {
                    carStopped = true;
                    if (myChild != null)
                    {
                        myChild.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (playerCar.speed <= 1)
                {
                    carStopped = true;
                    if (myChild != null)
                    {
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
				myChild.gameObject.GetComponent<StopSign1> ().carStopped = false;
			}

		}
	}
}
