/*
 * A penalty trigger for a forbidden U-turn zone. Instances flagged isCorrectSide or isWrongSide
 * return without acting, and so does every instance when ComboPurchased is set. All other
 * instances apply the shared damage flow when the car enters. Start chooses msg1 and msg2 by
 * companion, and here the non-companion msg2 is a road-sign warning rather than the last-life
 * warning.
 */
using UnityEngine;

public class UTurn : MonoBehaviour
{

    public bool isCorrectSide;
    public bool isWrongSide;
    public bool isTrigger;
    public bool instantDeath;
    string[] texts = new string[] { "Careful! You’ll ruin the car.", "Ouch! We could’ve gotten hurt." };
    public string msg1;
    public string msg2;
    // Use this for initialization
    void Start()
    {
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
                msg2 = "Watch it! You’ll lose a life when you miss the road sign.";
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (GameConstants.ComboPurchased)
        {
            return;
        }

        if (isCorrectSide)
        { return; }

        if (isWrongSide)
        { return; }

        if (col.gameObject.tag == "Car")
        {
            if (GameManager.gameManager == null)
                return;
            
            CustomPlayerController c = GameManager.gameManager.myCar.GetComponent<CustomPlayerController>();
            print("take damage " + c.noDamage);
            // noDamage alternates: a real hit arms it and the next entry only disarms it. So two
            // consecutive entries cost one life in total.
            if (c.noDamage) {
                c.noDamage = false;
            } else {
                c.noDamage = true;
                 GameManager.gameManager.currentDamage--;
                GameManager.gameManager.ignoredRule = true;
                GameConstants.signaldemage ++;
                GameManager.gameManager.notificationTime = 5;
               
            }

            // Example with maxDamage 4 and 4 lives: the first hit leaves 3 and shows msg1 with the
            // happy face, and a later hit down to 1 shows msg2 with the angry face.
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

            // Lives are zeroed after the revive check above, so no revive is spent here unless
            // lives were already below 1.
            if (instantDeath)
            {
                GameManager.gameManager.currentDamage = 0;

            }

            UIManager.ui.UpdateDamage();
            // The game is lost at zero lives when revives are off, or at zero lives when revives
            // are on but none are left.
            if (GameManager.gameManager.currentDamage <= 0 && !GameConstants.isReviveOn)
            {
                GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
                print("death from here");
            }
            else if (GameConstants.Revives <= 0 && GameConstants.isReviveOn && GameManager.gameManager.currentDamage < 1)
            {
                GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
                print("death from there");
            }

        }
    }
}
