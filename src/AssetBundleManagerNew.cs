/*
 * Downloads the cars pack once, saves it under the app's persistent data folder and records that
 * in PlayerPrefs, so later launches skip the download. Awake sets the shared static fields and,
 * when both the saved flag and the file are present, creates the cars container at once.
 * DownloadCarAssets either finishes immediately or starts a single Download coroutine, which polls
 * the request each frame and feeds the garage's progress bar. On success FinishDownload creates
 * the container and tells CarSelect to refresh; StopDownload cancels a running download.
 */
using System.Collections;
using System.IO;
using UnityEngine;

// Downloads the cars pack for the garage and makes its cars available
// (CarsPrefabContainerBundle) once it is complete.
public class AssetBundleManagerNew : MonoBehaviour
{
    public enum allAssetBundleType
    {
        none,
        cars,
        levels
    }

    public static AssetBundleManagerNew instance;
    public static string carsUrl;
    public static bool isCarPackDownloaded;

    // The cars pack's address, e.g. a file:// path; copied to carsUrl in Awake.
    public string carsPackUrl;
    // The container of the pack's cars (carries CarsPrefabContainerBundle).
    public GameObject carsBundlePrefab;

    [HideInInspector]
    public float downloadPercentage;

    WWW download;
    IEnumerator downloadRoutine;

    const string carsPackStatusKey = "carspackstatus";

    static string CarsPackPath()
    {
        return Path.Combine(Application.persistentDataPath, "carspack");
    }

    void Awake()
    {
        instance = this;
        carsUrl = carsPackUrl;
        // Both must hold: if the file was deleted, the pack counts as not downloaded and is
        // fetched again.
        isCarPackDownloaded = PlayerPrefs.GetInt(carsPackStatusKey, 0) == 1 && File.Exists(CarsPackPath());
        if (isCarPackDownloaded)
        {
            LoadCars();
        }
    }

    public void DownloadCarAssets(string url, int version)
    {
        if (isCarPackDownloaded)
        {
            downloadPercentage = 100;
            FinishDownload();
            return;
        }
        // A call made while a download is running is ignored, so only one request is ever in
        // flight.
        if (downloadRoutine != null)
        {
            return;
        }
        downloadPercentage = 0;
        downloadRoutine = Download(url);
        StartCoroutine(downloadRoutine);
    }

    IEnumerator Download(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("AssetBundleManagerNew: the cars pack has no address");
            // Cleared so that a later call can start a new download.
            downloadRoutine = null;
            yield break;
        }

        WWW www = new WWW(url);
        download = www;
        while (!www.isDone)
        {
            // progress runs from 0 to 1, so 0.42 shows as 42 on the slider.
            downloadPercentage = www.progress * 100;
            ShowPercentage();
            yield return null;
        }

        // Cleared before the error check, so a failed download can be retried by calling
        // DownloadCarAssets again.
        download = null;
        downloadRoutine = null;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("AssetBundleManagerNew: download of the cars pack failed: " + www.error);
            downloadPercentage = 0;
            www.Dispose();
            yield break;
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(CarsPackPath(), www.bytes);
        www.Dispose();

        downloadPercentage = 100;
        ShowPercentage();
        isCarPackDownloaded = true;
        // The flag is saved only after the file has been written.
        PlayerPrefs.SetInt(carsPackStatusKey, 1);
        PlayerPrefs.Save();
        FinishDownload();
    }

    // The garage's progress bar (CarSelect closes its panel once the bar is past 99).
    void ShowPercentage()
    {
        if (CarSelect.carSelect != null)
        {
            CarSelect.carSelect.downloadProgressSlider.value = downloadPercentage;
        }
    }

    void FinishDownload()
    {
        LoadCars();
        if (CarSelect.carSelect != null)
        {
            CarSelect.carSelect.UpdateCarAfterDownload();
        }
    }

    // Makes the pack's cars available: their container, kept across scenes.
    void LoadCars()
    {
        // The instance check keeps the container from being created twice, e.g. by Awake and then
        // a later download.
        if (CarsPrefabContainerBundle.instance == null && carsBundlePrefab != null)
        {
            GameObject container = (GameObject)Instantiate(carsBundlePrefab);
            DontDestroyOnLoad(container);
        }
    }

    public void StopDownload()
    {
        if (downloadRoutine != null)
        {
            // Disposing the request as well stops its transfer, not just the polling loop.
            StopCoroutine(downloadRoutine);
            downloadRoutine = null;
        }
        if (download != null)
        {
            download.Dispose();
            download = null;
        }
        downloadPercentage = 0;
    }
}
