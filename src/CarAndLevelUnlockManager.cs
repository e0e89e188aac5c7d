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
        int stars = GameConstants.allStarsInTotal();
        int[] carUnlockStars = CarUnlockStars();
        bool newCar = false;
        for (int i = 0; i < carUnlockStars.Length; i++)
        {
            string key = "carAlreadyUnlocked" + (i + 1);
            if (stars >= carUnlockStars[i] && !PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 1);
                newCar = true;
            }
        }
        if (newCar)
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
        int stars = GameConstants.allStarsInTotal();
        int[] chapterUnlockStars = new int[]
        {
            GameConstants.revive_1_stars, GameConstants.revive_2_stars, GameConstants.revive_3_stars,
            GameConstants.revive_4_stars, GameConstants.revive_5_stars, GameConstants.revive_6_stars,
            GameConstants.revive_7_stars, GameConstants.revive_8_stars, GameConstants.revive_9_stars,
            GameConstants.revive_10_stars
        };
        bool newChapter = false;
        for (int i = 0; i < chapterUnlockStars.Length; i++)
        {
            string key = "levelAlreadyUnlocked" + (i + 1);
            if (stars >= chapterUnlockStars[i] && !PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetInt(key, 1);
                newChapter = true;
            }
        }
        if (newChapter)
        {
            PlayerPrefs.Save();
            GameConstants.ShowNewChapterBlip = true;
            GameConstants.constants.ShowNotificationChapter(GameConstants.newChapterAvailabel);
        }
    }

    int[] CarUnlockStars ()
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
