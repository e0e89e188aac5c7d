// Test host: every test starts from a clean engine and clean plugin stand-ins, one at a time.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Host
{
    protected Host()
    {
        Engine.Reset();
        PluginStandIns.Reset();
        Engine.Quiet = true;
    }

    // Scene 0 with one car in the prefab container, loaded and run past MainMenu's Init.
    protected static MainMenu StartMenu(MainMenuSettings settings = null)
    {
        settings = settings ?? new MainMenuSettings();
        if (settings.cars == null) settings.cars = new[] { Scenes.CarPrefab("Hatchback") };
        Engine.RegisterScene("Menu", () => Scenes.MainMenuScene(settings));
        Engine.RegisterScene("Garage", () => { });
        Engine.RegisterScene("Loading", () => { });
        Engine.LoadScene("Menu");
        Engine.Run(1.5f);
        return MainMenu.menu;
    }
}
