using UnityEngine;
using UnityEngine.UI;

// The download popup of the free drive screen: FreeMode chooses the pack and shows the
// popup, its download button starts that pack through LevelPackManager.
public class DownloadManager : MonoBehaviour
{
    public static DownloadManager Instance;

    public GameObject downloadConfirmationPopUp;
    public Text downloadText;
    public string freeModeName;

    int downloadPack = -1;
    bool waitingForPack;

    void Awake()
    {
        Instance = this;
    }

    public void SetDownloadPack(int pack)
    {
        downloadPack = pack;
    }

    // The popup's download button.
    public void StartDownload()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            waitingForPack = true;
            LevelPackManager.Instance.LoadBundleFromCacheInv(downloadPack);
        }
        else
        {
            Prime31.EtceteraAndroid.showAlert("Please check your network", "You need to be online to continue.", "OK");
        }
        CloseDownloadConfirmationPopUp();
    }

    public void CloseDownloadConfirmationPopUp()
    {
        downloadConfirmationPopUp.SetActive(false);
    }

    // LevelPackManager asks whether this popup started the pack it has just completed.
    public bool IsWaitingForPack(int pack)
    {
        return waitingForPack && pack == downloadPack;
    }

    public void AssetBundleDownloadSucceed()
    {
        waitingForPack = false;
        CloseDownloadConfirmationPopUp();
    }
}
