/*
 * Runs a chapter's level-select screen. It pages through panels of level buttons, shows the star
 * total, and turns a button press into scene loads: it adds the "Loading" scene first, then a
 * short coroutine loads the level. For licence levels 181 to 200 it first checks PACK_3 with
 * LevelPackManager, and either loads the pack from cache and starts the level or asks the user to
 * download it. During a download, Update feeds the pack's progress into the progress bar each
 * frame, while a repeating CheckProgress call cancels the download if progress has not changed
 * after ten seconds. The shared assetType field links these steps, because it decides which pack
 * is polled, loaded or cancelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour {
    public GameObject nextButton;
    public GameObject prevButton;

    /// <summary>
    /// Pages of level buttons indexed by currentPanel. NextPanel and PrevPanel hide the current
    /// page and show its neighbour.
    /// </summary>
    public GameObject[] panels;

    private int currentPanel;
    public Text starsCount;
    public chapter_select Chapters;

    /// <summary>
    /// Suffix of the "ChapterViewed" PlayerPrefs key, which Start sets to 1.
    /// </summary>
    public string playerPrefsNameForBlip;

    public LevelPackManager levelPackManager;

    public GameObject downloadingPanelPopup;

    public Slider downloadProgressBar;
    public Text downloadPercentText;
    public Text downloadText;

    /// <summary>
    /// Cast to int for every LevelPackManager call, so PACK_1 to PACK_3 become 0 to 2.
    /// ASSET_TYPE_NONE (3) switches off the progress polling in Update.
    /// </summary>
    enum DOWNLOAD_ASSET_TYPE
    {
        PACK_1 = 0,
        PACK_2 = 1,
        PACK_3 = 2,
        ASSET_TYPE_NONE = 3
    };

    /// <summary>
    /// Animated download percentage. It grows by 0.4 per progress update until it passes 70, and
    /// after that the real progress times 30 is added on top. For example, after 176 updates it
    /// reaches about 70.4 and stops growing, so a reported 0.5 then shows about 85.4.
    /// </summary>
    private float percentAnim;

    DOWNLOAD_ASSET_TYPE assetType = DOWNLOAD_ASSET_TYPE.ASSET_TYPE_NONE;

    public GameObject downloadConfirmationPopUp;

    public GameObject downloadCancelConfirmationPopUp;

    public GameObject downloadCompletePopup;

    public string scenario = "citynight";

    /// <summary>
    /// Set in the inspector. Start uses it to pick which GameConstants star function fills
    /// totalStars. NewCity1 to NewCity3 match no branch there, so totalStars keeps its previous
    /// value for them.
    /// </summary>
    public enum chapter_select
    {
        Licence = 0,
        Basement = 1,
        Cartest = 2,
        City = 3,
        Rain = 4,
        Snow = 5,
        RoadSigns = 6,
        NewCity1 = 7,
        NewCity2 = 8,
        NewCity3 = 9,
    }

    void Start()
    {
        if (downloadText != null)
        {
            downloadText.text = "Perfect your driving skills with more practice levels!";
        }
        currentPanel = 0;
        // The first panel has no previous page, and the next button is also hidden when there is
        // one panel or none.
        prevButton.SetActive(false);
        if (panels.Length <= 1)
        {
            nextButton.SetActive(false);
        }
        PlayerPrefs.SetInt("ChapterViewed" + playerPrefsNameForBlip, 1);

        if (Chapters == chapter_select.Licence)
        {
            GameConstants.totalStars = GameConstants.testStars();
        }
        else if (Chapters == chapter_select.Basement)
        {
            GameConstants.totalStars = GameConstants.baseStars();
        }
        else if (Chapters == chapter_select.Cartest)
        {
            GameConstants.totalStars = GameConstants.carTestStars();
        }
        else if (Chapters == chapter_select.City)
        {
            GameConstants.totalStars = GameConstants.cityStars();
        }
        else if (Chapters == chapter_select.Snow)
        {
            GameConstants.totalStars = GameConstants.snowStars();
        }
        else if (Chapters == chapter_select.Rain)
        {
            GameConstants.totalStars = GameConstants.rainStars();
        }
        else if (Chapters == chapter_select.RoadSigns)
        {
            GameConstants.totalStars = GameConstants.roadSignsStars();
        }

        // The label shows allStarsInTotal, not the chapter's totalStars set above.
        starsCount.text = GameConstants.allStarsInTotal().ToString();
        AdsCustom.ads.ShowBanner();
    }

    /// <summary>
    /// Refreshes the star label from the same total that Start uses.
    /// </summary>
    public void UpdateStars()
    {
        starsCount.text = GameConstants.allStarsInTotal().ToString();
    }

    #region OnEnable,OnDisable,HandleLog

    void OnEnable()
    {
        AdsCustom.ads.ShowBanner();
        MainMenu.menu.mainMenu.SetActive(false);
        MainMenu.menu.ExitPopUpScript.enabled = false;
        // Only one log callback is held at a time, so OnDisable detaches it by passing null.
        Application.RegisterLogCallback(new Application.LogCallback(HandleLog));
    }

    void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    public string output = string.Empty;
    public string stack = string.Empty;
    /// <summary>
    /// Keeps the latest message and trace in the public output and stack fields. It then looks for
    /// Unity's error text about a scene that could not be loaded, because it is neither in the
    /// build settings nor in a loaded AssetBundle.
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        output = logString; stack = stackTrace;
        Debug.Log("HandleLog output " + output + "stack " + stack);
        if (output.Contains("couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."))
        {
            Prime31.EtceteraAndroid.showAlert("Oops! We’re stuck in a traffic jam.", "This can happen if there is insufficient space on your device, or there is an error with the downloads. \n Tap Reset to clear downloads and try again.", "Reset", "Not Now");
            // Removing before adding keeps a single subscription even if the error is logged
            // several times.
            Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= TakeUserToTheIntro;
            Prime31.EtceteraAndroidManager.alertButtonClickedEvent += TakeUserToTheIntro;
        }
    }

    #endregion

    void Update()
    {
        // assetType is set only in StartCarControl, so polling starts once a pack has been picked
        // there.
        if (assetType != DOWNLOAD_ASSET_TYPE.ASSET_TYPE_NONE)
        {
            // The bar is updated each frame only while the pack reports IS_DOWNLOADING.
            if (LevelPackManager.Instance.GetPackStatus((int)assetType) == LevelPackManager.Instance.IS_DOWNLOADING)
            {
                ShowDownloadingProgress(LevelPackManager.Instance.DloadProgress((int)assetType));
            }
        }

        // The back key returns to the previous menu only when no EarnFreeStars object exists and
        // none of the three download popups is open. The check is skipped if
        // downloadConfirmationPopUp is unassigned.
        if (Input.GetKeyDown(KeyCode.Escape) && FindObjectOfType<EarnFreeStars>() == null)
        {
            if (downloadConfirmationPopUp != null)
            {
                if (!downloadConfirmationPopUp.activeInHierarchy
                    && !downloadingPanelPopup.activeInHierarchy
                    && !downloadCancelConfirmationPopUp.activeInHierarchy)
                    MainMenu.menu.BackFromLevelselection();
            }
        }

        // Recomputed every frame, so MainMenu's flag clears as soon as the confirmation, cancel
        // and complete popups are all closed.
        if (downloadConfirmationPopUp != null)
        {
            if (downloadConfirmationPopUp.activeSelf ||
                downloadCancelConfirmationPopUp.activeSelf ||
                downloadCompletePopup.activeSelf) {
                MainMenu.menu.downloadingContentFromLevelSelect = true;
            } else {
                MainMenu.menu.downloadingContentFromLevelSelect = false;
            }
        }
    }

    #region StartLevel

    /// <summary>
    /// Adds the Loading overlay on top of the current scene, then hands the level name to
    /// StartLevelDelayed with an empty scenario name.
    /// </summary>
    public void StartLevel(string level)
    {
        Application.LoadLevelAdditive("Loading");
        StartCoroutine(StartLevelDelayed(level, ""));
    }

    /// <summary>
    /// Waits 0.01 s so the additively loaded Loading scene can show, then chooses how to load.
    /// Level "60" always loads alone. For the listed modes, the scenario scene named by _scenarios
    /// is loaded asynchronously and the numbered level scene is added on top: for example, level
    /// "12" with mode "citynight" loads "citynight" and adds "12". Any other mode loads the level
    /// scene alone.
    /// </summary>
    IEnumerator StartLevelDelayed(string level, string _scenarios)
    {
        yield return new WaitForSeconds(0.01f);
        if (level == "60")
        {
            Application.LoadLevelAsync(level);
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.City_test ||
            GameConstants.constants.currentMode == GameConstants.Modes.Rain ||
            GameConstants.constants.currentMode == GameConstants.Modes.Snow ||
            GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs ||
            GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage ||
            GameConstants.constants.currentMode == GameConstants.Modes.Licence_test ||
            GameConstants.constants.currentMode == GameConstants.Modes.Car_test ||
            GameConstants.constants.currentMode == GameConstants.Modes.New_City1 ||
            GameConstants.constants.currentMode == GameConstants.Modes.New_City2 ||
            GameConstants.constants.currentMode == GameConstants.Modes.New_City3)
        {
            Application.LoadLevelAsync(_scenarios);
            Application.LoadLevelAdditive(level);
        }
        else
        {
            Application.LoadLevelAsync(level);
        }
    }

    /// <summary>
    /// Handles the alert raised by HandleLog, and unsubscribes first so one tap is handled only
    /// once. Both buttons load scene 0, add Garage and set MODE_SELECT. "Reset" also cancels the
    /// pack held in assetType, which is 3 if no pack was picked. Any other button text does nothing
    /// more.
    /// </summary>
    private void TakeUserToTheIntro(string text)
    {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= TakeUserToTheIntro;
        if (text == "Reset")
        {
            Debug.Log("assetType " + (int)assetType);
            LevelPackManager.Instance.CancelDownload((int)assetType);
            GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
            Application.LoadLevel(0);
            Application.LoadLevelAdditive("Garage");
        }
        else if (text == "Not Now")
        {
            GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
            Application.LoadLevel(0);
            Application.LoadLevelAdditive("Garage");
        }
    }

    public void startCity(GameObject obj)
    {
        // The level number, scenario scene name and night flag all come from the pressed button's
        // SelectLevelButtons component.
        string level = obj.GetComponent<SelectLevelButtons>().myButtonNumber.ToString();
        string mode = obj.GetComponent<SelectLevelButtons>().mode;
        Debug.Log("Level n Mode:" + level + mode);

        // A stored "Level<n>" value of 1 or less (0 if never set) logs a "Skip Play" event.
        if (PlayerPrefs.GetInt("Level" + System.Convert.ToInt16(level)) <= 1)
        {
            FlurryHelper.LogEvent("Skip Play");
        }

        //new level mode change
        GameConstants.constants.freeMode = FreeMode.modes.none;

        // isNight picks the Day or Night scenario before the level loads.
        if (!obj.GetComponent<SelectLevelButtons>().isNight)
        {
            GameConstants.constants.currentScenario = GameConstants.Scenario.Day;
        }
        else
        {
            GameConstants.constants.currentScenario = GameConstants.Scenario.Night;
        }

        // Both paths add Loading and start the delayed load, with the button's mode as the
        // scenario scene.
        if (MainMenu.menu.overrideAssetBundles)
        {
            Application.LoadLevelAdditive("Loading");
            StartCoroutine(StartLevelDelayed(level, mode));
            return;
        }

        Application.LoadLevelAdditive("Loading");
        StartCoroutine(StartLevelDelayed(level, mode));
    }

    /// <summary>
    /// Works like startCity but leaves currentScenario unchanged and logs no "Skip Play" event.
    /// </summary>
    public void StartLicense(GameObject obj)
    {
        string level = obj.GetComponent<SelectLevelButtons>().myButtonNumber.ToString();
        string mode = obj.GetComponent<SelectLevelButtons>().mode;

        GameConstants.constants.freeMode = FreeMode.modes.none;
        if (MainMenu.menu.overrideAssetBundles)
        {
            Application.LoadLevelAdditive("Loading");
            StartCoroutine(StartLevelDelayed(level, mode));

            return;
        }

        Debug.Log("Level n Mode:" + level + mode);

        Application.LoadLevelAdditive("Loading");
        StartCoroutine(StartLevelDelayed(level, mode));
    }

    public void StartCarControl(GameObject obj)
    {
        string level = obj.GetComponent<SelectLevelButtons>().myButtonNumber.ToString();
        string mode = obj.GetComponent<SelectLevelButtons>().mode;

        Debug.Log("Level n Mode:" + level + mode);

        // licensePattern replaces the button's mode: 0 gives "basement", 1 to 5 give "license1" to
        // "license5", and 6 gives "basement2". Any other value keeps the button's mode.
        SelectLevelButtons button = obj.GetComponent<SelectLevelButtons>();
        if (button.licensePattern == 0)
            mode = "basement";
        if (button.licensePattern == 1)
            mode = "license1";
        else if (button.licensePattern == 2)
            mode = "license2";
        else if (button.licensePattern == 3)
            mode = "license3";
        else if (button.licensePattern == 4)
            mode = "license4";
        else if (button.licensePattern == 5)
            mode = "license5";
        else if (button.licensePattern == 6)
            mode = "basement2";

        //new level mode change
        GameConstants.constants.freeMode = FreeMode.modes.none;

        // With overrideAssetBundles set, the pack checks below are bypassed and the level loads
        // directly.
        if (MainMenu.menu.overrideAssetBundles)
        {
            Application.LoadLevelAdditive("Loading");
            StartCoroutine(StartLevelDelayed(level, mode));

            return;
        }

        // Only levels 181 to 200 need PACK_3; for example "190" qualifies, but "180" and "201" do
        // not.
        var isLicenseLevelAfter1to180 = System.Convert.ToInt16(level) > 180 && System.Convert.ToInt16(level) < 201;
        if (isLicenseLevelAfter1to180)
        {
            // If the pack is downloaded or already in memory, it is loaded from cache and the
            // level starts. assetType is recorded so Update can follow the pack.
            if (LevelPackManager.Instance.GetPackStatus((int)DOWNLOAD_ASSET_TYPE.PACK_3) == LevelPackManager.Instance.IS_DOWNLOADED ||
                LevelPackManager.Instance.GetPackStatus((int)DOWNLOAD_ASSET_TYPE.PACK_3) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY)
            {
                Application.LoadLevelAdditive("Loading");
                assetType = DOWNLOAD_ASSET_TYPE.PACK_3;
                LevelPackManager.Instance.LoadBundleFromCacheInv((int)assetType);
                StartCoroutine(StartLevelDelayed(level, mode));
            }
            else if (LevelPackManager.Instance.GetPackStatus((int)DOWNLOAD_ASSET_TYPE.PACK_3) == LevelPackManager.Instance.NOT_DOWNLOADED ||
                     LevelPackManager.Instance.GetPackStatus((int)DOWNLOAD_ASSET_TYPE.PACK_3) == LevelPackManager.Instance.IS_DOWNLOADING)
            {
                assetType = DOWNLOAD_ASSET_TYPE.PACK_3;
                downloadConfirmationPopUp.gameObject.SetActive(true);
                if(!GameConstants.ComboPurchased){
                    AdsCustom.ads.HideAllBanners();
                }
            }
        }
        else
        {
            Application.LoadLevelAdditive("Loading");
            StartCoroutine(StartLevelDelayed(level, mode));
        }
    }


    #endregion

    #region BackAndGoButtons

    /// <summary>
    /// Requires currentPanel &lt; panels.Length - 1. This holds while nextButton is visible,
    /// because it is hidden on reaching the last panel.
    /// </summary>
    public void NextPanel()
    {
        prevButton.SetActive(true);
        panels[currentPanel].SetActive(false);
        panels[++currentPanel].SetActive(true);
        if (currentPanel == panels.Length - 1)
        {
            nextButton.SetActive(false);
        }
    }

    /// <summary>
    /// Requires currentPanel &gt; 0, which prevButton's visibility mirrors.
    /// </summary>
    public void PrevPanel()
    {
        nextButton.SetActive(true);
        panels[currentPanel].SetActive(false);
        panels[--currentPanel].SetActive(true);
        if (currentPanel == 0)
        {
            prevButton.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the Loading overlay, then replaces every scene with Chapters.
    /// </summary>
    public void Back()
    {
        Application.LoadLevelAdditive("Loading");
        Application.LoadLevel("Chapters");
    }

    public void GoToGarage()
    {
        Application.LoadLevel("Car Select Menu");
    }

    /// <summary>
    /// Uses the same return path to scene 0 plus Garage as TakeUserToTheIntro.
    /// </summary>
    public void GoToMainMenu()
    {
        Application.LoadLevel(0);
        Application.LoadLevelAdditive("Garage");
    }

    /// <summary>
    /// Acts only while LevelSelectionAnim.canSwitch is true. It records "levels" as fromScreen
    /// before adding the Settings scene on top.
    /// </summary>
    public void OpenSettings()
    {
        if (LevelSelectionAnim.canSwitch)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("Property", "Level Select");
            FlurryHelper.LogEvent("Open settings", parameters);
            GameConstants.fromScreen = "levels";
            Application.LoadLevelAdditive("Settings");
        }
    }

    #endregion

    #region DownloadLevel

    /// <summary>
    /// Without a network, only an alert is shown. Otherwise it swaps the confirmation popup for the
    /// progress popup and resets the animated percentage. It then restarts the ten-second stall
    /// check (cancelling first so repeated taps don't stack timers) and asks LevelPackManager for
    /// the pack in assetType.
    /// </summary>
    public void StartDownload()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("Property", MainMenu.chapterName);
            downloadingPanelPopup.gameObject.SetActive(true);
            downloadConfirmationPopUp.gameObject.SetActive(false);
            percentAnim = 0.0f;
            CancelInvoke("CheckProgress");
            InvokeRepeating("CheckProgress", 10.0f, 10.0f);
            LevelPackManager.Instance.LoadBundleFromCacheInv((int)assetType);
        }
        else
        {
            Prime31.EtceteraAndroid.showAlert("Please check your network", "You need to be online to continue.", "OK");
        }
    }

    /// <summary>
    /// Stops the stall check so a finished download is not cancelled later. It then replaces the
    /// progress or cancel popup with the completion popup.
    /// </summary>
    public void AssetBundleDownloadSucceed()
    {
        CancelInvoke("CheckProgress");
        downloadCancelConfirmationPopUp.gameObject.SetActive(false);
        downloadingPanelPopup.gameObject.SetActive(false);
        downloadCompletePopup.gameObject.SetActive(true);

        DownloadComplete();
    }

    private void DownloadComplete()
    {
    }

    /// <summary>
    /// Only asks the question; the download keeps running until CancelDownloadConfirm.
    /// </summary>
    public void CancelDownloadPopup()
    {
        downloadCancelConfirmationPopUp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Undoes StartDownload: restores the banner (clearing overrideAds unless the combo was
    /// bought), hides the popups, stops the stall timer and cancels the pack in assetType.
    /// CheckProgress also calls it when a download stalls.
    /// </summary>
    public void CancelDownloadConfirm()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Property", MainMenu.chapterName);
        if(!GameConstants.ComboPurchased){
            MainMenu.menu.overrideAds = false;
        }
        AdsCustom.ads.ShowBanner();
        downloadCancelConfirmationPopUp.gameObject.SetActive(false);
        percentAnim = 0.0f;
        CancelInvoke("CheckProgress");
        downloadingPanelPopup.gameObject.SetActive(false);
        LevelPackManager.Instance.CancelDownload((int)assetType);
    }

    private void ShowDownloadingProgress(float percent)
    {
        // A value of -1 from DloadProgress counts as failure: the pack is cancelled and the
        // display is not touched.
        if (percent == -1)
        {
            LevelPackManager.Instance.CancelDownload((int)assetType);
            return;
        }
        if (percentAnim <= 70)
        {
            percentAnim += 0.4f;
            downloadProgressBar.value = percentAnim;
            downloadPercentText.text = percentAnim.ToString("F2") + "%";
        }
        else
        {
            downloadProgressBar.value = (percentAnim) + (percent * 30);
            downloadPercentText.text = ((percentAnim) + (percent * 30)).ToString("F2") + "%";
        }
    }

    /// <summary>
    /// Runs every 10 s after StartDownload. If the progress equals the value stored at the last
    /// check, the download counts as stalled: it is cancelled and a network alert is shown.
    /// Otherwise the value is stored in the static LevelPackManager.previousProgress for the next
    /// check.
    /// </summary>
    void CheckProgress()
    {
        if (LevelPackManager.previousProgress == LevelPackManager.Instance.DloadProgress((int)assetType))
        {
            CancelInvoke("CheckProgress");
            Debug.Log("download error");
            CancelDownloadConfirm();
            Prime31.EtceteraAndroid.showAlert("Please check your network", "You need to be online to continue.", "OK");
        }
        else
        {
            LevelPackManager.previousProgress = LevelPackManager.Instance.DloadProgress((int)assetType);
        }
    }

    /// <summary>
    /// Declining the download leaves level select for the mode-selection screen instead of
    /// returning to the level list.
    /// </summary>
    public void CloseDownloadConfirmationPopUp()
    {
        MainMenu.menu.carSelect.enabled = false;

        MainMenu.menu.mainMenu.SetActive(false);
        MainMenu.menu.levelSelect.SetActive(false);
        MainMenu.menu.modeselctionscreen.SetActive(true);
        GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
        downloadConfirmationPopUp.gameObject.SetActive(false);
    }

    public void CloseDownloadCancelConfirmationPopUp()
    {
        // Dismisses the cancel question only; the download continues.
        downloadCancelConfirmationPopUp.gameObject.SetActive(false);
    }

    public void CloseDownloadCompletePopup()
    {
        // Restores the banner the same way CancelDownloadConfirm does.
        if (!GameConstants.ComboPurchased) {
            MainMenu.menu.overrideAds = false;
        }
        AdsCustom.ads.ShowBanner();
        downloadCompletePopup.gameObject.SetActive(false);
    }
    #endregion
}
