using UnityEngine;

public class CarAndLevelUnlockManager : MonoBehaviour
{
    public static CarAndLevelUnlockManager instance;

    void Awake ()
    {
        instance = this;
    }

    // The newest car (1 to 15) that the stars unlock: car i needs GameConstants.unlock_car_(i+1) stars. 0 if none.
    public int GetLatestUnlockedCar2 ()
    {
        int stars = GameConstants.allStarsInTotal();
        int[] carUnlockStars = CarUnlockStars();
        int latest = 0;
        for (int i = 0; i < carUnlockStars.Length; i++)
        {
            if (stars >= carUnlockStars[i])
            {
                latest = i + 1;
            }
        }
        return latest;
    }

    // Announces, once, a car that the stars have unlocked.
    public void CheckIfCarIsAlreadyUnlocked ()
    {
        if (MarkNewlyReached(CarUnlockStars(), "carAlreadyUnlocked"))
        {
            PlayerPrefs.Save();
            GameConstants.ShowNewxCarBlip = true;
            GameConstants.constants.ShowNotification(GameConstants.newCarAvailable);
        }
    }

    // Announces, once, a chapter that the stars have unlocked (thresholds as in ChapterStatus).
    // "levelAlreadyUnlocked1" is also set by GameManager.Start when the chapter was open before the level.
    public void CheckIfLevelIsAlreadyUnlocked ()
    {
        int[] chapterUnlockStars = new int[]
        {
            GameConstants.revive_1_stars, GameConstants.revive_2_stars, GameConstants.revive_3_stars,
            GameConstants.revive_4_stars, GameConstants.revive_5_stars, GameConstants.revive_6_stars,
            GameConstants.revive_7_stars, GameConstants.revive_8_stars, GameConstants.revive_9_stars,
            GameConstants.revive_10_stars
        };
        if (MarkNewlyReached(chapterUnlockStars, "levelAlreadyUnlocked"))
        {
            PlayerPrefs.Save();
            GameConstants.ShowNewChapterBlip = true;
            GameConstants.constants.ShowNotificationChapter(GameConstants.newChapterAvailabel);
        }
    }

    // Marks (keyPrefix + n) each threshold n (from 1) that the stars have reached; true when one was new.
    static bool MarkNewlyReached (int[] thresholds, string keyPrefix)
    {
        int stars = GameConstants.allStarsInTotal();
        bool reached = false;
        for (int i = 0; i < thresholds.Length; i++)
        {
            string key = keyPrefix + (i + 1);
            if (stars >= thresholds[i] && !PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 1);
                reached = true;
            }
        }
        return reached;
    }

    // The stars each car (1 to 15) needs; StarsRequired reads them too.
    public static int[] CarUnlockStars ()
    {
        return new int[]
        {
            GameConstants.unlock_car_2, GameConstants.unlock_car_3, GameConstants.unlock_car_4,
            GameConstants.unlock_car_5, GameConstants.unlock_car_6, GameConstants.unlock_car_7,
            GameConstants.unlock_car_8, GameConstants.unlock_car_9, GameConstants.unlock_car_10,
            GameConstants.unlock_car_11, GameConstants.unlock_car_12, GameConstants.unlock_car_13,
            GameConstants.unlock_car_14, GameConstants.unlock_car_15, GameConstants.unlock_car_16
        };
    }
}
