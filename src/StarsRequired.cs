using UnityEngine;
using UnityEngine.UI;

public class StarsRequired : MonoBehaviour
{
    public Text starsText;

    public void Start ()
    {
        int stars = GameConstants.allStarsInTotal();
        int[] carUnlockStars = new int[]
        {
            GameConstants.unlock_car_2, GameConstants.unlock_car_3, GameConstants.unlock_car_4,
            GameConstants.unlock_car_5, GameConstants.unlock_car_6, GameConstants.unlock_car_7,
            GameConstants.unlock_car_8, GameConstants.unlock_car_9, GameConstants.unlock_car_10,
            GameConstants.unlock_car_11, GameConstants.unlock_car_12, GameConstants.unlock_car_13,
            GameConstants.unlock_car_14, GameConstants.unlock_car_15, GameConstants.unlock_car_16
        };
        int nextUnlock = -1;
        for (int i = 0; i < carUnlockStars.Length; i++)
        {
            if (carUnlockStars[i] > stars && (nextUnlock < 0 || carUnlockStars[i] < nextUnlock))
            {
                nextUnlock = carUnlockStars[i];
            }
        }
        if (nextUnlock < 0)
        {
            // Every car that the stars unlock is unlocked.
            gameObject.SetActive(false);
            return;
        }
        starsText.text = (nextUnlock - stars).ToString();
    }
}
