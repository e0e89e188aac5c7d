/*
 * Keeps one persistent object that holds game-wide settings, progress and store state for a
 * driving game, and wraps PlayerPrefs keys in static properties so callers read and write saved
 * values directly. Awake makes the first instance a singleton that survives scene loads and
 * destroys any later copy before its setup runs; it then counts the session, picks a quality level
 * and starts billing. Start loads money and stars, logs analytics and begins Google Play sign-in.
 * Level progress is saved per level under "Level" plus its number, and the star helpers sum those
 * states over fixed level ranges, while QueryProducts fills DynamicPrices once billing is reported
 * supported.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class GameConstants : MonoBehaviour
{
	/// <summary>
	/// Each member has an explicit number, so code that casts between these enums and ints keeps
	/// working only while the numbers stay as written.
	/// </summary>
	public enum Scenes
	{
		MAIN_MENU=0,
		LEVEL_SELECT=1,
		CAR_SELECT=2,
		MODE_SELECT=3,
		FREE=4,
		INTRO=5

	}

	/// <summary>
	/// Numbered explicitly, like Scenes, so the integer of each mode is fixed.
	/// </summary>
	public enum Modes
	{
		Licence_test=0,
		Parking_garage=1,
		Car_test=2,
		City_test=3,
		Snow=4,
		Rain=5,
		Road_Signs=6,
		Free=7,
		New_City1=8,
		New_City2=9,
		New_City3=10
	}

	public enum Scenario
	{
		Night=0,
		Day=1,
		open=2,
		None=3
	}
	public Scenes currentScene;
	public Modes currentMode;
	public Scenario currentScenario;
	/// <summary>
	/// The single live instance, set in Awake; it stays null until the first GameConstants object
	/// wakes.
	/// </summary>
	public static GameConstants constants;
	public static bool isIntroStarted=false;
	public static bool isURLOpened=false;
	public static bool isBadgeClcked=false;


	public static int money;
	private bool isIPhone4=false;
	private AsyncOperation loadLevl;
	public FreeMode.modes freeMode;

	[HideInInspector]
	public Vector3 playerPos;
	[HideInInspector]
	public Vector3 playerRot;
	[HideInInspector]
	public bool keepPlayerStats;
	[HideInInspector]
	public Vector3 cameraPos;
	[HideInInspector]
	public Vector3 cameraRot;
	[HideInInspector]
	public Vector3 playerVelocity;

	/// <summary>
	/// Static fields like this one live for the whole process, not per scene, because the owning
	/// object is never destroyed once it is the singleton.
	/// </summary>
	public static int popupNumber;
	
	[HideInInspector]
	public int[] starsRequiredToUnlockCars;
	[HideInInspector]
	public int[] speeds;
	[HideInInspector]
	public int[] healths;
	public static CarSelect CarSelect_Script;
	public string _currentMode=string.Empty;
	public float splitTime;
	public int interstitialTime=60;

	public bool adCanBeRequested=true;
	public bool adCanBeShowed=false;

	private bool authenticated;
	
	private bool externalLinkclicked;

	private bool restoredItem;

	/// <summary>
	/// Physical screen size in inches along each axis, shared by Awake and IsAndroidPhone, which
	/// both recompute it the same way.
	/// </summary>
	private static float screenWidth, screenHeight;
	/// <summary>
	/// Screen diagonal in inches; IsAndroidPhone and androidDevType classify the device by this
	/// value.
	/// </summary>
	public static double androidDevSize;

	public static int gamesPlayed=0;
	public static int InterstitFreq=3;
	public static bool isAndroidPhone=false;

	public static int themeNumber=0;
	public int isReviveOnFromServer = 1;
	public int isBannerFromServer = 1;

	public static int totalStars=0;
	//Game center IDS
	public static string AppId = "YOUR_APP_ID";
	public static string NOVICE_DRIVER="YOUR_ACHIEVEMENT_ID_NOVICE_DRIVER";
	public static string THE_PERFECTIONISRT="YOUR_ACHIEVEMENT_ID_THE_PERFECTIONIST";
	public static string RECKLESS_OPERATOR="YOUR_ACHIEVEMENT_ID_RECKLESS_OPERATOR";
	public static string PARKING_SENSATION="YOUR_ACHIEVEMENT_ID_PARKING_SENSATION";
	public static string DYNAMIC_DRIVER="YOUR_ACHIEVEMENT_ID_DYNAMIC_DRIVER";
	public static string PARKING_PRO="YOUR_ACHIEVEMENT_ID_PARKING_PRO";
	public static string FLAUNT_IT="YOUR_ACHIEVEMENT_ID_FLAUNT_IT";
	public static string MALL_QUEST="YOUR_ACHIEVEMENT_ID_MALL_QUEST";
	public static string MACHINE_FREAK="YOUR_ACHIEVEMENT_ID_MACHINE_FREAK";
	public static string CAR_FANATIC="YOUR_ACHIEVEMENT_ID_CAR_FANATIC";
	//In App IDS
	public static string[] purchaseIds=new string[]{"com.ralnovan.idt_car1","com.ralnovan.idt_car2","com.ralnovan.idt_car3","com.ralnovan.idt_combo"};
	public static bool isRestoring=false;
	public static bool highEnd = true;
	public static bool lowEnd = true;

	/// <summary>
	/// Runs before Start on every new GameConstants object, including copies that arrive with later
	/// scenes.
	/// </summary>
	void Awake()
	{

		// This runs before the singleton check, so even a copy that is about to be destroyed
		// recomputes the static device size.
		isAndroidPhone = IsAndroidPhone ();

		// The first instance becomes the singleton and is kept across scene loads; any other
		// instance destroys itself and returns, so the session count, billing init and event
		// subscription below run only for the surviving object.
		if (constants == null) {
			DontDestroyOnLoad (this.gameObject);
			constants = this;
		} else if (constants != this) {
			Destroy (gameObject);
			return;
		}

		// Tilt sensitivity falls back to 1.0 when no value has been saved.
		tiltSensitivity = PlayerPrefs.GetFloat ("sensitivity", 1.0f);
		FlurryAnalytics.startSession ("YOUR_FLURRY_API_KEY", false);

		Application.targetFrameRate = 30 ;

		// Every surviving Awake adds one to the saved session count, which Start then sends to
		// analytics.
		int prevSessionCount = PlayerPrefs.GetInt ("sessioncount", 0);
		PlayerPrefs.SetInt ("sessioncount", prevSessionCount + 1);
		// initPageMode is static and starts false, so the saved modePage is reset to 0 once per
		// process launch and not on each scene change.
		if (!initPageMode) {
		
			PlayerPrefs.SetInt ("modePage", 0);
			initPageMode = true;
		}
		// Per-car stat tables indexed by car; they are rebuilt on every Awake, so edits made in
		// the Inspector are replaced here.
		speeds = new int[]{2,2,3,2,4,3,4,4,3,3,3,2,2,3,5,5,4,3,3,3,4,3,4,3,5,4,5,5,3,5,5,5,5,5};
		healths = new int[] {3,3,3,3,3,3,4,3,4,4,4,3,4,4,4,3,4,4,4,3,4,3,4,3,3,3,3,3,4,4,4,4,4,4 };
		IAP.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		// QueryProducts is attached before billing reports support, and it detaches itself on its
		// first call.
		GoogleIABManager.billingSupportedEvent += QueryProducts;
		// systemMemorySize is in megabytes, so devices with more than 1025 MB get quality level 5
		// and all others get level 0; Start may lower it again.
		if(SystemInfo.systemMemorySize>1025)
		{
			QualitySettings.SetQualityLevel (5, true);
		}
		else
		{
			QualitySettings.SetQualityLevel (0, true);
		}
		// Because this writes the key on first run, later reads of unlock_car_2 return 15 rather
		// than the getter's fallback of 10.
		if(!PlayerPrefs.HasKey("unlock_car_2"))
		{
			PlayerPrefs.SetInt("unlock_car_2",15);
		}

		// Pixels divided by dots per inch gives inches per axis; the diagonal follows from
		// Pythagoras. For 1080 by 1920 pixels at 420 dpi: 2.571 and 4.571 inches, giving a
		// diagonal near 5.25.
		screenWidth = (float)DisplayMetricsAndroid.WidthPixels/DisplayMetricsAndroid.XDPI;
		screenHeight= (float)DisplayMetricsAndroid.HeightPixels/DisplayMetricsAndroid.YDPI;
		androidDevSize = Mathf.Sqrt(Mathf.Pow(screenWidth,2)+Mathf.Pow(screenHeight,2));

	}

	/// <summary>
	/// Maps a scene number from 1 to 13 to the name of the scene to load; any other number gives an
	/// empty string, so callers need to check for that before loading.
	/// </summary>
	public string GetMainSceneFromLevelNumber(int levelNum)
	{
		switch (levelNum)
		{
		case 1:
			return "license1";
		case 2:
			return "license2";
		case 3:
			return "license3";
		case 4:
			return "license4";
		case 5:
			return "license5";
		case 6:
			return "cityday";
		case 7:
			return "citynight";
		case 8:
			return "snowday";
		case 9:
			return "snownight";
		case 10:
			return "rainday";
		case 11:
			return "rainnight";
		case 12:
			return "roadsigns";
		case 13:
			return "roadsignsnight";
		default:
			return string.Empty;
		}
	}

	public void LowQualitySetting()
	{
	}

	public void HighQualitySetting()
	{
	}

	/// <summary>
	/// Once at least interstitialTime seconds have passed since splitTime, the flag turns on; with
	/// splitTime 0 and the default 60, that happens at Time.time 60. This method only ever sets the
	/// flag to true.
	/// </summary>
	void Update()
	{
		if (Time.time - splitTime >= interstitialTime && !adCanBeShowed) {
			adCanBeShowed = true;
		}
	}

	//Stars earned on one level: state 2, 3 and 4 give 1, 2 and 3 stars
	static int StarsForLevel(int level)
	{
		// A missing key reads as 0, so levels never saved give no stars.
		int state = PlayerPrefs.GetInt ("Level" + level);
		if (state == 2) {
			return 1;
		} else if (state == 3) {
			return 2;
		} else if (state == 4) {
			return 3;
		}
		return 0;
	}

	/// <summary>
	/// Both bounds are inclusive. With level states 4, 2 and 0 over three levels, the sum is 3 + 1
	/// + 0 = 4.
	/// </summary>
	static int StarsInRange(int firstLevel, int lastLevel)
	{
		int stars = 0;
		for (int level = firstLevel; level <= lastLevel; level++) {
			stars += StarsForLevel (level);
		}
		return stars;
	}

	/// <summary>
	/// Each mode's total joins one or two fixed ranges of level numbers; the ranges below cover
	/// levels 1 to 260 between them.
	/// </summary>
	public static int baseStars()
	{
		return StarsInRange (21, 40) + StarsInRange (161, 180);
	}

	public static int carTestStars()
	{
		return StarsInRange (41, 60) + StarsInRange (181, 200);
	}

	public static int cityStars()
	{
		return StarsInRange (61, 80);
	}

	public static int snowStars()
	{
		return StarsInRange (101, 120);
	}

	public static int rainStars()
	{
		return StarsInRange (81, 100);
	}

	public static int roadSignsStars()
	{
		return StarsInRange (121, 140);
	}

	public static int testStars()
	{
		return StarsInRange (1, 20) + StarsInRange (141, 160);
	}

	public static int newCity1Stars()
	{
		return StarsInRange (201, 220);
	}

	public static int newCity2Stars()
	{
		return StarsInRange (221, 240);
	}

	public static int newCity3Stars()
	{
		return StarsInRange (241, 260);
	}

	/// <summary>
	/// Sums only levels 1 to 20; allStarsInTotal is the method that covers every level.
	/// </summary>
	public static int allStars()
	{
		return StarsInRange (1, 20);
	}

	/// <summary>
	/// A level counts as completed when its saved state is 2 or more, the same states that give at
	/// least one star.
	/// </summary>
	public static int levelsCompleted()
	{
		int completed = 0;
		for (int level = 1; level <= 260; level++) {
			if (PlayerPrefs.GetInt ("Level" + level) >= 2) {
				completed++;
			}
		}
		return completed;
	}

	/// <summary>
	/// Adds the stars from all 260 levels to the separately stored collected and offerwall stars.
	/// </summary>
	public static int allStarsInTotal()
	{
		int stars = StarsInRange (1, 260);
		stars += collectedStars;
		stars += OfferwallStars;
		return stars;
	}

	/// <summary>
	/// Setters like this one save PlayerPrefs straight away, so the value survives even if the app
	/// is killed before quitting normally.
	/// </summary>
	public static int collectedStars {
		get{ return PlayerPrefs.GetInt ("coll stars",0);}
		set{PlayerPrefs.SetInt("coll stars",value);
			PlayerPrefs.Save();
		}
	}

	public static int OfferwallStars {
		get{ return PlayerPrefs.GetInt ("offerwall stars",0);}
		set{PlayerPrefs.SetInt("offerwall stars",value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Adds only the games counted since the last read to the saved total. With a saved total of
	/// 10, gameplayCount 3 and gameplayCountSaved 0, it returns 13 and marks 3 as saved; a second
	/// read with gameplayCount still 3 returns 13 again. Reading this property also writes
	/// PlayerPrefs.
	/// </summary>
	public int _gamePlayCount {
		get{
			int savedCount = PlayerPrefs.GetInt ("gameplaycount") + gameplayCount - gameplayCountSaved;
			gameplayCountSaved = gameplayCount;
			PlayerPrefs.SetInt ("gameplaycount", savedCount);
			return savedCount;
		}
	}
	/// <summary>
	/// Instance field, while gameplayCount is static, so the delta above is tracked per object.
	/// </summary>
	int gameplayCountSaved;

	public static string curentmode=string.Empty;
	
	public static int totalStars_base=0;
	public static int totalStars_test=0;
	public static int checkpointsGain=0;

	public static int carUnlockStars1=0;
	public static int carUnlockStars2=0;
	public static int carUnlockStars3=0;
	public static int carUnlockStars4=0;
	public static int carUnlockStars5=0;
	public static int carUnlockStars6=0;
	public static int carUnlockStars7=0;
	public static int carUnlockStars8=0;
	public static int carUnlockStars9=0;
	public static int carUnlockStars10=0;
	public static int carUnlockStars11=0;
	public static int carUnlockStars12=0;
	public static int carUnlockStars13=0;
	public static int carUnlockStars14=0;
	public static int carUnlockStars15=0;
	public static int carUnlockStars16=0;
	/// <summary>
	/// Plain static defaults; they reset to these values on each launch and are not saved by this
	/// class.
	/// </summary>
	public static int starReqToUnlockBeetle=22;
	public static int coinsToUnlock=0,coinsToUnlock2=0,coinsToUnlock3=0,coinsToUnlock4=0,coinsToUnlock5=0,coinsToUnlock6=0,coinsToUnlock7=0,coinsToUnlock8=0,coinsToUnlock9=0,coinsToUnlock10=0;
	public static bool completed_first_2_levels_without_losing=false;
	public static int completed_5_levels_without_losing=0;
	public static string fromScreen=string.Empty;
	public static bool showtick=false;
	public static float tiltSensitivity=1.0f;
	public static int lastPlayedLevel=0;
	public static bool comingFromCarUnlockPopUp=false;

	public static int carCounterOverride=0;

	//CityScenes
	[HideInInspector]
	public static int[] newCity1MainScenes = new int[] {6,13,6,12,13,13,12,6,13,6,6,7,7,6,6,12,7,12,7,7};
	[HideInInspector]
	public static int[] newCity6MainScenes = new int[] {6,6,7,12,6,6,13,13,6,6,12,13,12,13,12,13,12,13,13,12};
	[HideInInspector]
	public static int[] newCity4MainScenes = new int[] {12,6,12,7,6,7,12,13,6,13,6,7,7,13,13,6,6,7,7,7};

	[HideInInspector]
	public static float[] carSpeeds = new float[] { 1.0f,1.0f,1.3f,1.0f,1.7f,1.3f,1.6f,1.6f,1.1f,1.4f,1.3f,1.0f,1.0f,1.0f, 2f, 2f, 1.5f, 1.1f, 1.1f,1.3f,1.2f,1.3f,1.9f, 1.0f,2f, 1.9f ,2.1f, 2.1f, 1.2f,2.5f,2.5f,2.5f,2.5f };
	[HideInInspector]
	public static float[] carSpeedsReverse = new float[] { 1.0f,1.0f,1.3f,1.0f,1.7f,1.3f,1.6f,1.6f,1.1f,1.4f,1.3f,1.0f,1.0f,1.4f, 2f, 2f, 1.5f, 1.1f, 1.5f,1.3f,1.2f,1.3f,1.9f, 1.0f,2f,1.9f ,2.1f, 2.1f, 1.2f,2.5f,2.5f,2.5f,2.5f };

	public static int restartCount=0;
	/// <summary>
	/// Default pacing values; the matching properties below fall back to them when nothing is
	/// saved.
	/// </summary>
	public static int maxRestartForNextEnable=1;
	public static int starRespawnTime = 5;
	public static int starSelfDestructTime = 15;
	public static int rewardedStars=5;

	public static bool initPageMode=false;

	/// <summary>
	/// Default price labels shown until QueryProducts replaces the whole array with prices from the
	/// store.
	/// </summary>
	public static string[] DynamicPrices=new string[]{"$0.99","$0.99","$0.99","$0.99","$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$0.99"
		,"$1.99"
	};
	public static int dynamicRateUs=0;
	/// <summary>
	/// Runs once on the surviving instance after all Awake calls, so the session count read here
	/// already includes this launch.
	/// </summary>
	void Start()
	{
		Dictionary<string,string> flurryParams=new Dictionary<string, string> ();
		flurryParams.Add ("Value", PlayerPrefs.GetInt ("sessioncount", 0) + "");
		FlurryHelper.LogEvent ("Session Count", flurryParams);
		InitGame ();
		// A screen width of exactly 960 pixels is treated as this device class, and if the scene
		// holds any Light, quality drops to level 0, overriding the memory-based choice made in
		// Awake.
		if (Screen.width==960) {
			isIPhone4=true;
		}
		if(isIPhone4){
			Light sceneLight=GameObject.FindObjectOfType<Light>();
			if(sceneLight!=null){
				QualitySettings.SetQualityLevel(0);
			}
		}

		//Google Authentication
		authenticated = false;
		PlayerPrefs.SetString ("userid", SystemInfo.deviceUniqueIdentifier);
		// The handler is attached before authenticate is called, so a success reported during that
		// call is still received.
		GPGManager.authenticationSucceededEvent += OnAuthenticationSucceeded;
		PlayGameServices.authenticate ();
		
		// Uses the device identifier saved just above as part of the analytics user ID.
		FlurryAnalytics.setUserID ("Users ID " + PlayerPrefs.GetString ("userid"));
		FlurryHelper.LogEvent ("GamePlay Count " + PlayerPrefs.GetInt ("playcount"));

	}
	
	/// <summary>
	/// Detaches itself, so the sign-in event is logged only once per subscription.
	/// </summary>
	void OnAuthenticationSucceeded(string param)
	{
		GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceeded;
		FlurryHelper.LogEvent ("Google Sign In");
	}

	void OnDisable()
	{
		
	}
	
	/// <summary>
	/// Sets the flag the first time it is called; later calls change nothing.
	/// </summary>
	void playerAuthenticated()
	{
		if (!authenticated) {
			authenticated = true;
		}
	}
	
	void OnEnable()
	{
		externalLinkclicked=false;
	}

	/// <summary>
	/// Losing focus marks the flag, and regaining focus clears it, so it is true only while the app
	/// is in the background.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (!focus) {
			
			externalLinkclicked = true;
		}else
		{
			externalLinkclicked=false;
		}
	}
	public static int camCounter {
				get{ return PlayerPrefs.GetInt ("cam",0);}
				set{PlayerPrefs.SetInt("cam",value);
						PlayerPrefs.Save();
				}
	}
	public static int RewardedStars {
		// Falls back to the static rewardedStars, 5 by default, until a value has been saved.
		get{ return PlayerPrefs.GetInt ("rewardedStars",rewardedStars);}
		set{PlayerPrefs.SetInt("rewardedStars",value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// The first revive costs 40 stars by default; revives 2 to 10 default to 1000.
	/// </summary>
	public static int revive_1_stars {
		get{ return PlayerPrefs.GetInt ("revive_1_stras",40);}
		set{PlayerPrefs.SetInt("revive_1_stras",value);
			PlayerPrefs.Save();
		}
	}

	public static int revive_2_stars {
		get{ return PlayerPrefs.GetInt ("revive_2_stras",1000);}
		set{PlayerPrefs.SetInt("revive_2_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_3_stars {
		get{ return PlayerPrefs.GetInt ("revive_3_stras",1000);}
		set{PlayerPrefs.SetInt("revive_3_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_4_stars {
		get{ return PlayerPrefs.GetInt ("revive_4_stras",1000);}
		set{PlayerPrefs.SetInt("revive_4_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_5_stars {
		get{ return PlayerPrefs.GetInt ("revive_5_stras",1000);}
		set{PlayerPrefs.SetInt("revive_5_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_6_stars {
		get{ return PlayerPrefs.GetInt ("revive_6_stras",1000);}
		set{PlayerPrefs.SetInt("revive_6_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_7_stars {
		get{ return PlayerPrefs.GetInt ("revive_7_stras",1000);}
		set{PlayerPrefs.SetInt("revive_7_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_8_stars {
		get{ return PlayerPrefs.GetInt ("revive_8_stras",1000);}
		set{PlayerPrefs.SetInt("revive_8_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_9_stars {
		get{ return PlayerPrefs.GetInt ("revive_9_stras",1000);}
		set{PlayerPrefs.SetInt("revive_9_stras",value);
			PlayerPrefs.Save();
		}
	}
	public static int revive_10_stars {
		get{ return PlayerPrefs.GetInt ("revive_10_stras",1000);}
		set{PlayerPrefs.SetInt("revive_10_stras",value);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Star thresholds for each car: 0 for car 1, then 10 more per car up to 120 for car 13, then
	/// 160, 180 and 200; see Awake for the value written for car 2.
	/// </summary>
	public static int unlock_car_1 {
		get{ return PlayerPrefs.GetInt ("unlock_car_1",0);}
		set{PlayerPrefs.SetInt("unlock_car_1",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_2 {
		get{ return PlayerPrefs.GetInt ("unlock_car_2",10);}
		set{PlayerPrefs.SetInt("unlock_car_2",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_3 {
		get{ return PlayerPrefs.GetInt ("unlock_car_3",20);}
		set{PlayerPrefs.SetInt("unlock_car_3",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_4 {
		get{ return PlayerPrefs.GetInt ("unlock_car_4",30);}
		set{PlayerPrefs.SetInt("unlock_car_4",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_5 {
		get{ return PlayerPrefs.GetInt ("unlock_car_5",40);}
		set{PlayerPrefs.SetInt("unlock_car_5",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_6 {
		get{ return PlayerPrefs.GetInt ("unlock_car_6",50);}
		set{PlayerPrefs.SetInt("unlock_car_6",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_7 {
		get{ return PlayerPrefs.GetInt ("unlock_car_7",60);}
		set{PlayerPrefs.SetInt("unlock_car_7",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_8 {
		get{ return PlayerPrefs.GetInt ("unlock_car_8",70);}
		set{PlayerPrefs.SetInt("unlock_car_8",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_9 {
		get{ return PlayerPrefs.GetInt ("unlock_car_9",80);}
		set{PlayerPrefs.SetInt("unlock_car_9",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_10 {
		get{ return PlayerPrefs.GetInt ("unlock_car_10",90);}
		set{PlayerPrefs.SetInt("unlock_car_10",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_11 {
		get{ return PlayerPrefs.GetInt ("unlock_car_11",100);}
		set{PlayerPrefs.SetInt("unlock_car_11",value);
			PlayerPrefs.Save();
		}
	}
	
	public static int unlock_car_12 {
		get{ return PlayerPrefs.GetInt ("unlock_car_12",110);}
		set{PlayerPrefs.SetInt("unlock_car_12",value);
			PlayerPrefs.Save();
		}
	}
	
	public static int unlock_car_13 {
		get{ return PlayerPrefs.GetInt ("unlock_car_13",120);}
		set{PlayerPrefs.SetInt("unlock_car_13",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_14 {
		get{ return PlayerPrefs.GetInt ("unlock_car_14",160);}
		set{PlayerPrefs.SetInt("unlock_car_14",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_15 {
		get{ return PlayerPrefs.GetInt ("unlock_car_15",180);}
		set{PlayerPrefs.SetInt("unlock_car_15",value);
			PlayerPrefs.Save();
		}
	}
	public static int unlock_car_16 {
		get{ return PlayerPrefs.GetInt ("unlock_car_16",200);}
		set{PlayerPrefs.SetInt("unlock_car_16",value);
			PlayerPrefs.Save();
		}
	}
	
	public static int gameplayCount = 0;
	public static string newCarAvailable = "You have unlocked a new car!";
	public static string newChapterAvailabel="You have unlocked a new chapter!";
	public static string currentNotificationText = string.Empty;
	public static bool homeFromLevelEnd=false;

	public static string feedback_string=string.Empty;
	public static int dynamic_ads =0;
	public static bool playedFirstLevel=false;

	public static int citydamage=0;
	public static int signaldemage=0;

	/// <summary>
	/// The default text includes a line break, so it spans two lines where it is shown.
	/// </summary>
	public static string feedbackstring {
		get{ return PlayerPrefs.GetString ("feedbacktext","LIKE THE GAME?\nTELL US MORE!");}
		set{PlayerPrefs.SetString("feedbacktext",value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Money starts at 10000 on a fresh install; both values are copied into statics here and
	/// written back only by their own save paths.
	/// </summary>
	public void InitGame()
	{
		money = PlayerPrefs.GetInt ("Money", 10000);
		totalStars = PlayerPrefs.GetInt ("totalStars", 0);
	}

	public void OnLevelWasLoaded(int level)
	{
	}

	/// <summary>
	/// Writes only the static total to PlayerPrefs; unlike the properties, it does not call Save,
	/// so the value is flushed whenever PlayerPrefs next saves.
	/// </summary>
	public void SaveStars()
	{
		PlayerPrefs.SetInt ("totalStars", totalStars);
	}

	/// <summary>
	/// Returns true for a diagonal of 6 inches or less, and also stores the size in androidDevSize
	/// as a side effect.
	/// </summary>
	public static bool IsAndroidPhone()
	{
		screenWidth = (float)DisplayMetricsAndroid.WidthPixels/DisplayMetricsAndroid.XDPI;
		screenHeight= (float)DisplayMetricsAndroid.HeightPixels/DisplayMetricsAndroid.YDPI;
		androidDevSize = Mathf.Sqrt(Mathf.Pow(screenWidth,2)+Mathf.Pow(screenHeight,2));
		if (androidDevSize > 6) {
			return false;
		}
		return true;
	}

	//Time gap between star apperance
	public static int StarsRespawnTime
	{
		
		// Falls back to starRespawnTime, 5 by default, until a value is saved.
		get{ return PlayerPrefs.GetInt ("starRespawn",starRespawnTime);}
		set{PlayerPrefs.SetInt("starRespawn",value);
			PlayerPrefs.Save();
		}
	}
	//Time after it will auto destruct
	public static int StarSelfDestructTime
	{
		// Falls back to starSelfDestructTime, 15 by default.
		get{ return PlayerPrefs.GetInt ("starSelfDestruct",starSelfDestructTime);}
		set{PlayerPrefs.SetInt("starSelfDestruct",value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Reads the diagonal that Awake or IsAndroidPhone already computed. The bounds are strict, so
	/// sizes of exactly 6 or 8 inches, and anything 11 or more, reach the final return.
	/// </summary>
	public static string androidDevType()
	{

		if (androidDevSize > 6 && androidDevSize < 8) {
			return "androidTAB7inches";
		} 
		else if (androidDevSize > 8 && androidDevSize < 11) 
		{
			return "androidTAB10inches";
				
				}else if(androidDevSize<6)
				{
			return "androidPhone";
				}
		return "checkforkindle";
	}

	public static int instructor {
		// -1 is returned when no instructor has been saved.
		get{ return PlayerPrefs.GetInt ("instructor",-1);}
		set{PlayerPrefs.SetInt("instructor",value);
			PlayerPrefs.Save();
		}
	}
	

	public static bool isNetConnected()
	{
		// Any reachability other than NotReachable counts as connected; otherwise a native alert
		// is shown and false is returned, so callers need not show their own message.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			return true;
		}
		else {
			string[] buttons = {"OK"};
			EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
			return false;
		}


	}

	//In-app purchase values
	public static string PorschePurchaseValue {
		// Price labels are saved as strings, with "0.99" as the fallback before any is stored.
		get{ return PlayerPrefs.GetString ("porschePurchaseValue","0.99");}
		set{PlayerPrefs.SetString("porschePurchaseValue",value);
			PlayerPrefs.Save();
		}
	}

	public static string MiniTruckPurchaseValue {
		get{ return PlayerPrefs.GetString ("miniTruckPurchaseValue","0.99");}
		set{PlayerPrefs.SetString("miniTruckPurchaseValue",value);
			PlayerPrefs.Save();
		}
	}

	public static string PinkLamboPurchaseValue {
		get{ return PlayerPrefs.GetString ("pinkLamboPurchaseValue","0.99");}
		set{PlayerPrefs.SetString("pinkLamboPurchaseValue",value);
			PlayerPrefs.Save();
		}
	}
	//car Purchases
	public static bool isPinkLamborghiniPurchasable {
		// Booleans are saved as 1 or 0; the getter treats only 1 as true, so any other stored
		// number reads as false. This key defaults to 1, so the car is purchasable on a fresh
		// install.
		get{
			if(PlayerPrefs.GetInt ("pinkLambo", 1)==1)
			{
				return true;
			}else
			{
				return false;
			}
			
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("pinkLambo", 1);
			} else {
				PlayerPrefs.SetInt ("pinkLambo", 0);
			}
			PlayerPrefs.Save();
		}
	}
	public static bool isPinkLamborghiniPurchased {
		get{
			// Defaults to 0, so the car reads as not purchased until set.
			if(PlayerPrefs.GetInt ("pinkLamboPurchased", 0)==1)
			{
				return true;
			}else
			{
				return false;
			}
			
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("pinkLamboPurchased", 1);
			} else {
				PlayerPrefs.SetInt ("pinkLamboPurchased", 0);
			}
			PlayerPrefs.Save();
		}
	}
	
	public static bool isPorschePurchasable {
		get{
			// Same 1-or-0 scheme, with a default of 1 meaning purchasable.
			if(PlayerPrefs.GetInt ("porschePurchased", 1)==1)
			{
				return true;
			}else
			{
				return false;
			}
			
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("porschePurchased", 1);
			} else {
				PlayerPrefs.SetInt ("porschePurchased", 0);
			}
			PlayerPrefs.Save();
		}
	}
	
	public static bool isMiniTruckPurchasable {
		get{
			if(PlayerPrefs.GetInt ("miniTruckPurchased", 1)==1)
			{
				return true;
			}else
			{
				return false;
			}
			
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("miniTruckPurchased", 1);
			} else {
				PlayerPrefs.SetInt ("miniTruckPurchased", 0);
			}
			PlayerPrefs.Save();
		}
	}
	public static bool dynamic_rateus {
		get{
			// Defaults to 1, so this reads as true until it is turned off.
			if(PlayerPrefs.GetInt ("dynamic_rateus", 1)==1)
			{
				return true;
			}else
			{
				return false;
			}
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("dynamic_rateus", 1);
			} else {
				PlayerPrefs.SetInt ("dynamic_rateus", 0);
			}
			PlayerPrefs.Save();
		}
	}
	//Rate us function

	public static void ShowRateUsPopUp()
	{
		// The flag is written before the review dialog is asked for, so it is set even if the
		// dialog never appears.
		PlayerPrefs.SetInt("OnceRatePopedUp",1);
		Debug.Log ("rate is pop up cam,e hehehehehe");

		EtceteraAndroid.askForReview (0, 1, 24, "Enjoyed Playing High School Driving Test ?","Please rate us!",false);
	}
	public static int Coins {
		get{ return PlayerPrefs.GetInt ("Coins", 0);}
		set{PlayerPrefs.SetInt("Coins",value);
			PlayerPrefs.Save();
		}
	}
	
	public static int Revives {
		// A fresh install starts with 10 revives.
		get{ return PlayerPrefs.GetInt ("Revive", 10);}
		set{PlayerPrefs.SetInt("Revive",value);
			PlayerPrefs.Save();
		}
	}

	public static int Keys {
		get{ return PlayerPrefs.GetInt ("Keys", 0);}
		set{PlayerPrefs.SetInt("Keys",value);
			PlayerPrefs.Save();
		}
	}
	
	//config status of revive
	public static bool isReviveOn {
		get{
			// Defaults to 0, so revive reads as off until set.
			if(PlayerPrefs.GetInt ("ReviveOn", 0)==1)
			{
				return true;
			}else
			{
				return false;
			}
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("ReviveOn", 1);
			} else {
				PlayerPrefs.SetInt ("ReviveOn", 0);
			}
			PlayerPrefs.Save();
		}
	}

	public static bool isReviveOnFromBack {
		get{
			// Unlike isReviveOn, this one defaults to 1, so it reads as on until set.
			if(PlayerPrefs.GetInt ("ReviveOnBack", 1)==1)
			{
				return true;
			}else
			{
				return false;
			}
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("ReviveOnBack", 1);
			} else {
				PlayerPrefs.SetInt ("ReviveOnBack", 0);
			}
			PlayerPrefs.Save();
		}
	}
	public static bool isBannerOnFromBack {
		get{
			if(PlayerPrefs.GetInt ("BannerOnBack", 1)==1)
			{
				return true;
			}else
			{
				return false;
			}
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("BannerOnBack", 1);
			} else {
				PlayerPrefs.SetInt ("BannerOnBack", 0);
			}
			PlayerPrefs.Save();
		}
	}
	//Config for showing blip for car unlock on goto pop up
	public static bool ShowNewxCarBlip{
		get{
			// Defaults to 0, so the car blip is hidden until set.
			if(PlayerPrefs.GetInt ("ShowNewxCarBlip", 0)==1)
			{
				return true;
			}else
			{
				return false;
			}
		}
		set{

			if (value) {
				PlayerPrefs.SetInt ("ShowNewxCarBlip", 1);
			} else {
				PlayerPrefs.SetInt ("ShowNewxCarBlip", 0);
			}
			PlayerPrefs.Save();
		}
	}

	public static bool ShowNewChapterBlip{
		get{
			// Defaults to 1, so the chapter blip shows until cleared.
			if(PlayerPrefs.GetInt ("ShowNewChapterBlip", 1)==1)
			{
				return true;
			}else
			{
				return false;
			}
		}
		set{
			
			if (value) {
				PlayerPrefs.SetInt ("ShowNewChapterBlip", 1);
			} else {
				PlayerPrefs.SetInt ("ShowNewChapterBlip", 0);
			}
			PlayerPrefs.Save();
		}
	}

	//Combo pack purchase status
	public static bool ComboPurchased {
		get{
			if(PlayerPrefs.GetInt ("Combo", 0)==1)
			{
				return true;
			}else
			{
				return false;
			}
		}
		set{
			if (value) {
				PlayerPrefs.SetInt ("Combo", 1);
			} else {
				PlayerPrefs.SetInt ("Combo", 0);
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Runs when billing is reported supported, then asks the store for product data and fills the
	/// price table in the callback.
	/// </summary>
	void QueryProducts ()
	{
		// Detaching first means the query runs once, even if the event fires again later.
		GoogleIABManager.billingSupportedEvent -= QueryProducts;
		
		// The four IDs are taken from purchaseIds in order, so reordering that array changes which
		// products are requested.
		string[] productIds = {

		           GameConstants.purchaseIds[0],
		           GameConstants.purchaseIds[1],
		           GameConstants.purchaseIds[2],
		           GameConstants.purchaseIds[3],
		           };
		IAP.requestProductData( productIds, productIds, ( List<IAPProduct> productList ) =>
		                       {
			
			Debug.Log( "Product list received" );
			// Receiving any reply clears the BillingNotSup flag in PlayerPrefs.
			PlayerPrefs.SetInt("BillingNotSup",0);
			string[] productPriceArray=new string[21];
			
			// When the store returns no list, DynamicPrices keeps its current values.
			if( productList != null )
			{
				string currencyCode=string.Empty;
				for( int i = 0; i < productList.Count; i++ )
				{
					// The currency symbol is taken from the first product on every pass: USD
					// becomes "$", INR becomes "Rs.", and other codes are kept as they are.
					currencyCode=productList[0].currencyCode;
					if(currencyCode=="USD"){
						currencyCode="$";
					}else if(currencyCode=="INR")
					{
						currencyCode="Rs.";
					}
					// Each known product ID lands in a fixed slot, 0 to 3, of the new price array,
					// whatever order the store returns them in; unknown IDs are ignored.
					switch(productList[i].productId)
					{
					case "com.ralnovan.idt_car1":
						productPriceArray[0]=productList[i].price;
						break;
					case "com.ralnovan.idt_car2":
						productPriceArray[1]=productList[i].price;
						break;
					case "com.ralnovan.idt_car3":
						productPriceArray[2]=productList[i].price;
						break;
					case "com.ralnovan.idt_combo":
						productPriceArray[3]=productList[i].price;
						break;
					}
					
					Debug.Log("purchased "+productList[i].description);
					Debug.Log ("dynamic currency"+productList[0].currencyCode);
					Debug.Log( "PRICE: "+ productList[i].productId+"   " + productList[i].price );
					
				}
				// Replaces the whole array at once, so slots not filled above no longer hold the
				// default price strings.
				DynamicPrices=productPriceArray;
			}
			
		});
		
	}

	//Cam patterns

	public int patternNumber(int level)
	{
		// Maps a level number to a camera pattern from 0 to 6; levels not listed fall to the
		// default and get pattern 0, the same as the levels listed for 0.
		switch(level)
		{
		case 164:
		case 165:
		case 166:
		case 168:
		case 176:
		case 187:
			return 0;
		case 1:
		case 4:
		case 6:
		case 16:	
		case 18:	
		case 47:	
		case 48:	
		case 49:	
		case 52:	
		case 54:	
		case 59:
			return 1;
		case 2:
		case 3:
		case 5:
		case 8:	
		case 13:	
		case 19:	
		case 20:	
		case 42:	
		case 43:	
			return 2;
		case 7:
		case 9:
		case 10:
		case 11:	
		case 12:	
		case 14:	
		case 15:	
		case 17:	
		case 41:	
		case 55:
			return 3;
		case 141:
		case 142:
		case 145:
		case 146:
		case 149:
		case 150:
		case 153:
		case 154:
		case 157:
		case 158:
		case 183:
		case 185:
		case 188:
		case 190:
		case 193:
		case 195:
		case 197:
			return 4;
			
		case 143:
		case 144:
		case 147:
		case 148:
		case 151:
		case 152:
		case 155:
		case 156:
		case 159:
		case 160:
		case 181:
		case 182:
		case 192:
		case 196:
		case 198:
		case 200:
			return 5;
			
		case 161:
		case 162:
		case 163:
		case 167:
		case 169:
		case 170:
		case 171:
		case 172:
		case 173:
		case 174:
		case 175:
		case 177:
		case 178:
		case 179:
		case 180:
		case 184:
		case 186:
		case 189:
		case 191:
		case 194:
		case 199:
			return 6;
		default:
			return 0;
		}
	}
		//Night Levels
public bool isNight(int level)
	{
		// Levels in the second list are night levels; those in the first list and every other
		// number give false.
		switch(level)
		{
		case 61:
		case 63:
		case 64:
		case 65:
		case 66:
		case 67:
		case 68:
		case 69:
		case 70:
		case 72:
		case 73:
		case 74:
		case 76:
		case 77:
		case 78:
		case 81:
		case 83:
		case 85:
		case 87:
		case 88:
		case 89:
		case 91:
		case 92:
		case 94:
		case 96:
		case 97:
		case 98:
		case 101:
		case 102:
		case 103:
		case 104:
		case 105:
		case 107:
		case 108:
		case 109:
		case 111:
		case 112:
		case 114:
		case 115:
		case 117:
		case 118:
			return false;	
		case 62:
		case 71:
		case 75:
		case 79:
		case 80:
		case 82:
		case 84:
		case 86:
		case 90:
		case 93:
		case 95:
		case 99:
		case 100:
		case 106:
		case 110:
		case 113:
		case 116:
		case 119:
		case 120:
			
			return true;	
		default:
			return false;	
		}
	}
	public void RestorePurchases()
	{
	}

	private void OnRestorePurchasesFailed(string errMessage)
	{
	}
	private void OnRestorePurchasesComplete()
	{
		Debug.Log("Store Kit : Restoring complete1");
	}
	/// <summary>
	/// Banners are hidden only when the ads object exists, but the combo flag is saved either way.
	/// </summary>
	private void ComboPurchaseSuccess()
	{
		if(AdsCustom.ads!=null)
		{
			AdsCustom.ads.HideAllBanners();
			AdsCustom.ads.HideAllBanners();
		}
		GameConstants.ComboPurchased=true;
	} 
	public void ShowNotification(string str)
	{
		// Loads the notification scene on top of the current one instead of replacing it, and
		// keeps the text in the static currentNotificationText, where any script can read it.
		Application.LoadLevelAdditive ("CarUnlocked");
		currentNotificationText = str;
	}
	
	public void ShowNotificationChapter(string str)
	{
		// Same as ShowNotification, but loads the chapter scene.
		Application.LoadLevelAdditive ("ChapterUnlocked");
		currentNotificationText = str;
	}
	public void OnGameCenter()
	{
		// Achievements open only when a connection exists; otherwise isNetConnected has already
		// shown its alert.
		if (isNetConnected ()) {
			PlayGameServices.showAchievements ();
		}
	}
}
