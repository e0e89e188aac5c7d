/*
 * Penalizes running a red signal using paired triggers. A detector with detect set marks the
 * TrafficDetector on its detector object, or on an ancestor, as red. A detector that is red and
 * has detect cleared then costs the entering car a life, unless ComboPurchased is set. A noDamage
 * flag on the player controller absorbs one such penalty. Start picks the message by companion,
 * and OnEnable clears the red flag.
 */
using UnityEngine;

public class TrafficDetector : MonoBehaviour {

    public string InstructorMsg;
    bool causedDamage;

    [HideInInspector]
    public bool right = false;

    [HideInInspector]
    public bool left = false;

    string msg;
    /// <summary>
    /// Set only by another detector's trigger and cleared only on enable, so it stays red for every
    /// entry until the object is re-enabled.
    /// </summary>
    public bool isRed =false;
    public bool detect = false;
    public GameObject detector;

    // Use this for initialization
    void Start()
    {
        causedDamage = false;
        if (GameManager.gameManager.CompanionSelect.justin)
        {
            this.msg = "Breaking the signal will cost you a life!";
        }
        else
        {
            this.msg = "Oh no! You lose a life for breaking the signal!";
        }
    }

    void OnEnable()
    {
        isRed = false;
    }


    void OnTriggerEnter(Collider obj)
    {
        if (obj.tag == "Car")
        {
            Vector3 objectHeading = obj.gameObject.transform.position - gameObject.transform.position;
            objectHeading.Normalize();
            if (detect)
            {
                detector.GetComponentInParent<TrafficDetector>().isRed = true;
            }

            if (isRed)
                {
                    if (!detect && !GameConstants.ComboPurchased)
                    {
                        CustomPlayerController playerscript =  GameManager.gameManager.myCar.GetComponent<CustomPlayerController>();
                        // With noDamage set, the flag is consumed instead of a life, but the
                        // message still shows and causedDamage is still set.
                        if(playerscript.noDamage)
                        {
                            playerscript.noDamage= false;
                        }
                        else
                        {
                            GameManager.gameManager.currentDamage--;
                            GameConstants.signaldemage++;
                            GameManager.gameManager.notificationTime = 1;
                        }
                        UIManager.ui.ShowNotificationPanel(msg, false);
                        UIManager.ui.instructorFace.sprite = UIManager.ui.angryFace;
                        causedDamage = true;
                        UIManager.ui.UpdateDamage();
                        // A life count of 0 or less sets GAMELOSE unless revive is on.
                        if (GameManager.gameManager.currentDamage <= 0 && !GameConstants.isReviveOn)
                        {
                            GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
                        }
                    }
                }
        }
    }
}
