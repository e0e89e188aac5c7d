/*
 * Keeps one ads object across scene loads and drives the MoPub banner and interstitial through it,
 * along with a Supersonic rewarded-video check. The first instance to wake becomes the static ads
 * and survives loads, while later copies destroy themselves. The banner is created once and
 * skipped when the combo pack is bought, and ShowBanner creates it on demand. An interstitial
 * shows only after a request, and each request allows a single show.
 */
using UnityEngine;

// The game's ads: the MoPub banner and interstitial, and the Supersonic rewarded video
// that the revive offer needs.
public class AdsCustom : MonoBehaviour
{
    public static AdsCustom ads;

    public string bannerAdUnitId = "YOUR_MOPUB_BANNER_ID";
    public string interstitialAdUnitId = "YOUR_MOPUB_INTERSTITIAL_ID";

    [HideInInspector]
    public bool isShowingBigBanner;
    [HideInInspector]
    public bool mopubBannerCreated;

    bool interstitialRequested;

    void Awake()
    {
        if (ads == null)
        {
            DontDestroyOnLoad(gameObject);
            ads = this;
        }
        else if (ads != this)
        {
            Destroy(gameObject);
        }
    }

    public void Start()
    {
        // ShowBanner also calls Start, and this guard keeps that second call from creating another
        // banner.
        if (ads != this || mopubBannerCreated || GameConstants.ComboPurchased)
        {
            return;
        }
        MoPub.createBanner(bannerAdUnitId);
        mopubBannerCreated = true;
    }

    public void ShowBanner()
    {
        if (GameConstants.ComboPurchased)
        {
            HideAllBanners();
            return;
        }
        if (!mopubBannerCreated)
        {
            Start();
        }
        MoPub.showBanner(bannerAdUnitId, true);
    }

    public void HideAllBanners()
    {
        isShowingBigBanner = false;
        if (mopubBannerCreated)
        {
            MoPub.showBanner(bannerAdUnitId, false);
        }
    }

    public void RequestInterstitialAD()
    {
        MoPub.requestInterstitialAd(interstitialAdUnitId);
        interstitialRequested = true;
    }

    public void ShowInterstitialAD()
    {
        if (!interstitialRequested)
        {
            return;
        }
        interstitialRequested = false;
        MoPub.showInterstitialAd(interstitialAdUnitId);
    }

    public void GetSupersonicCreditsList()
    {
        // The availability is only logged; nothing here acts on it.
        bool videoAvailable = Supersonic.Agent.isRewardedVideoAvailable();
        Debug.Log("Supersonic rewarded video available: " + videoAvailable);
    }
}
