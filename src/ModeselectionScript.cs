/*
 * Runs the mode-select menu. Start shows low-memory notices and tallies stars for Level1 to
 * Level140 from PlayerPrefs. It also restores purchases from Prime31.IAP.androidPurchasedItems
 * and, once only, jumps to the chapter named by "DirectToChapter". The private counter is the page
 * index that all the paging code shares. Swipes in Update, and the arrow and page buttons, change
 * counter through NextPage, PrevPage and SecondPage. Those methods update the header text, arrows
 * and dots, and Update eases levelsPanel toward the page's x position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ModeselectionScript : MonoBehaviour {

    public Text starsCount;
    public RectTransform levelsPanel;
    public RectTransform promoPanel;
    public int currentPageNumber = 0;
    public Text modeSelectText;

    public Button leftButton, rightButton;

    /// <summary>
    /// Target x positions of levelsPanel indexed by counter: pagePos is used when isAndroidPhone is
    /// false, iphonePagePos when it is true; both need an entry for every reachable counter value.
    /// </summary>
    public int[] pagePos;
    public int[] iphonePagePos;

    /// <summary>
    /// NextPage caps counter at pagePos.Length - 1 and PrevPage keeps it at 0 or above;
    /// currentPageNumber is a separate value set only by ChangePage.
    /// </summary>
    int counter;

    public GameObject LevelSelectPanel;
    public Image[] dots;
    public Sprite selectedSprite;
    public Sprite unSelectedSprite;
    public RectTransform chapterSelectPanel;
    Vector2 startPos;

    public GameObject downloadPanel;

    public CarSelect _iap_carselect;
    public GameObject[] oneGBTexts;

    public void UpdateStars()
    {
        starsCount.text = GameConstants.allStarsInTotal().ToString();
    }

    void Start()
    {
        
        modeSelectText.text = "MODE SELECT";
        MainMenu.menu.overrideAds = true;

        // systemMemorySize is in megabytes, so devices reporting 1024 MB or less show every
        // oneGBTexts object and the rest hide them.
        if (SystemInfo.systemMemorySize < 1025) 
        {
            for (int i = 0; i < oneGBTexts.Length; i++)
            {
                oneGBTexts[i].SetActive(true);
            }
        }


        else
        {
            for (int i = 0; i < oneGBTexts.Length; i++)
            {
                oneGBTexts[i].SetActive(false);
            }
        }

        
        

        // A stored value of 2, 3 or 4 adds 1, 2 or 3 stars, and any other value adds none. For
        // example, Level5 = 3 adds 2, and a missing key reads as 0.
        GameConstants.totalStars = 0;
        for (int i = 1; i <= 140; i++) {
            
                
            if (PlayerPrefs.GetInt("Level" + i) == 2)
            {
                GameConstants.totalStars++;
            }
            else if (PlayerPrefs.GetInt("Level" + i) == 3)
            {
                GameConstants.totalStars += 2;
            }
            
                if (PlayerPrefs.GetInt("Level" + i) == 4)
                {
                    GameConstants.totalStars += 3;
                }
            

        }

		if(!GameConstants.isAndroidPhone){
			chapterSelectPanel.localScale = Vector2.one * 0.665f;
		}
		// The padding test uses the totalStars just tallied, while the text shows
		// allStarsInTotal(); with totalStars 7 a "0" is put in front of the shown value.
		if(GameConstants.totalStars<10){
			starsCount.text ="0"+ GameConstants.allStarsInTotal().ToString();
		}
		else {
			starsCount.text = GameConstants.allStarsInTotal().ToString();
		}
        // The page starts at index 0, so the left arrow is hidden and dot 0 is highlighted;
        // RefreshDots then sets every dot from counter.
        leftButton.gameObject.SetActive(false);
        dots[0].sprite = selectedSprite;
        dots[0].SetNativeSize();
        RefreshDots();

        Debug.Log("The purchased item count are as follows.... " + Prime31.IAP.androidPurchasedItems.Count);
        // Only items in the Purchased state count. Matches with purchaseIds 0 to 2 unlock cars 13
        // to 15 in both PlayerPrefs and the CarSelect array, then save. A match with
        // purchaseIds[3] hides banners and sets ComboPurchased.
        for (int i = 0; i < Prime31.IAP.androidPurchasedItems.Count; i++)
        {
            Debug.Log("The purchased item are as follows loop.... " + Prime31.IAP.androidPurchasedItems[i].productId);
            if (Prime31.IAP.androidPurchasedItems[i].purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased)
            {
                if (Prime31.IAP.androidPurchasedItems[i].productId == GameConstants.purchaseIds[0])
                {
    
                    Debug.Log("item name " + Prime31.IAP.androidPurchasedItems[i].productId);
                    PlayerPrefs.SetInt("car13", 1);
                    _iap_carselect.isCarUnlocked[13] = true;
                    PlayerPrefs.Save();
                }
                else if (Prime31.IAP.androidPurchasedItems[i].productId == GameConstants.purchaseIds[1])
                {
                    Debug.Log("item name " + Prime31.IAP.androidPurchasedItems[i].productId);
                    PlayerPrefs.SetInt("car14", 1);
                    _iap_carselect.isCarUnlocked[14] = true;                    
                    PlayerPrefs.Save();
                }
                else if (Prime31.IAP.androidPurchasedItems[i].productId == GameConstants.purchaseIds[2])
                {
                    Debug.Log("item name " + Prime31.IAP.androidPurchasedItems[i].productId);
                    PlayerPrefs.SetInt("car15", 1);
                    _iap_carselect.isCarUnlocked[15] = true;
                    PlayerPrefs.Save();
                }
                else if (Prime31.IAP.androidPurchasedItems[i].productId == GameConstants.purchaseIds[3])
                {
                    if (AdsCustom.ads != null)
                    {
                        AdsCustom.ads.HideAllBanners();
                    }
                    GameConstants.ComboPurchased = true;
                }
            }
            Debug.Log("The purchased item count are as follows.... j= "+i);
        }

        // Calls Start again on the first StarsRequired found, if there is one, after the star
        // totals above have been rebuilt.
        if (FindObjectOfType<StarsRequired>() != null)
        {
            FindObjectOfType<StarsRequired>().Start();
        }

        // Values 1 to 4 each open one chapter through MainMenu and other values open none; the key
        // is then reset to 0, so the jump happens once per stored request.
        if (PlayerPrefs.GetInt("DirectToChapter") == 1)
        {
            MainMenu.menu.OpenBasementParking();
        }

        if (PlayerPrefs.GetInt("DirectToChapter") == 2)
        {
            MainMenu.menu.openRoadSigns();
        }
		
		if(PlayerPrefs.GetInt("DirectToChapter") == 3)
        {
            MainMenu.menu.OpencarTest();
        }
		
		
		if(PlayerPrefs.GetInt("DirectToChapter") == 4)
        {
            MainMenu.menu.OpenFreeDrive();
        }
		
        PlayerPrefs.SetInt("DirectToChapter", 0);

    }

    public GarageButtons garageBlip;
    /// <summary>
    /// Only SpawnerBlip is null-checked; garageBlip itself must be assigned.
    /// </summary>
    public void HideGarageBlip() 
    {
        if (garageBlip.SpawnerBlip != null)
        {
            garageBlip.SpawnerBlip.SetActive(false);
        }
    }



    /// <summary>
    /// Runs on every enable: it flags ad override, clears the new-chapter blip, hides the exit
    /// popup and car-select canvas, and disables the exit popup script.
    /// </summary>
    void OnEnable()
    {
        MainMenu.menu.overrideAds = true;
        GameConstants.ShowNewChapterBlip = false;
        MainMenu.menu.ExitPopUp.SetActive(false);
        MainMenu.menu.carselectcanvas.SetActive(false);
        MainMenu.menu.ExitPopUpScript.enabled = false;
    }

    /// <summary>
    /// Has the same effect as the purchaseIds[3] branch in Start.
    /// </summary>
    void local_combo_purchase()
    {
        if (AdsCustom.ads != null)
        {
            AdsCustom.ads.HideAllBanners();
        }
        GameConstants.ComboPurchased = true;
    }


    void Update()
    {
        // Runs every frame, so AdsCustom.ads must exist while this menu is active.
        AdsCustom.ads.HideAllBanners();
        AdsCustom.ads.isShowingBigBanner = false;

        // While downloadPanel is showing, swipes are ignored and the panel stops easing. A release
        // more than 20 pixels right of the press calls PrevPage, and more than 20 left calls
        // NextPage. For example, a press at x 300 and a release at 250 gives -50, which calls
        // NextPage.
        if (!downloadPanel.activeSelf)
        {
            if (Input.GetMouseButtonDown(0))
            {
                startPos = Input.mousePosition;
            }


            if (Input.GetMouseButtonUp(0))
            {

                if (Input.mousePosition.x - startPos.x > 20f)
                {
                    
                    if (counter <= pagePos.Length)
                    {

                        PrevPage();
                    }
                }
                else if (Input.mousePosition.x - startPos.x < -20f)
                {

                    if (counter >= 0)
                    {
                        NextPage();
                    }
                }

            }
            
			if(!GameConstants.isAndroidPhone){
			// Lerp with factor 5 * deltaTime moves the panel a share of the remaining distance
			// each frame; at 60 fps that is about 8%, so it eases in and never quite lands.
			levelsPanel.anchoredPosition = Vector2.Lerp(levelsPanel.anchoredPosition, new Vector2(pagePos[counter], levelsPanel.anchoredPosition.y), 5 * Time.deltaTime);
			}
			else{
				levelsPanel.anchoredPosition = Vector2.Lerp(levelsPanel.anchoredPosition, new Vector2(iphonePagePos[counter], levelsPanel.anchoredPosition.y), 5 * Time.deltaTime);
			}
        }
        // Only shows the left arrow; hiding it is done by PrevPage and backButton.
        if (counter == 1)
        {
            leftButton.gameObject.SetActive(true);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            backButton();
        }
    }

    /// <summary>
    /// Keys the header on currentPageNumber and leaves counter alone: 1 gives "MODE SELECT" and 0
    /// gives "ALSO PLAY", and other numbers keep the old text.
    /// </summary>
    public void ChangePage(int num)
    {
        currentPageNumber = num;
        Debug.Log("currentPageNumber " + currentPageNumber);
        if (num == 1)
        {
            modeSelectText.text = "MODE SELECT";
        }
        else if (num == 0)
        {
            modeSelectText.text = "ALSO PLAY";
        }
    }

    public void OpenSetting()
    {
        Dictionary<string, string> articleParams = new Dictionary<string, string>();
        articleParams.Add("Property", "Mode Select");
        FlurryHelper.LogEvent("Open settings", articleParams);
        Application.LoadLevelAdditive("Settings");
        GameConstants.fromScreen = "modes";
    }

    /// <summary>
    /// Jumps straight to page 1; the right arrow is hidden when page 1 is the last one, that is,
    /// when pagePos has two or fewer entries.
    /// </summary>
    public void SecondPage()
    {
            counter = 1;
        
        if (counter == 1)
        {
            modeSelectText.text = "ALSO PLAY";
        }
        else
        {
            modeSelectText.text = "MODE SELECT";
        }


        if (counter >= pagePos.Length - 1)
        {
            rightButton.gameObject.SetActive(false);
        }
        else
        {
            rightButton.gameObject.SetActive(true);
        }

        RefreshDots();
        leftButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// With two pages, a call from page 0 moves to 1, sets "ALSO PLAY" and hides the right arrow; a
    /// further call stays on 1.
    /// </summary>
    public void NextPage()
    {
        if (counter < pagePos.Length - 1)
        {
            counter++;
        }

        if (counter == 1)
        {
            modeSelectText.text = "ALSO PLAY";
        }
        else
        {
            modeSelectText.text = "MODE SELECT";
        }


        if (counter >= pagePos.Length - 1)
        {
            rightButton.gameObject.SetActive(false);
        }
        else
        {
            rightButton.gameObject.SetActive(true);
        }
        
        RefreshDots();
        leftButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// SetNativeSize resizes each dot to its new sprite, since the two sprites are swapped on the
    /// same images.
    /// </summary>
    private void RefreshDots()
    {
        for (int i = 0; i < dots.Length; i++)
        {
            if (i == counter)
            {
                dots[i].sprite = selectedSprite;
            }
            else
            {
                dots[i].sprite = unSelectedSprite;
            }

            dots[i].SetNativeSize();
        }
    }

    /// <summary>
    /// At page 0, the call only refreshes the header and arrows; the right arrow is always shown
    /// because a lower page always has a next one.
    /// </summary>
    public void PrevPage()
    {
        if (counter > 0)
        {
            counter--;
        }

        if (counter == 1)
        {
            modeSelectText.text = "ALSO PLAY";
        }
        else
        {
            modeSelectText.text = "MODE SELECT";
        }

        rightButton.gameObject.SetActive(true);
        if (counter <= 0)
        {
            leftButton.gameObject.SetActive(false);
        }
        else
        {
            leftButton.gameObject.SetActive(true);
        }
        RefreshDots();
    }

    /// <summary>
    /// Besides showing the panel, the call sets the game's current scene and mode to Free.
    /// </summary>
    public void showLevelSelectPanel()
    {
            leftButton.gameObject.SetActive(false);
            rightButton.gameObject.SetActive(false);
            LevelSelectPanel.SetActive(true);
        GameConstants.constants.currentScene = GameConstants.Scenes.FREE;
        GameConstants.constants.currentMode = GameConstants.Modes.Free;

    }

    /// <summary>
    /// Hides the level panel and resets the arrows, but leaves counter and the header text
    /// unchanged.
    /// </summary>
    public void backButton()
    {
        MainMenu.FreeModeDownload = false;
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(true);
        LevelSelectPanel.SetActive(false);
    }

    /// <summary>
    /// The logged source depends only on whether any LevelSelection exists in the scene.
    /// </summary>
    public void OpenOffers()
    {
        Dictionary<string, string> articleParams = new Dictionary<string, string>();
        if (FindObjectOfType<LevelSelection>() == null)
        {
            articleParams.Add("Source", "Chapter Select");
        }
        else
        {
            articleParams.Add("Source", "Level Select");
        }
        FlurryHelper.LogEvent("Free stars", articleParams);
        Application.LoadLevelAdditive("Offers");
    }
}
