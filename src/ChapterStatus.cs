/*
 * Shows one chapter tile of the chapter menu as locked or unlocked and reacts to taps on it. Each
 * time the tile is enabled, OnEnable reads the star total across all chapters and stores this
 * chapter's unlock key in PlayerPrefs once that total reaches the chapter's threshold. It also
 * caches the required and achieved star counts. Start, which Unity runs after the first OnEnable,
 * uses those cached values to switch the lock and star images and fill the texts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChapterStatus : MonoBehaviour
{

    /// <summary>
    /// PlayerPrefs key of this chapter; it also picks the case in OnEnable, and a stored value of 1
    /// means unlocked.
    /// </summary>
    public string playerprefs_name;
    public GameObject lockImage;
    public GameObject starImage;
    public GameObject toast;
    public int totalStarsForThisChapter = 60;
    /// <summary>
    /// Index 0 holds the progress or required count; Start writes index 1 only in the locked
    /// branch, so lockable tiles need two entries.
    /// </summary>
    public Text[] lockcondition;
    public GameObject blip;
    public GameObject lockStatus;
    /// <summary>
    /// Cached by OnEnable and reused by toastedMsg, so it reflects the total at the last enable.
    /// </summary>
    int _totalstars;
    /// <summary>
    /// Both set by OnEnable per case; they stay 0 for a name with no case.
    /// </summary>
    int stars_required;
    int Stars_achived;
    /// <summary>
    /// Set only by the licence case; Start then skips the lock images and toast and only writes the
    /// progress text.
    /// </summary>
    bool isLicence;
    public GameObject lockStar;

    // Use this for initialization
    private void Start()
    {
        // Start runs once, after the first OnEnable, so the cached counts and isLicence are
        // already set here; on later re-enables only OnEnable's own changes apply.
        if (!isLicence)
        {
            // GetInt returns 0 for a missing key, so a chapter never unlocked takes the locked
            // branch.
            if (PlayerPrefs.GetInt(playerprefs_name) == 1)
            {
                lockImage.SetActive(false);
                lockcondition[0].text = Stars_achived.ToString() + "/" + totalStarsForThisChapter;
                starImage.SetActive(true);
                if (lockStar != null)
                {
                    lockStar.SetActive(false);
                }

                
                // Only the free-mode tile also hides its lock status object once unlocked.
                if (playerprefs_name == "unlockFree")
                {
                    lockStatus.SetActive(false);
                }
            }
            else
            {
                lockImage.SetActive(true);
                starImage.SetActive(false);
                lockcondition[1].text = "NEED " + stars_required.ToString();
                lockcondition[0].text = stars_required.ToString();
                if (lockStar != null)
                {
                    lockStar.SetActive(true);
                }
            }
            toast.SetActive(false);
        }else
        {
            // On first activation this replaces the '/120' text written by OnEnable's licence
            // case, using totalStarsForThisChapter as the divisor.
            lockcondition[0].text = Stars_achived.ToString() + "/" + totalStarsForThisChapter;
        }
      
    }

    void OnEnable()
    {
		// Recomputed on every enable, so stars earned since the menu was last shown can unlock a
		// chapter now.
		_totalstars = GameConstants.allStarsInTotal();

		switch (this.playerprefs_name)
		{
		case "unlockbase":
			// HasKey makes the unlock a one-time write that never repeats for the chapter. E.g. a
			// total of 45 against a threshold of 40 unlocks it here; 39 leaves it locked and Start
			// shows the requirement.
			if (_totalstars >= GameConstants.revive_1_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level21", 1);
				this.starImage.SetActive(true);
				// The blip appears only on the enable that performs the unlock, and only when this
				// chapter's ChapterViewed flag is already 1.
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			// Assigned whether or not the chapter unlocked, since Start reads them in both
			// branches.
			stars_required = GameConstants.revive_1_stars;
			Stars_achived = GameConstants.baseStars();
			break;
		case "unlockCarTest":
			if (_totalstars >= GameConstants.revive_2_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level41", 1);
				this.starImage.SetActive(true);
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_2_stars;
			Stars_achived = GameConstants.carTestStars();
			break;
		case "unlockCity":
			if (_totalstars >= GameConstants.revive_3_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				int achievementCount = PlayerPrefs.GetInt("achievementcount");
				PlayerPrefs.SetInt("achievementcount", achievementCount + 1);
				Dictionary<string, string> prop = new Dictionary<string, string>();
				prop.Add("Properties:", PlayerPrefs.GetInt("achievementcount").ToString());
				this.starImage.SetActive(true);
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level61", 1);
				Debug.Log("City unlocked achievement");
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_3_stars;
			Stars_achived = GameConstants.cityStars();
			break;
		case "unlockRain":
			if (_totalstars >= GameConstants.revive_5_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level81", 1);
				this.starImage.SetActive(true);
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_5_stars;
			Stars_achived = GameConstants.rainStars();
			break;
		case "unlockSnow":
			if (_totalstars >= GameConstants.revive_4_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level101", 1);
				this.starImage.SetActive(true);
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_4_stars;
			Stars_achived = GameConstants.snowStars();
			break;
		case "unlockroadsigns":
			if (_totalstars >= GameConstants.revive_7_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level121", 1);
				this.starImage.SetActive(true);
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_7_stars;
			Stars_achived = GameConstants.roadSignsStars();
			break;
		case "unlockCity1":
			if (_totalstars >= GameConstants.revive_8_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level201", 1);
				this.starImage.SetActive(true);
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_8_stars;
			Stars_achived = GameConstants.newCity1Stars();
			break;
		case "unlockCity2":
			if (_totalstars >= GameConstants.revive_9_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level221", 1);
				this.starImage.SetActive(true);
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_9_stars;
			Stars_achived = GameConstants.newCity2Stars();
			break;
		case "unlockCity3":
			if (_totalstars >= GameConstants.revive_10_stars && !PlayerPrefs.HasKey(playerprefs_name))
			{
				PlayerPrefs.SetInt(this.playerprefs_name, 1);
				PlayerPrefs.SetInt("Level241", 1);
				this.starImage.SetActive(true);
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_10_stars;
			Stars_achived = GameConstants.newCity3Stars();
			break;
            // The licence tile has no threshold or unlock key: it is always shown without the
            // lock, with its test stars out of 120.
            case"licence":
            isLicence = true;
            Stars_achived = GameConstants.testStars();
			lockImage.SetActive(false);
			lockcondition[0].text = Stars_achived.ToString() + "/120";

            break;
		// Free mode only writes its unlock key and required count; it sets no Level key and leaves
		// Stars_achived unchanged.
		case "unlockFree":
			if (_totalstars >= GameConstants.revive_6_stars && !PlayerPrefs.HasKey("unlockFree")) 
			{
				PlayerPrefs.SetInt(playerprefs_name, 1);
				
				if (PlayerPrefs.GetInt("ChapterViewed" + playerprefs_name, 0) == 1)
				{
					blip.SetActive(true);
				}
			}
			stars_required = GameConstants.revive_6_stars;
			break;
		}
	}

    void OnDisable()
    {
            // Deactivating the object stops its coroutines, so showtoast may never reach its reset
            // lines; clearing the flag here lets the next tap show the toast again.
            HideToast();
    }

    bool isShowingToast;
    /// <summary>
    /// Handles a tap: always sets MainMenu.FreeModeDownload, flashes the toast for one second when
    /// the chapter is not unlocked, and for free mode opens the level select panel once the cached
    /// total meets revive_6_stars.
    /// </summary>
    public void toastedMsg()
    {
        MainMenu.FreeModeDownload = true;
        


        if (PlayerPrefs.GetInt(playerprefs_name) != 1)
        {
            if (!isShowingToast)
            {
                StartCoroutine(showtoast(1.0f));
            }
            print(playerprefs_name);
            if (playerprefs_name != "unlockbase" &&
                playerprefs_name != "unlockCarTest" &&
                playerprefs_name != "unlockCity" &&
                playerprefs_name != "unlockSnow" &&
                playerprefs_name != "unlockRain" &&
                playerprefs_name != "unlockroadsigns")
            {
                if (playerprefs_name == "unlockFree")
                {
                    print("here here");
                    if (_totalstars < GameConstants.revive_3_stars)
                    {
                        if (!isShowingToast)
                        {
                            StartCoroutine(showtoast(1.0f));
                        }
                    }
                }
            }
        }

        if (playerprefs_name == "unlockFree" && _totalstars >= GameConstants.revive_6_stars)
        {
            FindObjectOfType<ModeselectionScript>().showLevelSelectPanel();
        }

    }




    /// <summary>
    /// isShowingToast becomes true before the first yield, so a check made right after
    /// StartCoroutine already sees it.
    /// </summary>
    IEnumerator showtoast(float time)
    {
        toast.SetActive(true);
        isShowingToast = true;
        yield return new WaitForSeconds(time);
        toast.SetActive(false);
        isShowingToast = false;
        StopCoroutine("showtoast");
    }

    public void HideToast()
    {
        isShowingToast = false;
        toast.SetActive(false);
    }
}
