/*
 * On the first "Car" entry, the car's yaw is checked: eulerAngles.y above 180 counts as the right
 * side and only logs. From 0 to 180, msg shows once for 2 s with the angry face. causeDamage
 * deducts a life on its own.
 */
using UnityEngine;

public class WrongSide : MonoBehaviour {

    public string msg;

    bool isMsgShowed = false;

	void OnTriggerEnter(Collider obj)
    {
        if(obj.tag == "Car" && !isMsgShowed)
        {
            Debug.Log("local angle of the vehicle"+obj.transform.rotation.y);
            // A yaw of 270 counts as the right side; a yaw of 90 shows the message and blocks any
            // later message from this instance.
            if(obj.transform.eulerAngles.y > 180)
            {
                Debug.Log("right side");
            }
            else
            {
                Debug.Log("wrong side");
                isMsgShowed = true;
                GameManager.gameManager.notificationTime = 2;
                UIManager.ui.ShowNotificationPanel(msg, false);
                UIManager.ui.instructorFace.sprite = UIManager.ui.angryFace;
            }
        }
    }

    /// <summary>
    /// Removes one life unless ComboPurchased is set, refreshes the damage display and sets
    /// GAMELOSE at zero lives when revive is off.
    /// </summary>
    void causeDamage()
    {
        if (GameConstants.ComboPurchased)
        {
            return;
        }

        GameManager.gameManager.currentDamage--;
        UIManager.ui.UpdateDamage();
        if (GameManager.gameManager.currentDamage <= 0 && !GameConstants.isReviveOn)
        {
            GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
        }
    }
}
