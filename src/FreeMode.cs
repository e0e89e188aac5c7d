/*
 * Starts one free-drive mode, or asks to download the content pack it needs, when SelectMode is
 * called with the instance's Modes value. With MainMenu's overrideAssetBundles flag set, the mode
 * starts at once and the pack check is skipped. Otherwise the status of pack 0 (day, night) or
 * pack 1 (snow, rain) from LevelPackManager decides the path. A pack that is downloaded or in
 * memory is loaded from cache, the "Loading" scene is added and StartLevelDelayed loads the
 * scenes. A pack that is missing or still downloading is handed to DownloadManager, which gets its
 * text set and its confirmation popup shown.
 */
using UnityEngine;
using System.Collections;

public class FreeMode : MonoBehaviour
{

    public RectTransform myPanel;
    float percentAnim;
    /// <summary>
    /// SelectMode reads Modes only to pick a branch; none matches no branch, so only the name copy
    /// at the end of SelectMode runs.
    /// </summary>
    public enum modes { day, night, snow, rain, roadsignsdaymode, none };
    public modes Modes;

    public LevelPackManager levelPackManager;
    public DownloadManager downloadManager;
    /// <summary>
    /// With default values PACK_1 is 0, PACK_2 is 1 and PACK_3 is 2, so the int casts below equal
    /// the pack indexes passed to GetPackStatus; reordering these members changes which pack is
    /// loaded or downloaded.
    /// </summary>
    enum DOWNLOAD_ASSET_TYPE
    {
        PACK_1,
        PACK_2,
        PACK_3,
        ASSET_TYPE_NONE
    };

    /// <summary>
    /// Holds the pack chosen by the latest SelectMode branch; each branch assigns it just before
    /// casting it for LevelPackManager or DownloadManager.
    /// </summary>
    DOWNLOAD_ASSET_TYPE assetType = DOWNLOAD_ASSET_TYPE.ASSET_TYPE_NONE;

    // Use this for initialization
    void Start()
    {
        Debug.Log("FreeMode Start");


        // The null check lets instances without a panel skip the 1.2x enlargement on Android
        // phones.
        if (myPanel != null && GameConstants.isAndroidPhone)
        {
            myPanel.localScale = Vector2.one * 1.2f;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reset to "day" on every SelectMode call, then overwritten by the night, snow and rain
    /// branches and copied to DownloadManager at the end.
    /// </summary>
    public string freeModeName;
    public void SelectMode()
    {
        freeModeName = "day";
        if (Modes == modes.day)
        {
            // Override path: the scenes load without any pack check, and the early return also
            // skips the freeModeName copy at the end of the method.
            if(MainMenu.menu.overrideAssetBundles)
            {
                Application.LoadLevelAdditive("Loading");
                GameConstants.constants.freeMode = FreeMode.modes.day;
                StartCoroutine(StartLevelDelayed("free", "cityday"));
                return;
            }


            // GetPackStatus is read again for each comparison; index 0 equals (int)PACK_1. If the
            // status matches none of the four values, nothing loads and no popup shows.
            if (LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_DOWNLOADED
                || LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY)
            {
                assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
                LevelPackManager.Instance.LoadBundleFromCacheInv((int)assetType);
                Application.LoadLevelAdditive("Loading");
                GameConstants.constants.freeMode = FreeMode.modes.day;
                StartCoroutine(StartLevelDelayed("free", "cityday"));
            }
            else if (LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.NOT_DOWNLOADED
                || LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_DOWNLOADING)
            {
                // Nothing is loaded here: the pack is only queued in DownloadManager and its
                // confirmation popup is shown with the day and night pack's text.
                assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
                DownloadManager.Instance.SetDownloadPack((int)assetType);
                DownloadManager.Instance.downloadText.text = "Explore and drive around 2 connecting cities!";
                DownloadManager.Instance.downloadConfirmationPopUp.gameObject.SetActive(true);
            }


        }
        else if (Modes == modes.night)
        {
            if (MainMenu.menu.overrideAssetBundles)
            {
                Application.LoadLevelAdditive("Loading");
                GameConstants.constants.freeMode = FreeMode.modes.night;
                StartCoroutine(StartLevelDelayed("free night", "citynight"));
                return;
            }

            // Set after the override check, so the override path leaves the name as "day", but
            // that path returns before the copy anyway.
            freeModeName = "night";
            if (LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_DOWNLOADED
                || LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY)
            {
                assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
                LevelPackManager.Instance.LoadBundleFromCacheInv((int)assetType);
                Application.LoadLevelAdditive("Loading");
                GameConstants.constants.freeMode = FreeMode.modes.night;
                StartCoroutine(StartLevelDelayed("free night", "citynight"));
            }
            else if (LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.NOT_DOWNLOADED
                || LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_DOWNLOADING)
            {
                assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
                DownloadManager.Instance.SetDownloadPack((int)assetType);
                DownloadManager.Instance.downloadText.text = "Explore and drive around 2 connecting cities!";
                DownloadManager.Instance.downloadConfirmationPopUp.gameObject.SetActive(true);
            }


        }
        else if (Modes == modes.snow)
        {
            if (MainMenu.menu.overrideAssetBundles)
            {
                Application.LoadLevelAdditive("Loading");
                GameConstants.constants.freeMode = FreeMode.modes.snow;
                StartCoroutine(StartLevelDelayed("free snow", "citysnowday"));
                return;
            }

            freeModeName = "snow";
            // Snow and rain check pack index 1, which equals (int)PACK_2.
            if (LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.IS_DOWNLOADED
            || LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY)
            {
                    assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
                    LevelPackManager.Instance.LoadBundleFromCacheInv((int)assetType);
                    // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run "Level101"
                    // becomes 1; a stored value of 1 or more is kept.
                    GameConstants.themeNumber = 5;
                    if (PlayerPrefs.GetInt("Level101") < 1)
                    {
                        PlayerPrefs.SetInt("Level101", 1);
                    }
                    Application.LoadLevelAdditive("Loading");
                    GameConstants.constants.freeMode = FreeMode.modes.snow;
                    StartCoroutine(StartLevelDelayed("free snow", "citysnowday"));
                }
                else if (LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.NOT_DOWNLOADED
                    || LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.IS_DOWNLOADING)
                {
                    assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
                    DownloadManager.Instance.SetDownloadPack((int)assetType);
                    DownloadManager.Instance.downloadText.text = "Drive in different weather conditions!\nTryout Snow and Rain chapters.";
                    DownloadManager.Instance.downloadConfirmationPopUp.gameObject.SetActive(true);
                }

        }
        else if (Modes == modes.rain)
        {
            if (MainMenu.menu.overrideAssetBundles)
            {
                Application.LoadLevelAdditive("Loading");
                GameConstants.constants.freeMode = FreeMode.modes.rain;
                StartCoroutine(StartLevelDelayed("free rain", "citydayrain"));
                return;
            }
            freeModeName = "rain";
            if (LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.IS_DOWNLOADED
                || LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY)
            {
                    assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
                    LevelPackManager.Instance.LoadBundleFromCacheInv((int)assetType);
                    // Same as the snow branch, with theme 4 and the "Level81" key.
                    GameConstants.themeNumber = 4;
                    if (PlayerPrefs.GetInt("Level81") < 1)
                    {
                        PlayerPrefs.SetInt("Level81", 1);
                    }
                    Application.LoadLevelAdditive("Loading");
                    GameConstants.constants.freeMode = FreeMode.modes.rain;
                    StartCoroutine(StartLevelDelayed("free rain", "citydayrain"));
                }
                else if (LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.NOT_DOWNLOADED
                    || LevelPackManager.Instance.GetPackStatus(1) == LevelPackManager.Instance.IS_DOWNLOADING)
                {
                    assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
                    DownloadManager.Instance.SetDownloadPack((int)assetType);
                    DownloadManager.Instance.downloadText.text = "Drive in different weather conditions!\nTryout Snow and Rain chapters.";
                    DownloadManager.Instance.downloadConfirmationPopUp.gameObject.SetActive(true);
                }

        }
        else if (Modes == modes.roadsignsdaymode)
        {
            // Road signs mode has no override or pack check and always starts right away.
            Application.LoadLevelAdditive("Loading");
            GameConstants.constants.freeMode = FreeMode.modes.roadsignsdaymode;
            StartCoroutine(StartLevelDelayed("freeRoadSigns", "roadsigns"));
        }

        // Copies the name to the first DownloadManager found in the scene; every path except the
        // override returns reaches this line.
        FindObjectOfType<DownloadManager>().freeModeName = freeModeName;

    }

    /// <summary>
    /// Waits 0.1 s of scaled time, then requests the scenario scene as a non-additive async load
    /// and adds the level scene. For day mode, "cityday" is requested and then "free" is added.
    /// </summary>
    IEnumerator StartLevelDelayed(string level, string _scenarios) {
        yield return new WaitForSeconds(0.1f);
        Application.LoadLevelAsync(_scenarios);
        Application.LoadLevelAdditive(level);
    }

}
