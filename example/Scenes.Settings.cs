// The host's part for the settings: the "Settings" scene that a menu screen or the pause
// screen loads on top, the "Pause" scene, and a level HUD with the places of the controls
// that the chosen drive moves or shows.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // "Settings": Settings with its panels and buttons.
    public static void SettingsScene()
    {
        GameObject canvas = MakeUI("Settings");
        canvas.AddComponent<Canvas>();
        Settings s = canvas.AddComponent<Settings>();
        Transform t = canvas.transform;
        s.controlsPanel = MakeUI("Controls Panel", t, false);
        s.LHC = MakeButton("Left Hand", s.controlsPanel.transform);
        s.RHC = MakeButton("Right Hand", s.controlsPanel.transform);
        s.tiltSensitivitySlider = Add<Slider>("Sensitivity", s.controlsPanel.transform);
        s.tutorialsPanel = MakeUI("Tutorials Panel", t, false);
        s.audioPanel = MakeUI("Audio Panel", t, false);
        s.volumeController = Add<Slider>("Volume", s.audioPanel.transform);
        s.sharePanel = MakeUI("Share Panel", t, false);
        s.sharePanelnew = MakeUI("Share Slider", t, false);
        s.sharePanelnew.AddComponent<Animator>();
        s.reverseSharePanelnew = MakeUI("Share Slider Back", t, false);
        s.reverseSharePanelnew.AddComponent<Animator>();
        s.selectInstructorPanel = MakeUI("Select Instructor", t, false);
        InstructorSelect(s.selectInstructorPanel);
        s.audioButton = MakeButton("Sound", t);
        s.audioMuteButton = Art("sound off");
        s.audioOnButton = Art("sound on");
        s.switchButton = MakeButton("Revive Switch", t);
        s.reviveCountText = Label("Revives", t);
        s.shareButton = MakeUI("Share", t);
        s.restoreButton = MakeUI("Restore", t);
    }

    // "Pause": the pause screen of a level.
    public static void PauseScene()
    {
        Make("Pause").AddComponent<Pause>();
    }

    // A level's base scene whose HUD also has the drive buttons and the wheel's left and right places.
    public static void LevelBaseSceneWithDrives()
    {
        LevelBaseScene();
        UIManager ui = GameObject.Find("HUD").GetComponent<UIManager>();
        ui.steeringButtons = MakeUI("Steering Buttons", ui.controls.transform, false);
        ui.leftWheelPlace = MakeUI("Left Wheel Place", ui.controls.transform).transform;
        ui.leftWheelPlace.position = new Vector3(200, 200, 0);
        ui.rightWheelPlace = MakeUI("Right Wheel Place", ui.controls.transform).transform;
        ui.rightWheelPlace.position = new Vector3(1080, 200, 0);
    }
}
