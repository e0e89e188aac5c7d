// The host's part for playing a level through: the loading screen scene and the loader.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The "Loading" scene, loaded over the screen that starts a level: the loading screen,
    // which stays until the next scenes are in (LoadingScene).
    public static void LoadingScreenScene()
    {
        GameObject screen = MakeUI("Loading Screen");
        screen.AddComponent<Canvas>();
        screen.AddComponent<LoadingScene>();
        Add<Image>("Background", screen.transform);
    }

    // A loader (Loading) whose progress panel shows only while it loads a scene.
    public static Loading Loader()
    {
        GameObject loader = MakeUI("Loader");
        Loading loading = loader.AddComponent<Loading>();
        GameObject progress = MakeUI("Progress", loader.transform, false);
        loading.loadingPercent = Label("Percent", progress.transform);
        return loading;
    }
}
