// The host's part for the garage: the car select screen of scene 0 (MainMenu.carselectcanvas)
// with CarSelect and what it looks up, the spot where the shown car stands and the camera
// that orbits it.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Scene 0 with its garage. The cars after the first 16 come with the cars pack: the menu's
    // container leaves their places empty, the pack's bundle holds every car.
    public static void MainMenuWithGarage(MainMenuSettings settings)
    {
        MainMenuScene(settings);
        GameObject[] ownCars = (GameObject[])settings.cars.Clone();
        for (int i = 16; i < ownCars.Length; i++) ownCars[i] = null;
        Object.FindObjectOfType<CarsPrefabContainer>().allCars = ownCars;
        Garage(Object.FindObjectOfType<MainMenu>(), settings);
    }

    // Fills the menu's (inactive) car select canvas. Per car: a dot, a colour palette (a
    // ColorButtons per colour) and a panel; the panels of cars 13 to 15 hold their buy button
    // (PurchaseButtons 0 to 2), the combo pack's buy button (PurchaseButtons 3) comes after.
    // The pack's cars have a picture until it is downloaded (AssetBundleManagerNew).
    static void Garage(MainMenu menu, MainMenuSettings settings)
    {
        GameObject[] cars = settings.cars;
        Transform screen = menu.carselectcanvas.transform;
        // MainMenu, CarSelect and LevelSelection show and hide the car select screen by its Canvas.
        menu.carSelect = screen.gameObject.AddComponent<Canvas>();
        CarSelect garage = screen.gameObject.AddComponent<CarSelect>();
        menu.modeselctionscreen.GetComponent<ModeselectionScript>()._iap_carselect = garage;

        garage.cars = cars;
        garage.isCarUnlocked = new bool[cars.Length];
        garage.isCarUnlocked[0] = true;
        garage.carOrigin = Make("Car Origin").transform;
        GameObject cam = Make("Garage Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<MouseOrbitImproved>().target = garage.carOrigin;

        garage.leftButton = MakeButton("Left", screen);
        garage.rightButton = MakeButton("Right", screen);
        garage.selectButton = MakeButton("Select", screen);
        garage.nextButton = MakeButton("Next", screen);
        garage.unlockButton = MakeButton("Unlock", screen);
        garage.costToUnlockText = Label("Price", garage.unlockButton.transform);
        garage.carUnlockButton = MakeUI("Unlock With Coins", screen);
        Add<Image>("Coin", garage.carUnlockButton.transform);
        Label("Cost", garage.carUnlockButton.transform);
        garage.moneytext = Label("Money", screen);
        garage.starsText = Label("Stars", screen);
        garage.currentCarNumberText = Label("Car Number", screen);
        Add<StarsRequired>("Stars Required", screen).starsText = Label("Stars Needed", screen);

        garage.selectedDot = Art("dot on");
        garage.unselectedDot = Art("dot off");
        garage.dots = new Transform[cars.Length];
        garage.colorPalletes = new GameObject[cars.Length];
        garage.colorPanels = new GameObject[cars.Length];
        garage.carPageButtons = new Button[cars.Length];
        garage.notDownloadedCars = new Sprite[Mathf.Max(0, cars.Length - 16)];
        for (int i = 0; i < cars.Length; i++)
        {
            garage.dots[i] = Add<Image>("Dot " + i, screen).transform;
            garage.carPageButtons[i] = MakeButton("Car Page " + i, screen);
            garage.colorPalletes[i] = MakeUI("Palette " + i, screen, false);
            int colours = cars[i].GetComponent<Cars>().myColorOptions.Length;
            for (int c = 0; c < colours; c++) MakeButton("Colour " + c, garage.colorPalletes[i].transform).gameObject.AddComponent<ColorButtons>().myColorNumber = c;
            garage.colorPanels[i] = MakeUI("Panel " + i, screen, false);
            if (i >= 13 && i <= 15) MakeButton("Buy", garage.colorPanels[i].transform).gameObject.AddComponent<PurchaseButtons>().productIndex = i - 13;
            if (i >= 16) garage.notDownloadedCars[i - 16] = Art("car " + i);
        }
        MakeButton("Buy Combo", screen).gameObject.AddComponent<PurchaseButtons>().productIndex = 3;

        garage.barON = Art("bar on");
        garage.barOFF = Art("bar off");
        garage.healthBars = new GameObject[5];
        garage.speedBars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            garage.healthBars[i] = Add<Image>("Health " + i, screen).gameObject;
            garage.speedBars[i] = Add<Image>("Speed " + i, screen).gameObject;
        }

        garage.carsImage = Add<Image>("Not Downloaded Car", screen, false);
        garage.downloadCarsButton = MakeButton("Download Cars", screen).gameObject;
        garage.downloadCarsButton.SetActive(false);
        garage.downloadingProgressPanel = MakeUI("Downloading Cars", screen, false);
        garage.downloadProgressSlider = ProgressBar(garage.downloadingProgressPanel.transform);
        garage.percentText = Label("Percent", garage.downloadingProgressPanel.transform);

        AssetBundleManagerNew bundles = Make("AssetBundleManager").AddComponent<AssetBundleManagerNew>();
        bundles.carsPackUrl = settings.carsPackUrl;
        bundles.carsBundlePrefab = Engine.Prefab("Cars Bundle", root => root.AddComponent<CarsPrefabContainerBundle>().allCars = cars);
    }
}
