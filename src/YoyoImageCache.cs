using System.Collections;
using System.IO;
using UnityEngine;

// Fetches the cross-promotion image (YoYo) into the cache while the device is online.
public class YoyoImageCache : MonoBehaviour
{
    public static YoyoImageCache yoyo;

    // The promo image's address, e.g. a file:// path.
    public string imageUrl;

    void Awake()
    {
        yoyo = this;
    }

    public IEnumerator Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable || string.IsNullOrEmpty(imageUrl))
        {
            yield break;
        }

        WWW www = new WWW(imageUrl);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("YoyoImageCache: could not fetch the promo image: " + www.error);
            www.Dispose();
            yield break;
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(YoYocaching.CachePath, www.bytes);
        YoYocaching.yoyoLoaded = true;
        www.Dispose();
    }
}
