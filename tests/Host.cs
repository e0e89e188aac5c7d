// Test host: every test starts from a clean engine and clean plugin stand-ins, one at a time.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class; xUnit builds a new instance per test, so the constructor's resets run
/// before each test.
/// </summary>
public abstract class Host
{
    protected Host()
    {
        Engine.Reset();
        PluginStandIns.Reset();
        Engine.Quiet = true;
    }

    // Scene 0 (by default as MainMenuScene builds it, with one car in the prefab container), loaded
    // and run past MainMenu's Init.
    protected static MainMenu StartMenu(MainMenuSettings settings = null, Action<MainMenuSettings> scene = null)
    {
        settings = settings ?? new MainMenuSettings();
        // Menu settings need at least one car, so a single "Hatchback" fills in when none is
        // given.
        if (settings.cars == null) settings.cars = new[] { Scenes.CarPrefab("Hatchback") };
        // The builder runs only when "Menu" loads, and it gets the settings completed above.
        Engine.RegisterScene("Menu", () => (scene ?? Scenes.MainMenuScene)(settings));
        // Empty scenes so loads the menu makes of "Garage" and "Loading" find something
        // registered.
        Engine.RegisterScene("Garage", () => { });
        Engine.RegisterScene("Loading", () => { });
        Engine.LoadScene("Menu");
        // 1.5 s takes the menu past its Init.
        Engine.Run(1.5f);
        return MainMenu.menu;
    }

    // Level 1 of the licence chapter, started from its level select as the player does.
    protected static GameManager EnterLevelOne(MainMenuSettings settings = null, Action<GameManager> levelSettings = null)
    {
        MainMenu menu = StartMenu(settings);
        Engine.RegisterScene("license1", Scenes.LevelBaseScene);
        // The level hook runs after the level is built, so it can change the built GameManager.
        Engine.RegisterScene("1", () => { GameManager level = Scenes.LevelScene(2); levelSettings?.Invoke(level); });
        menu.OpenDrivingTest();
        Engine.Frame();
        LevelSelection levels = menu.drivingTest.GetComponent<LevelSelection>();
        levels.StartLicense(levels.panels[0].transform.GetChild(0).gameObject);
        Engine.Run(0.5f);
        return GameManager.gameManager;
    }

    // Tap to start, drive to the first spot with the pedals and stop there.
    protected static void DriveIntoFirstSpot(GameManager game)
    {
        // Press and release in separate frames, so the tap is seen as a down and then an up.
        Engine.MouseDown(); Engine.Frame(); Engine.MouseUp(); Engine.Frame();
        UIManager.ui.Accelerator(1);
        // Throttle until the car passes z = 18, giving up after 20 s.
        Engine.RunUntil(() => game.myCar.transform.position.z > 18f, 20f);
        UIManager.ui.Accelerator(0);
        UIManager.ui.Brake(1);
        // Brake until under 0.5 speed, then a further second lets the stop register.
        Engine.RunUntil(() => game.myCar.speed < 0.5f, 10f);
        UIManager.ui.Brake(0);
        Engine.Run(1f);
    }
}
