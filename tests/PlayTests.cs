/*
 * Drives the licence chapter's first level from start to finish through the menu, the level
 * selection and stub scenes registered with Engine. It then checks game state, saved progress,
 * coins, analytics events, achievements and the scenes left loaded. StartLevel registers every
 * scene the run may ask for before pressing the level's button. Each test starts play with Tap and
 * moves the car either by placing it on a spot (Park) or by working the pedals (Drive). Each test
 * ends by checking that Engine recorded no exceptions. The static carNotices and chapterNotices
 * counters are raised by the unlock-notice scenes, so a test that reads them must zero them first.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Modes = GameConstants.Modes;
using State = GameManager.AllGameStates;

public class PlayTests : Host
{
    /// <summary>
    /// Raised by the CarUnlocked and ChapterUnlocked stub scenes. Being static, they keep counts
    /// from earlier tests until they are set back to 0.
    /// </summary>
    static int carNotices, chapterNotices;

    // Scene 0, then level 1 of the licence chapter (`spots` spots, next level 2) started from its button.
    static GameManager StartLevel(int spots = 1, Action<GameManager> settings = null)
    {
        MainMenu menu = StartMenu();
        // These calls only register builders by name. Each builder runs later, when the
        // level-selection flow loads that scene.
        Engine.RegisterScene("Loading", Scenes.LoadingScreenScene);
        Engine.RegisterScene("license1", Scenes.LevelBaseScene);
        // The settings callback runs inside the scene builder, right after LevelScene returns the
        // GameManager. Timers, pointers or arrows set there are in place while the level scene is
        // being built.
        Engine.RegisterScene("1", () => { GameManager g = Scenes.LevelScene(2, 25f, spots); settings?.Invoke(g); });
        Engine.RegisterScene("CarUnlocked", () => carNotices++);
        Engine.RegisterScene("ChapterUnlocked", () => chapterNotices++);
        menu.OpenDrivingTest();
        LevelSelection levels = menu.drivingTest.GetComponent<LevelSelection>();
        // Child 0 of the first panel is the level-1 button, and its object is what StartLicense
        // receives.
        levels.StartLicense(levels.panels[0].transform.GetChild(0).gameObject);
        // One second of simulated time is given for the Loading, license1 and 1 scenes to load.
        // After that, GameManager.gameManager refers to the new level's manager.
        Engine.Run(1f);
        return GameManager.gameManager;
    }

    /// <summary>
    /// A full press and release, each followed by its own frame so the down and the up land in
    /// separate updates. In these tests the first tap moves a WAITING level to INGAME.
    /// </summary>
    static void Tap() { Engine.MouseDown(); Engine.Frame(); Engine.MouseUp(); Engine.Frame(); }

    // The car stopped in a spot.
    static void Park(GameManager game, int spot)
    {
        // The same 0.55 height offset the car has over the origin at the start of the first test,
        // applied over the chosen spot.
        game.myCar.transform.position = game.allParkings[spot].transform.position + new Vector3(0, 0.55f, 0);
        Engine.Run(0.2f);
    }

    /// <summary>
    /// Full throttle until the car passes z = brakeAt (20 s limit), then full brake until speed is
    /// under 0.5 (10 s limit), then 0.3 s at rest. RunUntil's result is not asserted here, so a
    /// timeout does not fail the test by itself.
    /// </summary>
    static void Drive(GameManager game, float brakeAt)
    {
        UIManager.ui.Accelerator(1);
        Engine.RunUntil(() => game.myCar.transform.position.z > brakeAt, 20f);
        UIManager.ui.Accelerator(0);
        UIManager.ui.Brake(1);
        Engine.RunUntil(() => game.myCar.speed < 0.5f, 10f);
        UIManager.ui.Brake(0);
        Engine.Run(0.3f);
    }

    /// <summary>
    /// Names of all loaded scenes in SceneManager order, comma-joined. For example, this returns
    /// "license1,1" after a retry; the tests compare against such strings.
    /// </summary>
    static string Scenes_() { return string.Join(",", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)); }

    /// <summary>
    /// True when any recorded FlurryAnalytics event has exactly this name.
    /// </summary>
    static bool Logged(string name) { return FlurryAnalytics.events.Exists(e => e.name == name); }

    [Fact]
    public void DriveAndParkInBothSpotsWinsTheLevel()
    {
        // Two spots. The callback switches on the reverse pointer for the second spot and gives
        // the level an arrow, which the first park is expected to move to (0, 5, 50).
        GameManager game = StartLevel(2, g => { g.allParkings[1].showReversePointer = true; g.arrow = Scenes.Make("Arrow").transform; });
        Assert.Equal(new Vector3(0, 0.55f, 0), game.myCar.transform.position);
        Assert.Equal(3, game.currentDamage);   // healths[0]
        Assert.Equal(State.WAITING, game.currentGameState);
        Tap();
        Assert.Equal(State.INGAME, game.currentGameState);

        // Braking after z = 18 should stop the car in the first spot. Expected: the good text and
        // the "Now the next spot." notice, spot 0 hidden, spot 1 shown, and the car's pointing
        // arrows on for the spot that has showReversePointer set.
        Drive(game, 18f);
        Assert.True(UIManager.ui.goodText.activeSelf);
        Assert.Equal("Now the next spot.", UIManager.ui.notificationText.text);
        Assert.False(game.allParkings[0].gameObject.activeSelf);
        Assert.True(game.allParkings[1].gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 5, 50), game.arrow.position);
        Assert.True(game.myCar.GetComponent<DisplayPointer>().pointingArrows.activeSelf);

        // Stopping after z = 43 completes the level. Expected: state OTHER, Level1 saved as 4
        // (three stars), Level2 opened at 1, 200 coins, every star shown, the controls hidden and
        // the win event logged.
        Drive(game, 43f);
        Assert.Equal(State.OTHER, game.currentGameState);
        Assert.Equal(4, PlayerPrefs.GetInt("Level1"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level2"));
        Assert.Equal(200, GameConstants.Coins);
        Assert.True(UIManager.ui.levelEndPanel.activeSelf);
        Assert.False(UIManager.ui.controls.activeSelf);
        Assert.All(UIManager.ui.stars, s => Assert.True(s.activeSelf));
        LevelEnd end = Object.FindObjectOfType<LevelEnd>();
        Assert.Equal("3", end.starCount.text);
        Assert.False(end.loseScreen.activeSelf);
        Assert.True(Logged("LT - Win Level 1"));
        // Achievements are read after two more seconds. NOVICE_DRIVER and THE_PERFECTIONISRT are
        // expected in that order, with AchivementCount at 2.
        Engine.Run(2f);
        Assert.Equal(new[] { GameConstants.NOVICE_DRIVER, GameConstants.THE_PERFECTIONISRT }, PlayGameServices.unlockedAchievements);
        Assert.Equal(2, PlayerPrefs.GetInt("AchivementCount"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TimeUpOffersReviveThenShowsTheLoseScreen()
    {
        // With a rewarded video reported available, running out of time is expected to lead to the
        // REVIVE state rather than straight to the lose screen, unlike the rows of
        // LoseScreenAndNextButtonRules.
        Supersonic.Agent.rewardedVideoAvailable = true;
        GameManager game = StartLevel(1, g => { g.hasTimer = true; g.maxTimeInSeconds = 4; });
        // The pointer starts over the steering wheel. The first Tap starts the level; the
        // following press, dragged 75 to the right while the accelerator is held, is expected to
        // turn the car past 5 degrees of yaw.
        Engine.MousePosition = UIManager.ui.steeringWheel.transform.position;
        Tap();
        Engine.MouseDown(); Engine.Frame();
        Engine.MousePosition += new Vector3(75, 0, 0);
        UIManager.ui.Accelerator(1);
        Engine.Run(1f);
        Assert.True(game.myCar.transform.eulerAngles.y > 5f);
        Assert.NotEqual("0", UIManager.ui.speedText.text);
        Assert.Equal("2", UIManager.ui.timer.text);

        // Up to 5 s is allowed for the 4-second timer to run out. The revive panel must then be
        // up, with the level end panel not yet shown.
        Engine.RunUntil(() => game.currentGameState == State.REVIVE, 5f);
        Assert.True(UIManager.ui.revivePanel.activeSelf);
        Assert.False(UIManager.ui.levelEndPanel.activeSelf);

        // If the revive offer is left unanswered for 3.2 s, it is expected to close by itself. The
        // lose screen then shows with the controls hidden and Next disabled, and the loss is
        // logged with the reason "Out of time".
        Engine.Run(3.2f);
        Assert.Equal(State.OTHER, game.currentGameState);
        Assert.False(UIManager.ui.revivePanel.activeSelf);
        LevelEnd end = Object.FindObjectOfType<LevelEnd>();
        Assert.True(end.loseScreen.activeSelf);
        Assert.False(UIManager.ui.controls.activeSelf);
        Assert.False(UIManager.ui.nextButton.interactable);
        Assert.Equal("Out of time", FlurryAnalytics.events.Find(e => e.name == "LT - Lose Level 1").parameters["Reason to lose "]);
        // The array is compared exactly, so a lost level must unlock RECKLESS_OPERATOR and nothing
        // else.
        Assert.Equal(new[] { GameConstants.RECKLESS_OPERATOR }, PlayGameServices.unlockedAchievements);
        Assert.Empty(Engine.Exceptions);
    }

    // Stars by lives left: the "Level"+n state (4 = three stars) kept only when better, coins, stars shown.
    [Theory]
    [InlineData(4, 0, 4, 200, 3)]
    [InlineData(3, 0, 4, 200, 3)]
    [InlineData(2, 0, 3, 100, 2)]
    [InlineData(1, 0, 2, 50, 1)]
    [InlineData(1, 4, 4, 50, 1)]
    public void StarsFollowTheLivesLeft(int lives, int before, int saved, int coins, int shown)
    {
        // A zero `before` leaves Level1 unset. In the last row, a saved 4 meets a win with 1 life:
        // the 4 stays, while coins (50) and stars shown (1) follow this run.
        if (before > 0) PlayerPrefs.SetInt("Level1", before);
        GameManager game = StartLevel();
        Tap();
        // Set after the tap and just before parking, so the win is scored with exactly this many
        // lives left. Rows map 4 and 3 lives to three stars, 2 lives to two stars and 1 life to
        // one star.
        game.currentDamage = lives;
        Park(game, 0);
        Assert.Equal(saved, PlayerPrefs.GetInt("Level1"));
        Assert.Equal(coins, GameConstants.Coins);
        Assert.Equal(shown, UIManager.ui.stars.Count(s => s.activeSelf));
        Assert.Empty(Engine.Exceptions);
    }

    // 15 stars in total unlock car 1 (unlock_car_2), not car 2 (20); the car and the chapter
    // (revive_1_stars) are announced once, the chapter only when this win opened it.
    [Theory]
    [InlineData(40, 0)]
    [InlineData(15, 1)]
    [InlineData(12, 0)]
    public void WinsUnlockCarsAndChaptersOnce(int chapterStars, int chapterNotice)
    {
        // Levels 2 to 5 already hold 4, three stars each, which makes 12 stars. This win adds 3
        // for a total of 15, expected to open car1 but not car2.
        for (int n = 2; n <= 5; n++) PlayerPrefs.SetInt("Level" + n, 4);
        // revive_1_stras is preset per row. Only the row with 15 expects a chapter notice; 40 and
        // 12 expect none.
        PlayerPrefs.SetInt("revive_1_stras", chapterStars);
        // Both counters are static, so they are zeroed before the level loads and any notice scene
        // can fire.
        carNotices = chapterNotices = 0;
        GameManager game = StartLevel();
        Tap();
        Park(game, 0);
        // Running both checks again after the win must not announce the car a second time, so
        // carNotices stays at 1.
        CarAndLevelUnlockManager.instance.CheckIfCarIsAlreadyUnlocked();
        CarAndLevelUnlockManager.instance.CheckIfLevelIsAlreadyUnlocked();
        Engine.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("car1"));
        Assert.Equal(0, PlayerPrefs.GetInt("car2"));
        Assert.Equal(1, carNotices);
        Assert.Equal(chapterNotice, chapterNotices);
        Assert.Empty(Engine.Exceptions);
    }

    // Without a video, or offline, the level is lost at once; the next button is enabled when the next level is open.
    [Theory]
    [InlineData(false, true, 0, false)]
    [InlineData(true, false, 1, true)]
    public void LoseScreenAndNextButtonRules(bool video, bool online, int level2, bool next)
    {
        // Both rows lose on a 1 s timer. The first has no video; the second has a video but no
        // connection. Both expect a loss with no revive offer.
        Supersonic.Agent.rewardedVideoAvailable = video;
        if (level2 > 0) PlayerPrefs.SetInt("Level2", level2);
        GameManager game = StartLevel(1, g => { g.hasTimer = true; g.maxTimeInSeconds = 1; });
        // Connectivity is switched after the level has loaded and before play starts.
        Engine.Online = online;
        Tap();
        // The level must reach OTHER within 1 s of the tap, which leaves no room for a revive
        // wait.
        Assert.True(Engine.RunUntil(() => game.currentGameState == State.OTHER, 1f));
        Engine.Frame();
        LevelEnd end = Object.FindObjectOfType<LevelEnd>();
        Assert.True(end.loseScreen.activeSelf);
        Assert.Equal("CRASHED!", end.loseScreen.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal(next, UIManager.ui.nextButton.interactable);
        // Next follows whether Level2 is open: preset to 1 in the second row and unset in the
        // first. This loss does not open it, since "Skip Enabled" is not logged.
        Assert.Equal(next, PlayerPrefs.GetInt("Level2") >= 1);
        Assert.False(Logged("Skip Enabled"));
        Assert.Empty(Engine.Exceptions);
    }

    // Retry from the lose screen reloads the base and the level's own scene and counts the restart;
    // lost again after it, the player is skipped on: the next level opens and the count is cleared.
    [Fact]
    public void RetryReloadsTheLevelAndALossAfterARestartSkipsOn()
    {
        // With a one-second timer, each run is lost within a second of its tap.
        GameManager game = StartLevel(1, g => { g.hasTimer = true; g.maxTimeInSeconds = 1; });
        Tap();
        Assert.True(Engine.RunUntil(() => game.currentGameState == State.OTHER, 1f));
        // First loss with no retry before it: Next stays disabled and Level2 is not opened.
        Assert.False(UIManager.ui.nextButton.interactable);
        // Reset is called directly on the ResetLevel found in the scene.
        Object.FindObjectOfType<ResetLevel>().Reset();
        Engine.Frame();
        // The reload builds a new GameManager, so the reference is fetched again before the fresh
        // level is checked.
        game = GameManager.gameManager;
        Assert.Equal("license1,1", Scenes_());
        Assert.Equal(State.WAITING, game.currentGameState);
        Assert.Equal(new Vector3(0, 0.55f, 0), game.myCar.transform.position);
        // 1 here is this single retry. The loss after it is expected to set the count back to 0.
        Assert.Equal(1, GameConstants.restartCount);

        Tap();
        Assert.True(Engine.RunUntil(() => game.currentGameState == State.OTHER, 1f));
        Assert.True(UIManager.ui.nextButton.interactable);
        Assert.Equal(1, PlayerPrefs.GetInt("Level2"));
        Assert.True(Logged("Skip Enabled"));
        Assert.Equal(0, GameConstants.restartCount);
        Assert.Empty(Engine.Exceptions);
    }

    // The app sent to the background with the accelerator held: the pedal is let go and the car slows down.
    [Fact]
    public void PausingTheAppReleasesTheAccelerator()
    {
        GameManager game = StartLevel();
        Tap();
        UIManager.ui.Accelerator(1);
        Engine.Run(1f);
        // Speed after one second of throttle, used as the baseline the paused run must drop below.
        float moving = game.myCar.speed;
        Assert.True(moving > 1f);
        // The pause is sent while the test still holds the accelerator. The test never releases
        // the pedal, yet the car is expected to slow over the next second.
        Engine.ApplicationPause(true);
        Engine.Run(1f);
        Assert.True(game.myCar.speed < moving);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NextLoadsTheNextLevelBehindTheLoadingScreenAndHomeGoesToTheMenu()
    {
        GameManager game = StartLevel();
        // Level 2's scenes are registered only now, before gamecomplete asks for them. Its
        // LevelScene(3) gives nextLevelName 3, which is checked once they load.
        Engine.RegisterScene("license2", Scenes.LevelBaseScene);
        Engine.RegisterScene("2", () => Scenes.LevelScene(3));
        Tap();
        Park(game, 0);
        // Level2 is deleted so that gamecomplete can be seen opening it again, expected at 1.
        PlayerPrefs.DeleteKey("Level2");
        // One frame later a LoadingScene must exist. After 0.5 s it must be gone, with license2
        // and 2 loaded.
        game.gamecomplete();
        Engine.Frame();
        Assert.NotNull(Object.FindObjectOfType<LoadingScene>());
        Assert.Equal(1, PlayerPrefs.GetInt("Level2"));
        Engine.Run(0.5f);
        Assert.Equal("license2,2", Scenes_());
        Assert.Equal(3, GameManager.gameManager.nextLevelName);
        Assert.Null(Object.FindObjectOfType<LoadingScene>());

        // LoadLevelWithPercentage is expected to show the loader's first child at once and hide it
        // when Garage has replaced the other scenes, a tenth of a second later.
        Loading loader = Scenes.Loader();
        loader.LoadLevelWithPercentage("Garage");
        Assert.True(loader.transform.GetChild(0).gameObject.activeSelf);
        Engine.Run(0.1f);
        Assert.Equal("Garage", Scenes_());
        Assert.False(loader.transform.GetChild(0).gameObject.activeSelf);

        // Calling GOTO.home on a bare object is expected to leave Menu as the only scene.
        Scenes.Make("Home").AddComponent<GOTO>().home();
        Engine.Frame();
        Assert.Equal("Menu", Scenes_());
        Assert.Empty(Engine.Exceptions);
    }

    // Next (through gamecomplete) loads the next level's scenes by chapter, pattern and day/night, or scene 0 and
    // the garage after a chapter's last level; the road signs chapter's last level first notes "140complete".
    [Theory]
    [InlineData(Modes.Licence_test, "license5", "160", 0, "Menu,Garage")]
    [InlineData(Modes.Parking_garage, "basement", "161", 162, "basement2,162")]
    [InlineData(Modes.Car_test, "license1", "59", 60, "60")]
    [InlineData(Modes.City_test, "cityday", "61", 62, "citynight,62,ITS")]
    [InlineData(Modes.City_test, "citynight", "80", 0, "Menu,Garage")]
    [InlineData(Modes.Road_Signs, "roadsigns", "140", 0, "roadsigns,140,ITS")]
    [InlineData(Modes.New_City1, "cityday", "201", 202, "roadsignsnight,202,ITS")]
    public void NextLoadsTheScenesOfTheChapterAndPattern(Modes mode, string baseScene, string level, int next, string expected)
    {
        // Only the menu is started. The level's base and scene are loaded directly further down.
        StartMenu();
        // The current level's builder passes `next` to LevelScene. Both rows expecting
        // "Menu,Garage" pass 0.
        Engine.RegisterScene(level, () => Scenes.LevelScene(next));
        // Every name in the base and the expected list is registered. ITS is an empty scene. 60
        // gets a base plus a level scene, because the Car_test row expects it to be the only scene
        // left. Other numeric names become level scenes, except the current level, which keeps its
        // own builder. The remaining names, apart from Menu and Garage, become level bases.
        foreach (string name in (baseScene + "," + expected).Split(','))
            if (name == "ITS") Engine.RegisterScene(name, () => { });
            else if (name == "60") Engine.RegisterScene(name, () => { Scenes.LevelBaseScene(); Scenes.LevelScene(0); });
            else if (char.IsDigit(name[0])) { if (name != level) Engine.RegisterScene(name, () => Scenes.LevelScene(0)); }
            else if (name != "Menu" && name != "Garage") Engine.RegisterScene(name, Scenes.LevelBaseScene);
        GameConstants.constants.currentMode = mode;
        Application.LoadLevelAsync(baseScene);   // as LevelSelection starts a level
        // Added on top of the base, so both scenes are present when the frame runs and
        // gamecomplete is called.
        Application.LoadLevelAdditive(level);
        Engine.Frame();
        GameManager.gameManager.gamecomplete();
        Engine.Run(0.5f);
        Assert.Equal(expected, Scenes_());
        // Only the Road_Signs row expects the 140complete key to exist afterwards.
        Assert.Equal(mode == Modes.Road_Signs, PlayerPrefs.HasKey("140complete"));
        Assert.Empty(Engine.Exceptions);
    }
}
