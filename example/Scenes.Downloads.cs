// The host's part for the content packs (job 4): the main menu with the car test chapter's
// download popups, the free drive mode with DownloadManager's popup, and the garage's cars pack.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Scene 0 as MainMenuScene builds it, plus the car test chapter (level 185, a level of the
    // third pack, on the licence test's pattern 1) and the free drive "day" mode.
    public static void DownloadsMenuScene(MainMenuSettings settings)
    {
        MainMenuScene(settings);
        MainMenu menu = GameObject.Find("MainMenu").GetComponent<MainMenu>();   // its Awake runs after the build
        Transform canvas = menu.mainMenu.transform.parent;

        menu.carTest = LicenceChapter(canvas);
        menu.carTest.name = "Car Test";
        LevelSelection levels = menu.carTest.GetComponent<LevelSelection>();
        levels.Chapters = LevelSelection.chapter_select.Cartest;
        SelectLevelButtons level = levels.panels[0].transform.GetChild(0).GetComponent<SelectLevelButtons>();
        level.myButtonNumber = 185;
        level.licensePattern = 1;
        levels.downloadConfirmationPopUp = Popup("Download Confirmation", levels.transform, out levels.downloadText);
        levels.downloadingPanelPopup = Popup("Downloading", levels.transform, out levels.downloadPercentText);
        levels.downloadProgressBar = ProgressBar(levels.downloadingPanelPopup.transform);
        levels.downloadCancelConfirmationPopUp = MakeUI("Download Cancel Confirmation", levels.transform, false);
        levels.downloadCompletePopup = MakeUI("Download Complete", levels.transform, false);

        FreeMode day = MakeUI("Day", menu.modeselctionscreen.GetComponent<ModeselectionScript>().LevelSelectPanel.transform).AddComponent<FreeMode>();
        day.Modes = FreeMode.modes.day;
        DownloadManager downloads = MakeUI("DownloadManager", canvas).AddComponent<DownloadManager>();
        downloads.downloadConfirmationPopUp = Popup("Download Confirmation", downloads.transform, out downloads.downloadText);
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

    // The garage (loaded additively over scene 0) showing car 17, the first car of the cars pack:
    // CarSelect with the arrays it indexes by car, and AssetBundleManagerNew, whose bundle holds
    // `packCar` at that place.
    public static void CarsPackGarage(GameObject packCar, string carsPackUrl)
    {
        const int carCount = 17;
        GameObject garage = MakeUI("Car Select");
        CarSelect select = garage.AddComponent<CarSelect>();
        select.cars = new GameObject[carCount];
        select.isCarUnlocked = new bool[carCount];
        select.dots = new Transform[carCount];
        select.colorPalletes = new GameObject[carCount];
        for (int i = 0; i < carCount; i++)
        {
            select.dots[i] = Add<Image>("Dot " + i, garage.transform).transform;
            select.colorPalletes[i] = MakeUI("Colours " + i, garage.transform, false);
        }
        select.colorPanels = new GameObject[0];
        select.healthBars = new GameObject[5];
        select.speedBars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            select.healthBars[i] = Add<Image>("Health " + i, garage.transform).gameObject;
            select.speedBars[i] = Add<Image>("Speed " + i, garage.transform).gameObject;
        }
        select.carOrigin = Make("Car Origin", garage.transform).transform;
        select.leftButton = MakeButton("Left", garage.transform);
        select.rightButton = MakeButton("Right", garage.transform);
        select.selectButton = MakeButton("Select", garage.transform);
        select.unlockButton = MakeButton("Unlock", garage.transform);
        select.nextButton = MakeButton("Next", garage.transform);
        select.carUnlockButton = MakeUI("Car Unlock", garage.transform, false);
        select.moneytext = Label("Money", garage.transform);
        select.starsText = Label("Stars", garage.transform);
        select.costToUnlockText = Label("Cost", garage.transform);
        select.currentCarNumberText = Label("Car Number", garage.transform);
        select.carsImage = Add<Image>("Car Picture", garage.transform, false);
        select.notDownloadedCars = new[] { Art("car 17") };
        select.downloadCarsButton = MakeUI("Download Cars", garage.transform, false);
        select.downloadingProgressPanel = Popup("Downloading Cars", garage.transform, out select.percentText);
        select.downloadProgressSlider = ProgressBar(select.downloadingProgressPanel.transform);

        AssetBundleManagerNew bundles = Make("AssetBundleManager").AddComponent<AssetBundleManagerNew>();
        bundles.carsPackUrl = carsPackUrl;
        bundles.carsBundlePrefab = Engine.Prefab("Cars Bundle", root =>
        {
            GameObject[] cars = new GameObject[carCount];
            cars[carCount - 1] = packCar;
            root.AddComponent<CarsPrefabContainerBundle>().allCars = cars;
        });
    }
}
