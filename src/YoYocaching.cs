using System.IO;
using UnityEngine;

// Knows whether the cross-promotion image (YoYo) is cached, so that the level end panel
// can show it.
public class YoYocaching : MonoBehaviour
{
    public static YoYocaching yoyo;
    public static bool yoyoLoaded;

    // Where YoyoImageCache keeps the promo image.
    public static string CachePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "yoyo.png");
        }
    }

    void Awake()
    {
        yoyo = this;
    }

    public void CheckForYoYo()
    {
        yoyoLoaded = File.Exists(CachePath);
    }
}
