// Free drive, the time trial (level 60) and city streaming.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FreeDriveTests : Host
{
    /// <summary>
    /// A scene name counts as loaded when SceneManager returns a valid scene for it.
    /// </summary>
    static bool Loaded(string name) { return SceneManager.GetSceneByName(name).IsValid(); }

    /// <summary>
    /// Scene names are joined in SceneManager's order. The tests compare these strings exactly, so
    /// the load order matters as well as the set of scenes.
    /// </summary>
    static string LoadedScenes()
    {
        var names = new System.Collections.Generic.List<string>();
        for (int i = 0; i < SceneManager.sceneCount; i++) names.Add(SceneManager.GetSceneAt(i).name);
        return string.Join(",", names);
    }

    // The menu with its free drive screen open (packs served from a file on this machine).
    static FreeMode[] OpenFreeDrive(bool overrideBundles = false)
    {
        // A 64-byte file in the persistent data folder acts as the pack, and all three pack URLs
        // point to it.
        string pack = Path.Combine(Application.persistentDataPath, "served pack");
        File.WriteAllBytes(pack, new byte[64]);
        string url = new System.Uri(pack).AbsoluteUri;
        MainMenu menu = StartMenu(new MainMenuSettings { overrideAssetBundles = overrideBundles, packUrls = new[] { url, url, url } });
        FreeMode[] buttons = Scenes.FreeDriveButtons(menu);
        // The free drive scenes are registered after the menu starts, so they exist before a mode
        // loads them.
        Scenes.RegisterFreeDrive();
        // Set before OpenFreeDrive, so the free drive chapter counts as unlocked.
        PlayerPrefs.SetInt("unlockFree", 1);
        menu.GotoLevelSelect();
        menu.OpenFreeDrive();
        return buttons;
    }

    /// <summary>
    /// Asks the pack manager to fetch one pack, then allows 5 s for its status to become
    /// IS_DOWNLOADED.
    /// </summary>
    static void Download(int pack)
    {
        LevelPackManager.Instance.LoadBundleFromCacheInv(pack);
        Assert.True(Engine.RunUntil(() => LevelPackManager.Instance.GetPackStatus(pack) == LevelPackManager.Instance.IS_DOWNLOADED, 5));
    }

    static void TapAndDrive()
    {
        // A full click spread over two frames (down, then up), followed by the accelerator held
        // fully down.
        Engine.MouseDown(); Engine.Frame(); Engine.MouseUp(); Engine.Frame();
        UIManager.ui.Accelerator(1);
    }

    [Fact]
    public void FreeDriveDownloadsTheCityLoadsItAndTheCarPicksUpAFallenStar()
    {
        FreeMode day = OpenFreeDrive()[0];
        // The city pack is not downloaded yet, so the first selection shows the download
        // confirmation.
        day.SelectMode();
        Assert.True(DownloadManager.Instance.downloadConfirmationPopUp.activeSelf);
        DownloadManager.Instance.StartDownload();
        Assert.True(Engine.RunUntil(() => LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_DOWNLOADED, 5));

        // Pack 0 is now downloaded, so the same selection loads the Loading scene and then the
        // free drive scenes.
        day.SelectMode();
        Engine.Frame();
        Assert.True(Loaded("Loading"));
        Assert.Equal(FreeMode.modes.day, GameConstants.constants.freeMode);
        Assert.Equal("day", DownloadManager.Instance.freeModeName);
        Engine.Run(0.2f);
        GameManager game = GameManager.gameManager;
        Assert.True(game.isFreeMode);
        Assert.Equal("cityday,free,StarSpawn,ITS", LoadedScenes());

        // The star is found as soon as it spawns; its visible part, myStar, is only checked after
        // 3 s.
        StarObj star = Object.FindObjectOfType<StarObj>();
        Engine.Run(3f);
        Assert.True(star.myStar.activeSelf);
        TapAndDrive();
        // A destroyed Unity object compares equal to null, which is how collecting the star is
        // detected.
        Assert.True(Engine.RunUntil(() => star == null, 5));
        Assert.Equal(1, game.starCollectedInFreeDrive);
        Assert.Equal(1, PlayerPrefs.GetInt("coll stars"));

        // lost (as a broken rule at no lives left does it), retried, then lost again: the lose screen shows
        game.currentGameState = GameManager.AllGameStates.GAMELOSE;
        Engine.Run(0.5f);
        Object.FindObjectOfType<ResetLevel>().Reset();
        Engine.Run(0.2f);
        // The retry reloads the same four scenes in the same order.
        Assert.Equal("cityday,free,StarSpawn,ITS", LoadedScenes());
        // Read again from GameManager.gameManager, because the retry reloads the scenes and game
        // may no longer be the current manager.
        GameManager.gameManager.currentGameState = GameManager.AllGameStates.GAMELOSE;
        Engine.Run(0.5f);
        Assert.True(Object.FindObjectOfType<LevelEnd>().loseScreen.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(FreeMode.modes.night, 0, false, "citynight,free night,StarSpawn,ITS", "night")]
    [InlineData(FreeMode.modes.snow, 1, false, "citysnowday,free snow,StarSpawn,ITS City", "snow")]
    [InlineData(FreeMode.modes.rain, 1, false, "citydayrain,free rain,StarSpawn,ITS City", "rain")]
    [InlineData(FreeMode.modes.roadsignsdaymode, -1, false, "roadsigns,freeRoadSigns,StarSpawn,ITS City 2,HS_TunnelPart", null)]
    [InlineData(FreeMode.modes.day, -1, true, "cityday,free,StarSpawn,ITS", null)]
    public void EachFreeModeLoadsItsCityAndTraffic(FreeMode.modes mode, int pack, bool overrideBundles, string scenes, string handedName)
    {
        // A pack of -1 means nothing is downloaded. Buttons are indexed by (int)mode, so the enum
        // order has to match the button order.
        FreeMode[] buttons = OpenFreeDrive(overrideBundles);
        if (pack >= 0) Download(pack);
        buttons[(int)mode].SelectMode();
        Engine.Run(0.3f);
        Assert.Equal(scenes, LoadedScenes());
        Assert.Equal(mode, GameConstants.constants.freeMode);
        // A null handedName means the name DownloadManager passes on is not checked for that mode.
        if (handedName != null) Assert.Equal(handedName, DownloadManager.Instance.freeModeName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AStarFallsUntilItsRayMeetsTheGroundThenGoesWhenLeftAlone()
    {
        // Stars left on the ground are expected to be gone between 2.2 s and 3.2 s with this 2 s
        // setting.
        GameConstants.StarSelfDestructTime = 2;
        // One star is placed over the city at the origin. The other is 300 units away, where it is
        // expected to have fallen below 0 by 2.2 s.
        Engine.RegisterScene("stars", () => { Scenes.City("City"); Scenes.Star(new Vector3(0, 1.5f, 0)); Scenes.Star(new Vector3(300, 1.5f, 0)); });
        Engine.LoadScene("stars");
        StarObj[] stars = Object.FindObjectsOfType<StarObj>();
        StarObj grounded = stars[0], falling = stars[1];
        Engine.Run(1.2f);
        Assert.True(grounded.myStar.activeSelf);
        // The grounded star settles between 0.6 and 0.75 above the ground, and its visible part
        // shows.
        Assert.InRange(grounded.transform.position.y, 0.6f, 0.75f);
        Assert.False(falling.myStar.activeSelf);
        Engine.Run(1f);
        Assert.True(falling.transform.position.y < 0);
        Assert.True(grounded != null);
        Engine.Run(1f);
        Assert.True(grounded == null);
        // A star that disappears without being picked up adds nothing to the collected count.
        Assert.Equal(0, PlayerPrefs.GetInt("coll stars"));
    }

    [Fact]
    public void TimeTrialDrivesEachCarInTurnAndAddsItsSpotsTime()
    {
        // The menu is started first, then Car_test is set before level "60" loads, so the scene
        // starts in that mode.
        StartMenu();
        GameConstants.constants.currentMode = GameConstants.Modes.Car_test;
        TimeTrail trail = null;
        // Two cars with spot times of 40 s and 30 s. The first car's time becomes the level's
        // limit.
        Engine.RegisterScene("60", () => trail = Scenes.TimeTrialScene(new[] { 40, 30 }));
        Engine.LoadScene("60");
        Engine.Frame();
        GameManager game = GameManager.gameManager;
        VehicleControl first = trail.cars[0].GetComponent<VehicleControl>(), second = trail.cars[1].GetComponent<VehicleControl>();
        Assert.Same(first, game.myCar);
        // Only the first car has active physics; the second is kinematic and disabled until its
        // turn.
        Assert.False(trail.cars[0].GetComponent<Rigidbody>().isKinematic);
        Assert.True(trail.cars[1].GetComponent<Rigidbody>().isKinematic);
        Assert.False(second.enabled);
        Assert.Equal(40, game.maxTimeInSeconds);
        Assert.True(Engine.RunUntil(() => trail.cam.target == trail.cars[0].transform, 5));
        Assert.True(trail.cam.height >= 10);

        TapAndDrive();
        // Drives past z 18, then brakes to finish the first car's run.
        Engine.RunUntil(() => first.transform.position.z > 18f, 10);
        UIManager.ui.Accelerator(0);
        UIManager.ui.Brake(1);
        int left = 0;
        // Records timeRemaining on every frame while the first car is still current. The last
        // value read before the switch is the time left over.
        Assert.True(Engine.RunUntil(() => { if (game.myCar == first) left = game.timeRemaining; return game.myCar == second; }, 10));
        Assert.True(left > 0 && left < 40);
        // The leftover time is added to the second spot's time. For example, 25 s left gives a new
        // limit of 55 s.
        Assert.Equal(left + 30, game.maxTimeInSeconds);
        Assert.True(second.enabled);
        Assert.False(trail.cars[1].GetComponent<Rigidbody>().isKinematic);
        Assert.True(trail.cars[0].GetComponent<Rigidbody>().isKinematic);
        Assert.True(trail.cars[0].activeSelf);
        Assert.True(Engine.RunUntil(() => trail.cam.target == trail.cars[1].transform, 5));
        Engine.Run(2f);
        // The first car stays active when the switch happens and is hidden within the next 2 s.
        Assert.False(trail.cars[0].activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DrivingThroughTheTunnelStreamsTheCityInThenFadesIntoLevel140WhereTheCarWas()
    {
        FreeMode signs = OpenFreeDrive()[(int)FreeMode.modes.roadsignsdaymode];
        Download(0);
        signs.SelectMode();
        Engine.Run(0.3f);
        // With pack 0 downloaded, the traffic scene here is ITS rather than ITS City 2.
        Assert.Equal("roadsigns,freeRoadSigns,StarSpawn,ITS,HS_TunnelPart", LoadedScenes());
        Assert.Null(GameObject.Find("Tunnel Blocks"));
        TapAndDrive();
        // Driving from the start reaches the tunnel, and the Loader scene appears before cityday
        // does.
        Assert.True(Engine.RunUntil(() => Loaded("Loader"), 5));
        Assert.False(Loaded("cityday"));
        // Within a second, cityday loads and roadsigns unloads, and then Loader goes away too.
        Assert.True(Engine.RunUntil(() => Loaded("cityday") && !Loaded("roadsigns"), 1));
        Assert.True(Engine.RunUntil(() => !Loaded("Loader"), 1));

        Assert.True(Engine.RunUntil(() => Loaded("140"), 5));
        Assert.Equal("cityday,140", LoadedScenes());
        GameConstants kept = GameConstants.constants;
        Transform car = GameManager.gameManager.myCar.transform;
        Assert.True(kept.playerPos.z > 50);
        // The position, velocity and camera kept in GameConstants are applied in level 140, so the
        // drive continues where the car was.
        Assert.Equal(kept.playerPos, car.position);
        Assert.Equal(kept.playerVelocity, car.GetComponent<Rigidbody>().velocity);
        Assert.True(kept.playerVelocity.z > 10);
        Assert.Equal(kept.cameraPos, Camera.main.transform.position);
        Assert.False(kept.keepPlayerStats);
        Engine.Run(0.5f);
        // Within half a second the car has moved more than 4 units past the kept position, so it
        // is still driving.
        Assert.True(car.position.z > kept.playerPos.z + 4);
        Assert.Empty(Engine.Exceptions);
    }

    // SeamlessLevelManager's flags, and CityGate when its scenes need no loader, on the car's entry;
    // a streamer in the scene loads the tunnel part at start.
    [Theory]
    [InlineData("createCity", "", false, "road,HS_TunnelPart,cityday")]
    [InlineData("createCity", "cityday", true, "road,cityday,HS_TunnelPart")]
    [InlineData("createRoadSigns", "", false, "road,HS_TunnelPart,roadsigns")]
    [InlineData("destroyCity destroyRoadSigns", "cityday roadsigns", true, "road,HS_TunnelPart")]
    [InlineData("gate cityday>roadsigns", "cityday roadsigns", true, "road,cityday,HS_TunnelPart")]
    [InlineData("gate >roadsigns", "roadsigns", true, "road,HS_TunnelPart")]
    public void StreamingTriggersLoadAndUnloadAsSet(string setting, string loadedBefore, bool sameAtHalfSecond, string scenesAfter)
    {
        Scenes.RegisterFreeDrive();
        Engine.RegisterScene("road", () =>
        {
            // The streamer is placed at Ahead(10), where the car appears at z 10. In the gate
            // cases it is placed at Ahead(-50), so the car reaches only the gate.
            SeamlessLevelManager streamer = Scenes.RuleTrigger<SeamlessLevelManager>("Streamer", Scenes.Ahead(setting.StartsWith("gate") ? -50 : 10));
            if (setting.StartsWith("gate"))
            {
                CityGate gate = Scenes.RuleTrigger<CityGate>("Gate", Scenes.Ahead(10));
                // The part after "gate " is split at '>'. "gate cityday>roadsigns" loads cityday
                // and unloads roadsigns; "gate >roadsigns" has an empty scene to load.
                gate.levelToLoad = setting.Substring(5).Split('>')[0];
                gate.levelToUnload = setting.Split('>')[1];
            }
            else foreach (string flag in setting.Split(' ')) typeof(SeamlessLevelManager).GetField(flag).SetValue(streamer, true);
        });
        Engine.LoadScene("road");
        // The scenes loaded beforehand let the unload cases have something to remove.
        foreach (string scene in loadedBefore.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)) Application.LoadLevelAdditive(scene);
        Engine.Frame();
        string before = LoadedScenes();
        // The car placed at z 10 triggers the streamer or the gate.
        Object.Instantiate(Scenes.CarPrefab("Car"), new Vector3(0, 0.55f, 10), Quaternion.identity);
        Engine.Run(0.5f);
        // sameAtHalfSecond says whether the scene list is still unchanged after half a second.
        Assert.Equal(sameAtHalfSecond, LoadedScenes() == before);
        Engine.Run(2f);
        // After 2.5 s in all, the scene list, including its order, must match the expected string.
        Assert.Equal(scenesAfter, LoadedScenes());
        Assert.Empty(Engine.Errors);
        Assert.Empty(Engine.Exceptions);
    }
}
