/*
 * Each pack moves through NOT_DOWNLOADED, IS_DOWNLOADING, IS_DOWNLOADED and IS_LOADED_IN_MEMORY,
 * held in packStatus, and only IS_DOWNLOADED is written to PlayerPrefs. LoadBundleFromCacheInv
 * advances a pack, starting the DownloadPack coroutine when needed; the coroutine writes the file,
 * saves the state and calls TellWhoAsked to notify the popup, a chapter screen or the main menu.
 * Screens poll DloadProgress and call CancelDownload or ClearCache to delete files and keys. Every
 * public entry runs LoadStates first, so the per-pack arrays exist before any index is used.
 */
using System.Collections;
using System.IO;
using UnityEngine;

// Keeps the downloadable level packs (the chapters' asset bundles): downloads a pack from
// its address, keeps its bytes under Application.persistentDataPath and remembers its
// state in PlayerPrefs so that a new start still knows it.
public class LevelPackManager : MonoBehaviour
{
    /// <summary>
    /// Kept by Awake or found by the getter; a second manager destroys itself so one copy survives
    /// across scenes.
    /// </summary>
    static LevelPackManager instance;

    // Found lazily as well: Unity does not promise that this Awake runs before the
    // Awake of a script that asks for it (MainMenu.Awake calls ClearCache).
    public static LevelPackManager Instance
    {
        get
        {
            if (instance == null)
            {
                // FindObjectOfType gives null when no manager is in the scene, and the getter then
                // returns null.
                instance = FindObjectOfType<LevelPackManager>();
                if (instance != null)
                {
                    // LoadStates returns at once once packStatus exists, so the getter and Awake
                    // together build the arrays only once.
                    instance.LoadStates();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Status codes kept in packStatus.
    /// </summary>
    public readonly int NOT_DOWNLOADED = 0;
    public readonly int IS_DOWNLOADING = 1;
    public readonly int IS_DOWNLOADED = 2;
    public readonly int IS_LOADED_IN_MEMORY = 3;

    // The address of each pack (PACK_1, PACK_2, PACK_3), e.g. a file:// path.
    public string[] packUrls;

    /// <summary>
    /// Reset to 0 when a download starts, is cancelled or the cache is cleared.
    /// </summary>
    public static float previousProgress;

    /// <summary>
    /// At least three packs are tracked even with fewer addresses; a pack without an address fails
    /// in DownloadPack instead of being out of range.
    /// </summary>
    const int minPackCount = 3;

    /// <summary>
    /// Parallel arrays indexed by pack and sized together in LoadStates: state, running request,
    /// coroutine handle (kept for StopCoroutine) and a failed flag.
    /// </summary>
    int[] packStatus;
    WWW[] downloads;
    IEnumerator[] downloadRoutines;
    bool[] downloadFailed;

    void Awake()
    {
        if (instance == null || instance == this)
        {
            instance = this;
            // Surviving scene loads keeps a running download coroutine alive when the menu changes
            // scene.
            DontDestroyOnLoad(gameObject);
            LoadStates();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void LoadStates()
    {
        if (packStatus != null)
        {
            return;
        }
        // With 2 addresses count is 3; with 5 addresses it is 5.
        int count = Mathf.Max(packUrls != null ? packUrls.Length : 0, minPackCount);
        packStatus = new int[count];
        downloads = new WWW[count];
        downloadRoutines = new IEnumerator[count];
        downloadFailed = new bool[count];
        for (int pack = 0; pack < count; pack++)
        {
            // A pack counts as downloaded only when the saved key says so and the file is still on
            // disk; downloading and in-memory states are never restored.
            if (PlayerPrefs.GetInt(StatusKey(pack), NOT_DOWNLOADED) == IS_DOWNLOADED && File.Exists(PackPath(pack)))
            {
                packStatus[pack] = IS_DOWNLOADED;
            }
            else
            {
                packStatus[pack] = NOT_DOWNLOADED;
            }
        }
    }

    static string StatusKey(int pack)
    {
        // Pack 1 gives the key "pack1status".
        return "pack" + pack + "status";
    }

    static string PackPath(int pack)
    {
        return Path.Combine(Application.persistentDataPath, "pack" + pack);
    }

    bool IsPack(int pack)
    {
        // Builds the arrays on first use, so a call arriving before Awake can still index them.
        LoadStates();
        return pack >= 0 && pack < packStatus.Length;
    }

    public int GetPackStatus(int pack)
    {
        if (!IsPack(pack))
        {
            // Out-of-range packs report NOT_DOWNLOADED instead of throwing.
            return NOT_DOWNLOADED;
        }
        return packStatus[pack];
    }

    public void LoadBundleFromCacheInv(int pack)
    {
        if (!IsPack(pack))
        {
            Debug.LogError("LevelPackManager: no pack " + pack);
            return;
        }

        if (packStatus[pack] == IS_LOADED_IN_MEMORY)
        {
            return;
        }

        if (packStatus[pack] == IS_DOWNLOADED)
        {
            // Only the recorded state changes; no file is read here.
            packStatus[pack] = IS_LOADED_IN_MEMORY;
            return;
        }

        // A healthy download in progress is left alone; a failed one falls through and restarts.
        if (packStatus[pack] == IS_DOWNLOADING && !downloadFailed[pack])
        {
            return;
        }

        // Disposes any old request and coroutine first, so a retry never runs two downloads of one
        // pack.
        StopPackDownload(pack);
        packStatus[pack] = IS_DOWNLOADING;
        downloadFailed[pack] = false;
        previousProgress = 0;
        // The IEnumerator is stored so StopPackDownload can stop this exact routine.
        downloadRoutines[pack] = DownloadPack(pack);
        StartCoroutine(downloadRoutines[pack]);
    }

    IEnumerator DownloadPack(int pack)
    {
        // packStatus can be longer than packUrls because of minPackCount; those packs get an empty
        // address.
        string url = pack < packUrls.Length ? packUrls[pack] : string.Empty;
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("LevelPackManager: pack " + pack + " has no address");
            // The state stays IS_DOWNLOADING, which LoadBundleFromCacheInv treats as restartable
            // once this flag is set.
            downloadFailed[pack] = true;
            yield break;
        }

        WWW www = new WWW(url);
        downloads[pack] = www;
        // Yielding a WWW resumes the coroutine when the request has finished, whether or not it
        // succeeded.
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            // Stays IS_DOWNLOADING: DloadProgress answers -1 and the screen cancels it.
            Debug.LogError("LevelPackManager: download of pack " + pack + " failed: " + www.error);
            downloadFailed[pack] = true;
            yield break;
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        // The file is written before the key is saved, so if the app stops in between LoadStates
        // finds no key and treats the pack as not downloaded.
        File.WriteAllBytes(PackPath(pack), www.bytes);

        downloads[pack] = null;
        downloadRoutines[pack] = null;
        www.Dispose();
        packStatus[pack] = IS_DOWNLOADED;
        PlayerPrefs.SetInt(StatusKey(pack), IS_DOWNLOADED);
        // Saving at once keeps the downloaded state if the app quits right after.
        PlayerPrefs.Save();

        TellWhoAsked(pack);
    }

    void TellWhoAsked(int pack)
    {
        // Only one listener is told: the popup first, then a chapter screen, then the main menu.
        if (DownloadManager.Instance != null && DownloadManager.Instance.IsWaitingForPack(pack))
        {
            DownloadManager.Instance.AssetBundleDownloadSucceed();
            return;
        }

        // A chapter screen asked when it shows its downloading panel (its Update clears
        // downloadingContentFromLevelSelect while only that panel is open) or the flag is set.
        LevelSelection asking = null;
        foreach (LevelSelection levelSelection in FindObjectsOfType<LevelSelection>())
        {
            if (levelSelection.downloadingPanelPopup != null && levelSelection.downloadingPanelPopup.activeInHierarchy)
            {
                asking = levelSelection;
                break;
            }
        }
        if (asking == null && MainMenu.menu != null && MainMenu.menu.downloadingContentFromLevelSelect)
        {
            // Falls back to any LevelSelection in the scene when the menu's flag says the chapter
            // screen asked.
            asking = FindObjectOfType<LevelSelection>();
        }
        if (asking != null)
        {
            asking.AssetBundleDownloadSucceed();
            return;
        }

        if (MainMenu.menu != null)
        {
            MainMenu.menu.AssetBundleDownloadSucceed();
        }
    }

    public float DloadProgress(int pack)
    {
        if (!IsPack(pack))
        {
            // Results: -1 for an unknown or failed pack, 1 once downloaded, 0 before a request
            // exists, otherwise the request's progress from 0 to 1.
            return -1;
        }
        if (packStatus[pack] == IS_DOWNLOADED || packStatus[pack] == IS_LOADED_IN_MEMORY)
        {
            return 1;
        }
        if (downloadFailed[pack])
        {
            return -1;
        }
        WWW www = downloads[pack];
        if (www == null)
        {
            return 0;
        }
        // An error can show here before the coroutine resumes and sets downloadFailed.
        if (www.error != null)
        {
            return -1;
        }
        return www.progress;
    }

    void StopPackDownload(int pack)
    {
        if (downloadRoutines[pack] != null)
        {
            StopCoroutine(downloadRoutines[pack]);
            downloadRoutines[pack] = null;
        }
        if (downloads[pack] != null)
        {
            downloads[pack].Dispose();
            downloads[pack] = null;
        }
        // The state is left as is; each caller sets the state it wants next.
        downloadFailed[pack] = false;
    }

    void ForgetPack(int pack)
    {
        StopPackDownload(pack);
        packStatus[pack] = NOT_DOWNLOADED;
        // Deleting the key and the file means the next LoadStates or download starts from nothing.
        PlayerPrefs.DeleteKey(StatusKey(pack));
        if (File.Exists(PackPath(pack)))
        {
            File.Delete(PackPath(pack));
        }
    }

    // Stops a download, or forgets a pack that cannot be used (the "traffic jam" Reset).
    public void CancelDownload(int pack)
    {
        if (!IsPack(pack))
        {
            return;
        }
        ForgetPack(pack);
        // Saving keeps the deleted key from returning after a restart.
        PlayerPrefs.Save();
        previousProgress = 0;
    }

    public void ClearCache()
    {
        LoadStates();
        // Covers every tracked pack, including the minimum three without addresses.
        for (int pack = 0; pack < packStatus.Length; pack++)
        {
            ForgetPack(pack);
        }
        PlayerPrefs.Save();
        previousProgress = 0;
    }

    public void UnloadBundles()
    {
        LoadStates();
        for (int pack = 0; pack < packStatus.Length; pack++)
        {
            // Only in-memory packs drop back; downloading packs are untouched.
            if (packStatus[pack] == IS_LOADED_IN_MEMORY)
            {
                packStatus[pack] = IS_DOWNLOADED;
            }
        }
    }
}
