/*
 * A speed-limit zone that costs the car a life once per pass when its speed goes above speedLimit
 * while inside the trigger. damageReceived latches after the first penalty and is cleared on exit,
 * so staying over the limit does not drain lives on every physics step. The penalty path matches
 * the other sign scripts: noDamage may absorb the hit, the instructor message depends on remaining
 * lives, and the game may switch to GAMELOSE.
 */
using UnityEngine;

public class SpeedLimits : MonoBehaviour {

	public int speedLimit = 50;
	bool damageReceived;
	bool noDamagepurchased;
    public string msg1;
    public string msg2;

    string[] texts = new string[] { "Careful! You’ll ruin the car.", "Ouch! We could’ve gotten hurt." };
    // Use this for initialization
    void Start () {

        // The purchase flag is read only once, in Start, so buying it mid-level does not affect
        // zones that have already started.
        noDamagepurchased = GameConstants.ComboPurchased;
        if (GameManager.gameManager != null)
        {
            if (GameManager.gameManager.CompanionSelect.justin)
            {
                msg1 = "When you miss the speed limit sign, you lose a life.";
                msg2 = "Careful! You’re down to last life.";
            }
            else
            {
                msg1 = texts[Random.Range(0, texts.Length)];
                msg2 = "Careful! You’re down to last life.";
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay(Collider col){
		if(col.gameObject.tag == "Car"){
			if(noDamagepurchased){
				return;
			}
		// Speed is read from the VehicleControl on the collider's grandparent. With the default
		// limit of 50, a speed of 51 triggers the penalty and exactly 50 does not.
		if(col.transform.parent.parent.GetComponent<VehicleControl>().speed > speedLimit && !damageReceived){
                if (GameManager.gameManager == null)
                    return;

                CustomPlayerController c = GameManager.gameManager.myCar.GetComponent<CustomPlayerController>();

                // A real hit here does not set noDamage, so this branch only uses up a shield that
                // was already armed.
                if (c.noDamage)
                {
                    c.noDamage = false;
                }
                else
                {
                    GameManager.gameManager.isReviveOn = true;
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

                // This latches even when noDamage absorbed the hit, so the shield case also stops
                // penalties until the car leaves.
                damageReceived = true;

				UIManager.ui.UpdateDamage ();
				if (GameManager.gameManager.currentDamage <= 0 && !GameConstants.isReviveOn) {
					GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
					print ("death from here");
				}else if(GameConstants.Revives <= 0 && GameConstants.isReviveOn && GameManager.gameManager.currentDamage <1){
					GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
					print ("death from there");
				}
			}
		}
	}

	void OnTriggerExit(Collider col){
		print("Trigger Exit");
		if(col.gameObject.tag == "Car"){
			damageReceived = false;
		}
	}
}
