/*
 * Shows how many more stars are needed for the cheapest car still out of reach, or hides itself
 * when none remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsRequired : MonoBehaviour
{
    public Text starsText;

    public void Start ()
    {
        int stars = GameConstants.allStarsInTotal();
        int[] carUnlockStars = CarAndLevelUnlockManager.CarUnlockStars();
        int nextUnlock = -1;
        for (int i = 0; i < carUnlockStars.Length; i++)
        {
            // Picks the smallest threshold above the total; with 12 stars and thresholds 10, 20,
            // 15 it picks 15 and shows 3.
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
