// The start: plays the host's part (Unity's player) for one run of the game, from the main menu
// to the first level won, and prints at each step what the game's own state shows.
using System;
using UnityEngine;

/// <summary>
/// Program.Main runs the whole menu-to-level script in order, and each step relies on the one
/// before it having left the UI in the expected state.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Reset comes before any scene is registered, so the registrations and the run below start
        // from the engine's initial state.
        Engine.Reset();
        // Quiet is false whenever VERBOSE exists, whatever its value; only its absence keeps the
        // run quiet.
        Engine.Quiet = Environment.GetEnvironmentVariable("VERBOSE") == null;
        // This one car prefab is the menu's only car, and level 1 later reports its name.
        GameObject car = Scenes.CarPrefab("Hatchback");
        // Registration stores a builder; the menu's objects are made only when "Menu" is loaded.
        Engine.RegisterScene("Menu", () => Scenes.MainMenuScene(new MainMenuSettings { cars = new[] { car } }));
        // Garage and Loading get builders that add nothing, so loading them by name works but puts
        // no objects in the scene.
        Engine.RegisterScene("Garage", () => { });
        Engine.RegisterScene("Loading", () => { });
        Engine.RegisterScene("license1", Scenes.LevelBaseScene);
        Engine.RegisterScene("1", () => Scenes.LevelScene(2));
        Engine.RegisterScene("2", () => Scenes.LevelScene(3));

        Engine.LoadScene("Menu");
        // Run lets the freshly loaded scene's objects update before MainMenu.menu is read.
        Engine.Run(1.5f);
        MainMenu menu = MainMenu.menu;
        Show("Game started", "main menu shown: " + menu.mainMenu.activeSelf);

        menu.TapToContinue();
        Engine.Run(0.5f);
        Show("Tap to continue", "instructor popup shown: " + menu.selectInstructorPopUp.activeSelf);

        SelectInstructor selector = menu.selectInstructorPopUp.GetComponent<SelectInstructor>();
        // Choosing index 2 saves it under "instructor"; the -1 default in the next line prints
        // only if nothing was saved.
        selector.SelectInstructorAndSave(2);
        // Only the text before the first newline is printed.
        Show("Instructor chosen", "saved instructor " + PlayerPrefs.GetInt("instructor", -1) + ", says \"" + menu.instructorText.text.Split('\n')[0] + "\"");
        selector.Continue();
        Engine.Run(0.5f);
        Show("Continue", "howdy popup shown: " + menu.howdyPopUp.activeSelf);

        // This is the same call as the first tap, now made while the howdy popup is open; the next
        // line prints whether mode select opened.
        menu.TapToContinue();
        Engine.Run(0.5f);
        Show("Tap to continue", "mode select shown: " + menu.modeselctionscreen.activeSelf + ", stars " + menu.modeselctionscreen.GetComponent<ModeselectionScript>().starsCount.text);

        menu.OpenDrivingTest();
        Engine.Run(0.5f);
        LevelSelection levels = menu.drivingTest.GetComponent<LevelSelection>();
        // Child 1 of the first panel is the second level's button, so its interactable flag tells
        // whether level 2 is still locked.
        Show("Driving test chapter", "level select shown: " + menu.drivingTest.activeSelf + ", level 2 button interactable: "
            + levels.panels[0].transform.GetChild(1).GetComponent<UnityEngine.UI.Button>().interactable);

        levels.StartLicense(levels.panels[0].transform.GetChild(0).gameObject);
        Engine.Run(1f);
        GameManager game = GameManager.gameManager;
        Show("Level 1 loaded", "scenes " + LoadedScenes() + ", car " + game.myCar.GetComponent<Cars>().carName + ", state " + game.currentGameState);

        // Each press edge gets its own frame, so down and up are seen in separate updates.
        Engine.MouseDown(); Engine.Frame(); Engine.MouseUp(); Engine.Frame();
        Show("Tap to start", "state " + game.currentGameState);

        UIManager.ui.Accelerator(1);
        // The accelerator stays held until the car passes z 18, with 20 as the limit for the wait.
        Engine.RunUntil(() => game.myCar.transform.position.z > 18f, 20f);
        Show("Accelerator pressed", "speed " + UIManager.ui.speedText.text + " km/h");
        // The accelerator is released before braking, so the two inputs are never held together.
        UIManager.ui.Accelerator(0);
        UIManager.ui.Brake(1);
        // A speed under 0.5 counts as stopped.
        Engine.RunUntil(() => game.myCar.speed < 0.5f, 10f);
        UIManager.ui.Brake(0);
        Show("Brake pressed", "stopped at z " + game.myCar.transform.position.z.ToString("F1") + ", speed " + UIManager.ui.speedText.text + " km/h");
        // The extra second lets the level react to the parked car before its end state is read.
        Engine.Run(1f);

        Show("Parked", "state " + game.currentGameState + ", level end panel shown: " + UIManager.ui.levelEndPanel.activeSelf
            + ", stars " + FindStars() + ", total stars text " + UnityEngine.Object.FindObjectOfType<LevelEnd>().starCount.text);
        Show("Saved", "Level1 stars state " + PlayerPrefs.GetInt("Level1") + " (4 = three stars), Level2 unlocked: " + (PlayerPrefs.GetInt("Level2") >= 1)
            + ", coins " + GameConstants.Coins);
        if (Engine.Exceptions.Count > 0) Console.WriteLine("exceptions: " + Engine.Exceptions.Count + " (first: " + Engine.Exceptions[0] + ")");
    }

    /// <summary>
    /// PadRight(22) lines up the columns; longer step names are not cut.
    /// </summary>
    static void Show(string step, string state) { Console.WriteLine(step.PadRight(22) + "| " + state); }

    static string LoadedScenes()
    {
        var names = new System.Collections.Generic.List<string>();
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++) names.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
        return string.Join(", ", names);
    }

    static int FindStars()
    {
        int n = 0;
        // activeSelf counts the stars switched on themselves, even if a parent is hidden.
        foreach (GameObject s in UIManager.ui.stars) if (s.activeSelf) n++;
        return n;
    }
}
