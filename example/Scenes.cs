// The host's part: what Unity would read from the game's scene files. Each builder creates only
// the objects that the scripts look up, with the inspector settings they read. Used by the
// example program and by the tests.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Creates a plain object with an ordinary Transform; without a parent it sits at the scene
    /// root. It goes through Place, so its local transform is reset and its active flag is set
    /// before any component is added.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        return Place(new GameObject(name), parent, active);
    }

    /// <summary>
    /// Passing typeof(RectTransform) to the constructor gives the object a RectTransform instead of
    /// a Transform, which a Canvas needs to lay out its UI children.
    /// </summary>
    public static GameObject MakeUI(string name, Transform parent = null, bool active = true)
    {
        return Place(new GameObject(name, typeof(RectTransform)), parent, active);
    }

    // At its parent's place, as the scene file holds it.
    static GameObject Place(GameObject go, Transform parent, bool active)
    {
        // Assigning transform.parent keeps the world position, so the local values drift from
        // zero; the three resets below must come after parenting to put the object exactly at its
        // parent's pivot with no rotation and unit scale.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // The flag is set before the callers add components. On an object made inactive, an added
        // MonoBehaviour waits for Awake until something activates it, and an inactive parent keeps
        // its active children inactive in the hierarchy.
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        // Graphic types (Image, Text) and Selectable types (Button, Slider) get a RectTransform
        // object. Any other component gets a plain one; for example, Add<Slider> calls MakeUI,
        // while Add<Camera> would call Make.
        GameObject go = typeof(Graphic).IsAssignableFrom(typeof(T)) || typeof(Selectable).IsAssignableFrom(typeof(T))
            ? MakeUI(name, parent, active) : Make(name, parent, active);
        // On an active object, a MonoBehaviour's Awake runs inside this call, before the caller
        // fills in its fields.
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Text is a Graphic, so a label is always a UI object, and it is always created active.
    /// </summary>
    public static Text Label(string name, Transform parent = null) { return Add<Text>(name, parent); }

    public static Sprite Art(string name)
    {
        // Each call makes a new blank 8 by 8 texture that carries the given name. Two calls with
        // the same name therefore give two distinct sprites, which can be told apart only by their
        // texture's name.
        var tex = new Texture2D(8, 8) { name = name };
        // The rect covers the whole texture, and the pivot is at its centre. At 100 pixels per
        // unit, the sprite is 0.08 units wide.
        return Sprite.Create(tex, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 100f);
    }

    public static Button MakeButton(string name, Transform parent = null)
    {
        // Button is a Selectable, so it gets a RectTransform, and the Image added next is the
        // graphic on the same object.
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        return b;
    }

    // A car prefab as the garage and the levels use it: VehicleControl on a Rigidbody, the car's
    // data, the shield, the pointer, and its collider tagged "Car" two levels under the root.
    public static GameObject CarPrefab(string carName, int unlockCost = 0)
    {
        // The lambda fills in the prefab's root object. Every car built here has the same
        // children, so scripts can reach them at fixed paths.
        return Engine.Prefab(carName, root =>
        {
            root.AddComponent<Rigidbody>();
            root.AddComponent<AudioSource>();
            root.AddComponent<VehicleControl>();
            Cars cars = root.AddComponent<Cars>();
            cars.carName = carName;
            cars.carUnlockCost = unlockCost;
            cars.myBodyMaterial = Engine.NewMaterial(carName + " body");
            // There are three colour options, so Garage gives each of these cars three
            // ColorButtons in its palette.
            cars.myColorOptions = new[] { Color.red, Color.blue, Color.white };
            root.AddComponent<CustomPlayerController>();
            DisplayPointer pointer = root.AddComponent<DisplayPointer>();
            pointer.pointingArrows = Make("Arrows", root.transform);
            // Both blinker objects and the glow start inactive. Each VehicleControl blinker array
            // and the Cars glow array holds exactly one object.
            GameObject left = Make("Left Indicator", root.transform, false), right = Make("Right Indicator", root.transform, false);
            root.GetComponent<VehicleControl>().leftBlinkerLights = new[] { left };
            root.GetComponent<VehicleControl>().rightBlinkerLights = new[] { right };
            cars.indicatorLights = new[] { Make("Indicator Glow", root.transform, false) };
            GameObject body = Make("Body", root.transform);
            GameObject collider = Make("Collider", body.transform);
            // The tagged collider sits at Root/Body/Collider. A script reaching the car from this
            // collider has to climb two parents to reach VehicleControl.
            collider.tag = "Car";
            // The box is 1.5 high and centred on the car's origin, so it reaches 0.75 below it.
            // For example, a trial car placed at y 0.55 has its bottom at -0.2, above the city
            // ground's top at -0.3.
            collider.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
        });
    }

    // Scene 0: the main menu. GameConstants' object is kept across scenes with the managers on it.
    public static void MainMenuScene(MainMenuSettings settings)
    {
        GameObject constants = Make("GameConstants");
        constants.AddComponent<GameConstants>();
        constants.AddComponent<YoYocaching>();
        constants.AddComponent<YoyoImageCache>().imageUrl = settings.promoImageUrl;
        constants.AddComponent<CarAndLevelUnlockManager>();
        // The full car list goes in here. MainMenuWithGarage later swaps it for a copy whose
        // entries from index 16 on are null.
        constants.AddComponent<CarsPrefabContainer>().allCars = settings.cars;
        // This is the same LevelPackManager instance the menu is handed below. Its packUrls is the
        // settings' array itself, not a copy.
        LevelPackManager packs = Make("LevelPackManager").AddComponent<LevelPackManager>();
        packs.packUrls = settings.packUrls;
        Make("AdsCustom").AddComponent<AdsCustom>();

        GameObject canvas = MakeUI("Canvas");
        canvas.AddComponent<Canvas>();
        GameObject menuObject = Make("MainMenu");
        // An AudioSource is present on the menu object but disabled, so it plays nothing.
        menuObject.AddComponent<AudioSource>().enabled = false;
        MainMenu menu = menuObject.AddComponent<MainMenu>();
        menu.lockedBuild = settings.lockedBuild;
        menu.overrideAssetBundles = settings.overrideAssetBundles;
        menu.levelPackManager = packs;
        // The root canvas stands in as carSelect until Garage replaces it with the car select
        // canvas's own Canvas.
        menu.carSelect = canvas.GetComponent<Canvas>();
        menu.titleBar = MakeUI("Title Bar", canvas.transform, false);
        menu.mainMenu = MakeUI("Main Menu", canvas.transform, false);
        menu.ExitPopUp = MakeUI("Exit PopUp", canvas.transform, false);
        // The back-button script sits on the main menu object, not on the exit popup it belongs
        // to.
        menu.ExitPopUpScript = menu.mainMenu.AddComponent<BackButton_mainScreen>();
        menu.howdyPopUp = MakeUI("Howdy PopUp", canvas.transform, false);
        menu.permissionPopup = MakeUI("Permission PopUp", canvas.transform, false);
        menu.instructorText = Label("Instructor Text", menu.howdyPopUp.transform);
        menu.instructorImage = Add<Image>("Instructor Image", menu.howdyPopUp.transform);
        menu.permissionPopInstructorImage = Add<Image>("Permission Instructor Image", menu.permissionPopup.transform);
        menu.carselectcanvas = MakeUI("Car Select Canvas", canvas.transform, false);

        menu.selectInstructorPopUp = MakeUI("Select Instructor", canvas.transform, false);
        // InstructorSelect adds its four buttons first, so the Continue button added after them is
        // the panel's fifth child.
        InstructorSelect(menu.selectInstructorPopUp);
        menu.selectInstructorContinueButton = MakeButton("Continue", menu.selectInstructorPopUp.transform);

        menu.downloadConfirmationPopUp = MakeUI("Download Confirmation", canvas.transform, false);
        menu.downloadText = Label("Download Text", menu.downloadConfirmationPopUp.transform);
        menu.downloadingPanelPopup = MakeUI("Downloading", canvas.transform, false);
        menu.downloadProgressBar = ProgressBar(menu.downloadingPanelPopup.transform);
        menu.downloadPercentText = Label("Percent", menu.downloadingPanelPopup.transform);
        menu.downloadCancelConfirmationPopUp = MakeUI("Download Cancel Confirmation", canvas.transform, false);
        menu.downloadCompletePopup = MakeUI("Download Complete", canvas.transform, false);

        menu.modeselctionscreen = MakeUI("Mode Selection", canvas.transform, false);
        ModeselectionScript modes = menu.modeselctionscreen.AddComponent<ModeselectionScript>();
        modes.starsCount = Label("Stars", modes.transform);
        modes.modeSelectText = Label("Title", modes.transform);
        modes.levelsPanel = MakeUI("Levels Panel", modes.transform).GetComponent<RectTransform>();
        // Both fields point to one RectTransform, so moving one moves the other.
        modes.chapterSelectPanel = modes.levelsPanel;
        modes.leftButton = MakeButton("Left", modes.transform);
        modes.rightButton = MakeButton("Right", modes.transform);
        // There are two pages, 1280 apart, matching the two dots below. The chapter scroller uses
        // the same spacing for its three snap points.
        modes.pagePos = new[] { 0, -1280 };
        modes.iphonePagePos = new[] { 0, -1280 };
        modes.dots = new[] { Add<Image>("Dot 1", modes.transform), Add<Image>("Dot 2", modes.transform) };
        modes.selectedSprite = Art("dot on");
        modes.unSelectedSprite = Art("dot off");
        modes.LevelSelectPanel = MakeUI("Free Drive Panel", modes.transform, false);
        modes.downloadPanel = MakeUI("Download Panel", modes.transform, false);
        modes.garageBlip = MakeUI("Garage Button", modes.transform).AddComponent<GarageButtons>();
        modes.garageBlip.SpawnerBlip = MakeUI("Blip", modes.garageBlip.transform, false);

        // The licence chapter is built fully, and levelSelect refers to that same object. The
        // entries below are empty, inactive placeholders that BasementLevels or DownloadsMenuScene
        // fill or replace.
        menu.drivingTest = LicenceChapter(canvas.transform);
        menu.levelSelect = menu.drivingTest;
        menu.basementParking = MakeUI("Basement Parking", canvas.transform, false);
        menu.carTest = MakeUI("Car Test", canvas.transform, false);
        menu.cityTest = MakeUI("City Test", canvas.transform, false);
        menu.snowLevel = MakeUI("Snow", canvas.transform, false);
        menu.rainLevel = MakeUI("Rain", canvas.transform, false);
        menu.roadSignsLevel = MakeUI("Road Signs", canvas.transform, false);
        menu.newCity1 = MakeUI("New City 1", canvas.transform, false);
        menu.newCity2 = MakeUI("New City 2", canvas.transform, false);
        menu.newCity3 = MakeUI("New City 3", canvas.transform, false);
    }

    // An instructor selector (the intro popup, the settings' panel): the four instructors' buttons
    // and the marks of the chosen one.
    static void InstructorSelect(GameObject panel)
    {
        // Each selector gets its own new sprites, so the intro popup and the settings panel share
        // none.
        SelectInstructor selector = panel.AddComponent<SelectInstructor>();
        selector.selectSprite = Art("select");
        selector.selectedSprite = Art("selected");
        selector.charSelectButton = new Button[4];
        for (int i = 0; i < 4; i++) selector.charSelectButton[i] = MakeButton("Instructor " + i, panel.transform);
    }

    // The licence test chapter's level select: one panel with the buttons of levels 1 and 2.
    static GameObject LicenceChapter(Transform parent)
    {
        // The chapter starts inactive, while its page is active. The page's buttons only become
        // active in the hierarchy once the menu activates the chapter.
        GameObject chapter = MakeUI("Driving Test", parent, false);
        LevelSelection levels = ChapterLevels(chapter, LevelSelection.chapter_select.Licence, "licence");
        GameObject panel = MakeUI("Panel 1", chapter.transform);
        levels.panels = new[] { panel };
        // The licence chapter shows levels 1 and 2 in mode "license1". DownloadsMenuScene reuses
        // this builder and renumbers the first button to 185.
        for (int n = 1; n <= 2; n++) LevelButton(panel.transform, n, "license1");
        return chapter;
    }

    // A chapter's LevelSelection with its next / previous buttons and stars text.
    static LevelSelection ChapterLevels(GameObject chapter, LevelSelection.chapter_select which, string blipName)
    {
        // Callers may overwrite Chapters afterwards, as DownloadsMenuScene does for the car test.
        LevelSelection levels = chapter.AddComponent<LevelSelection>();
        levels.Chapters = which;
        levels.playerPrefsNameForBlip = blipName;
        // Next and previous are plain UI objects, not Buttons.
        levels.nextButton = MakeUI("Next", chapter.transform);
        levels.prevButton = MakeUI("Prev", chapter.transform);
        levels.starsCount = Label("Stars", chapter.transform);
        return levels;
    }

    // A level's button: its number and mode, three star images (no star yet), the lock, the number text.
    static void LevelButton(Transform page, int number, string mode)
    {
        // The level button is the page's next child, so a page's first level is GetChild(0). Its
        // own children are Star 1 to 3, then Lock, then Number.
        Button button = MakeButton("Level " + number, page);
        button.gameObject.AddComponent<Animator>();
        SelectLevelButtons level = button.gameObject.AddComponent<SelectLevelButtons>();
        level.myButtonNumber = number;
        level.mode = mode;
        level.star = Art("star");
        // All three empty stars of one button share one sprite, while the "star" sprite above is
        // new for each button.
        Sprite noStar = Art("no star");
        Image[] stars = new Image[3];
        // The assignment in parentheses both stores the Image and sets its sprite.
        for (int i = 0; i < 3; i++) (stars[i] = Add<Image>("Star " + (i + 1), button.transform)).sprite = noStar;
        level.star1 = stars[0]; level.star2 = stars[1]; level.star3 = stars[2];
        level.locksprite = MakeUI("Lock", button.transform);
        level.text = MakeUI("Number", button.transform);
    }

    // A level's base scene ("license1"...): the camera and the HUD.
    public static void LevelBaseScene()
    {
        GameObject cam = Make("Main Camera");
        // The tag makes this camera Camera.main; TimeTrialScene instead finds it by its name.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CarCameras>();

        // GameObject.Find only returns active objects, so the HUD stays active for
        // LevelBaseSceneWithDrives to find it by name.
        GameObject canvas = MakeUI("HUD");
        canvas.AddComponent<Canvas>();
        UIManager ui = canvas.AddComponent<UIManager>();
        // The level end panel is inactive, so everything placed under it stays hidden until it is
        // shown.
        ui.levelEndPanel = MakeUI("Level End", canvas.transform, false);
        LevelEnd end = ui.levelEndPanel.AddComponent<LevelEnd>();
        end.starCount = Label("Star Count", ui.levelEndPanel.transform);
        end.loseScreen = MakeUI("Lose Screen", ui.levelEndPanel.transform, false);
        // The four lose texts exist only as children of the lose screen; no field refers to them.
        for (int i = 0; i < 4; i++) Label("Lose Text " + i, end.loseScreen.transform);
        ui.stars = new GameObject[3];
        for (int i = 0; i < 3; i++) ui.stars[i] = MakeUI("Star " + (i + 1), ui.levelEndPanel.transform, false);
        ui.nextButton = MakeButton("Next", ui.levelEndPanel.transform);
        MakeButton("Retry", ui.levelEndPanel.transform).gameObject.AddComponent<ResetLevel>();
        ui.fixingUpPanel = MakeUI("Fixing Up", canvas.transform, false);
        ui.feedBackPanel = MakeUI("Feedback", canvas.transform, false);
        ui.revivePanel = MakeUI("Revive", canvas.transform, false);
        ui.Yoyo = MakeUI("YoYo", ui.levelEndPanel.transform, false);
        ui.lives = new GameObject[4];
        // The four lives are active from the start, unlike the panels above.
        for (int i = 0; i < 4; i++) ui.lives[i] = MakeUI("Life " + (i + 1), canvas.transform);
        ui.timer = Label("Timer", canvas.transform);
        ui.speedText = Label("Speed", canvas.transform);
        ui.distanceText = Label("Distance", canvas.transform);
        ui.Licence_condition = Label("Licence Condition", ui.levelEndPanel.transform);
        ui.notificationPanel = MakeUI("Instructor Panel", canvas.transform, false);
        ui.notificationText = Label("Message", ui.notificationPanel.transform);
        ui.instructorFace = Add<Image>("Face", ui.notificationPanel.transform);
        ui.happyFace = Art("happy");
        ui.angryFace = Art("angry");
        ui.goodText = MakeUI("Good", canvas.transform, false);
        ui.controls = MakeUI("Controls", canvas.transform);
        ui.steeringWheel = MakeUI("Steering Wheel", ui.controls.transform);
        // The wheel's world position (200, 200) matches the left wheel place in
        // LevelBaseSceneWithDrives; the right place is at x 1080.
        ui.steeringWheel.transform.position = new Vector3(200, 200, 0);
        ui.steering = ui.steeringWheel.AddComponent<Steering>();
    }

    // A level's own scene ("1"...): the game manager, the car's start and the parking spots,
    // the first spot `firstSpotDistance` ahead of the start.
    public static GameManager LevelScene(int nextLevel, float firstSpotDistance = 25f, int spots = 1)
    {
        GameObject managerObject = Make("GameManager");
        managerObject.AddComponent<AudioSource>().enabled = false;
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.nextLevelName = nextLevel;

        AllCarsContainer cars = Make("Cars").AddComponent<AllCarsContainer>();
        // The only entry is an empty "Start" object at the origin, where the road begins.
        cars.allCars = new[] { Make("Start", cars.transform) };

        // With zero spots the array is empty and no spot is made; a negative count throws when the
        // array is created.
        manager.allParkings = new MainParker[spots];
        for (int i = 0; i < spots; i++)
        {
            // Only the first spot starts active. Spots stand at firstSpotDistance times (i + 1)
            // along z; for example, three spots with 25 stand at 25, 50 and 75.
            GameObject spot = Make("Parking " + (i + 1), null, i == 0);
            spot.transform.position = new Vector3(0, 0, firstSpotDistance * (i + 1));
            spot.AddComponent<BoxCollider>().isTrigger = true;
            spot.GetComponent<BoxCollider>().size = new Vector3(4, 3, 6);
            MainParker parker = spot.AddComponent<MainParker>();
            parker.parkingNumber = i;
            // Only the last spot says "Well parked!". With a single spot, spot 0 is both the first
            // and the last.
            parker.message = i == spots - 1 ? "Well parked!" : "Now the next spot.";
            manager.allParkings[i] = parker;
        }
        return manager;
    }
}

public class MainMenuSettings
{
    /// <summary>
    /// This has no default. MainMenuWithGarage clones and indexes it and Garage reads each car's
    /// Cars component, so it must be set before those run.
    /// </summary>
    public GameObject[] cars;
    /// <summary>
    /// There are three empty slots by default, and the array is handed on to LevelPackManager as it
    /// is.
    /// </summary>
    public string[] packUrls = new string[3];
    public string promoImageUrl = string.Empty;
    public string carsPackUrl = string.Empty;
    /// <summary>
    /// Builds are locked unless the settings turn this off; the value goes straight to
    /// MainMenu.lockedBuild.
    /// </summary>
    public bool lockedBuild = true;
    public bool overrideAssetBundles;
}
