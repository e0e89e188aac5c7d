/*
 * Checks the start flow, from the main menu through the instructor pop-up on the first tap to mode
 * select on the second.
 */
using UnityEngine;
using Xunit;

public class StartTests : Host
{
    [Fact]
    public void MenuShowsThenFirstTapAsksForInstructorAndLaterTapOpensModeSelect()
    {
        MainMenu menu = StartMenu();
        Assert.True(menu.mainMenu.activeSelf);
        // The first start counts as session one.
        Assert.Equal(1, PlayerPrefs.GetInt("sessioncount"));

        menu.TapToContinue();
        Engine.Frame();
        Assert.True(menu.selectInstructorPopUp.activeSelf);
        Assert.False(menu.modeselctionscreen.activeSelf);

        menu.TapToContinue();
        Engine.Frame();
        Assert.True(menu.modeselctionscreen.activeSelf);
        Assert.False(menu.mainMenu.activeSelf);
        Assert.Equal(GameConstants.Scenes.MODE_SELECT, GameConstants.constants.currentScene);
        Assert.Empty(Engine.Exceptions);
    }
}
