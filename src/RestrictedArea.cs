/*
 * Reacts to objects tagged "Car". A physical collision shows a fixed notice with the happy face.
 * Entering the trigger depends on signalDodge: when it is false, msg shows once and relatedObj are
 * hidden. When it is true, each entry costs a life unless ComboPurchased is set.
 */
using UnityEngine;

public class RestrictedArea : MonoBehaviour {

    public string msg;

    public GameObject[] relatedObj;
    /// <summary>
    /// Set on the first car entry and not cleared here, so the message and the hiding of relatedObj
    /// happen once per instance.
    /// </summary>
    public bool msgDisplayed;
    public bool signalDodge;

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Car")
        {
            UIManager.ui.ShowNotificationPanel("That Area Is Restricted.Sorry", false);
            UIManager.ui.instructorFace.sprite = UIManager.ui.happyFace;
        }
    }

    void OnTriggerEnter(Collider obj)
    {
            if (!signalDodge)
            {
                if (obj.tag == "Car" && !msgDisplayed)
                {
                    msgDisplayed = true;
                    for (int i = 0; i < relatedObj.Length; i++)
                    {
                        relatedObj[i].SetActive(false);
                    }

                    // The display time is set before ShowNotificationPanel is called.
                    GameManager.gameManager.notificationTime = 5;
                    UIManager.ui.ShowNotificationPanel(msg, false);
                    UIManager.ui.instructorFace.sprite = UIManager.ui.angryFace;
                }
            }
            else
            {
                if (obj.tag == "Car")
                {
                    if (GameConstants.ComboPurchased)
                    {
                        return;
                    }
                    // A car with currentDamage 1 drops to 0 and the state becomes GAMELOSE unless
                    // isReviveOn is set.
                    GameManager.gameManager.currentDamage--;
                    GameConstants.signaldemage++;
                    GameManager.gameManager.notificationTime = 1;
                    UIManager.ui.ShowNotificationPanel("Breaking the signal will cost you a life!", false);
                    UIManager.ui.instructorFace.sprite = UIManager.ui.angryFace;
                    UIManager.ui.UpdateDamage();
                    if (GameManager.gameManager.currentDamage <= 0 && !GameConstants.isReviveOn)
                    {
                        GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
                    }
                }
            }
    }
}
