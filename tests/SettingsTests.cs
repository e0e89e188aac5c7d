/*
 * Tests the Settings screen when it is opened over mode select, over the driving test level
 * selection, over the pause screen and over the level end panel. Each test checks that the saved
 * drive, revive, volume and sensitivity values are shown on open, that choices are saved to
 * PlayerPrefs and applied to GameManager and UIManager, and that GoBack brings back the screen
 * beneath and clears Settings.settings. Menu registers the scenes before tapping through to mode
 * select, LoadLevel starts a level the way level selection does, and OpenOverModes returns the
 * opened Settings instance.
 */
using System;
using Prime31;
using UnityEngine;
using Xunit;

public class SettingsTests : Host
{
    // The main menu on its mode select screen, with the settings, pause and level scenes registered.
    static MainMenu Menu()
    {
        MainMenu menu = StartMenu();
        // Registered before any tap so that later loads of these names find a scene.
        Engine.RegisterScene("Settings", Scenes.SettingsScene);
        Engine.RegisterScene("Pause", Scenes.PauseScene);
        Engine.RegisterScene("license1", Scenes.LevelBaseSceneWithDrives);
        Engine.RegisterScene("1", () => Scenes.LevelScene(2));
        // The first tap shows the instructor pop-up and the second opens mode select, as
        // StartTests checks.
        menu.TapToContinue(); Engine.Frame();
        menu.TapToContinue(); Engine.Frame();
        return menu;
    }

    // As LevelSelection starts a licence level: its base scene and its own scene in one frame.
    static void LoadLevel()
    {
        Application.LoadLevelAsync("license1");
        Application.LoadLevelAdditive("1");
        // Both loads are queued in the same frame; a second of run time lets the async base scene
        // finish and the level start.
        Engine.Run(1f);
    }

    static Settings OpenOverModes(MainMenu menu)
    {
        menu.modeselctionscreen.GetComponent<ModeselectionScript>().OpenSetting();
        // Settings.settings is read only after two frames, by which point the tests expect the
        // opened scene to have set it.
        Engine.Frame(); Engine.Frame();
        return Settings.settings;
    }

    [Fact]
    public void ControlsChosenInSettingsOverTheModeScreenDriveTheNextLevel()
    {
        MainMenu menu = Menu();
        Settings settings = OpenOverModes(menu);
        Engine.Run(1f);
        Assert.False(menu.modeselctionscreen.activeSelf);
        Assert.True(settings.controlsPanel.activeSelf);

        settings.SelectAccelerometer();
        Assert.Equal(3, PlayerPrefs.GetInt("drive"));
        settings.GoBack();
        Engine.Frame();
        Assert.True(menu.modeselctionscreen.activeSelf);
        // Checked with == rather than Assert.Null because Unity's overloaded == also reports a
        // destroyed object as null.
        Assert.True(Settings.settings == null);

        LoadLevel();
        GameManager game = GameManager.gameManager;
        // The drive saved in settings is picked up by the next level: accelerometer means no
        // on-screen steering wheel.
        Assert.Equal(GameManager.allDrives.ACCELEROMETER, game.currentDrive);
        Assert.False(UIManager.ui.steeringWheel.activeSelf);
        // tilting the device turns the car
        GameConstants.tiltSensitivity = 1f;
        Engine.Acceleration = new Vector3(1, 0, 0);
        // A tap starts the level; with full sensitivity, a sideways tilt and the accelerator held
        // for two seconds, the car must leave the line by more than half a unit.
        Engine.MouseDown(); Engine.Frame(); Engine.MouseUp(); Engine.Frame();
        UIManager.ui.Accelerator(1);
        Engine.Run(2f);
        Assert.True(Mathf.Abs(game.myCar.transform.position.x) > 0.5f);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("modes", 1, true, 0f)]
    [InlineData("levels", 2, false, 1f)]
    [InlineData("modes", 3, false, 1f)]
    [InlineData("levels", 4, true, 0f)]
    public void StartShowsTheSavedSettingsAndGoBackShowsTheScreenBelow(string from, int drive, bool revive, float volume)
    {
        MainMenu menu = Menu();
        // These values are set before Settings opens, so the screen has to read them when it
        // starts.
        PlayerPrefs.SetInt("drive", drive);
        GameConstants.isReviveOn = revive;
        GameConstants.Revives = 7;
        GameConstants.tiltSensitivity = 0.6f;
        AudioListener.volume = volume;
        GameObject screen = menu.modeselctionscreen;
        Settings s;
        if (from == "modes") s = OpenOverModes(menu);
        else
        {
            menu.OpenDrivingTest();
            Engine.Frame();
            screen = menu.drivingTest;
            LevelSelectionAnim.canSwitch = true;
            screen.GetComponent<LevelSelection>().OpenSettings();
            Engine.Frame(); Engine.Frame();
            s = Settings.settings;
        }
        Assert.False(screen.activeSelf);
        Assert.Equal(revive ? Color.green : Color.red, s.switchButton.image.color);
        Assert.Equal("7", s.reviveCountText.text);
        // The button for the hand already chosen is the one disabled: drive 1 disables LHC, drive
        // 2 disables RHC, and drives 3 and 4 leave both enabled.
        Assert.Equal(drive != 1, s.LHC.interactable);
        Assert.Equal(drive != 2, s.RHC.interactable);
        // A volume of exactly zero shows the mute sprite; any other volume shows the on sprite.
        Assert.Same(volume == 0 ? s.audioMuteButton : s.audioOnButton, s.audioButton.image.sprite);
        Assert.Equal(0.6f, s.tiltSensitivitySlider.value);

        s.GoBack();
        Engine.Frame();
        // GoBack reactivates whichever screen was hidden, mode select or driving test.
        Assert.True(screen.activeSelf);
        Assert.True(Settings.settings == null);
        Assert.Empty(Engine.Exceptions);
    }

    // In a level: the pause button, settings from the pause screen (each drive applied at once), back to the
    // pause screen, Resume and the pedals drive on into the spot; settings from the level end panel and back.
    [Fact]
    public void InALevelSettingsOpensOverThePauseScreenAndTheLevelEndAndTheCarDrivesOnAfterResume()
    {
        Menu();
        LoadLevel();
        GameManager game = GameManager.gameManager;
        UIManager ui = UIManager.ui;
        // A tap starts the level before the pause button is pressed.
        Engine.MouseDown(); Engine.Frame(); Engine.MouseUp(); Engine.Frame();
        ui.OpenPause();
        Engine.Frame(); Engine.Frame();
        Assert.Equal(0, Time.timeScale);

        Pause.pause.OpenSettings();
        Engine.Frame(); Engine.Frame();
        // Opening settings from pause destroys the Pause instance while Pause.inPause stays true,
        // so the game remains paused behind settings.
        Assert.True(Pause.pause == null);
        Assert.True(Pause.inPause);
        Assert.False(ui.controls.activeSelf);
        Engine.Run(1f);
        Settings s = Settings.settings;
        Assert.True(s.controlsPanel.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // One row per drive: the select action, the value saved under "drive", the drive
        // GameManager must switch to, where the steering wheel must sit (null when no wheel shows)
        // and whether the steering buttons show.
        var drives = new (Action select, int saved, GameManager.allDrives drive, Transform wheelPlace, bool buttons)[]
        {
            (s.SelectAccelerometer, 3, GameManager.allDrives.ACCELEROMETER, null, false),
            (s.SelectButtons, 4, GameManager.allDrives.BUTTONS, null, true),
            (s.SelectLHC, 1, GameManager.allDrives.LEFT_HAND, ui.leftWheelPlace, false),
            (s.SelectRHC, 2, GameManager.allDrives.RIGHT_HAND, ui.rightWheelPlace, false),
        };
        // Each select is applied to the running level at once, with no frame in between; the last
        // one leaves the right-hand wheel in use.
        foreach (var d in drives)
        {
            d.select();
            Assert.Equal(d.saved, PlayerPrefs.GetInt("drive"));
            Assert.Equal(d.drive, game.currentDrive);
            Assert.Equal(d.wheelPlace != null, ui.steeringWheel.activeSelf);
            if (d.wheelPlace != null) Assert.Equal(d.wheelPlace.position, ui.steeringWheel.transform.position);
            Assert.Equal(d.buttons, ui.steeringButtons.activeSelf);
        }

        // Escape closes settings and returns to a fresh pause screen, which is used for Resume
        // below.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame(); Engine.Frame();
        Assert.True(Settings.settings == null);
        // Resume restores the time scale to 1 and brings back the controls hidden while settings
        // were open.
        Pause.pause.Resume();
        Engine.Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.True(ui.controls.activeSelf);
        DriveIntoFirstSpot(game);
        Assert.True(ui.levelEndPanel.activeSelf);
        Engine.Run(2f);   // the car settles; until then GameManager looks up the panel every frame

        // Settings from the level end panel hides that panel, and GoBack shows it again without
        // creating a pause screen.
        ui.OpenSettings();
        Engine.Frame(); Engine.Frame();
        Assert.False(ui.levelEndPanel.activeSelf);
        Settings.settings.GoBack();
        Engine.Frame();
        Assert.True(ui.levelEndPanel.activeSelf);
        Assert.True(Pause.pause == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SoundVolumeSensitivityAndReviveAreSavedAndPanelsShow()
    {
        Settings s = OpenOverModes(Menu());
        AudioListener.volume = 1;
        // The audio button toggles mute: volume 1 becomes 0 and is saved as an int, then a second
        // press goes back to 1.
        s.ShowAudioPanel();
        Assert.Equal(0, AudioListener.volume);
        Assert.Same(s.audioMuteButton, s.audioButton.image.sprite);
        // The default of -1 makes a missing key fail the check instead of reading as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Volume", -1));
        s.ShowAudioPanel();
        Assert.Equal(1, AudioListener.volume);
        Assert.Same(s.audioOnButton, s.audioButton.image.sprite);
        Assert.Equal(1, PlayerPrefs.GetInt("Volume", -1));

        // The slider value is applied only when ChangeAudioVolume is called; the same holds for
        // sensitivity and ChangeSensitivity.
        s.volumeController.value = 0.4f;
        s.ChangeAudioVolume();
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("Volume"));
        s.tiltSensitivitySlider.value = 0.8f;
        s.ChangeSensitivity();
        Assert.Equal(0.8f, GameConstants.tiltSensitivity);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("sensitivity"));

        bool revive = GameConstants.isReviveOn;
        s.SwitchRevive();
        Assert.Equal(!revive, GameConstants.isReviveOn);
        // The colour follows the new state: if revive was on, it is now off and red.
        Assert.Equal(revive ? Color.red : Color.green, s.switchButton.image.color);

        GameObject[] panels = { s.controlsPanel, s.tutorialsPanel, s.sharePanel, s.selectInstructorPanel };
        var shows = new (Action show, GameObject panel)[]
        {
            (s.ShowTutorials, s.tutorialsPanel), (s.ShowSharePanel, s.sharePanel),
            (s.ShowControlsPanel, s.controlsPanel), (() => s.ShowInstructorSelect(true), s.selectInstructorPanel),
        };
        // Each show call must leave exactly its own panel active among the four.
        foreach (var p in shows)
        {
            p.show();
            foreach (GameObject panel in panels) Assert.Equal(panel == p.panel, panel.activeSelf);
        }
        // Called twice with true: the first call opens the share slider, the second closes it and
        // shows the reverse panel.
        s.OpenShareSlider(true);
        Assert.True(s.sharePanelnew.activeSelf);
        s.OpenShareSlider(true);
        Assert.False(s.sharePanelnew.activeSelf);
        Assert.True(s.reverseSharePanelnew.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LinksOpenTheirAddressesOnlineAndAlertOffline()
    {
        Settings s = OpenOverModes(Menu());
        // Offline runs first: the email and achievement counts are totals since the test began, so
        // they read 0 after the offline pass and 1 after the online one.
        foreach (bool online in new[] { false, true })
        {
            Engine.Online = online;
            int alerts = EtceteraAndroid.alerts.Count, urls = Engine.OpenedUrls.Count;
            s.MoreGames(); s.OnFacebook(); s.OnTwitter(); s.WhatsappShare(); s.ShowEmailComposer(); s.OnGameCenter();
            // Offline, each of the six actions shows an alert and nothing opens; online, none of
            // them alerts.
            Assert.Equal(online ? 0 : 6, EtceteraAndroid.alerts.Count - alerts);
            Assert.Equal(online ? 1 : 0, EtceteraAndroid.emails.Count);
            Assert.Equal(online ? 1 : 0, PlayGameServices.achievementsShown);
            if (!online)
            {
                Assert.Equal(urls, Engine.OpenedUrls.Count);
                Assert.Equal("NO INTERNET CONNECTION.", EtceteraAndroid.lastAlert.title);
                continue;
            }
            // Only the addresses opened during this pass, in call order: more games, Facebook,
            // Twitter, then WhatsApp.
            string[] opened = Engine.OpenedUrls.GetRange(urls, Engine.OpenedUrls.Count - urls).ToArray();
            Assert.Equal(4, opened.Length);
            Assert.Contains("ralnovan.com", opened[0]);
            Assert.Contains("feed=FB", opened[1]);
            Assert.Contains("feed=Tweet", opened[2]);
            Assert.StartsWith("whatsapp://send", opened[3]);
            Assert.Equal("Prove that you’re ready for the road!", EtceteraAndroid.emails[0].subject);
            Assert.Contains("http://bit.ly/highsdt_andr", EtceteraAndroid.emails[0].text);
        }
        Assert.Empty(Engine.Exceptions);
    }
}
