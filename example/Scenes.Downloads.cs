// The host's part for the content packs: the main menu with the car test chapter's
// download popups.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Scene 0 as MainMenuScene builds it, plus the car test chapter (level 185, a level of the
    // third pack, on the licence test's pattern 1).
    public static void DownloadsMenuScene(MainMenuSettings settings)
    {
        MainMenuScene(settings);
        MainMenu menu = GameObject.Find("MainMenu").GetComponent<MainMenu>();   // its Awake runs after the build
        Transform canvas = menu.mainMenu.transform.parent;

        // Replaces the empty "Car Test" object that MainMenuScene made; that one stays on the
        // canvas, inactive, but the menu no longer points at it.
        menu.carTest = LicenceChapter(canvas);
        menu.carTest.name = "Car Test";
        LevelSelection levels = menu.carTest.GetComponent<LevelSelection>();
        // LicenceChapter built a licence chapter, so its name and kind are switched here;
        // playerPrefsNameForBlip stays "licence".
        levels.Chapters = LevelSelection.chapter_select.Cartest;
        // The first button of the only panel (level 1 from LicenceChapter) becomes level 185; its
        // mode stays "license1".
        SelectLevelButtons level = levels.panels[0].transform.GetChild(0).GetComponent<SelectLevelButtons>();
        level.myButtonNumber = 185;
        level.licensePattern = 1;
        // These popups are inactive children of the chapter, apart from the main menu's own set on
        // the canvas.
        levels.downloadConfirmationPopUp = Popup("Download Confirmation", levels.transform, out levels.downloadText);
        levels.downloadingPanelPopup = Popup("Downloading", levels.transform, out levels.downloadPercentText);
        levels.downloadProgressBar = ProgressBar(levels.downloadingPanelPopup.transform);
        levels.downloadCancelConfirmationPopUp = MakeUI("Download Cancel Confirmation", levels.transform, false);
        levels.downloadCompletePopup = MakeUI("Download Complete", levels.transform, false);
    }

    static GameObject Popup(string name, Transform parent, out Text text)
    {
        GameObject popup = MakeUI(name, parent, false);
        text = Label("Text", popup.transform);
        return popup;
    }

    static Slider ProgressBar(Transform parent)
    {
        Slider bar = Add<Slider>("Progress", parent);
        bar.maxValue = 100;
        return bar;
    }
}
