// The host's part for free drive, the time trial and city streaming: the scene objects that
// FreeMode, GameManager (free mode), StarObj / StarPickup, TimeTrail / Tag, CityGate and
// SeamlessLevelManager look up, with the inspector settings they read.
using UnityEngine;

public static partial class Scenes
{
    // The free drive screen in the menu's mode select (its free drive panel): one FreeMode button
    // per mode (in FreeMode.modes order) and the download popup. Added to the loaded menu.
    public static FreeMode[] FreeDriveButtons(MainMenu menu)
    {
        GameObject panel = menu.modeselctionscreen.GetComponent<ModeselectionScript>().LevelSelectPanel;
        DownloadManager download = Add<DownloadManager>("Download Manager", panel.transform);
        download.downloadConfirmationPopUp = MakeUI("Download PopUp", download.transform, false);
        download.downloadText = Label("Download Text", download.downloadConfirmationPopUp.transform);
        var buttons = new FreeMode[5];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = MakeButton("Free " + (FreeMode.modes)i, panel.transform).gameObject.AddComponent<FreeMode>();
            buttons[i].Modes = (FreeMode.modes)i;
            buttons[i].myPanel = panel.GetComponent<RectTransform>();
            buttons[i].levelPackManager = LevelPackManager.Instance;
            buttons[i].downloadManager = download;
        }
        return buttons;
    }

    // Every scene the free drive modes load, and those the road-signs town streams in (the day
    // city's object is "City", which SeamlessLevelManager looks for).
    public static void RegisterFreeDrive()
    {
        foreach (string city in new[] { "cityday", "citynight", "citysnowday", "citydayrain" })
            Engine.RegisterScene(city, () => City(city == "cityday" ? "City" : city));
        Engine.RegisterScene("roadsigns", () =>
        {
            City("RoadSigns");
            Make("Tunnel Blocks");
            Make("Tunnel Streamer").AddComponent<SeamlessLevelManager>();
        });
        Engine.RegisterScene("HS_TunnelPart", TunnelPart);
        foreach (string level in new[] { "free", "free night", "free snow", "free rain", "freeRoadSigns" })
            Engine.RegisterScene(level, () => { LevelBaseScene(); LevelScene(0, 1000f); Make("free"); });
        Engine.RegisterScene("StarSpawn", () => Star(new Vector3(0, 3, 10)));
        foreach (string empty in new[] { "ITS", "ITS City", "ITS City 2", "Loader" })
            Engine.RegisterScene(empty, () => { });
        Engine.RegisterScene("140", () => { LevelBaseScene(); LevelScene(0, 1000f); });
    }

    // A city: its ground (top at y -0.3, under the cars' boxes) and the object named after it.
    public static void City(string name)
    {
        Make(name);
        GameObject ground = Make("Ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(400, 0.4f, 400);
    }

    // A star: StarObj with its hidden model, which carries the pickup trigger.
    public static StarObj Star(Vector3 position)
    {
        GameObject star = Make("Star");
        star.transform.position = position;
        StarObj obj = star.AddComponent<StarObj>();
        obj.myStar = Make("Star Model", star.transform);
        obj.myStar.AddComponent<BoxCollider>().isTrigger = true;
        obj.myStar.AddComponent<StarPickup>();
        return obj;
    }

    // The tunnel between the road-signs town and the city: a gate that streams the city in and
    // the town out, then the fade that reloads the city with level 140.
    public static void TunnelPart()
    {
        GameObject tunnel = Make("HS_Tunnel_Part");
        CityGate gate = RuleTrigger<CityGate>("City Gate", Ahead(15), 2f, tunnel.transform);
        gate.levelToLoad = "cityday";
        gate.levelToUnload = "roadsigns";
        RuleTrigger<SeamlessLevelManager>("Fade", Ahead(60), 2f, tunnel.transform).isFade = true;
    }

    // Level 60 (a whole scene): camera, HUD, the time trial with one car and one spot per timer,
    // and GameManager in time trial mode. TimeTrail comes first, so its Start hands
    // GameManager its car before GameManager.Start reads it.
    public static TimeTrail TimeTrialScene(int[] timers)
    {
        LevelBaseScene();
        CarCameras cam = GameObject.Find("Main Camera").GetComponent<CarCameras>();
        TimeTrail trail = Make("Time Trail").AddComponent<TimeTrail>();
        trail.cam = cam;
        trail.timers = timers;
        trail.tag = Make("Tag").AddComponent<Tag>();
        trail.tag.transform.position = new Vector3(0, 5, -20);
        trail.tag.cam = cam;
        trail.cars = new GameObject[timers.Length];
        for (int i = 0; i < timers.Length; i++)
        {
            trail.cars[i] = (GameObject)Object.Instantiate(CarPrefab("Trial Car " + i), new Vector3(10 * i, 0.55f, 0), Quaternion.identity);
        }
        GameManager manager = LevelScene(0, 25f, timers.Length);
        manager.isTimetrial = true;
        manager.hasTimer = true;
        manager.tt = trail;
        return trail;
    }
}
