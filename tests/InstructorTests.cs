/*
 * Checks that the instructor chosen in the intro popup is saved, marked, named and pictured, and
 * logged to Flurry with source "Intro". Continuing moves on to the next popup with the same face.
 * A level scene is then loaded with the settings scene added on top. The HUD shows the saved
 * instructor, and picking another one in settings changes the face at once and logs source
 * "Settings".
 */
using Prime31;
using UnityEngine;
using Xunit;

public class InstructorTests : Host
{
    [Fact]
    public void ChosenInstructorIsSavedNamedShownAndCarriedIntoTheLevel()
    {
        MainMenu menu = StartMenu();
        menu.TapToContinue();
        Engine.Frame();
        SelectInstructor selector = menu.selectInstructorPopUp.GetComponent<SelectInstructor>();
        // Continue stays disabled until an instructor is picked.
        Assert.False(menu.selectInstructorContinueButton.interactable);

        selector.SelectInstructorAndSave(2);
        Assert.Equal(2, PlayerPrefs.GetInt("instructor"));
        // Only the chosen button gets selectedSprite; the other three keep selectSprite.
        for (int i = 0; i < 4; i++)
            Assert.Same(i == 2 ? selector.selectedSprite : selector.selectSprite, selector.charSelectButton[i].image.sprite);
        Assert.True(menu.selectInstructorContinueButton.interactable);
        Assert.StartsWith("HEY, I'M DIYA, YOUR DRIVING TEST INSTRUCTOR.", menu.instructorText.text);
        Assert.Equal("char2_happy", menu.instructorImage.sprite.texture.name);
        // The selection logs one Flurry event; the test reads the latest one.
        FlurryAnalytics.LoggedEvent e = FlurryAnalytics.events[FlurryAnalytics.events.Count - 1];
        Assert.Equal("Select Instructor", e.name);
        Assert.Equal("Intro", e.parameters["Source"]);
        Assert.Equal("Jason", e.parameters["Property"]);

        selector.Continue();
        Engine.Frame();
        Assert.False(menu.selectInstructorPopUp.activeSelf);
        Assert.True(menu.howdyPopUp.activeSelf);
        Assert.Equal("char2_happy", menu.permissionPopInstructorImage.sprite.texture.name);

        // In a level the HUD shows the chosen face; the settings' selector changes it.
        Engine.RegisterScene("Level", Scenes.LevelBaseScene);
        Engine.RegisterScene("Settings", Scenes.SettingsScene);
        Engine.LoadScene("Level");
        // Settings is loaded additively, so the level's UIManager stays alive and its face can
        // follow the choice made in settings.
        Application.LoadLevelAdditive("Settings");
        Engine.Frame();
        Assert.Equal("char2_happy", UIManager.ui.instructorFace.sprite.texture.name);
        Settings.settings.selectInstructorPanel.GetComponent<SelectInstructor>().SelectInstructorAndSave(1);
        Assert.Equal("char1_happy", UIManager.ui.instructorFace.sprite.texture.name);
        Assert.Equal("Settings", FlurryAnalytics.events[FlurryAnalytics.events.Count - 1].parameters["Source"]);
        Assert.Empty(Engine.Exceptions);
    }
}
