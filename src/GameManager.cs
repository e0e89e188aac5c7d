/*
 * Runs one level of a driving and parking game. Awake spawns the chosen car from a prefab
 * container, sets its health, works out the mode's analytics prefix and numeric level label, and
 * adds the mode's extra scenes. Start then moves traffic objects into their own scene, resets
 * per-level counters and schedules ads and audio. Update is a state machine over AllGameStates:
 * WAITING goes to INGAME on the first touch or click, INGAME goes to GAMEWIN or GAMELOSE, a loss
 * may pass through REVIVE, and every result settles in OTHER. The public Parked method takes a
 * parking index, clears targets in order and triggers the win. Win and lose handling write stars,
 * unlock flags and status buckets to PlayerPrefs, log analytics and gate ads, while Next and
 * StartLevelDelayed choose the following level's scenes. The static gameManager and levelEnd
 * fields and the static GameConstants values carry state to other scripts and across levels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Supersonic;
using System;
using Prime31;

/// <summary>
/// Scene-level controller. Awake publishes it through the static gameManager, so if two instances
/// exist, gameManager holds the one that woke last. Most members are public so the level's
/// Inspector setup drives behaviour (parkings, arrow, timer flags, nextLevelName); HideInInspector
/// fields are filled at runtime.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set to this in Awake. StartLevelDelayed reads nextLevelName through it, and the car prefab
    /// spawned in Awake can already reach it.
    /// </summary>
    public static GameManager gameManager = null;
    /// <summary>
    /// Selects which case Update runs each frame. It starts at its Inspector value, which is
    /// WAITING by default because that is the enum's first member. In this class it becomes GAMEWIN
    /// through Parked or the editor shortcut, GAMELOSE when the timer runs out, and OTHER once the
    /// win or lose handling has run, so that handling happens a single time.
    /// </summary>
    public AllGameStates currentGameState;
    [HideInInspector]
    public int timeRemaining;
    [HideInInspector]
    public int timeToStartGame;
    public GameObject[] allCars;
    /// <summary>
    /// Only ACCELEROMETER changes behaviour: it steers from device tilt, while every other value
    /// steers from the on-screen Steering angle.
    /// </summary>
    public allDrives currentDrive;
    public bool isFirstLevel;
    [HideInInspector]
    public Rigidbody myCarRigidbody;
    /// <summary>
    /// Ordered targets. Parked clears spot i only once spot i-1 is cleared, and the level is won
    /// when every MainParker component here is disabled. Awake and Start read element 0, so the
    /// array needs at least one entry.
    /// </summary>
    public MainParker[] allParkings;
    /// <summary>
    /// Marker placed 5 units above the current target, first in Start and again each time Parked
    /// moves on. It may be left null.
    /// </summary>
    public Transform arrow;
    /// <summary>
    /// Number of the level that follows, not a name. It is formatted as the scene to load, used
    /// minus 1 as the PlayerPrefs key of the level just played, and its parity picks the background
    /// track. Zero means there is no following level, and in most modes StartLevelDelayed then goes
    /// back to scene 0.
    /// </summary>
    public int nextLevelName;
    public string startupText;
    public float bestTime;
    public float idleTime;
    /// <summary>
    /// Static, so it survives level loads. Start clears it, and it becomes true once the level-end
    /// panel is shown by a win, a final loss or TimeUp.
    /// </summary>
    public static bool levelEnd;
    /// <summary>
    /// When true, _displayPointer sends its message to carsContainer.allCars[carCounter] instead of
    /// the spawned car.
    /// </summary>
    public bool manualSelect;
    public int carCounter;
    public GameObject pointercompass;
    /// <summary>
    /// The car instantiated in Awake; it receives the EnablePointer message when manualSelect is
    /// false. It stays null in time trials, where Awake spawns nothing.
    /// </summary>
    GameObject myCarObject;
    [HideInInspector]
    public GameObject currentParkingspot;
    [HideInInspector]
    public VehicleControl myCar;
    [HideInInspector]
    public Steering steer;
    int currentCarNumber;
    public bool isRaining;
    [HideInInspector]
    public bool isReviveOn = true;
    /// <summary>
    /// hasTimer enables the countdown and the out-of-time loss. isTimetrial makes Awake skip the
    /// car spawn, makes the clock use the accumulated timer instead of level time, and reports each
    /// cleared parking to tt.
    /// </summary>
    public bool hasTimer, isTimetrial;
    public int useCar = 10;
    /// <summary>
    /// The Inspector value is overwritten in Awake: first forced to 4, then replaced by the
    /// selected car's entry in GameConstants.constants.healths when that object exists.
    /// </summary>
    public int maxDamage = 3;
    public int maxTimeInSeconds = 120;
    [HideInInspector]
    public int currentDamage = 5;
    public float skidValue = 3;
    public TimeTrail tt;
    /// <summary>
    /// Parkings cleared in a time trial. It is pre-incremented before being passed, so the first
    /// clear sends 1 to tt.carchanging.
    /// </summary>
    int successCount;
    public Sprite character;
    public Image AssignCharater;
    [HideInInspector]
    public string levelname = string.Empty;

    public float timeForGold = 1f;
    public float timeForSilver = 0.5f;
    public float timeForBronze = 0.25f;
    public int notificationTime = 5;

    /// <summary>
    /// Scene object found in Awake. Its first car entry supplies the spawn position and rotation,
    /// it becomes the spawned car's parent, and _displayPointer can target its cars by carCounter.
    /// </summary>
    AllCarsContainer carsContainer;

    [HideInInspector]
    public int carNumber;

    public characterSlect CompanionSelect;
    [HideInInspector]
    public int starCollectedInFreeDrive;
    /// <summary>
    /// Set in Awake when an active GameObject named free exists. It switches Awake to the
    /// free-drive scene setup and changes what the lose handling logs.
    /// </summary>
    public bool isFreeMode;
    /// <summary>
    /// Time.timeSinceLevelLoad at the moment the revive panel opened; REVIVE gives up once 3
    /// seconds have passed since then.
    /// </summary>
    float reviveStartTimer;
    [HideInInspector]
    //this bool indicates that the level was lost because of the player ignoring rules, it matters in road signs mode
    public bool ignoredRule;

    public bool headlightsON;
    /// <summary>
    /// Found by GameObject name in Awake, so an active LevelPackManager object must exist or the
    /// UnloadBundles call throws.
    /// </summary>
    LevelPackManager levelPackManager;

    /// <summary>
    /// Set when a revive is offered, so the rewarded-video branch of GAMELOSE runs at most once per
    /// level.
    /// </summary>
    bool revived = false;

    [HideInInspector]
    public bool addedNewHud;
    [HideInInspector]
    public int HudCounter;
    [HideInInspector]
    public bool hasStartButton;

    public bool hasInstructor;

    [HideInInspector]
    public bool gotHitwithAi;
    public Sprite normalInstructorImage, happyInstructorImage, angryInstructorImage;
    public int NoOfcheckpoints;
    /// <summary>
    /// Copy of GameConstants.ComboPurchased taken once in Start. When true, INGAME hides banners
    /// even if dynamic ads are on.
    /// </summary>
    bool comboPurchased;

    /// <summary>
    /// Looked up by name in Start and hidden straight away.
    /// </summary>
    public GameObject map;

    [HideInInspector]
    public float timer;
    int starsCount;

    /// <summary>
    /// Unity runs this before Start on the scene's objects, so Start can rely on myCar, levelname
    /// and the constants lookups set here. The order inside it matters: the car must exist before
    /// the Rain object is parented to it, and levelname must be set before Start logs it.
    /// </summary>
    void Awake()
    {
        Debug.Log(Application.loadedLevel + " Application.loadedLevel");
        // The background track only changes when there is more than one clip. The parity of
        // nextLevelName then picks clip 0 or 1; for example, nextLevelName 7 gives 7 % 2 = 1.
        if (AudioManager.aud != null)
        {
            if (AudioManager.aud.BGAudio.Length > 1)
            {
                GetComponent<AudioSource>().clip = AudioManager.aud.BGAudio[nextLevelName % 2];
            }
        }

        // UnloadBundles is called on every level load, before the road-signs free drive may load
        // pack 0 again further down.
        levelPackManager = GameObject.Find("LevelPackManager").GetComponent<LevelPackManager>();
        levelPackManager.UnloadBundles();

        // A spatialBlend of 0 makes the background music fully 2D, so its volume does not depend
        // on where the manager sits relative to the listener.
        GetComponent<AudioSource>().spatialBlend = 0;

        // When UIManager.ui is present and transferCharacters is false, the main camera's far
        // plane is cut to 0.01 units over a black background, so it draws only black.
        if ((UIManager.ui != null) && (!UIManager.ui.transferCharacters))
        {
            Camera.main.farClipPlane = 0.01f;
            Camera.main.backgroundColor = Color.black;
        }
        // Health is forced to 4 and copied into currentDamage before the per-car lookup below
        // changes maxDamage. currentDamage stays 4 unless Start sees maxDamage equal to 3.
        // Example: healths[car] = 3 ends with both values at 3; healths[car] = 5 ends with
        // maxDamage 5 and currentDamage 4.
        maxDamage = 4;
        currentDamage = maxDamage;
        gameManager = this;
        carsContainer = FindObjectOfType<AllCarsContainer>();
        // Time trials spawn no car here, so myCar and myCarRigidbody have to be supplied through
        // chagecarfortimetrial.
        if (!isTimetrial)
        {
            // The Car preference (default 0) is the single index used for the prefab, the health
            // table and carNumber, so each of them needs an entry for every selectable car.
            carNumber = PlayerPrefs.GetInt("Car", 0);
            GameObject myNewCar;

            // Prefabs come from the bundle container when its singleton exists, otherwise from the
            // built-in CarsPrefabContainer. Both are placed at carsContainer.allCars[0]'s position
            // and rotation.
            if (CarsPrefabContainerBundle.instance == null)
            {
                myNewCar = (GameObject)Instantiate
                   (CarsPrefabContainer.instance.allCars[PlayerPrefs.GetInt("Car", 0)],
                            carsContainer.allCars[0].transform.position,
                            carsContainer.allCars[0].transform.rotation);
            }
            else
            {
                myNewCar = (GameObject)Instantiate
                  (CarsPrefabContainerBundle.instance.allCars[PlayerPrefs.GetInt("Car", 0)],
                           carsContainer.allCars[0].transform.position,
                           carsContainer.allCars[0].transform.rotation);
            }
            // Raises the new car 0.55 units above the spawn marker. It is then parented to the
            // container and its local scale reset to 1, so its world scale matches the
            // container's.
            myNewCar.transform.position = new Vector3(myNewCar.transform.position.x, myNewCar.transform.position.y + 0.55f, myNewCar.transform.position.z);
            myNewCar.transform.parent = carsContainer.gameObject.transform;
            myNewCar.transform.localScale = Vector3.one;
            myNewCar.SetActive(true);
            myCar = myNewCar.GetComponent<VehicleControl>();
            myCarObject = myNewCar;
            myCarRigidbody = myCar.GetComponent<Rigidbody>();
            // Restores a saved car pose, velocity and camera pose, overriding the 0.55 lift. The
            // flag is cleared first, so the saved pose applies to this load only.
            if (GameConstants.constants.keepPlayerStats)
            {
                GameConstants.constants.keepPlayerStats = false;
                myNewCar.transform.position = GameConstants.constants.playerPos;
                myNewCar.transform.eulerAngles = GameConstants.constants.playerRot;
                myCarRigidbody.velocity = GameConstants.constants.playerVelocity;
                Camera.main.transform.position = GameConstants.constants.cameraPos;
                Camera.main.transform.eulerAngles = GameConstants.constants.cameraRot;
            }
        }
        // Per-car health from the same Car index. This replaces the forced 4 for maxDamage only;
        // currentDamage keeps its value.
        if (GameConstants.constants != null)
        {
            Debug.Log(PlayerPrefs.GetInt("Car", 0));
            maxDamage = GameConstants.constants.healths[PlayerPrefs.GetInt("Car", 0)];
        }
        // GameObject.Find only returns active objects, so free drive needs an active object named
        // free in a loaded scene.
        if (GameObject.Find("free") != null)
        {
            isFreeMode = true;
        }
        currentParkingspot = allParkings[0].gameObject;
        AdsCustom.ads.GetSupersonicCreditsList();
        // Free drive resets the modePage preference and adds the StarSpawn scene. Then, for each
        // FreeMode value, it sets the analytics prefix, disables one named light group (the night
        // lights for day, snow and rain; the day car lights for night) and adds a traffic scene:
        // ITS for day and night, ITS City for snow and rain.
        if (isFreeMode)
        {
            PlayerPrefs.SetInt("modePage", 0);
            Application.LoadLevelAdditive("StarSpawn");
            if (GameConstants.constants.freeMode == FreeMode.modes.day)
            {
                GameConstants.curentmode = "Day - ";
                if (GameObject.Find("City night lights") != null)
                {
                    GameObject.Find("City night lights").SetActive(false);
                }
                Application.LoadLevelAdditive("ITS");
            }
            else if (GameConstants.constants.freeMode == FreeMode.modes.night)
            {
                GameConstants.curentmode = "Night - ";
                if (GameObject.Find("city day car lights") != null)
                {
                    GameObject.Find("city day car lights").SetActive(false);
                }

                Application.LoadLevelAdditive("ITS");
            }
            else if (GameConstants.constants.freeMode == FreeMode.modes.snow)
            {
                GameConstants.curentmode = "Snow - ";
                if (GameObject.Find("City night lights") != null)
                {
                    GameObject.Find("City night lights").SetActive(false);
                }
                Application.LoadLevelAdditive("ITS City");
            }
            else if (GameConstants.constants.freeMode == FreeMode.modes.rain)
            {
                GameConstants.curentmode = "Rain - ";
                if (GameObject.Find("City night lights") != null)
                {
                    GameObject.Find("City night lights").SetActive(false);
                }
                Application.LoadLevelAdditive("ITS City");
            }
            else if (GameConstants.constants.freeMode == FreeMode.modes.roadsignsdaymode)
            {
                // Road-signs free drive uses asset pack 0 when LevelPackManager reports it
                // downloaded or already in memory. In that case it loads the bundle, hides the
                // active Tunnel Blocks object and adds ITS; otherwise it adds ITS City 2.
                if (LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_DOWNLOADED ||
                    LevelPackManager.Instance.GetPackStatus(0) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY)
                {
                    assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
                    LevelPackManager.Instance.LoadBundleFromCacheInv((int)assetType);
                    GameObject.Find("Tunnel Blocks").SetActive(false);
                    Application.LoadLevelAdditive("ITS");

                }
                else
                {
                    Application.LoadLevelAdditive("ITS City 2");
                }
                GameConstants.curentmode = "RoadSign - ";

            }
            // Free drive keeps levelname empty; the lose path skips its Convert.ToInt32 in free
            // mode.
            levelname = string.Empty;
        }
        else
        {
            // Mode levels. Each branch sets the two-letter analytics prefix and derives levelname,
            // either from nextLevelName minus 1 minus a fixed offset, or from the numeric name of
            // the additively loaded level scene.
            if (GameConstants.constants.currentMode == GameConstants.Modes.City_test)
            {
                // With no next level (0), the label is fixed at 20. Otherwise it is nextLevelName
                // - 1 - 60; for example, nextLevelName 66 gives 5. City levels add the ITS traffic
                // scene.
                if (nextLevelName == 0)
                {
                    GameConstants.curentmode = "CD - ";
                    levelname = "20";

                }
                else
                {
                    GameConstants.curentmode = "CD - ";
                    levelname = (nextLevelName - 1 - 60).ToString();
                }
                Application.LoadLevelAdditive("ITS");
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.Rain)
            {
                // Same scheme with offset 80: nextLevelName 86 gives 5, and 0 gives 20. Rain adds
                // ITS City.
                if (nextLevelName == 0)
                {
                    GameConstants.curentmode = "RN - ";
                    levelname = "20";
                }
                else
                {
                    GameConstants.curentmode = "RN - ";
                    levelname = (nextLevelName - 1 - 80).ToString();
                }
                Application.LoadLevelAdditive("ITS City");
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.Snow)
            {
                // Offset 100: nextLevelName 106 gives 5. Snow shares ITS City with rain.
                if (nextLevelName == 0)
                {
                    GameConstants.curentmode = "SN - ";
                    levelname = "20";
                }
                else
                {
                    GameConstants.curentmode = "SN - ";
                    levelname = (nextLevelName - 1 - 100).ToString();
                }
                Application.LoadLevelAdditive("ITS City");
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs)
            {
                // Road signs use offset 120, and the label 140 when there is no next level; for
                // example, nextLevelName 126 gives 5.
                if (nextLevelName == 0)
                {
                    GameConstants.curentmode = "RS - ";
                    levelname = "140";
                }
                else
                {
                    GameConstants.curentmode = "RS - ";
                    levelname = (nextLevelName - 1 - 120).ToString();
                }
                // The parsed label picks the traffic scene. 16 to 20 add ITS City 2, above 20 add
                // ITS, and 15 or below add none. Example: nextLevelName 138 gives 17, so ITS City
                // 2; the fixed 140 falls in the above-20 case.
                int roadSignsLevel = Convert.ToInt16(levelname);
                if (roadSignsLevel >= 16 && roadSignsLevel <= 20)
                {
                    Application.LoadLevelAdditive("ITS City 2");
                }
                if (roadSignsLevel > 20)
                {
                    Application.LoadLevelAdditive("ITS");
                }
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.Licence_test)
            {
                // The label comes from the name of scene index 1, which must exist and be numeric
                // because Convert.ToInt16 throws otherwise. Names above 140 drop by 120 (145
                // becomes 25); names up to 140 are kept.
                GameConstants.curentmode = "LT - ";
                levelname = SceneManager.GetSceneAt(1).name;

                if (Convert.ToInt16(levelname) > 140)
                {
                    levelname = (Convert.ToInt16(levelname) - 120).ToString();
                }
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)
            {
                // Parking garage labels subtract 20 from scene index 1's name, or 140 for names
                // above 160: 25 becomes 5, and 165 becomes 25.
                GameConstants.curentmode = "PG - ";
                Scene parkingScene = SceneManager.GetSceneAt(1);
                levelname = (Convert.ToInt16(parkingScene.name) - 20).ToString();
                if (Convert.ToInt16(parkingScene.name) > 160)
                {
                    levelname = (Convert.ToInt16(parkingScene.name) - 140).ToString();
                }
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.Car_test)
            {
                // Car test labels subtract 40, or 160 for names above 180 (45 becomes 5, 185
                // becomes 25). With no next level, a first scene named 60 gives 20 and any other
                // name gives 40.
                GameConstants.curentmode = "CT - ";
                if (nextLevelName != 0)
                {
                    Scene carTestScene = SceneManager.GetSceneAt(1);
                    levelname = (Convert.ToInt16(carTestScene.name) - 40).ToString();

                    if (Convert.ToInt16(carTestScene.name) > 180)
                    {
                        levelname = (Convert.ToInt16(carTestScene.name) - 160).ToString();
                    }
                }
                else
                {
                    if (SceneManager.GetSceneAt(0).name == "60")
                    {
                        levelname = "20";
                    }
                    else
                    {
                        levelname = "40";
                    }
                }


            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City1)
            {
                // The three newer city modes use the level scene's name unchanged (for example
                // 215) and all add the ITS traffic scene. Their status buckets later compare
                // against these raw numbers.
                GameConstants.curentmode = "NS - ";
                levelname = SceneManager.GetSceneAt(1).name;
                Application.LoadLevelAdditive("ITS");
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City2)
            {
                GameConstants.curentmode = "WD - ";
                levelname = SceneManager.GetSceneAt(1).name;
                Application.LoadLevelAdditive("ITS");
            }
            else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City3)
            {
                GameConstants.curentmode = "MG - ";
                levelname = SceneManager.GetSceneAt(1).name;
                Application.LoadLevelAdditive("ITS");
            }
            else if (Application.loadedLevel > 40 && Application.loadedLevel <= 60)
            {
                GameConstants.curentmode = "CT - ";
                levelname = (Application.loadedLevel - 40).ToString();
            }
            else if (Application.loadedLevel > 20 && Application.loadedLevel <= 40)
            {
                GameConstants.curentmode = "PG - ";
                levelname = (Application.loadedLevel - 20).ToString();
            }
            else
            {
                GameConstants.curentmode = "LT - ";
                levelname = Application.loadedLevelName;
            }
        }
        if (GameConstants.constants != null)
        {
            GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
        }
        // Levels without a timer hide the active object named Timer, which must then exist.
        if (!hasTimer)
        {
            GameObject.Find("Timer").SetActive(false);
        }
        // Rain levels parent the active Rain object to the car so the effect moves with it. This
        // needs myCar, which time trials do not set in Awake.
        if (isRaining)
        {
            GameObject.Find("Rain").transform.parent = myCar.transform;
        }
    }

    /// <summary>
    /// Runs after every Awake in the scene, so myCar, levelname and the damage values set there are
    /// ready.
    /// </summary>
    void Start()
    {
        // Traffic cars, and one of two possible traffic-light objects, are moved into a new
        // runtime scene named traffic. The lights move only if the car container was found, and
        // MoveGameObjectToScene accepts only root objects.
        GameObject carObj = GameObject.Find("TrafficCarsContainer");
        GameObject light_obj = GameObject.Find("trafficlights");
        GameObject camera_obj = GameObject.Find("Camera");
        GameObject manager_obj = GameObject.Find("iTSManager");
        if (light_obj == null)
        {
            light_obj = GameObject.Find("trafficlights (1)");
        }
        if (carObj != null)
        {
            Scene traficScene = SceneManager.CreateScene("traffic");
            SceneManager.MoveGameObjectToScene(carObj, traficScene);

            if (light_obj != null)
            {
                SceneManager.MoveGameObjectToScene(light_obj, traficScene);
            }
        }

        // Ad work is deferred 2 seconds; RequestAd cancels its own invoke once it runs.
        Invoke("RequestAd", 2.0f);
        comboPurchased = GameConstants.ComboPurchased;
        YoYocaching.yoyo.CheckForYoYo();

        // Cars with health 3 start at 3, with the fourth life icon hidden before the damage
        // display refreshes. Other health values keep the 4 set in Awake.
        if ((maxDamage == 3) && (UIManager.ui != null))
        {
            currentDamage = maxDamage;

            if (UIManager.ui.lives[3] != null)
            {
                UIManager.ui.lives[3].SetActive(false);
            }

            UIManager.ui.UpdateDamage();
        }

        // Static, so it must be cleared here or it would still be true from the previous level.
        levelEnd = false;

        if (isFirstLevel)
        {
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 1;
        }

        // The arrow starts 5 units above the first parking target.
        if (arrow != null)
        {

            arrow.position = new Vector3(allParkings[0].transform.position.x, allParkings[0].transform.position.y + 5, allParkings[0].transform.position.z);
        }
        FlurryHelper.LogEvent("Start Screen");
        // Counts level starts across sessions in the playcount preference.
        int playCount = PlayerPrefs.GetInt("playcount", 0);
        PlayerPrefs.SetInt("playcount", playCount + 1);


        GameConstants.lastPlayedLevel = Application.loadedLevel;

        // The start event carries the vehicle name from the car's Cars component. Free drive sends
        // no start event; parking garage levels use the MP prefix, and other modes use their
        // curentmode prefix.
        Dictionary<string, string> levelStartParameters = new Dictionary<string, string>();
        currentCarNumber = PlayerPrefs.GetInt("Car");
        levelStartParameters.Add("Vehicle ", myCar.GetComponent<Cars>().carName);
        if (isFreeMode)
        {
        }
        else
        {
            if (GameConstants.curentmode == "PG - ")
            {
                FlurryHelper.LogEvent("MP - Start Level " + levelname, levelStartParameters);
            }
            else
            {
                FlurryHelper.LogEvent(GameConstants.curentmode + " Start Level " + levelname, levelStartParameters);
            }
        }
        // Once total stars reach GameConstants.revive_1_stars, levelAlreadyUnlocked1 is set to 1.
        if (GameConstants.allStarsInTotal() >= GameConstants.revive_1_stars)
        {
            PlayerPrefs.SetInt("levelAlreadyUnlocked1", 1);
        }

        // A Pause scene still loaded from before is unloaded, and time scale is restored to 1.
        if (GetLoadedSceneByName("Pause"))
        {
            SceneManager.UnloadScene("Pause");
            Time.timeScale = 1;
        }
        // Banners are hidden for players whose First Time preference is not 1, which includes
        // players who never had it set (it reads as 0). The dynamic_ads check at the end of Start
        // can show them again.
        if (PlayerPrefs.GetInt("First Time") != 1)
        {
            AdsCustom.ads.HideAllBanners();
        }
        // Per-level counters reset before play; checkpointsGain is static and would otherwise
        // carry over from the last level.
        starsCount = 0;
        gotHitwithAi = false;
        GameConstants.checkpointsGain = 0;
        // Background audio starts 2 seconds after Start, when StartAudio enables the AudioSource
        // and cancels its own invoke.
        Invoke("StartAudio", 2f);
        Invoke("TakeInput", 2f);
        // Subscribed each level. The handler removes itself after the first ad load outside OTHER,
        // and OnDestroy removes it in any case, because the event is static and would otherwise
        // keep calling a destroyed manager.
        MoPubManager.onAdLoadedEvent += _adViewDidLoadAdEvent;
        // Takes the steering component from the UI when present; Update looks it up lazily
        // otherwise.
        if (UIManager.ui != null)
        {
            steer = UIManager.ui.steering;
        }
        currentParkingspot = allParkings[0].gameObject;

        // City and signal damage counts, which the lose analytics report as signal+city, restart
        // at 0. gameplayCount counts level starts.
        GameConstants.citydamage = 0;
        GameConstants.signaldemage = 0;
        GameConstants.gameplayCount++;
        // Low quality while driving; GAMEWIN switches to HighQualitySetting.
        GameConstants.constants.LowQualitySetting();
        // Caches the active Map object and hides it at level start.
        if (GameObject.Find("Map") != null)
        {
            map = GameObject.Find("Map");
            map.SetActive(false);
        }
        print(GameConstants.dynamic_ads + " dynamic ads");
        // Banner visibility follows dynamic_ads: 1 shows the banner, any other value hides it. The
        // ad-loaded handler and INGAME reapply the same rule.
        if ((AdsCustom.ads != null) && (GameConstants.dynamic_ads == 1))
        {
            AdsCustom.ads.ShowBanner();
            print("showing banner ad on level start");
        }
        else if (AdsCustom.ads != null)
        {
            AdsCustom.ads.HideAllBanners();
            print("hiding banner ad on level start");
        }
    }

    /// <summary>
    /// Called once, 2 seconds after Start. If the banner has not been created yet, the ads
    /// component is started and an interstitial is requested. Separately, an interstitial is
    /// requested when a previous level end set adCanBeRequested; the flag is cleared, so each shown
    /// ad leads to one follow-up request. Both conditions can fire in the same call.
    /// </summary>
    void RequestAd()
    {
        print("late request");
        if (AdsCustom.ads!=null && !AdsCustom.ads.mopubBannerCreated)
        {
            AdsCustom.ads.Start();
            AdsCustom.ads.RequestInterstitialAD();
        }
        if (GameConstants.constants.adCanBeRequested)
        {
            if (AdsCustom.ads != null)
                AdsCustom.ads.RequestInterstitialAD();
            GameConstants.constants.adCanBeRequested = false;
        }
        CancelInvoke("RequestAd");
    }

    /// <summary>
    /// Runs when an ad loads. Outside the OTHER state it reapplies the dynamic_ads banner rule and
    /// unsubscribes, so only the first load during play is handled; loads that arrive in OTHER
    /// leave it subscribed.
    /// </summary>
    void _adViewDidLoadAdEvent(float hieght)
    {
        if (currentGameState != AllGameStates.OTHER)
        {
            if ((AdsCustom.ads != null) && (GameConstants.dynamic_ads == 1))
            {
                AdsCustom.ads.ShowBanner();
            }
            else if (AdsCustom.ads != null)
            {
                AdsCustom.ads.HideAllBanners();
            }
            MoPubManager.onAdLoadedEvent -= _adViewDidLoadAdEvent;
        }
    }

    /// <summary>
    /// Removes the handler from the static event so it does not outlive this object.
    /// </summary>
    void OnDestroy()
    {
        MoPubManager.onAdLoadedEvent -= _adViewDidLoadAdEvent;
    }

    void TakeInput()
    {
    }
    /// <summary>
    /// Star total for the current mode, stored in GameConstants.totalStars at level end. City, rain
    /// and snow use their own sums. Any other mode is judged by build index: 20 or below uses test
    /// stars, 21 to 40 base stars, 41 to 60 car test stars, and above 60 returns 0.
    /// </summary>
    int totalstarsachieved()
    {
        int temp = 0;
        if (GameConstants.constants.currentMode == GameConstants.Modes.City_test)
        {
            temp = GameConstants.cityStars();
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Rain)
        {
            temp = GameConstants.rainStars();
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Snow)
        {
            temp = GameConstants.snowStars();
        }
        else if (Application.loadedLevel <= 20)
        {
            temp = GameConstants.testStars();
        }
        else if (Application.loadedLevel > 20 && Application.loadedLevel <= 40)
        {
            temp = GameConstants.baseStars();
        }
        else if (Application.loadedLevel > 40 && Application.loadedLevel <= 60)
        {
            temp = GameConstants.carTestStars();
        }
        return temp;
    }

    void StartAudio()
    {
        CancelInvoke("StartAudio");
        GetComponent<AudioSource>().enabled = true;
    }
	/// <summary>
	/// Per-frame state machine. WAITING and INGAME run every frame while active. GAMEWIN and
	/// GAMELOSE each run once and end in OTHER or REVIVE; REVIVE waits 3 seconds and then returns
	/// to GAMELOSE; OTHER only slows the car. PAUSED has no case, so nothing runs while in it.
	/// </summary>
	void Update ()
    {
        switch (currentGameState)
        {
            case AllGameStates.WAITING:
                // The first touch or left mouse press starts play; nothing else happens while
                // waiting.
                if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                {
                    currentGameState = AllGameStates.INGAME;
                }
                break;
            case AllGameStates.INGAME:
                // Tilt steering scales the accelerometer x axis by tiltSensitivity; for example, x
                // 0.3 with sensitivity 2 steers 0.6. Other drive modes use the wheel angle,
                // looking up the Steering component on UIManager.ui.steeringWheel if Start did not
                // find one.
                if (currentDrive == allDrives.ACCELEROMETER)
                {
                    if (myCar != null)
                    {
                        myCar.CarSteer(Input.acceleration.x * GameConstants.tiltSensitivity);
                    }
                    print("using acc");
                }
                else
                {
                    if ((steer == null) && (UIManager.ui != null))
                    {
                        steer = UIManager.ui.steeringWheel.GetComponent<Steering>();
                    }

                    if ((myCar != null) && (steer != null))
                    {
                        myCar.CarSteer(steer.GetAngle());
                    }
                }
                // Clears any drag left on the car every frame play is live, such as the 250 and
                // 200 applied on revive or the ramp added in OTHER.
                myCarRigidbody.drag = 0;
                myCarRigidbody.angularDrag = 0;

                // macOS editor shortcut: Left Shift wins the level at once, with the same steps
                // Parked takes on a win.
                if (Application.platform == RuntimePlatform.OSXEditor)
                {
                    if (Input.GetKeyDown(KeyCode.LeftShift))
                    {
                        UIManager.ui.HideGoodText();
                        GameData.levelWon = true;
                        currentGameState = AllGameStates.GAMEWIN;

                        UIManager.ui.levelEndPanel.SetActive(true);
                        levelEnd = true;
                    }
                }

                if (UIManager.ui != null)
                {
                    UIManager.ui.UpdateSpeed(Convert.ToInt16(myCar.speed));
                }

                // The banner rule is rechecked every frame: the banner shows only with dynamic_ads
                // 1 and no combo purchase, and is hidden otherwise.
                if ((AdsCustom.ads != null) && (GameConstants.dynamic_ads == 1) && !comboPurchased)
                {
                    AdsCustom.ads.ShowBanner();
                }
                else if (AdsCustom.ads != null)
                {
                    AdsCustom.ads.HideAllBanners();
                }


                // Timed non-trial levels count down from level load plus timeToStartGame; time
                // trials and untimed levels count down from the accumulated timer instead. Either
                // way timeRemaining goes to the UI, but only hasTimer lets it end the level.
                if (hasTimer && (!isTimetrial))
                {
                    timeRemaining = (maxTimeInSeconds - (int)Time.timeSinceLevelLoad) + timeToStartGame;
                }
                else
                {
                    settimer();

                }
                if (UIManager.ui != null)
                {

                    UIManager.ui.timer.text = timeRemaining.ToString();
                }

                if ((timeRemaining <= 0) && hasTimer)
                {
                    currentGameState = AllGameStates.GAMELOSE;
                }

                break;
            case AllGameStates.GAMELOSE:
                // Runs once per loss. In the macOS editor, a revive is offered whenever isReviveOn
                // is set. On devices it also needs isReviveOnFromBack, an internet connection, a
                // ready rewarded video and no earlier revive this level. Otherwise the final loss
                // is processed and the state moves to OTHER.
                print("revive on " + isReviveOn);
                if (UIManager.ui.map != null)
                {
                    UIManager.ui.map.SetActive(false);
                }
                if ((Application.platform == RuntimePlatform.OSXEditor) && isReviveOn)
                {
                    Time.timeScale = 1;
                    UIManager.ui.fixingUpPanel.SetActive(false);
                    revived = true;
                    // Freezes the car for the revive prompt: velocities are zeroed, drag set to
                    // 250 and angular drag to 200, and pedal inputs released.
                    if (myCarRigidbody != null)
                    {
                        myCarRigidbody.velocity = Vector3.zero;
                        myCarRigidbody.angularVelocity = Vector3.zero;
                        myCarRigidbody.drag = 250;
                        myCarRigidbody.angularDrag = 200;
                        UIManager.ui.Accelerator(0);
                        UIManager.ui.Brake(0);
                    }

                    reviveStartTimer = Time.timeSinceLevelLoad;
                    UIManager.ui.ShowRevivePanel(true);
                    currentGameState = AllGameStates.REVIVE;
                    UIManager.ui.HideNotificationPanel();
                    // Returning skips the final-loss steps below. They run only after REVIVE sends
                    // the state back here with isReviveOn false.
                    return;
                }
                else
                {
                    Debug.Log("isReviveOn " + isReviveOn);
                    Debug.Log("gameconstants isReviveFromBack " + GameConstants.isReviveOnFromBack);
                    Debug.Log("revived " + revived);
                    print("is free drive " + isFreeMode);
                    if (isFreeMode)
                    {
                        Dictionary<string, string> gameLoseParams = new Dictionary<string, string>();
                        gameLoseParams.Add("stars collected ", GetCollectedStarsRange(GameConstants.collectedStars));

                        Dictionary<string, string> gameLoseParams2 = new Dictionary<string, string>();
                        gameLoseParams2.Add("Total Stars - Levels", GetCollectedStarsRange(starCollectedInFreeDrive));
                    }
                    if (isReviveOn && Application.internetReachability != NetworkReachability.NotReachable && GameConstants.isReviveOnFromBack && Supersonic.Agent.isRewardedVideoAvailable() && !revived)
                    {
                        print("should show revive screen");
                        Time.timeScale = 1;
                        revived = true;
                        // Same freeze as the editor path. reviveStartTimer opens the 3 second
                        // window that REVIVE waits through.
                        if (myCarRigidbody != null)
                        {
                            myCarRigidbody.velocity = Vector3.zero;
                            myCarRigidbody.angularVelocity = Vector3.zero;
                            myCarRigidbody.drag = 250;
                            myCarRigidbody.angularDrag = 200;
                            UIManager.ui.Accelerator(0);
                            UIManager.ui.Brake(0);
                        }
                        reviveStartTimer = Time.timeSinceLevelLoad;
                        UIManager.ui.ShowRevivePanel(true);
                        currentGameState = AllGameStates.REVIVE;
                        UIManager.ui.HideNotificationPanel();
                        return;
                    }
                    // Final loss: the revive panel closes, the winning-streak flags reset, the
                    // car's sound stops, the end panel opens, the HUD is hidden and the next
                    // button starts disabled.
                    UIManager.ui.ShowRevivePanel(false);
                    if (isFreeMode)
                    {
                        Dictionary<string, string> freeDriveParams = new Dictionary<string, string>();
                        freeDriveParams.Add("Properties", Convert.ToInt32(Time.timeSinceLevelLoad).ToString());
                        freeDriveParams.Add("Total Stars - Levels", GetCollectedStarsRange(starCollectedInFreeDrive));
                    }
                    levelEnd = true;
                    GameConstants.completed_first_2_levels_without_losing = false;
                    GameConstants.completed_5_levels_without_losing = 0;
                    myCar.GetComponent<AudioSource>().enabled = false;
                    UIManager.ui.levelEndPanel.SetActive(true);
                    UIManager.ui.HideOnScreenUI();
                    UIManager.ui.nextButton.interactable = false;
                    if (FindObjectOfType<PromoImageHead>() != null)
                    {
                        FindObjectOfType<PromoImageHead>().gameObject.SetActive(false);
                    }
                    // Next is enabled if the preference for build index + 1 is above 0 (Level8 for
                    // index 7). The checks below can overwrite this.
                    if (PlayerPrefs.GetInt("Level" + (Application.loadedLevel + 1)) > 0)
                    {
                        UIManager.ui.nextButton.interactable = true;
                    }
                    // After enough restarts (restartCount reaching maxRestartForNextEnable), a
                    // failed level can be skipped. The event is logged, the mode's status bucket
                    // stored, the next level unlocked at 1 star if it had less, chapter-end labels
                    // unlock their follow-on key, and the restart count resets.
                    if (!isFreeMode && GameConstants.restartCount >= GameConstants.maxRestartForNextEnable)
                    {
                        int lostLevelNumber = Convert.ToInt32(levelname);
                        Dictionary<string, string> restartEnabledParamters = new Dictionary<string, string>();
                        restartEnabledParamters.Add("chapter name and level number ", GameConstants.curentmode + " " + lostLevelNumber);
                        FlurryHelper.LogEvent("Skip Enabled", restartEnabledParamters);

                        // Four-bucket modes store the tens of the label: below 10 gives 0, 10 to
                        // 19 gives 1, 20 to 29 gives 2, and 30 and up gives 3. For example, label
                        // 23 stores 2 in status.
                        if (GameConstants.constants.currentMode == GameConstants.Modes.Licence_test)
                        {
                            if (lostLevelNumber < 10)
                            {
                                PlayerPrefs.SetInt("status", 0);
                            }
                            if (lostLevelNumber >= 10 && lostLevelNumber <= 19)
                            {
                                PlayerPrefs.SetInt("status", 1);
                            }
                            if (lostLevelNumber >= 20 && lostLevelNumber <= 29)
                            {
                                PlayerPrefs.SetInt("status", 2);
                            }
                            if (lostLevelNumber >= 30)
                            {
                                PlayerPrefs.SetInt("status", 3);
                            }
                        }
                        else if (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)
                        {
                            // The same four buckets for the parking garage, stored under status2.
                            if (lostLevelNumber < 10)
                            {
                                PlayerPrefs.SetInt("status2", 0);
                            }
                            if (lostLevelNumber >= 10 && lostLevelNumber <= 19)
                            {
                                PlayerPrefs.SetInt("status2", 1);
                            }
                            if (lostLevelNumber >= 20 && lostLevelNumber <= 29)
                            {
                                PlayerPrefs.SetInt("status2", 2);
                            }
                            if (lostLevelNumber >= 30)
                            {
                                PlayerPrefs.SetInt("status2", 3);
                            }
                        }
                        else if (GameConstants.constants.currentMode == GameConstants.Modes.Car_test)
                        {
                            // The same four buckets for car test, stored under status3.
                            if (lostLevelNumber < 10)
                            {
                                PlayerPrefs.SetInt("status3", 0);
                            }
                            if (lostLevelNumber >= 10 && lostLevelNumber <= 19)
                            {
                                PlayerPrefs.SetInt("status3", 1);
                            }
                            if (lostLevelNumber >= 20 && lostLevelNumber <= 29)
                            {
                                PlayerPrefs.SetInt("status3", 2);
                            }
                            if (lostLevelNumber >= 30)
                            {
                                PlayerPrefs.SetInt("status3", 3);
                            }
                        }
                        else if (GameConstants.constants.currentMode == GameConstants.Modes.City_test)
                        {
                            // City, rain, snow and road signs keep only two buckets: 0 below 10,
                            // and 1 for 10 to 19. A label of 20 or more leaves the stored status
                            // unchanged.
                            if (lostLevelNumber < 10)
                            {
                                PlayerPrefs.SetInt("status4", 0);
                            }
                            else if (lostLevelNumber >= 10 && lostLevelNumber <= 19)
                            {
                                PlayerPrefs.SetInt("status4", 1);
                            }
                        }
                        else if (GameConstants.constants.currentMode == GameConstants.Modes.Rain)
                        {
                            if (lostLevelNumber < 10)
                            {
                                PlayerPrefs.SetInt("status6", 0);
                            }
                            else if (lostLevelNumber >= 10 && lostLevelNumber <= 19)
                            {
                                PlayerPrefs.SetInt("status6", 1);
                            }
                        }
                        else if (GameConstants.constants.currentMode == GameConstants.Modes.Snow)
                        {
                            if (lostLevelNumber < 10)
                            {
                                PlayerPrefs.SetInt("status5", 0);
                            }
                            else if (lostLevelNumber >= 10 && lostLevelNumber <= 19)
                            {
                                PlayerPrefs.SetInt("status5", 1);
                            }
                        } else if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs)
                        {
                            if (lostLevelNumber < 10)
                            {
                                PlayerPrefs.SetInt("status7", 0);
                            }
                            else if (lostLevelNumber >= 10 && lostLevelNumber <= 19)
                            {
                                PlayerPrefs.SetInt("status7", 1);
                            }
                        } else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City1)
                        {
                            // The newer cities compare the raw scene number. Below 210 gives 0 and
                            // 210 to 219 gives 1 in status8, with 230 and 250 as the dividing
                            // lines for status9 and status10.
                            if (lostLevelNumber < 210)
                            {
                                PlayerPrefs.SetInt("status8", 0);
                            }
                            else if (lostLevelNumber >= 210 && lostLevelNumber <= 219)
                            {
                                PlayerPrefs.SetInt("status8", 1);
                            }
                        }
                        else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City2)
                        {
                            if (lostLevelNumber < 230)
                            {
                                PlayerPrefs.SetInt("status9", 0);
                            }
                            else if (lostLevelNumber >= 230 && lostLevelNumber <= 239)
                            {
                                PlayerPrefs.SetInt("status9", 1);
                            }
                        }
                        else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City3)
                        {
                            if (lostLevelNumber < 250)
                            {
                                PlayerPrefs.SetInt("status10", 0);
                            }
                            else if (lostLevelNumber >= 250 && lostLevelNumber <= 259)
                            {
                                PlayerPrefs.SetInt("status10", 1);
                            }
                        }
                        UIManager.ui.nextButton.interactable = true;
                         if(PlayerPrefs.GetInt("Level"+nextLevelName)<1)
                        {
                            PlayerPrefs.SetInt("Level" + nextLevelName, 1);
                        }

                        // Chapter-end labels also unlock follow-on levels: 20 in licence test
                        // opens Level141, 40 in parking garage opens Level161, and 60 in car test
                        // opens Level181, each only if not already at 1 or more.
                        if (levelname == "20" && GameConstants.constants.currentMode == GameConstants.Modes.Licence_test)
                        {
                            if (PlayerPrefs.GetInt("Level" + 141) < 1)
                            {
                                PlayerPrefs.SetInt("Level" + 141, 1);
                            }
                        }
                        if (levelname == "40" && GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)
                        {
                            if (PlayerPrefs.GetInt("Level" + 161) < 1)
                            {
                                PlayerPrefs.SetInt("Level" + 161, 1);
                            }
                        }
                        if (levelname == "60" && GameConstants.constants.currentMode == GameConstants.Modes.Car_test)
                        {
                            if (PlayerPrefs.GetInt("Level" + 181) < 1)
                            {
                                PlayerPrefs.SetInt("Level" + 181, 1);
                            }
                        }
                        GameConstants.restartCount = 0;
                    }
                    // This last check decides the next button. Scene 20 with enough test stars
                    // (coinsToUnlock) enables it; otherwise any stored Level key for nextLevelName
                    // enables it, even with value 0; without one it is disabled. This overrides
                    // the settings above.
                    if (Application.loadedLevelName == "20" && GameConstants.testStars() >= GameConstants.coinsToUnlock)
                    {
                        UIManager.ui.nextButton.interactable = true;
                    }
                    else if (PlayerPrefs.HasKey("Level" + nextLevelName))
                    {
                        UIManager.ui.nextButton.interactable = true;
                    }
                    else
                    {
                        UIManager.ui.nextButton.interactable = false;
                    }
                    if (YoYocaching.yoyoLoaded)
                    {
                        UIManager.ui.Yoyo.SetActive(true);
                    }
                    // Recomputes and saves the mode's star total and shows zero stars on the end
                    // panel.
                    GameConstants.totalStars = totalstarsachieved();
                    UIManager.ui.HideNotificationPanel();
                    GameConstants.constants.SaveStars();
                    UIManager.ui.UpdateStars(0);
                    if (GameObject.Find("Rate us Button") != null)
                    {
                        GameObject.Find("Rate us Button").SetActive(false);
                    }

                    // Lose analytics: vehicle name, a trainer label for 2, 1 or 0 health left
                    // (none for 3 or more), the reason and the camera view. City-style modes and
                    // free drive report signal+city damage counts, such as 2+1. Other modes report
                    // Out of time when the timer hit zero, and Damage otherwise.
                    Dictionary<string, string> analyticsDictionry = new Dictionary<string, string>();
                    analyticsDictionry.Add("Vehicle ", FindObjectOfType<Cars>().carName.ToString());
                    if (currentDamage == 2)
                    {
                        analyticsDictionry.Add("Trainer pop up", "Be Careful(1st Crash)");
                    }
                    else if (currentDamage == 1)
                    {
                        analyticsDictionry.Add("Trainer pop up", "Warning (2nd Crash)");
                    }
                    else if (currentDamage == 0)
                    {
                        analyticsDictionry.Add("Trainer pop up", "(3rd Crash)");
                    }
                    if ((GameConstants.constants.currentMode == GameConstants.Modes.City_test) ||
                    (GameConstants.constants.currentMode == GameConstants.Modes.Snow) || (GameConstants.constants.currentMode == GameConstants.Modes.Rain) || isFreeMode || (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs))
                    {
                        analyticsDictionry.Add("Reason to lose ", GameConstants.signaldemage.ToString() + "+" + GameConstants.citydamage.ToString());
                    }
                    else if (timeRemaining <= 0 && hasTimer)
                    {
                        analyticsDictionry.Add("Reason to lose ", "Out of time");
                    }
                    else
                    {
                        analyticsDictionry.Add("Reason to lose ", "Damage");
                    }
                    // camCounter 1 to 4 map to dash, bonnet, third person and reverse. 0 is also
                    // reported as third person, and any other value adds no camera entry.
                    if (GameConstants.camCounter == 1)
                    {
                        analyticsDictionry.Add("Camera view ", "Dash view");
                    }
                    else if (GameConstants.camCounter == 2)
                    {
                        analyticsDictionry.Add("Camera view ", "Bonnet view");
                    }
                    else if (GameConstants.camCounter == 3)
                    {
                        analyticsDictionry.Add("Camera view ", "Third person view");
                    }
                    else if (GameConstants.camCounter == 4)
                    {
                        analyticsDictionry.Add("Camera view ", "Reverse view");
                    }
                    else if (GameConstants.camCounter == 0)
                    {
                        analyticsDictionry.Add("Camera view ", "Third person view");
                    }

                    // Free drive only adds a duration bucket here. Other modes log the lose event
                    // (with the MP prefix for parking garage) and unlock RECKLESS_OPERATOR the
                    // first time.
                    if (isFreeMode)
                    {
                        analyticsDictionry.Add("Duration", GetDuration());
                    }
                    else
                    {
                        if (GameConstants.curentmode == "PG - ")
                        {
                            FlurryHelper.LogEvent("MP - Lose Level " + levelname, analyticsDictionry);
                        }
                        else
                        {
                            FlurryHelper.LogEvent(GameConstants.curentmode + "Lose Level " + levelname, analyticsDictionry);
                        }

                        // Each achievement is granted once. A PlayerPrefs key named after it marks
                        // it as granted, AchivementCount goes up by 1 and is saved, and an event
                        // reports the new count.
                        if (!PlayerPrefs.HasKey(GameConstants.RECKLESS_OPERATOR))
                        {
                            PlayGameServices.unlockAchievement(GameConstants.RECKLESS_OPERATOR, true);
                            PlayerPrefs.SetInt(GameConstants.RECKLESS_OPERATOR, 1);
                            PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                            PlayerPrefs.Save();

                            Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                            achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                            FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);

                            Debug.Log("Achievent Unlocked RECKLESS_OPERATOR");
                        }
                    }

                    if (AdsCustom.ads != null)
                    {
                        AdsCustom.ads.ShowBanner();
                    }
                    // Once gamesPlayed reaches InterstitFreq and the device is online, the image
                    // cache coroutine starts and the counter resets.
                    if (GameConstants.gamesPlayed >= GameConstants.InterstitFreq && Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        StartCoroutine(YoyoImageCache.yoyo.Start());
                        GameConstants.gamesPlayed = 0;
                    }

                    // Next is forced off for scene 40 until completegame is set, and for scene 20
                    // when Levels20 is above 0. Both checks need an active object named Next.
                    if (Application.loadedLevelName == "40" && PlayerPrefs.GetInt("completegame") != 1)
                    {
                        GameObject.Find("Next").GetComponent<UnityEngine.UI.Button>().interactable = false;
                    }
                    if (Application.loadedLevelName == "20" && PlayerPrefs.GetInt("Levels20") > 0)
                    {
                        GameObject.Find("Next").GetComponent<UnityEngine.UI.Button>().interactable = false;
                    }
                    // Moving to OTHER stops this case from running again next frame.
                    currentGameState = AllGameStates.OTHER;
                    // Interstitial gate. When adCanBeShowed is set and the device is online, the
                    // flag is cleared, adCanBeRequested is set so the next level's RequestAd
                    // fetches a new ad, splitTime is stamped and the ad is shown. Offline, the
                    // flag stays set for a later level end.
                    if (GameConstants.constants.adCanBeShowed)
                    {
                        if (Application.internetReachability != NetworkReachability.NotReachable)
                        {
                            Debug.Log("Timer exceed");
                            Debug.Log("timer reset");
                            GameConstants.constants.adCanBeShowed = false;
                            GameConstants.constants.adCanBeRequested = true;
                            GameConstants.constants.splitTime = Time.time;

                            if (AdsCustom.ads != null)
                            {
                                AdsCustom.ads.ShowInterstitialAD();
                            }
                            StartCoroutine(YoyoImageCache.yoyo.Start());
                            GameConstants.gamesPlayed = 0;
                        }
                    }
                    else
                    {
                        Debug.Log("Timer less");
                    }
                    GameConstants.playedFirstLevel = true;
                    Invoke("_achievements", 2.0f);
                }
                break;
            case AllGameStates.GAMEWIN:
                // Runs once per win, then moves to OTHER. The first-two-levels streak flag is true
                // only when the loaded scene is named 1.
                if (UIManager.ui.map != null)
                {
                    UIManager.ui.map.SetActive(false);
                }
                GameConstants.constants.HighQualitySetting();
                if (Application.loadedLevelName == "1")
                {
                    GameConstants.completed_first_2_levels_without_losing = true;
                }
                else
                {
                    GameConstants.completed_first_2_levels_without_losing = false;
                }

                if (FindObjectOfType<PromoImageHead>() != null)
                {
                    FindObjectOfType<PromoImageHead>().gameObject.SetActive(false);
                }
                // Coins and stars from health left: 4 or 3 give 200 coins and 4 stars, 2 gives 100
                // coins and 3 stars, 1 gives 50 coins and 2 stars, and anything else gives no
                // coins and 0 stars.
                int stars = 0;
                if (currentDamage == 4)
                {
                    GameConstants.Coins += 200;
                    stars = 4;
                }
                if (currentDamage == 3)
                {
                    GameConstants.Coins += 200;
                    stars = 4;
                }

                else if (currentDamage == 2)
                {
                    GameConstants.Coins += 100;

                    stars = 3;
                }
                else if (currentDamage == 1)
                {
                    GameConstants.Coins += 50;

                    stars = 2;
                }
                starsCount = stars;
                UIManager.ui.bGameWon = true;

                // Stars are kept under Level plus the level's number, found as nextLevelName - 1,
                // and are only ever raised. For example, nextLevelName 66 with 3 stars writes
                // Level65 = 3 unless it already holds 3 or more. Chapter-end levels with no next
                // number write a fixed key outright instead.
                if (GameConstants.constants.currentMode == GameConstants.Modes.Licence_test)
                {
                    // Licence test: with nextLevelName 141 and level scene 20, Level20 is set to
                    // this run's stars and Level141 is unlocked. With no next level, scene 160
                    // writes Level160.
                    if (nextLevelName == 141)
                    {
                        if (SceneManager.GetSceneAt(1).name == "20")
                        {
                            PlayerPrefs.SetInt("Level20", stars);
                            if (PlayerPrefs.GetInt("Level" + 141) < 1)
                            {
                                PlayerPrefs.SetInt("Level" + 141, 1);
                            }
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                            {
                                PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                            }
                        }
                    }
                    else if (nextLevelName == 0)
                    {
                        if (SceneManager.GetSceneAt(1).name == "160")
                        {
                            PlayerPrefs.SetInt("Level160", stars);
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                            {
                                PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                            }
                        }
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)
                {
                    // Parking garage mirrors this: next level 161 after scene 40 writes Level40
                    // and unlocks Level161, and no next level with scene 180 writes Level180.
                    if (nextLevelName == 161)
                    {
                        if (SceneManager.GetSceneAt(1).name == "40")
                        {
                            PlayerPrefs.SetInt("Level40", stars);
                            if (PlayerPrefs.GetInt("Level" + 161) < 1)
                            {
                                PlayerPrefs.SetInt("Level" + 161, 1);
                            }
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                            {
                                PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                            }
                        }
                    }
                    else if (nextLevelName == 0)
                    {
                        if (SceneManager.GetSceneAt(1).name == "180")
                        {
                            PlayerPrefs.SetInt("Level180", stars);
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                            {
                                PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                            }
                        }
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Car_test)
                {
                    // Car test with no next level: if the first loaded scene is 60, Level60 is
                    // written and Level181 unlocked; if scene index 1 is 200, Level200 is written.
                    if (nextLevelName == 0)
                    {
                        if (SceneManager.GetSceneAt(0).name == "60")
                        {
                            PlayerPrefs.SetInt("Level60", stars);
                            if (PlayerPrefs.GetInt("Level" + 181) < 1)
                            {
                                PlayerPrefs.SetInt("Level" + 181, 1);
                            }
                        }
                        else if (SceneManager.GetSceneAt(1).name == "200")
                        {
                            PlayerPrefs.SetInt("Level200", stars);
                        }
                        else
                        {
                            if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                            {
                                PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                            }
                        }
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.City_test)
                {
                    // City, rain, snow, road signs and the newer cities write a fixed final key
                    // when there is no next level: Level80, 100, 120, 140, 220, 240 or 260.
                    if (nextLevelName == 0)
                    {

                        PlayerPrefs.SetInt("Level80", stars);

                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Rain)
                {
                    if (nextLevelName == 0)
                    {
                        PlayerPrefs.SetInt("Level100", stars);
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Snow)
                {
                    if (nextLevelName == 0)
                    {
                        PlayerPrefs.SetInt("Level120", stars);
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs)
                {
                    if (nextLevelName == 0)
                    {
                        PlayerPrefs.SetInt("Level140", stars);
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City1)
                {
                    if (nextLevelName == 0)
                    {
                        PlayerPrefs.SetInt("Level220", stars);
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City2)
                {
                    if (nextLevelName == 0)
                    {
                        PlayerPrefs.SetInt("Level240", stars);
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City3)
                {
                    if (nextLevelName == 0)
                    {
                        PlayerPrefs.SetInt("Level260", stars);
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("Level" + (nextLevelName - 1)) < stars)
                        {
                            PlayerPrefs.SetInt("Level" + (nextLevelName - 1), stars);
                        }
                    }
                }
                else
                {
                    // Modes without their own branch key the stars by the loaded scene's name.
                    if (PlayerPrefs.GetInt("Level" + Application.loadedLevelName) < stars)
                    {
                        PlayerPrefs.SetInt("Level" + Application.loadedLevelName, stars);
                    }
                }
                // Totals are recomputed and saved, cars whose star thresholds are met are
                // unlocked, and the next level is unlocked at 1 if it had 0, all before
                // PlayerPrefs.Save writes them out.
                GameConstants.totalStars = totalstarsachieved();
                GameConstants.constants.SaveStars();
                SaveUnlockedCars();
                if (PlayerPrefs.GetInt("Level" + nextLevelName) == 0)
                {
                    PlayerPrefs.SetInt("Level" + nextLevelName, 1);
                }

                PlayerPrefs.Save();
                // Needs a LevelEnd in the loaded scenes; its star counter shows the all-modes
                // total.
                FindObjectOfType<LevelEnd>().starCount.text = GameConstants.allStarsInTotal().ToString();
                UIManager.ui.HideNotificationPanel();
                Dictionary<string, string> winAnalytics = new Dictionary<string, string>();
                winAnalytics.Add("Vehicle ", FindObjectOfType<Cars>().carName.ToString());
                // The win camera view also checks CarCameras.isBackCam on the main camera. Counter
                // 0 reports third person with the back camera and reverse without it; 3 is
                // reported only when isBackCam is true, and 4 only when it is false.
                if (GameConstants.camCounter == 1)
                {
                    winAnalytics.Add("Camera view ", "Dash view");
                }
                else if (GameConstants.camCounter == 2)
                {
                    winAnalytics.Add("Camera view ", "Bonnet view");
                }
                else if (GameConstants.camCounter == 3 && Camera.main.GetComponent<CarCameras>().isBackCam)
                {
                    winAnalytics.Add("Camera view ", "Third person view");
                }
                else if (GameConstants.camCounter == 4 && !Camera.main.GetComponent<CarCameras>().isBackCam)
                {
                    winAnalytics.Add("Camera view ", "Reverse view");
                }
                else if (GameConstants.camCounter == 0 && Camera.main.GetComponent<CarCameras>().isBackCam)
                {
                    winAnalytics.Add("Camera view ", "Third person view");
                }
                else if (GameConstants.camCounter == 0 && !Camera.main.GetComponent<CarCameras>().isBackCam)
                {
                    winAnalytics.Add("Camera view ", "Reverse view");
                }
                // Tick and the end panel use stars - 1, so 4 stars report 3 and a zero-star win
                // reports -1.
                winAnalytics.Add("Tick", (stars - 1).ToString());
                if (GameConstants.curentmode == "PG - ")
                {
                    FlurryHelper.LogEvent("MP - Win Level " + levelname, winAnalytics);
                }
                else
                {
                    FlurryHelper.LogEvent(GameConstants.curentmode + "Win Level " + levelname, winAnalytics);
                }

                if (YoYocaching.yoyoLoaded)
                {
                    UIManager.ui.Yoyo.SetActive(true);
                }
                UIManager.ui.UpdateStars(stars - 1);
                UIManager.ui.HideOnScreenUI();
                if (AdsCustom.ads != null)
                {
                    AdsCustom.ads.ShowBanner();
                }
                // Status buckets are stored exactly as in the lose path; here the label must parse
                // as an integer.
                int levelNumber = Convert.ToInt32(levelname);
                if (GameConstants.constants.currentMode == GameConstants.Modes.Licence_test)
                {
                    if (levelNumber < 10)
                    {
                        PlayerPrefs.SetInt("status", 0);
                    }
                    if (levelNumber >= 10 && levelNumber <= 19)
                    {
                        PlayerPrefs.SetInt("status", 1);
                    }
                    if (levelNumber >= 20 && levelNumber <= 29)
                    {
                        PlayerPrefs.SetInt("status", 2);
                    }
                    if (levelNumber >= 30)
                    {
                        PlayerPrefs.SetInt("status", 3);
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)
                {
                    if (levelNumber < 10)
                    {
                        PlayerPrefs.SetInt("status2", 0);
                    }
                    if (levelNumber >= 10 && levelNumber <= 19)
                    {
                        PlayerPrefs.SetInt("status2", 1);
                    }
                    if (levelNumber >= 20 && levelNumber <= 29)
                    {
                        PlayerPrefs.SetInt("status2", 2);
                    }
                    if (levelNumber >= 30)
                    {
                        PlayerPrefs.SetInt("status2", 3);
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Car_test)
                {
                    if (levelNumber < 10)
                    {
                        PlayerPrefs.SetInt("status3", 0);
                    }
                    if (levelNumber >= 10 && levelNumber <= 19)
                    {
                        PlayerPrefs.SetInt("status3", 1);
                    }
                    if (levelNumber >= 20 && levelNumber <= 29)
                    {
                        PlayerPrefs.SetInt("status3", 2);
                    }
                    if (levelNumber >= 30)
                    {
                        PlayerPrefs.SetInt("status3", 3);
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.City_test)
                {
                    if (levelNumber < 10)
                    {
                        PlayerPrefs.SetInt("status4", 0);
                    }
                    else if (levelNumber >= 10 && levelNumber <= 19)
                    {
                        PlayerPrefs.SetInt("status4", 1);
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Rain)
                {
                    if (levelNumber < 10)
                    {
                        PlayerPrefs.SetInt("status6", 0);
                    }
                    else if (levelNumber >= 10 && levelNumber <= 19)
                    {
                        PlayerPrefs.SetInt("status6", 1);
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.Snow)
                {
                    if (levelNumber < 10)
                    {
                        PlayerPrefs.SetInt("status5", 0);
                    }
                    else if (levelNumber >= 10 && levelNumber <= 19)
                    {
                        PlayerPrefs.SetInt("status5", 1);
                    }
                } else if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs)
                {
                    if (levelNumber < 10)
                    {
                        PlayerPrefs.SetInt("status7", 0);
                    }
                    else if (levelNumber >= 10 && levelNumber <= 19)
                    {
                        PlayerPrefs.SetInt("status7", 1);
                    }
                } else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City1)
                {
                    if (levelNumber < 210)
                    {
                        PlayerPrefs.SetInt("status8", 0);
                    }
                    else if (levelNumber >= 210 && levelNumber <= 219)
                    {
                        PlayerPrefs.SetInt("status8", 1);
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City2)
                {
                    if (levelNumber < 230)
                    {
                        PlayerPrefs.SetInt("status9", 0);
                    }
                    else if (levelNumber >= 230 && levelNumber <= 239)
                    {
                        PlayerPrefs.SetInt("status9", 1);
                    }
                }
                else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City3)
                {
                    if (levelNumber < 250)
                    {
                        PlayerPrefs.SetInt("status10", 0);
                    }
                    else if (levelNumber >= 250 && levelNumber <= 259)
                    {
                        PlayerPrefs.SetInt("status10", 1);
                    }
                }

                // Same interstitial gate as after a loss.
                if (GameConstants.constants.adCanBeShowed)
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        Debug.Log("Timer exceed");
                        Debug.Log("timer reset");
                        GameConstants.constants.adCanBeShowed = false;
                        GameConstants.constants.adCanBeRequested = true;
                        GameConstants.constants.splitTime = Time.time;

                        if (AdsCustom.ads != null)
                        {
                            AdsCustom.ads.ShowInterstitialAD();
                        }
                        StartCoroutine(YoyoImageCache.yoyo.Start());
                        GameConstants.gamesPlayed = 0;
                    }
                }
                else
                {
                    Debug.Log("Timer less");
                }
                GameConstants.playedFirstLevel = true;
                // Rate-us prompts and unlock checks run, the win achievements follow 2 seconds
                // later, and OTHER ends this case.
                rateuscount.ShowRateUsPopUps();
                CarAndLevelUnlockManager.instance.CheckIfLevelIsAlreadyUnlocked();
                CarAndLevelUnlockManager.instance.CheckIfCarIsAlreadyUnlocked();

                Invoke("LevelWinAchievements", 2.0f);
                currentGameState = AllGameStates.OTHER;
                break;

            case AllGameStates.REVIVE:
                {
                    // Holds the revive offer. Each frame it sets the lose-screen texts on children
                    // 0, 1 and 3 of LevelEnd.loseScreen, keeps time at normal speed and raises
                    // drag toward 250 at 100 per second. After 3 seconds it turns isReviveOn off
                    // and goes back to GAMELOSE, which then finishes the loss.
                    Time.timeScale = 1;
                    if (ignoredRule)
                    {
                        LevelEnd end = FindObjectOfType<LevelEnd>();
                        if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs && end != null)
                        {
                            end.loseScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "RETRY!";
                            end.loseScreen.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().text = "FOLLOW THE RULES!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().rectTransform.localScale = new Vector2(0.8f, 0.8f);
                        }
                        else if (end != null)
                        {
                            end.loseScreen.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                            end.loseScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "CRASHED!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().text = "TOO MANY ACCIDENTS!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().rectTransform.localScale = new Vector2(0.8f, 0.8f);
                        }
                    }
                    else
                    {
                        LevelEnd end = FindObjectOfType<LevelEnd>();
                        if (end != null)
                        {
                            end.loseScreen.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                            end.loseScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "CRASHED!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().text = "TOO MANY ACCIDENTS!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().rectTransform.localScale = new Vector2(0.8f, 0.8f);
                        }
                    }

                    if (myCarRigidbody.drag < 250)
                    {
                        myCarRigidbody.drag += Time.deltaTime * 100;
                        myCarRigidbody.angularDrag += Time.deltaTime * 100;
                    }

                    Time.timeScale = 1;

                    if (Time.timeSinceLevelLoad > reviveStartTimer + 3 && isReviveOn)
                    {
                        isReviveOn = false;
                        currentGameState = AllGameStates.GAMELOSE;
                    }
                }
                break;
            // After the result, while drag is below 250, the car is slowed by adding 100 per
            // second to drag and angular drag; from 0 this takes 2.5 seconds, after which nothing
            // more runs here. Meanwhile the Android Yoyo button is moved to x -615 and the
            // lose-screen texts are set, with the crash texts written only while the feedback
            // panel is hidden.
            case AllGameStates.OTHER:
                if (myCarRigidbody.drag < 250)
                {
                    if (GameConstants.isAndroidPhone)
                    {
                        UIManager.ui.Yoyo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-615, UIManager.ui.Yoyo.GetComponent<RectTransform>().anchoredPosition.y);
                    }
                    if (ignoredRule)
                    {
                        LevelEnd end = FindObjectOfType<LevelEnd>();
                        if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs)
                        {
                            end.loseScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "RETRY!";
                            end.loseScreen.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().text = "FOLLOW THE RULES!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().rectTransform.localScale = new Vector2(0.8f, 0.8f);
                        }
                        else
                        {
                            end.loseScreen.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                            end.loseScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "CRASHED!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().text = "TOO MANY ACCIDENTS!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().rectTransform.localScale = new Vector2(0.8f, 0.8f);

                        }
                    }
                    else
                    {
                        LevelEnd end = FindObjectOfType<LevelEnd>();
                        if (!UIManager.ui.feedBackPanel.activeSelf)
                        {
                            end.loseScreen.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                            end.loseScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "CRASHED!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().text = "TOO MANY ACCIDENTS!";
                            end.loseScreen.transform.GetChild(3).GetComponent<UnityEngine.UI.Text>().rectTransform.localScale = new Vector2(0.8f, 0.8f);

                        }

                    }
                    myCarRigidbody.drag += Time.deltaTime * 100;
                    myCarRigidbody.angularDrag += Time.deltaTime * 100;
                }
                break;
        }
    }

    /// <summary>
    /// Counts under achievementcount, a key separate from the AchivementCount key used by the
    /// unlock blocks, and returns a Properties: entry with the new total. For example, a stored 4
    /// becomes 5 and the entry holds 5.
    /// </summary>
    public Dictionary<string, string> achievementcount()
    {
        PlayerPrefs.SetInt("achievementcount", PlayerPrefs.GetInt("achievementcount") + 1);

        Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
        achievementFlurryParams.Add("Properties:", PlayerPrefs.GetInt("achievementcount").ToString());
        return achievementFlurryParams;
    }

    /// <summary>
    /// Unity calls this on both pause and resume; either way the accelerator input is released.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (UIManager.ui != null)
            UIManager.ui.Accelerator(0);
    }
	/// <summary>
	/// Buckets a star count for analytics: 0, then 1-3, 4-6, 7-9, 10-15, and steps of five up to
	/// 40. Anything above 40, or negative, is 40+. For example, 12 gives 10 - 15.
	/// </summary>
	string GetCollectedStarsRange(int tempCollectedStars)
	{
		if(tempCollectedStars==0)
		{
			return "0";
		}
		else if(tempCollectedStars>=1 && tempCollectedStars<=3)
		{
			return "1 - 3";
		}
		else if(tempCollectedStars>=4 && tempCollectedStars<=6)
		{
			return "4 - 6";
		}
		else if(tempCollectedStars>=7 && tempCollectedStars<=9)
		{
			return "7 - 9";
		}
		else if(tempCollectedStars>=10 && tempCollectedStars<=15)
		{
			return "10 - 15";
		}
        else if (tempCollectedStars >= 16 && tempCollectedStars <= 20)
        {
            return "16 - 20";
        }
        else if (tempCollectedStars >= 21 && tempCollectedStars <= 25)
        {
            return "21 - 25";
        }
        else if (tempCollectedStars >= 26 && tempCollectedStars <= 30)
        {
            return "26 - 30";
        }
        else if (tempCollectedStars >= 31 && tempCollectedStars <= 35)
        {
            return "31 - 35";
        }
        else if (tempCollectedStars >= 36 && tempCollectedStars <= 40)
        {
            return "36 - 40";
        }
        else 
        {
            return "40+";
        }
    }

    /// <summary>
    /// Invoked 2 seconds after a win. Each check grants its achievement once, marked by a
    /// PlayerPrefs key of the same name. The checks are: label 1, exactly 3 health left, label 180,
    /// 40, 50 and 200 total stars, 20 and 40 levels completed, and any car other than index 0.
    /// </summary>
    void LevelWinAchievements()
    {
        _achievements();
        if (levelname == "1")
        {
            if (!PlayerPrefs.HasKey(GameConstants.NOVICE_DRIVER))
            {
                PlayGameServices.unlockAchievement(GameConstants.NOVICE_DRIVER, true);
                PlayerPrefs.SetInt(GameConstants.NOVICE_DRIVER, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if (currentDamage == 3)
        {
            if (!PlayerPrefs.HasKey(GameConstants.THE_PERFECTIONISRT))
            {
                PlayGameServices.unlockAchievement(GameConstants.THE_PERFECTIONISRT, true);
                PlayerPrefs.SetInt(GameConstants.THE_PERFECTIONISRT, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if (levelname == "180")
        {
            if (!PlayerPrefs.HasKey(GameConstants.PARKING_PRO))
            {
                PlayGameServices.unlockAchievement(GameConstants.PARKING_PRO, true);
                PlayerPrefs.SetInt(GameConstants.PARKING_PRO, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if ((GameConstants.allStarsInTotal() >= 40))
        {
            if (!PlayerPrefs.HasKey(GameConstants.MALL_QUEST))
            {
                PlayGameServices.unlockAchievement(GameConstants.MALL_QUEST, true);
                PlayerPrefs.SetInt(GameConstants.MALL_QUEST, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if ((GameConstants.allStarsInTotal() >= 50))
        {
            if (!PlayerPrefs.HasKey(GameConstants.MACHINE_FREAK))
            {
                PlayGameServices.unlockAchievement(GameConstants.MACHINE_FREAK, true);
                PlayerPrefs.SetInt(GameConstants.MACHINE_FREAK, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if ((GameConstants.allStarsInTotal() >= 200))
        {
            if (!PlayerPrefs.HasKey(GameConstants.CAR_FANATIC))
            {
                PlayGameServices.unlockAchievement(GameConstants.CAR_FANATIC, true);
                PlayerPrefs.SetInt(GameConstants.CAR_FANATIC, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if ((GameConstants.levelsCompleted() >= 20))
        {
            if (!PlayerPrefs.HasKey(GameConstants.PARKING_SENSATION))
            {
                PlayGameServices.unlockAchievement(GameConstants.PARKING_SENSATION, true);
                PlayerPrefs.SetInt(GameConstants.PARKING_SENSATION, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if ((GameConstants.levelsCompleted() >= 40))
        {
            if (!PlayerPrefs.HasKey(GameConstants.DYNAMIC_DRIVER))
            {
                PlayGameServices.unlockAchievement(GameConstants.DYNAMIC_DRIVER, true);
                PlayerPrefs.SetInt(GameConstants.DYNAMIC_DRIVER, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
        if ((PlayerPrefs.GetInt("Car") != 0))
        {
            if (!PlayerPrefs.HasKey(GameConstants.FLAUNT_IT))
            {
                PlayGameServices.unlockAchievement(GameConstants.FLAUNT_IT, true);
                PlayerPrefs.SetInt(GameConstants.FLAUNT_IT, 1);
                PlayerPrefs.SetInt("AchivementCount", PlayerPrefs.GetInt("AchivementCount", 0) + 1);
                PlayerPrefs.Save();

                Dictionary<string, string> achievementFlurryParams = new Dictionary<string, string>();
                achievementFlurryParams.Add("Properties", PlayerPrefs.GetInt("AchivementCount", 0).ToString());
                FlurryAnalytics.logEvent("Achievent Unlocked", achievementFlurryParams);
            }
        }
    }

    /// <summary>
    /// Called with a parking index, an optional message and whether the spot is a checkpoint; it
    /// acts only during INGAME. A normal spot counts only when the car moves slower than 0.2 units
    /// per second, while a checkpoint counts at any speed. A spot is cleared (its MainParker
    /// disabled) only if it is index 0 or the spot before it is already cleared, so spots complete
    /// strictly in order.
    /// </summary>
    public void Parked(int parkingNumber, string message, bool isCheckpoint)
    {
        bool allParked = true;
        if (currentGameState == AllGameStates.INGAME)
        {
            if ((myCarRigidbody.velocity.magnitude < 0.2f) && (!isCheckpoint))
            {
                // Example with three spots: calling Parked(1) before spot 0 is cleared leaves spot
                // 1 enabled, so the advance below is skipped and only the message is shown.
                if (parkingNumber == 0)
                {
                    allParkings[parkingNumber].enabled = false;
                    UIManager.ui.ShowGoodText();
                }
                else if (!allParkings[parkingNumber - 1].enabled)
                {
                    allParkings[parkingNumber].enabled = false;
                    UIManager.ui.ShowGoodText();
                }
                // A non-empty message is shown even when the spot was reached out of order.
                if (message != string.Empty)
                {
                    UIManager.ui.ShowNotificationPanel(message, true);
                }
                // Advances when this spot is now cleared, is not the last one, and the next is
                // still pending. The arrow moves 5 units above the next spot, that spot is
                // activated and becomes currentParkingspot, and the cleared spot's object is
                // hidden.
                if ((parkingNumber < allParkings.Length - 1) && !allParkings[parkingNumber].enabled
                     && (allParkings[parkingNumber + 1].enabled))
                {
                    if (arrow != null)
                    {

                        arrow.position = new Vector3(allParkings[parkingNumber + 1].transform.position.x, allParkings[parkingNumber + 1].transform.position.y + 5, allParkings[parkingNumber + 1].transform.position.z);
                    }
                    allParkings[parkingNumber + 1].gameObject.SetActive(true);
                    currentParkingspot = allParkings[parkingNumber + 1].gameObject;
                    // Time trials report the new clear count. Spots flagged showReversePointer
                    // send the compass pointer to their refrence_for_compass, or to the spot
                    // itself when that reference is missing.
                    if (isTimetrial)
                    {
                        tt.carchanging(successCount += 1);
                    }
                    temp_ref_obj = allParkings[parkingNumber + 1].GetComponent<MainParker>().refrence_for_compass;
                    if (allParkings[parkingNumber + 1].GetComponent<MainParker>().showReversePointer)
                    {
                        if (temp_ref_obj != null)
                        {
                            _displayPointer(temp_ref_obj.transform);
                        }
                        else
                        {
                            Debug.Log("No tranform object has been found for compass");
                            _displayPointer(allParkings[parkingNumber + 1].gameObject.transform);
                        }

                    }

                    if (parkingNumber != allParkings.Length)
                    {
                        allParkings[parkingNumber].gameObject.SetActive(false);
                    }
                }
            }
            else if (isCheckpoint)
            {
                // Checkpoints clear and advance the same way, without the speed test, the
                // time-trial report or the pointer.
                if (parkingNumber == 0)
                {
                    allParkings[parkingNumber].enabled = false;
                    UIManager.ui.ShowGoodText();
                }
                else if (!allParkings[parkingNumber - 1].enabled)
                {
                    allParkings[parkingNumber].enabled = false;
                    UIManager.ui.ShowGoodText();
                }
                if (message != string.Empty)
                {
                    UIManager.ui.ShowNotificationPanel(message, true);
                }
                if ((parkingNumber < allParkings.Length - 1) && !allParkings[parkingNumber].enabled
                     && (allParkings[parkingNumber + 1].enabled))
                {
                    if (arrow != null)
                    {

                        arrow.position = new Vector3(allParkings[parkingNumber + 1].transform.position.x, allParkings[parkingNumber + 1].transform.position.y + 5, allParkings[parkingNumber + 1].transform.position.z);
                    }
                    allParkings[parkingNumber + 1].gameObject.SetActive(true);
                    currentParkingspot = allParkings[parkingNumber + 1].gameObject;
                    if (parkingNumber != allParkings.Length)
                    {
                        allParkings[parkingNumber].gameObject.SetActive(false);
                    }
                }
            }
            // The level is won once no MainParker in allParkings is enabled. The last spot never
            // advances, so clearing it is what completes the set.
            for (int i = 0; i < allParkings.Length; i++)
            {
                if (allParkings[i].enabled)
                {
                    allParked = false;
                }
            }
            if (allParked)
            {
                UIManager.ui.HideGoodText();
                GameData.levelWon = true;
                currentGameState = AllGameStates.GAMEWIN;
                UIManager.ui.levelEndPanel.SetActive(true);
                levelEnd = true;
            }
        }
    }

    /// <summary>
    /// Adds the frame's scaled delta to timer and derives the whole seconds left, truncating:
    /// maxTimeInSeconds 120 and timer 45.7 give 75. It is only called from INGAME, so the clock
    /// stops in every other state.
    /// </summary>
    void settimer()
    {
        timer = timer + Time.deltaTime;
        timeRemaining = (maxTimeInSeconds - (int)timer);
    }

    /// <summary>
    /// The first completion of the road-signs final level (no next level) only records 140complete.
    /// The first completion of scene 40 records completegame, sets UIManager.ui.Licence_condition
    /// text and sets status to 0. In those cases nothing loads; every other call, including
    /// repeats, goes to Next.
    /// </summary>
    public void gamecomplete()
    {
        int starcountCity = GameConstants.baseStars();
        int starcountTest = GameConstants.testStars();
        int starCountCar = GameConstants.carTestStars();
        int starCount = GameConstants.allStars();
        if ((nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs) && !PlayerPrefs.HasKey("140complete"))
        {
            PlayerPrefs.SetInt("140complete", 1);
        }
        else if ((Application.loadedLevelName == "40") && (!PlayerPrefs.HasKey("completegame")))
        {
            PlayerPrefs.SetInt("completegame", 1);
            UIManager.ui.Licence_condition.text = "YOU PASS THE PARKING GARAGE CHALLENGE.";
            PlayerPrefs.SetInt("status", 0);
        }
        else
        {
            Next();
        }
    }

    /// <summary>
    /// Unlocks the next level with 1 star if it has less, shows the Loading scene additively and
    /// starts the delayed scene switch.
    /// </summary>
    public void Next()
    {
        if (PlayerPrefs.GetInt("Level" + nextLevelName, 0) < 1)
        {
            PlayerPrefs.SetInt("Level" + nextLevelName, 1);
        }
        Application.LoadLevelAdditive("Loading");
        StartCoroutine(StartLevelDelayed());
    }

    public void ReloadAssetBundles()
    {
    }

    /// <summary>
    /// Waits 0.01 seconds, then chooses the scenes for nextLevelName. Chapter ends (label 40 in
    /// licence and parking, 60 or 40 in car test, or no next level in the city and newer modes)
    /// return to scene 0 with Garage added and MODE_SELECT set. Otherwise it starts loading the
    /// mode's base scene asynchronously and adds the numbered level scene, whose name Awake can
    /// parse as the level number.
    /// </summary>
    IEnumerator StartLevelDelayed()
    {
        yield return new WaitForSeconds(0.01f);

        if ((levelname == "40" && GameConstants.constants.currentMode == GameConstants.Modes.Licence_test) || ((levelname == "60") && (GameConstants.constants.currentMode == GameConstants.Modes.Car_test) || (levelname == "40") && (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)))
        {
            GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
            print("next from here");
            Application.LoadLevel(0);
            Application.LoadLevelAdditive("Garage");
        }
        else if (((nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.City_test)) ||
            ((nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.Rain)) ||
            (nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.Snow) ||
            (nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs) ||
            ((levelname == "40") && (GameConstants.constants.currentMode == GameConstants.Modes.Licence_test)) ||
             ((levelname == "40") && (GameConstants.constants.currentMode == GameConstants.Modes.Car_test)) ||
            ((levelname == "40") && (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)) ||
             ((nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.New_City1)) ||
            ((nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.New_City2)) ||
            ((nextLevelName == 0) && (GameConstants.constants.currentMode == GameConstants.Modes.New_City3))
            )
        {
            GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
            Application.LoadLevel(0);
            Application.LoadLevelAdditive("Garage");
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.City_test)
        {
            // City levels pick the day or night base by GameConstants.isNight and set modePage to
            // 1. Rain and snow have their own day and night bases, and road signs load roadsigns
            // either way.
            if (!GameConstants.constants.isNight(nextLevelName))
            {
                Application.LoadLevelAsync("cityday");
            }
            else
            {
                Application.LoadLevelAsync("citynight");
            }
            PlayerPrefs.SetInt("modePage", 1);
            Application.LoadLevelAdditive(nextLevelName.ToString());
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Rain)
        {
            if (!GameConstants.constants.isNight(nextLevelName))
            {
                Application.LoadLevelAsync("citydayrain");
            }
            else
            {
                Application.LoadLevelAsync("citynightrain");
            }
            Application.LoadLevelAdditive(nextLevelName.ToString());
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Snow)
        {
            if (!GameConstants.constants.isNight(nextLevelName))
            {
                Application.LoadLevelAsync("citysnowday");
            }
            else
            {
                Application.LoadLevelAsync("citysnownight");
            }
            Application.LoadLevelAdditive(nextLevelName.ToString());
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs)
        {
            if (!GameConstants.constants.isNight(nextLevelName))
            {
                Application.LoadLevelAsync("roadsigns");
            }
            else
            {
                Application.LoadLevelAsync("roadsigns");
            }
            Application.LoadLevelAdditive(nextLevelName.ToString());
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Licence_test)
        {
            // Licence test bases come from patternNumber 1 to 5 (license1 to license5); any other
            // pattern loads no base scene.
            if (nextLevelName == 0)
            {
                Application.LoadLevel(0);
            }
            if (GameConstants.constants.patternNumber(nextLevelName) == 1)
            {
                Application.LoadLevelAsync("license1");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 2)
            {
                Application.LoadLevelAsync("license2");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 3)
            {
                Application.LoadLevelAsync("license3");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 4)
            {
                Application.LoadLevelAsync("license4");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 5)
            {
                Application.LoadLevelAsync("license5");
            }
            Application.LoadLevelAdditive(nextLevelName.ToString());
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage)
        {
            // Parking garage returns to scene 0 when there is no next level. Pattern 6 uses
            // basement2, and every other pattern uses basement.
            if (nextLevelName == 0)
            {
                print("home from parking garage");
                Application.LoadLevel(0);
                yield break;
            }
            if (GameConstants.constants.patternNumber(nextLevelName) == 0)
            {
                Application.LoadLevelAsync("basement");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 6)
            {
                Application.LoadLevelAsync("basement2");
            }
            else
            {
                Application.LoadLevelAsync("basement");
            }
            if (nextLevelName != 0)
            {
                Application.LoadLevelAdditive(nextLevelName.ToString());
            }
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.Car_test)
        {
            // Car test with no next level returns to scene 0. Next level 60 loads build index 60
            // directly, without the additive level. Otherwise patterns 0 to 6 choose basement,
            // license1 to license5, or basement2.
            if (nextLevelName == 0)
            {
                Application.LoadLevel(0);
                yield break;
            }

            if (nextLevelName == 60)
            {
                Application.LoadLevel(60);
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 0)
            {
                Application.LoadLevelAsync("basement");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 1)
            {
                Application.LoadLevelAsync("license1");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 2)
            {
                Application.LoadLevelAsync("license2");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 3)
            {
                Application.LoadLevelAsync("license3");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 4)
            {
                Application.LoadLevelAsync("license4");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 5)
            {
                Application.LoadLevelAsync("license5");
            }
            else if (GameConstants.constants.patternNumber(nextLevelName) == 6)
            {
                Application.LoadLevelAsync("basement2");
            }
            if (nextLevelName != 60)
            {
                Application.LoadLevelAdditive(nextLevelName.ToString());
            }
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City1)
        {
            // The newer cities look up their base scene in a per-city table at nextLevelName minus
            // the city's base (200, 220 or 240) minus 1. For example, nextLevelName 205 in
            // New_City1 reads newCity1MainScenes[4].
            print("here " + GameConstants.constants.GetMainSceneFromLevelNumber(GameConstants.newCity1MainScenes[Convert.ToInt16(gameManager.nextLevelName - 200 - 1)]));
            if (nextLevelName == 0)
            {
                Application.LoadLevel(0);
            }
            else
            {
                Application.LoadLevelAsync(GameConstants.constants.GetMainSceneFromLevelNumber(GameConstants.newCity1MainScenes[Convert.ToInt16(gameManager.nextLevelName - 200 - 1)]));
                Application.LoadLevelAdditive(gameManager.nextLevelName.ToString());
            }
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City2)
        {
            if (nextLevelName == 0)
            {
                Application.LoadLevel(0);
            }
            else
            {
                Application.LoadLevelAsync(GameConstants.constants.GetMainSceneFromLevelNumber(GameConstants.newCity6MainScenes[Convert.ToInt16(gameManager.nextLevelName - 220 - 1)]));
                Application.LoadLevelAdditive(gameManager.nextLevelName.ToString());
            }
        }
        else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City3)
        {
            if (nextLevelName == 0)
            {
                Application.LoadLevel(0);
            }
            else
            {
                Application.LoadLevelAsync(GameConstants.constants.GetMainSceneFromLevelNumber(GameConstants.newCity4MainScenes[Convert.ToInt16(gameManager.nextLevelName - 240 - 1)]));
                Application.LoadLevelAdditive(gameManager.nextLevelName.ToString());
            }
            yield return null;
        }
        else
        {
            // Any other mode loads the numbered scene itself as the new level.
            Application.LoadLevelAsync(nextLevelName.ToString());
        }
    }

    IEnumerator StartLevelDelayed1()
    {
        yield return new WaitForSeconds(1f);
        Application.LoadLevelAdditive(gameManager.nextLevelName);
    }

    /// <summary>
    /// Records Time Up as the lose reason and opens the end panel; it does not change
    /// currentGameState.
    /// </summary>
    public void TimeUp()
    {
        GameData.reasonToLose = "Time Up";
        UIManager.ui.levelEndPanel.SetActive(true);
        levelEnd = true;
    }
    GameObject temp_ref_obj;
    /// <summary>
    /// Sends EnablePointer with the target transform to the spawned car, or, when manualSelect is
    /// set, to carsContainer.allCars[carCounter]. SendMessage with default options logs an error if
    /// no component there has that method.
    /// </summary>
    public void _displayPointer(Transform obj)
    {
        Debug.Log("it came to display");
        if (!manualSelect)
        {
            myCarObject.SendMessage("EnablePointer", obj);
        }
        else
        {
            carsContainer.allCars[carCounter].SendMessage("EnablePointer", obj);
        }
    }

    public void _achievements()
    {
    }

    /// <summary>
    /// Sets car1 to car15 to 1 for each threshold from unlock_car_2 to unlock_car_16 that the
    /// all-modes star total meets. Each check stands alone and none clears a flag, so unlocks
    /// persist once reached; everything is saved at the end.
    /// </summary>
    public void SaveUnlockedCars()
    {
        int currentstars = GameConstants.allStarsInTotal();
        if (currentstars >= GameConstants.unlock_car_2)
        {
            PlayerPrefs.SetInt("car1", 1);
        }
        if (currentstars >= GameConstants.unlock_car_3)
        {
            PlayerPrefs.SetInt("car2", 1);
        }
        if (currentstars >= GameConstants.unlock_car_4)
        {
            PlayerPrefs.SetInt("car3", 1);
        }
        if (currentstars >= GameConstants.unlock_car_5)
        {
            PlayerPrefs.SetInt("car4", 1);
        }
        if (currentstars >= GameConstants.unlock_car_6)
        {
            PlayerPrefs.SetInt("car5", 1);
        }
        if (currentstars >= GameConstants.unlock_car_7)
        {
            PlayerPrefs.SetInt("car6", 1);
        }
        if (currentstars >= GameConstants.unlock_car_8)
        {
            PlayerPrefs.SetInt("car7", 1);
        }
        if (currentstars >= GameConstants.unlock_car_9)
        {
            PlayerPrefs.SetInt("car8", 1);
        }
        if (currentstars >= GameConstants.unlock_car_10)
        {
            PlayerPrefs.SetInt("car9", 1);
        }
        if (currentstars >= GameConstants.unlock_car_11)
        {
            PlayerPrefs.SetInt("car10", 1);
        }
        if (currentstars >= GameConstants.unlock_car_12)
        {
            PlayerPrefs.SetInt("car11", 1);
        }
        if (currentstars >= GameConstants.unlock_car_13)
        {
            PlayerPrefs.SetInt("car12", 1);
        }
        if (currentstars >= GameConstants.unlock_car_14)
        {
            PlayerPrefs.SetInt("car13", 1);
        }
        if (currentstars >= GameConstants.unlock_car_15)
        {
            PlayerPrefs.SetInt("car14", 1);
        }
        if (currentstars >= GameConstants.unlock_car_16)
        {
            PlayerPrefs.SetInt("car15", 1);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Forwards the pedal value to the car. With carNumber 6, a second CarAccelForward call follows
    /// with 5.4 times the value; for example, 1 is sent and then 5.4.
    /// </summary>
    public void Accelerate(float value)
    {
        myCar.CarAccelForward(value);

        print(carNumber);
        if (carNumber == 6)
        {
            print("Here");
            myCar.CarAccelForward(value * 5.4f);
        }
    }

    public void Brake(float value)
    {
        myCar.CarAccelBack(value);
    }

    /// <summary>
    /// Switches control to another car, so steering, the speed display, drag changes and the revive
    /// freeze then act on its VehicleControl and Rigidbody. myCarObject is left unchanged.
    /// </summary>
    public void chagecarfortimetrial(GameObject car)
    {
        myCar = car.GetComponent<VehicleControl>();
        myCarRigidbody = car.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Buckets the time since level load in 30 second steps for free-drive loss analytics; for
    /// example, 95.2 s gives 91 - 120. A value of exactly 270 matches the earlier 241 - 270 check
    /// first, and anything past 300 is 300+.
    /// </summary>
    string GetDuration()
    {
        if (Time.timeSinceLevelLoad >= 0 && Time.timeSinceLevelLoad <= 30f)
        {
            return "0 - 30";
        }
        else if (Time.timeSinceLevelLoad > 30 && Time.timeSinceLevelLoad <= 60)
        {
            return "31 - 60";
        }
        else if (Time.timeSinceLevelLoad > 60 && Time.timeSinceLevelLoad <= 90)
        {
            return "61 - 90";
        }
        else if (Time.timeSinceLevelLoad > 90 && Time.timeSinceLevelLoad <= 120)
        {
            return "91 - 120";
        }
        else if (Time.timeSinceLevelLoad > 120 && Time.timeSinceLevelLoad <= 150)
        {
            return "121 - 150";
        }
        else if (Time.timeSinceLevelLoad > 150 && Time.timeSinceLevelLoad <= 180)
        {
            return "151 - 180";
        }
        else if (Time.timeSinceLevelLoad > 180 && Time.timeSinceLevelLoad <= 210)
        {
            return "181 - 210";
        }
        else if (Time.timeSinceLevelLoad > 210 && Time.timeSinceLevelLoad <= 240)
        {
            return "211 - 240";
        }
        else if (Time.timeSinceLevelLoad > 240 && Time.timeSinceLevelLoad <= 270)
        {
            return "241 - 270";
        }
        else if (Time.timeSinceLevelLoad >= 270 && Time.timeSinceLevelLoad <= 300)
        {
            return "270 - 300";
        }
        else
        {
            return "300+";
        }
    }

    /// <summary>
    /// Linear scan of the loaded scenes for an exact, case-sensitive name match; Start uses it to
    /// find a leftover Pause scene.
    /// </summary>
    public bool GetLoadedSceneByName(string name)
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == name)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Game flow states read by Update; WAITING, as the first member, is the default value.
    /// </summary>
    public enum AllGameStates
    {
        WAITING,
        INGAME,
        PAUSED,
        GAMEWIN,
        GAMELOSE,
        REVIVE,
        OTHER
    }

    /// <summary>
    /// Steering sources; Update only distinguishes ACCELEROMETER from the rest.
    /// </summary>
    public enum allDrives
    {
        LEFT_HAND,
        RIGHT_HAND,
        ACCELEROMETER,
        BUTTONS
    }
    /// <summary>
    /// Serializable, so the flags and sprite arrays of the CompanionSelect field can be set in the
    /// Inspector.
    /// </summary>
    [Serializable]
    public class characterSlect
    {
        public bool justin = true, olivia, micheal, Mia;
        public Sprite[] sp_justin, sp_olivia, sp_micheal, sp_mia;
    }

    string _Text = "STAY TUNED TO EXPLORE MORE OF CITY WITH YOUR FRIENDS!";

    /// <summary>
    /// Cast to int when loading a pack from cache, so PACK_1 is pack 0, matching the
    /// GetPackStatus(0) check in Awake.
    /// </summary>
    enum DOWNLOAD_ASSET_TYPE
    {
        PACK_1,
        PACK_2,
        PACK_3,
        ASSET_TYPE_NONE
    }
    /// <summary>
    /// Stays ASSET_TYPE_NONE unless road-signs free drive finds pack 0 available.
    /// </summary>
    DOWNLOAD_ASSET_TYPE assetType = DOWNLOAD_ASSET_TYPE.ASSET_TYPE_NONE;
}
