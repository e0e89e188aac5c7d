/*
 * Runs the game's front-end menu. At startup it picks which panel to show (title, mode selection,
 * a chapter's level list or car select) from the shared GameConstants scene and mode state and
 * from PlayerPrefs, then moves between panels by toggling GameObjects. Chapter openers either show
 * a level list at once or, for chapters held in downloadable packs, go through LevelPackManager;
 * during a download, Update feeds a progress bar and CheckProgress looks for a stall every 10
 * seconds. Level progress lives in "LevelN" PlayerPrefs keys, which Start turns into a star total.
 * Update shows banner ads only while a LevelSelection exists, and the first tap runs instructor
 * and permission onboarding before the mode screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{

	/// <summary>
	/// Names the pack the download UI is following. Its int value is passed to LevelPackManager as
	/// the pack index, so PACK_1 is 0, PACK_2 is 1 and PACK_3 is 2.
	/// </summary>
	private enum DOWNLOAD_ASSET_TYPE
	{
		PACK_1,
		PACK_2,
		PACK_3,
		ASSET_TYPE_NONE
	};



	/// <summary>
	/// Stays ASSET_TYPE_NONE until a chapter opener picks a pack. While it is NONE, Update does not
	/// poll download progress.
	/// </summary>
	private DOWNLOAD_ASSET_TYPE assetType = DOWNLOAD_ASSET_TYPE.ASSET_TYPE_NONE;

	public GameObject mainMenu;
	public GameObject levelSelect;
	public Canvas carSelect;
	public GameObject modeselctionscreen;
	public GameObject titleBar;

	/// <summary>
	/// Static handle to the latest instance, set in Awake. NextOnCarSelect reaches the chapter
	/// panels through it.
	/// </summary>
	public  static MainMenu menu;
	public GameObject howdyPopUp;
	public Transform cam;
	public GameObject drivingTest;
	public GameObject basementParking;
	public GameObject carTest;
	public GameObject cityTest;
	public GameObject snowLevel;
	public GameObject rainLevel;
	public GameObject roadSignsLevel;
	public GameObject newCity1;
	public GameObject newCity2;
	public GameObject newCity3;


	/// <summary>
	/// When ticked in the Inspector, Awake wipes all PlayerPrefs and the pack cache on every
	/// launch.
	/// </summary>
	public bool clearPlayerPrefs;
	/// <summary>
	/// When false, Start unlocks every chapter and writes a value of 4 into each level key from 1
	/// to 299.
	/// </summary>
	public bool lockedBuild;
	/// <summary>
	/// When set, Awake marks the combo purchase as owned, and the ad-loaded handler then leaves
	/// banners alone.
	/// </summary>
	public bool isInvinsible;
	public GameObject carselectcanvas;
	public LevelPackManager levelPackManager;

	public GameObject downloadingPanelPopup;
	public Slider downloadProgressBar;
	public Text downloadPercentText;
	public Text downloadText;
	/// <summary>
	/// Simulated progress. ShowDownloadingProgress raises it by 0.4 per frame until it passes 70;
	/// after that the real download fraction fills the remaining 30 points.
	/// </summary>
	float percentAnim;

	public GameObject downloadConfirmationPopUp;
	public GameObject downloadCancelConfirmationPopUp;
	public GameObject downloadCompletePopup;

	public GameObject ExitPopUp;
	public BackButton_mainScreen ExitPopUpScript;

	/// <summary>
	/// While true, the Escape handling for the mode screen in Update is skipped entirely.
	/// </summary>
	public static bool FreeModeDownload;

	/// <summary>
	/// When set, every chapter opener shows its level list directly, without checking pack status
	/// or unlock keys.
	/// </summary>
	public bool overrideAssetBundles;

	public Button selectInstructorContinueButton;
	public Image instructorImage;
	public Image permissionPopInstructorImage;
	public Text instructorText;
	public GameObject selectInstructorPopUp;
	public bool unlockable;

	/// <summary>
	/// Cleared in Update on any frame with no touches; nothing else in this class reads it.
	/// </summary>
	bool changedSettings;
	private LevelSelection levelSelectObj;

	[HideInInspector]
	public bool downloadingContentFromLevelSelect;
	public bool overrideAds;
	/// <summary>
	/// Makes TapToContinue load the "Garage" scene additively only once per instance.
	/// </summary>
	bool tapped;

	/// <summary>
	/// Chapter label that each pack opener sets before a download; StartDownload and
	/// CancelDownloadConfirm put it in a "Property" parameter.
	/// </summary>
	public static string chapterName;

	public GameObject permissionPopup;

	void Awake ()
	{
		// Set before any Start runs, so other scripts can use MainMenu.menu from their own Start.
		menu = this;
		if (clearPlayerPrefs) {
			PlayerPrefs.DeleteAll ();
			LevelPackManager.Instance.ClearCache ();
		}

		if (isInvinsible) {
			GameConstants.ComboPurchased = true;
		}

	}

	/// <summary>
	/// Same reset as the clearPlayerPrefs branch in Awake, but callable from a UI button at any
	/// time.
	/// </summary>
	public void ClearCash ()
	{
		PlayerPrefs.DeleteAll ();
		LevelPackManager.Instance.ClearCache ();

	}

	/// <summary>
	/// Linear scan over the currently loaded scenes with an exact, case-sensitive name match;
	/// returns false if none match.
	/// </summary>
	public bool GetLoadedSceneByName (string name)
	{

		for (int i = 0; i < SceneManager.sceneCount; i++) {
			if (SceneManager.GetSceneAt (i).name == name) {
				return true;
			}
		}
		return false;
	}

	void Start ()
	{
		// A leftover additive "Pause" scene is unloaded and timeScale is put back to 1.
		// Invoke("Init", 1.0f) below runs on scaled time, so a timeScale of 0 would hold it back.
		if (GetLoadedSceneByName ("Pause")) {
			SceneManager.UnloadScene ("Pause");
			Time.timeScale = 1;
		}


		// The continue button starts disabled; nothing in this class enables it again.
		selectInstructorContinueButton.interactable = false;
		tapped = false;

		// A value of 2 or more counts as at least one star in the tally below. So once level 10 is
		// cleared and level 11 still has no value, level 11 gets value 1 and "status" is set to 1.
		if (PlayerPrefs.GetInt ("Level10") >= 2 && PlayerPrefs.GetInt ("Level11") == 0) {
			PlayerPrefs.SetInt ("status", 1);
			PlayerPrefs.SetInt ("Level11", 1);
		}

		// Recomputed from scratch over levels 1 to 40: value 2 adds 1 star, 3 adds 2, 4 adds 3,
		// and any other value (0, 1, missing) adds nothing. Example: values 4, 3, 1 add 3 + 2 + 0
		// = 5.
		GameConstants.totalStars = 0;

		for (int i = 1; i <= 40; i++) {
			if (PlayerPrefs.GetInt ("Level" + i) == 2) {
				GameConstants.totalStars += 1;
			} else if (PlayerPrefs.GetInt ("Level" + i) == 3) {
				GameConstants.totalStars += 2;
			}
			if (PlayerPrefs.GetInt ("Level" + i) == 4) {
				GameConstants.totalStars += 3;
			}
		}


		// "unlockbase" and Level21 are written only the first time, when the key is absent; the
		// other unlock keys are rewritten on every Start. The star tally above has already run, so
		// this launch's total does not count the 4s written here until the next Start.
		if (!lockedBuild) {
			if (!PlayerPrefs.HasKey ("unlockbase")) {
				PlayerPrefs.SetInt ("unlockbase", 1);
				PlayerPrefs.SetInt ("Level21", 1);
			}
			PlayerPrefs.SetInt ("unlockroadsigns", 1);
			PlayerPrefs.SetInt ("unlockCarTest", 1);
			PlayerPrefs.SetInt ("unlockCity", 1);
			PlayerPrefs.SetInt ("unlockSnow", 1);
			PlayerPrefs.SetInt ("unlockRain", 1);
			PlayerPrefs.SetInt ("unlockCity1", 1);
			PlayerPrefs.SetInt ("unlockCity2", 1);
			PlayerPrefs.SetInt ("unlockCity3", 1);
			PlayerPrefs.SetInt ("Level41", 1);

			for (int lvnum = 1; lvnum < 300; lvnum++) {
				PlayerPrefs.SetInt ("Level" + lvnum, 4);
			}

		}

		// Init runs one second later on scaled time. It turns on audio and shows the title panel
		// only if the scene state is still MAIN_MENU.
		Invoke ("Init", 1.0f);

		// Chapter openers on the second mode page store "modePage" 1, so returning to the menu
		// turns to that page once. The flag is then cleared.
		if (PlayerPrefs.GetInt ("modePage") == 1) {
			modeselctionscreen.GetComponent<ModeselectionScript> ().NextPage ();
			PlayerPrefs.SetInt ("modePage", 0);

		}
		// Coming back while the scene state says LEVEL_SELECT: either return to the mode screen
		// after a level ended, or reopen the list for the current mode.
		if (GameConstants.constants.currentScene == GameConstants.Scenes.LEVEL_SELECT) {
			titleBar.SetActive (true);
			GetComponent<AudioSource> ().enabled = true;
			print (GameConstants.homeFromLevelEnd + " from ");
			// After a finished level the player lands on the mode screen. Every chapter list still
			// shown is hidden, and the flag is cleared so the next visit takes the normal path.
			if (GameConstants.homeFromLevelEnd) {
				print ("coming here" + GameConstants.homeFromLevelEnd);
				BackFromLevelselection ();

				if (drivingTest.activeSelf) {
					drivingTest.SetActive (false);
				}
				if (basementParking.activeSelf) {
					basementParking.SetActive (false);
				}
				if (carTest.activeSelf) {
					carTest.SetActive (false);
				}
				if (snowLevel.activeSelf) {
					snowLevel.SetActive (false);
				}
				if (rainLevel.activeSelf) {
					rainLevel.SetActive (false);
				}
				if (roadSignsLevel.activeSelf) {
					roadSignsLevel.SetActive (false);
				}
				if (PlayerPrefs.GetInt ("modePage") == 1) {
					modeselctionscreen.GetComponent<ModeselectionScript> ().NextPage ();

				}
				GameConstants.homeFromLevelEnd = false;
			} else {
				// Coming from free drive: step the mode screen back a page and show it in place of
				// any list.
				if (GameConstants.fromScreen == "free") {  
					print ("from free");
					modeselctionscreen.GetComponent<ModeselectionScript> ().PrevPage ();
					BackFromLevelselection ();
				}

				// Reopens the list that matches currentMode. The chapters on the second mode page
				// also turn to that page, and some of them show its left arrow.
				if (GameConstants.constants.currentMode == GameConstants.Modes.Road_Signs) {
					roadSignsLevel.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.City_test) {
					modeselctionscreen.GetComponent<ModeselectionScript> ().SecondPage ();
					cityTest.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.Parking_garage) {
					basementParking.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.Licence_test) {
					levelSelect.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.Car_test) {
					carTest.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.Rain) {
					rainLevel.SetActive (true);
					modeselctionscreen.GetComponent<ModeselectionScript> ().SecondPage ();
					print ("from rain scene to here");
					modeselctionscreen.GetComponent<ModeselectionScript> ().leftButton.gameObject.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.Snow) {
					snowLevel.SetActive (true);
					modeselctionscreen.GetComponent<ModeselectionScript> ().SecondPage ();
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City1) {
					newCity1.SetActive (true);
					modeselctionscreen.GetComponent<ModeselectionScript> ().SecondPage ();

					modeselctionscreen.GetComponent<ModeselectionScript> ().leftButton.gameObject.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City2) {

					newCity2.SetActive (true);
					modeselctionscreen.GetComponent<ModeselectionScript> ().SecondPage ();

					modeselctionscreen.GetComponent<ModeselectionScript> ().leftButton.gameObject.SetActive (true);
				} else if (GameConstants.constants.currentMode == GameConstants.Modes.New_City3) {

					newCity3.SetActive (true);
					modeselctionscreen.GetComponent<ModeselectionScript> ().SecondPage ();

					modeselctionscreen.GetComponent<ModeselectionScript> ().leftButton.gameObject.SetActive (true);
				}
				else {
				
				
					// Used only when currentMode matches none of the branches above. fromScreen
					// then picks the panel, and any unknown value falls back to the parking list;
					// "modeSelection" afterwards hides all lists and shows the mode screen
					// instead.
					if (GameConstants.fromScreen == "city") {
						carTest.SetActive (true);
					} else if (GameConstants.fromScreen == "parking") {
						levelSelect.SetActive (true);
					} else if (GameConstants.fromScreen == "free") {
						basementParking.SetActive (false);
						rainLevel.SetActive (false);
						modeselctionscreen.GetComponent<ModeselectionScript> ().SecondPage ();
						modeselctionscreen.GetComponent<ModeselectionScript> ().showLevelSelectPanel ();
					} else {
						basementParking.SetActive (true);
					}

					if (GameConstants.fromScreen == "modeSelection") {
						levelSelect.SetActive (false);
						basementParking.SetActive (false);
						carTest.SetActive (false);
						cityTest.SetActive (false);
						snowLevel.SetActive (false);
						rainLevel.SetActive (false);
						roadSignsLevel.SetActive (false);
						newCity1.SetActive (false);
						newCity2.SetActive (false);
						newCity3.SetActive (false);
						modeselctionscreen.SetActive (true);
					}


				}
			}

			// Recorded as the origin for later navigation, whichever branch ran.
			GameConstants.fromScreen = "levels";
		} else if (GameConstants.constants.currentScene == GameConstants.Scenes.CAR_SELECT) {
			titleBar.SetActive (true);
			carselectcanvas.SetActive (true);

			GetComponent<AudioSource> ().enabled = true;
			carSelect.enabled = true;
			mainMenu.SetActive (false);

		} else if (GameConstants.constants.currentScene == GameConstants.Scenes.MODE_SELECT) {
			titleBar.SetActive (true);
			GetComponent<AudioSource> ().enabled = true;
			print ("current mode " + GameConstants.curentmode); 
			BackFromLevelselection ();
		}


		GameConstants.constants.HighQualitySetting ();

		// Each finished end level opens the first level of the next block. Example: Level20 = 2
		// and Level141 = 0 makes Level141 = 1; a Level141 already at 1 or more is left alone.
		// Levels 40 and 60 gate 161 and 181 the same way.
		if (PlayerPrefs.GetInt ("Level20") > 1 && PlayerPrefs.GetInt ("Level141") < 1) {
			PlayerPrefs.SetInt ("Level141", 1);

		}



		if (PlayerPrefs.GetInt ("Level40") > 1 && PlayerPrefs.GetInt ("Level161") < 1) {
			PlayerPrefs.SetInt ("Level161", 1);

		}



		if (PlayerPrefs.GetInt ("Level60") > 1 && PlayerPrefs.GetInt ("Level181") < 1) {
			PlayerPrefs.SetInt ("Level181", 1);

		}

		// The handler unsubscribes itself after its first run unless the combo is owned. OnDestroy
		// also removes it, so a destroyed menu is not called back.
		MoPubManager.onAdLoadedEvent += _adViewDidLoadAdEvent;
	}

	/// <summary>
	/// Goes back to the mode screen and drops any pending Invoke of "Home".
	/// </summary>
	void Here ()
	{
		BackFromLevelselection ();
		CancelInvoke ("Home");
	}

	void Init ()
	{
		GetComponent<AudioSource> ().enabled = true;
		CancelInvoke ("Init");
		if (GameConstants.constants.currentScene == GameConstants.Scenes.MAIN_MENU) {
			mainMenu.SetActive (true);
		}

		// Volume is stored as an int with a default of 1, so only whole values such as 0 (muted)
		// or 1 reach the listener.
		AudioListener.volume = PlayerPrefs.GetInt ("Volume", 1);
	}

	/// <summary>
	/// Acts on the first ad load when the combo is not owned. It shows a banner only if overrideAds
	/// is off and a LevelSelection exists, otherwise hides banners, then unsubscribes. The height
	/// argument is not used.
	/// </summary>
	void _adViewDidLoadAdEvent (float hieght)
	{
		if (!GameConstants.ComboPurchased) {
			if (!overrideAds) {
				if (FindObjectOfType<LevelSelection> () != null) {
					AdsCustom.ads.ShowBanner ();
				} else {
					AdsCustom.ads.HideAllBanners ();
					AdsCustom.ads.HideAllBanners ();
				}
			} else {
				AdsCustom.ads.HideAllBanners ();
				AdsCustom.ads.HideAllBanners ();
			}
			if (!overrideAds && FindObjectOfType<LevelSelection> () != null) {
				AdsCustom.ads.ShowBanner ();
			} else {
				AdsCustom.ads.HideAllBanners ();
			}

			MoPubManager.onAdLoadedEvent -= _adViewDidLoadAdEvent;
		}
	}

	void OnDestroy ()
	{
		MoPubManager.onAdLoadedEvent -= _adViewDidLoadAdEvent;
	}

	// Update is called once per frame
	public void Update ()
	{
		// Runs every frame: restartCount is reset and the banner rule is applied again, using a
		// full FindObjectOfType search each frame. Banners are not hidden while the exit popup is
		// open.
		GameConstants.restartCount = 0;
		if (!overrideAds) {
			if (FindObjectOfType<LevelSelection> () != null) {
				AdsCustom.ads.ShowBanner ();
			} else if (!ExitPopUp.activeSelf) {
				AdsCustom.ads.HideAllBanners ();
			}

		} else {
			if (FindObjectOfType<LevelSelection> () == null && (!ExitPopUp.activeSelf)) {
				AdsCustom.ads.HideAllBanners ();
			}
		}
	

		if (Input.touchCount <= 0) {
			changedSettings = false;
		}

		// Progress is polled only while LevelPackManager reports the chosen pack as downloading;
		// other statuses leave the bar as it is.
		if (assetType != DOWNLOAD_ASSET_TYPE.ASSET_TYPE_NONE) {
			if (LevelPackManager.Instance.GetPackStatus ((int)assetType) == LevelPackManager.Instance.IS_DOWNLOADING) {
				ShowDownloadingProgress (LevelPackManager.Instance.DloadProgress ((int)assetType));
			}
		}
		// Escape priority on the mode screen. With no popup open it returns to the title, unless
		// an EarnFreeStars exists; then Update returns early and skips the car-select check below.
		// An open confirmation closes. A running download asks to cancel. An open cancel prompt
		// confirms the cancel, so a second Escape stops the download.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (modeselctionscreen.activeInHierarchy && !mainMenu.activeInHierarchy && !downloadConfirmationPopUp.activeInHierarchy && !downloadingPanelPopup.activeInHierarchy && !downloadCancelConfirmationPopUp.activeInHierarchy && !FreeModeDownload) {
				if (FindObjectOfType<EarnFreeStars> () != null) {
					return;
				}
				mainMenu.SetActive (true);
				modeselctionscreen.SetActive (false);
				howdyPopUp.SetActive (false);
				ExitPopUpScript.enabled = true;

			} else if (modeselctionscreen.activeInHierarchy && downloadConfirmationPopUp.activeInHierarchy && !FreeModeDownload) {
				CloseDownloadConfirmationPopUp ();
			} else if (modeselctionscreen.activeInHierarchy && downloadingPanelPopup.activeInHierarchy && !downloadCancelConfirmationPopUp.activeInHierarchy && !FreeModeDownload) {
				CancelDownloadPopup ();
			} else if (modeselctionscreen.activeInHierarchy && downloadingPanelPopup.activeInHierarchy && downloadCancelConfirmationPopUp.activeInHierarchy && !FreeModeDownload) {
				print ("cancelling");
				CancelDownloadConfirm ();
			}
		}

	
		// On car select, Escape leaves through NextOnCarSelect, which returns to the screen stored
		// in fromScreen.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (carselectcanvas.activeInHierarchy) {
				NextOnCarSelect ();
			}
		}
	}


	/// <summary>
	/// Entry from the title tap. On the first run (key "First Time 1" not 1) it shows the
	/// instructor picker if none is chosen (-1), otherwise the intro popup, and sets the key so
	/// later taps go straight to the mode screen. It also loads the Garage scene once and closes
	/// the exit popup.
	/// </summary>
	public void TapToContinue ()
	{
		
		Time.timeScale = 1.0f;
			FlurryHelper.LogEvent("Start Game");
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			FlurryHelper.LogEvent("Internet On");
		} else {
			FlurryHelper.LogEvent("Internet Off");
		}

		if (PlayerPrefs.GetInt("First Time 1") != 1)
		{

			if (GameConstants.instructor == -1) 
			{
				selectInstructorPopUp.SetActive(true);
			}
			else
			{
				howdyPopUp.SetActive(true);
				UpdateInstructorText();
			}
			print("instructor " + GameConstants.instructor);
			PlayerPrefs.SetInt("First Time 1", 1);
			// Sprite names are built from the instructor index; for example, instructor 2 loads
			// "char2_happy" from Resources.
			if (GameConstants.instructor > -1) 
			{
				instructorImage.sprite = GetSpriteFromResources("char" + GameConstants.instructor + "_happy");
				permissionPopInstructorImage.sprite = GetSpriteFromResources("char" + GameConstants.instructor + "_happy");
			}
		}
		else
		{
			Debug.Log("GotoLevelSelect");
			GotoLevelSelect();
		}
		if(!tapped){
		Application.LoadLevelAdditive("Garage");
			tapped = true;
		}
			ExitPopUp.SetActive(false);
	}

	/// <summary>
	/// Called after an instructor is picked. GotoLevelSelect is scheduled 1000 seconds later on
	/// scaled time, so the mode screen still opens on its own if nothing calls it first; any
	/// earlier call cancels the pending Invoke.
	/// </summary>
	public void ContinueOnInstructorSelect()
	{
		howdyPopUp.SetActive(true);
		UpdateInstructorText();
		FlurryHelper.LogEvent("Ad Permission - Popup");
		permissionPopInstructorImage.sprite = GetSpriteFromResources("char" + GameConstants.instructor + "_happy");
		Invoke("GotoLevelSelect", 1000.0f);

	}

	public void GotoLevelSelect ()
	{
		// A call made while timeSinceLevelLoad is still 0 does nothing.
		if (Time.timeSinceLevelLoad > 0) {
			titleBar.SetActive (true);
			CancelInvoke ("GotoLevelSelect");
			carSelect.enabled = false;
			mainMenu.SetActive (false);

			modeselctionscreen.SetActive (true);
			GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
		}
	}

	public void ExitGame ()
	{
			Application.Quit ();
	}

	/// <summary>
	/// Opens car select from the mode or level screens, but only when LevelSelectionAnim allows a
	/// switch. Whatever branch runs below, fromScreen ends up as the argument, and NextOnCarSelect
	/// later matches it against its case labels.
	/// </summary>
	public void Garage (string from)
	{
		// A pending new-car marker is turned into a car index for the car screen, and the marker
		// is cleared so it shows only once.
		if (GameConstants.ShowNewxCarBlip) {
			GameConstants.comingFromCarUnlockPopUp = true;
			GameConstants.ShowNewxCarBlip = false;
			GameConstants.carCounterOverride = CarAndLevelUnlockManager.instance.GetLatestUnlockedCar2 ();
		}
		modeselctionscreen.GetComponent<ModeselectionScript> ().HideGarageBlip ();

		if (LevelSelectionAnim.canSwitch) {
			titleBar.SetActive (true);


			Dictionary<string, string> articleParams = new Dictionary<string, string> ();
			articleParams.Add ("Property", "level select screen");
			FlurryHelper.LogEvent ("Open Cars", articleParams);
			carSelect.enabled = true;
			mainMenu.SetActive (false);

			if (GameConstants.constants.currentScene == GameConstants.Scenes.LEVEL_SELECT) {
				GameConstants.fromScreen = "levels";
			} else if (GameConstants.constants.currentScene == GameConstants.Scenes.MODE_SELECT) {

				GameConstants.fromScreen = "modes";
			}
			levelSelect.SetActive (false);
			modeselctionscreen.SetActive (false);
			basementParking.SetActive (false);
			carTest.SetActive (false);
			cityTest.SetActive (false);
			rainLevel.SetActive (false);
			snowLevel.SetActive (false);
			roadSignsLevel.SetActive (false);
			newCity1.SetActive (false);
			newCity2.SetActive (false);
			newCity3.SetActive (false);
			carselectcanvas.SetActive (true);
			GameConstants.fromScreen = from;
			GameConstants.constants.currentScene = GameConstants.Scenes.CAR_SELECT;
		}
	}

	/// <summary>
	/// Leaves car select for the screen named in fromScreen. An unmatched value does nothing and
	/// car select stays up. Most cases disable the car canvas, hide the title and show one chapter
	/// list with LEVEL_SELECT state; "levels" only shows a list, and "free" leaves the scene state
	/// alone.
	/// </summary>
	public void NextOnCarSelect ()
	{
		Debug.Log ("modes selection");

		print ("here " + GameConstants.fromScreen);
		switch (GameConstants.fromScreen) {
		case "modes":
			carSelect.enabled = false;
			mainMenu.SetActive (false);
			modeselctionscreen.SetActive (true);
			GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
			break;
				case "basement":
			
					carSelect.enabled = false;
					mainMenu.SetActive (false);
					basementParking.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;
				case "city":
				carSelect.enabled = false;
				mainMenu.SetActive (false);
				carTest.SetActive (true);
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;
				case "parking":
				carSelect.enabled = false;
				mainMenu.SetActive (false);
				levelSelect.SetActive (true);
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

				break;
				case "roadsigns":
				carSelect.enabled = false;
				mainMenu.SetActive (false);
				roadSignsLevel.SetActive (true);
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;
				// Free drive: turn the mode screen to the next page with its level panel.
				// themeNumber becomes 100, which the "levels" mapping below does not handle.
				case "free":
				carSelect.enabled = false;
				mainMenu.SetActive (false);
				levelSelect.SetActive (false);
				menu.modeselctionscreen.GetComponent<ModeselectionScript> ().NextPage ();
				menu.modeselctionscreen.GetComponent<ModeselectionScript> ().showLevelSelectPanel ();
				menu.modeselctionscreen.gameObject.SetActive(true);
						menu.rainLevel.SetActive (false);
						GameConstants.themeNumber = 100;
					break;

				// Maps themeNumber back to the list the opener set: 0 licence, 1 parking, 2 car
				// test, 3 city, 4 rain, 5 snow, 6 road signs, 7 to 9 new cities, and 10 car test
				// again. Example: 4 reopens the rain list. Any other value shows nothing.
				case "levels":

				if (GameConstants.themeNumber == 0) {
					menu.levelSelect.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 1) {
					menu.basementParking.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 2) {
					menu.carTest.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 3) {
					menu.cityTest.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 4) {
					menu.rainLevel.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 5) {
					menu.snowLevel.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 6) {
					menu.roadSignsLevel.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				}  else if (GameConstants.themeNumber == 7) {
					menu.newCity1.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 8) {
					menu.newCity2.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				} else if (GameConstants.themeNumber == 9) {
					menu.newCity3.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				}
				else if(GameConstants.themeNumber == 10)
				{
					menu.carTest.SetActive (true);
									GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				}

				break;

			case "cartest":
			
				carSelect.enabled = false;
				mainMenu.SetActive (false);
				carTest.SetActive (true);
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

				break;
				case "citytest":
					
					carSelect.enabled = false;
					mainMenu.SetActive (false);
					cityTest.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;
				case "cityrain":
					
					carSelect.enabled = false;
					mainMenu.SetActive (false);
					rainLevel.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;
				case "citysnow":
					
					carSelect.enabled = false;
					mainMenu.SetActive (false);
					snowLevel.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;
				case "newcity1":
					
					carSelect.enabled = false;
					mainMenu.SetActive (false);
					newCity1.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;

				case "newcity2":
					
					carSelect.enabled = false;
					mainMenu.SetActive (false);
					newCity2.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;

				case "newcity3":
					
					carSelect.enabled = false;
					mainMenu.SetActive (false);
					newCity3.SetActive (true);
					GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

					break;
		}

	}

	/// <summary>
	/// Returns to the title panel and sets the scene state to MAIN_MENU.
	/// </summary>
	public void BackOnLevelSelect ()
	{
		carSelect.enabled = false;
		mainMenu.SetActive (true);
		levelSelect.SetActive (false);

		GameConstants.constants.currentScene = GameConstants.Scenes.MAIN_MENU;
	}

	public void MoreGames ()
	{
		// When offline it shows a native alert instead of opening the browser.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			string[] buttons = new string[] { "OK" };
			Prime31.EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
		} else {
			Application.OpenURL ("http://www.moregames.example/?utm_source=game&utm_medium=high_school_driving_test_android&utm_campaign=android_more_games");
		}
	}

	/// <summary>
	/// Unlike ClearCash, the pack cache is kept. Reloading the current scene makes Start rebuild
	/// unlocks and stars from the emptied prefs.
	/// </summary>
	public void ResetData ()
	{
		PlayerPrefs.DeleteAll ();
		Application.LoadLevel (Application.loadedLevel);

	}

	/// <summary>
	/// Has no unlock check. Like the other openers it records themeNumber and currentMode so car
	/// select and returning from a level can find the same list again.
	/// </summary>
	public void OpenDrivingTest ()
	{
		PlayerPrefs.SetInt ("modePage", 0);
		GameConstants.lastPlayedLevel = 0;
		drivingTest.SetActive (true);
		GameConstants.themeNumber = 0;

		FlurryHelper.LogEvent("Select License Test");
		modeselctionscreen.SetActive (false);
		GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
		GameConstants.constants.currentMode = GameConstants.Modes.Licence_test;
	}

	/// <summary>
	/// Works only when "unlockFree" is 1, a key this class never writes. It shows the level panel
	/// on the mode screen without leaving it.
	/// </summary>
	public void OpenFreeDrive ()
	{
		if (PlayerPrefs.GetInt ("unlockFree") == 1) {
			PlayerPrefs.SetInt ("modePage", 0);
			GameConstants.lastPlayedLevel = 0;
			modeselctionscreen.GetComponent<ModeselectionScript> ().showLevelSelectPanel ();
			FlurryHelper.LogEvent("Select License Test");
		}
	}

	/// <summary>
	/// Needs "unlockbase" = 1; the unlocked-build path in Start writes it once.
	/// </summary>
	public void OpenBasementParking ()
	{
		if (PlayerPrefs.GetInt ("unlockbase") == 1) {
			PlayerPrefs.SetInt ("modePage", 0);
			basementParking.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 1;
			FlurryHelper.LogEvent("Select Mall Parking");
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.Parking_garage;
			GameConstants.lastPlayedLevel = 21;
		}
	}

	/// <summary>
	/// Needs "unlockCarTest" = 1. It follows the same pattern as parking, with theme 2.
	/// </summary>
	public void OpencarTest ()
	{
		if (PlayerPrefs.GetInt ("unlockCarTest") == 1) {
			PlayerPrefs.SetInt ("modePage", 0);
			carTest.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 2;

			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.Car_test;
			GameConstants.lastPlayedLevel = 41;
		}
	}

	/// <summary>
	/// Shows the mode screen, hides every chapter list and the title panel, and sets MODE_SELECT.
	/// </summary>
	public void BackFromLevelselection ()
	{
		modeselctionscreen.SetActive (true);
		basementParking.SetActive (false);
		carTest.SetActive (false);
		drivingTest.SetActive (false);
		cityTest.SetActive (false);
		rainLevel.SetActive (false);
		snowLevel.SetActive (false);
		roadSignsLevel.SetActive (false);
		newCity1.SetActive (false);
		newCity2.SetActive (false);
		newCity3.SetActive (false);
		mainMenu.SetActive (false);

		GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
	}

	/// <summary>
	/// Pattern shared by the pack openers. overrideAssetBundles skips every check. Otherwise, if
	/// pack 0 is downloaded or in memory and the unlock key is 1, the pack loads from cache and the
	/// list opens. If the pack is not downloaded or is downloading, assetType is set and the
	/// confirmation shown; StartDownload begins the download. Any other status, or a locked
	/// chapter, does nothing.
	/// </summary>
	public void opencity1 ()
	{
		if (overrideAssetBundles) {
			PlayerPrefs.SetInt ("modePage", 1);
			newCity1.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 7;
			// Raised only from below 1, so a first level that already has a star value of 2 to 4
			// keeps it.
			if (PlayerPrefs.GetInt ("Level201") < 1) {
				PlayerPrefs.SetInt ("Level201", 1);
			}
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.New_City1;
			return;
		}
		chapterName = "new semester";
		if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY) {
			if (PlayerPrefs.GetInt ("unlockCity1") == 1) {
				assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
				LevelPackManager.Instance.LoadBundleFromCacheInv ((int)assetType);
				PlayerPrefs.SetInt ("modePage", 1);
				newCity1.SetActive (true);
				modeselctionscreen.SetActive (false);
				GameConstants.themeNumber = 7;
				if (PlayerPrefs.GetInt ("Level201") < 1) {
					PlayerPrefs.SetInt ("Level201", 1);
				}
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				GameConstants.constants.currentMode = GameConstants.Modes.New_City1;
			}
		} else if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.NOT_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADING) {
			assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
			downloadText.text = "Explore and drive around 2 connecting cities!";
			downloadConfirmationPopUp.gameObject.SetActive (true);
		}

	}


	public void opencity2 ()
	{
		// "modePage" is written before any check, so it is set even when the chapter stays locked.
		PlayerPrefs.SetInt ("modePage", 1);

		if (overrideAssetBundles) {
			PlayerPrefs.SetInt ("modePage", 1);
			newCity2.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 8;
			if (PlayerPrefs.GetInt ("Level221") < 1) {
				PlayerPrefs.SetInt ("Level221", 1);
			}
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.New_City2;
			return;
		}
		chapterName = "weekend drive";
		if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY) {
			if (PlayerPrefs.GetInt ("unlockCity2") == 1) {
				assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
				LevelPackManager.Instance.LoadBundleFromCacheInv ((int)assetType);
				PlayerPrefs.SetInt ("modePage", 1);
				newCity2.SetActive (true);
				modeselctionscreen.SetActive (false);
				GameConstants.themeNumber = 8;
				if (PlayerPrefs.GetInt ("Level221") < 1) {
					PlayerPrefs.SetInt ("Level221", 1);
				}
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				GameConstants.constants.currentMode = GameConstants.Modes.New_City2;
			}
		} else if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.NOT_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADING) {
			assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
			downloadText.text = "Explore and drive around 2 connecting cities!";
			downloadConfirmationPopUp.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same pack-0 pattern as opencity1, with theme 9 and first level 241.
	/// </summary>
	public void opencity3 ()
	{
		if (overrideAssetBundles) {
			PlayerPrefs.SetInt ("modePage", 1);
			newCity3.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 9;
			if (PlayerPrefs.GetInt ("Level241") < 1) {
				PlayerPrefs.SetInt ("Level241", 1);
			}
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.New_City3;
			return;
		}

		chapterName = "mean girl";
		if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY) {
			if (PlayerPrefs.GetInt ("unlockCity3") == 1) {
				assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
				LevelPackManager.Instance.LoadBundleFromCacheInv ((int)assetType);
				PlayerPrefs.SetInt ("modePage", 1);
				newCity3.SetActive (true);
				modeselctionscreen.SetActive (false);
				GameConstants.themeNumber = 9;
				if (PlayerPrefs.GetInt ("Level241") < 1) {
					PlayerPrefs.SetInt ("Level241", 1);
				}
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				GameConstants.constants.currentMode = GameConstants.Modes.New_City3;
			}
		} else if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.NOT_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADING) {
			assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
			downloadText.text = "Explore and drive around 2 connecting cities!";
			downloadConfirmationPopUp.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same pack-0 pattern, with theme 3 and first level 61.
	/// </summary>
	public void opencity ()
	{
		PlayerPrefs.SetInt ("modePage", 1);
		if (overrideAssetBundles) {
			PlayerPrefs.SetInt ("modePage", 1);
			cityTest.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 3;
			if (PlayerPrefs.GetInt ("Level61") < 1) {
				PlayerPrefs.SetInt ("Level61", 1);
			}
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.City_test;
			return;
		}
		chapterName = "city driving";
		if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY) {
			if (PlayerPrefs.GetInt ("unlockCity") == 1) {
				assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
				LevelPackManager.Instance.LoadBundleFromCacheInv ((int)assetType);
				PlayerPrefs.SetInt ("modePage", 1);
				cityTest.SetActive (true);
				modeselctionscreen.SetActive (false);
				GameConstants.themeNumber = 3;
				if (PlayerPrefs.GetInt ("Level61") < 1) {
					PlayerPrefs.SetInt ("Level61", 1);
				}
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				GameConstants.constants.currentMode = GameConstants.Modes.City_test;
			}
		} else if (LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.NOT_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (0) == LevelPackManager.Instance.IS_DOWNLOADING) {
			assetType = DOWNLOAD_ASSET_TYPE.PACK_1;
			downloadText.text = "Explore and drive around 2 connecting cities!";
			downloadConfirmationPopUp.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The weather chapters use pack index 1 (PACK_2): snow has theme 5 and first level 101.
	/// </summary>
	public void openSnow ()
	{
		if (overrideAssetBundles) {
			PlayerPrefs.SetInt ("modePage", 1);
			snowLevel.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 5;
			if (PlayerPrefs.GetInt ("Level101") < 1) {
				PlayerPrefs.SetInt ("Level101", 1);
			}
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.Snow;
			return;
		}
		chapterName = "snow";
		if (LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.IS_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY) {
			if (PlayerPrefs.GetInt ("unlockSnow") == 1) {
				assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
				LevelPackManager.Instance.LoadBundleFromCacheInv ((int)assetType);
				PlayerPrefs.SetInt ("modePage", 1);
				snowLevel.SetActive (true);
				modeselctionscreen.SetActive (false);
				GameConstants.themeNumber = 5;
				if (PlayerPrefs.GetInt ("Level101") < 1) {
					PlayerPrefs.SetInt ("Level101", 1);
				}
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				GameConstants.constants.currentMode = GameConstants.Modes.Snow;
			}
		} else if (LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.NOT_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.IS_DOWNLOADING) {
			assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
			downloadText.text = "Drive in different weather conditions!\nTryout Snow and Rain chapters.";
			downloadConfirmationPopUp.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Same pack-1 pattern as openSnow, with theme 4 and first level 81.
	/// </summary>
	public void openRain ()
	{
		if (overrideAssetBundles) {
			PlayerPrefs.SetInt ("modePage", 1);
			rainLevel.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 4;
			if (PlayerPrefs.GetInt ("Level81") < 1) {
				PlayerPrefs.SetInt ("Level81", 1);
			}
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.Rain;
			return;
		}
		chapterName = "rain";
		if (LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.IS_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.IS_LOADED_IN_MEMORY) {
			if (PlayerPrefs.GetInt ("unlockRain") == 1) {
				assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
				LevelPackManager.Instance.LoadBundleFromCacheInv ((int)assetType);
				PlayerPrefs.SetInt ("modePage", 1);
				rainLevel.SetActive (true);
				modeselctionscreen.SetActive (false);
				GameConstants.themeNumber = 4;
				if (PlayerPrefs.GetInt ("Level81") < 1) {
					PlayerPrefs.SetInt ("Level81", 1);
				}
				GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
				GameConstants.constants.currentMode = GameConstants.Modes.Rain;
			}

		} else if (LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.NOT_DOWNLOADED || LevelPackManager.Instance.GetPackStatus (1) == LevelPackManager.Instance.IS_DOWNLOADING) {
			assetType = DOWNLOAD_ASSET_TYPE.PACK_2;
			downloadText.text = "Drive in different weather conditions!\nTryout Snow and Rain chapters.";
			downloadConfirmationPopUp.gameObject.SetActive (true);
		}
	}

	public void openRoadSigns ()
	{
		// Once the star total reaches the threshold the unlock is stored for good; a later lower
		// total does not lock it again.
		if (GameConstants.allStarsInTotal () >= GameConstants.revive_7_stars) {
			PlayerPrefs.SetInt ("unlockroadsigns", 1);
		}

		if (PlayerPrefs.GetInt ("unlockroadsigns") == 1) {
			PlayerPrefs.SetInt ("modePage", 0);
			roadSignsLevel.SetActive (true);
			modeselctionscreen.SetActive (false);
			GameConstants.themeNumber = 6;
			if (PlayerPrefs.GetInt ("Level121") < 1) {
				PlayerPrefs.SetInt ("Level121", 1);
			}
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			GameConstants.constants.currentMode = GameConstants.Modes.Road_Signs;
		}
	}

	public void GameCenter ()
	{
		GameConstants.constants.OnGameCenter ();
	}

	/// <summary>
	/// Needs a network. It swaps the confirmation for the progress panel and resets the simulated
	/// percentage. It restarts the 10-second stall check, cancelling any earlier one so repeated
	/// taps do not stack it. It then asks LevelPackManager to load the chosen pack, which Update
	/// follows from then on.
	/// </summary>
	public void StartDownload ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			Dictionary<string, string> articleParams = new Dictionary<string, string> ();
			articleParams.Add ("Property", chapterName); 
			downloadingPanelPopup.gameObject.SetActive (true);
			downloadConfirmationPopUp.gameObject.SetActive (false);
			percentAnim = 0;
			CancelInvoke ("CheckProgress");
			InvokeRepeating ("CheckProgress", 10.0f, 10.0f);
			LevelPackManager.Instance.LoadBundleFromCacheInv ((int)assetType);
		} else {
			Prime31.EtceteraAndroid.showAlert ("Please check your network", "You need to be online to continue.", "OK");
		}
	}

	/// <summary>
	/// Stops the stall check, closes both download popups and shows the completion popup.
	/// </summary>
	public void AssetBundleDownloadSucceed ()
	{
		CancelInvoke ("CheckProgress");
		downloadCancelConfirmationPopUp.gameObject.SetActive (false);
		downloadingPanelPopup.gameObject.SetActive (false);
		downloadCompletePopup.gameObject.SetActive (true);
		DownloadComplete ();
	}

	void DownloadComplete ()
	{
	}

	public void CancelDownloadPopup ()
	{
		downloadCancelConfirmationPopUp.gameObject.SetActive (true);
	}

	/// <summary>
	/// Shared by the cancel button, Escape and CheckProgress. assetType is kept, so Update keeps
	/// asking for the status but only draws progress while the pack reports downloading.
	/// </summary>
	public void CancelDownloadConfirm ()
	{
		Dictionary<string, string> articleParams = new Dictionary<string, string> ();
		articleParams.Add ("Property", chapterName);
		downloadCancelConfirmationPopUp.gameObject.SetActive (false);
		percentAnim = 0;
		CancelInvoke ("CheckProgress");
		downloadingPanelPopup.gameObject.SetActive (false);

		LevelPackManager.Instance.CancelDownload ((int)assetType);
	}

	void ShowDownloadingProgress (float percent)
	{
		// A value of -1 from LevelPackManager cancels the download instead of drawing progress.
		if (percent == -1) {
			LevelPackManager.Instance.CancelDownload ((int)assetType);
			return;
		}
		// Progress is driven by frames: after about 176 frames percentAnim sits just above 70, for
		// example 70.4. Then a real fraction of 0.5 draws 70.4 + 15 = "85.40%".
		if (percentAnim <= 70) {
			percentAnim += 0.4f;
			downloadProgressBar.value = percentAnim;
			downloadPercentText.text = percentAnim.ToString ("F2") + "%";
		} else {
			downloadProgressBar.value = percentAnim + percent * 30f;
			downloadPercentText.text = (percentAnim + percent * 30f).ToString ("F2") + "%";
		}
	}

	void CheckProgress ()
	{
		// Runs every 10 seconds. A value equal to the last stored one is treated as a stall: the
		// download is cancelled and an offline alert shown. previousProgress is static and
		// StartDownload does not reset it, so the first check compares against whatever it last
		// held.
		if (LevelPackManager.previousProgress == LevelPackManager.Instance.DloadProgress ((int)assetType)) {
			CancelInvoke ("CheckProgress");
			Debug.Log ("download error");
			CancelDownloadConfirm ();
			Prime31.EtceteraAndroid.showAlert ("Please check your network", "You need to be online to continue.", "OK");
		} else {
			LevelPackManager.previousProgress = LevelPackManager.Instance.DloadProgress ((int)assetType);
		}

	}

	public void CloseDownloadConfirmationPopUp ()
	{
		downloadConfirmationPopUp.gameObject.SetActive (false);
	}

	public void CloseDownloadCancelConfirmationPopUp ()
	{
		downloadCancelConfirmationPopUp.gameObject.SetActive (false);
	}

	public void CloseDownloadCompletePopup ()
	{
		downloadCompletePopup.gameObject.SetActive (false);
	}

	public void ShowPermissionPopup ()
	{
		Time.timeScale = 1.0f;
		string permission = "android.permission.ACCESS_COARSE_LOCATION";
		// Asks only when the permission is missing and the stored "LocationPermissionAsked" key is
		// absent, so this branch runs at most once per install. It also shows the instructor
		// picker when no instructor is chosen.
		if ((!Prime31.EtceteraAndroid.checkSelfPermission (permission)) && (!PlayerPrefs.HasKey ("LocationPermissionAsked"))) {
			PlayerPrefs.SetInt ("LocationPermissionAsked", 1);
			HasAskedForPermission = true;
			Debug.Log ("-------------------------------------------- permission popup " + GameConstants.instructor);
			permissionPopup.SetActive (true);
			if (GameConstants.instructor > -1)
			{
				instructorImage.sprite = GetSpriteFromResources("char" + GameConstants.instructor + "_happy");
				permissionPopInstructorImage.sprite = GetSpriteFromResources("char" + GameConstants.instructor + "_happy");
			}
			if (GameConstants.instructor == -1) 
				selectInstructorPopUp.SetActive (true);
		} else if ((!Prime31.EtceteraAndroid.checkSelfPermission (permission)) && (Prime31.EtceteraAndroid.shouldShowRequestPermissionRationale(permission) && !HasAskedForPermission)) {
			Debug.Log ("-------------------------------------------- NOT permission popup ");
			HasAskedForPermission = true;
			permissionPopup.SetActive (true);
			if (GameConstants.instructor == -1) 
				selectInstructorPopUp.SetActive (true);
		} else {
			// Permission granted or not worth asking again: continue as a normal title tap.
			TapToContinue ();
		}
	}

	/// <summary>
	/// Runs the title tap first, then opens the system dialog half a second later on scaled time.
	/// </summary>
	public void RequestPermission()
	{
		Debug.Log ("RequestPermission");
		permissionPopup.SetActive (false);
		TapToContinue ();
		Invoke ("ShowNativePermissionPopup", 0.5f);
	}

	public void ShowNativePermissionPopup()
	{
		// Asks Android for coarse location through the plugin; the result arrives in a callback
		// outside this class.
		string[] permissions = new string[1];
		permissions [0] = "android.permission.ACCESS_COARSE_LOCATION";
		Prime31.EtceteraAndroid.requestPermissions (permissions, 575757);
	}
		
	public static bool HasAskedForPermission;

/// <summary>
/// Loads a Texture2D from Resources by path and wraps all of it in a new sprite with a centred
/// pivot and 100 pixels per unit. Returns null when nothing is found or the asset is not a texture,
/// and creates a new sprite on every call.
/// </summary>
public Sprite GetSpriteFromResources(string name)
{
    Texture2D temptex = Resources.Load(name) as Texture2D;
    if (temptex != null)
    {
        print("temp tex " + temptex.name);
        return Sprite.Create(temptex, new Rect(0, 0, temptex.width, temptex.height), new Vector2(0.5f, 0.5f), 100.0F);
    }
    return null;
}
    

	/// <summary>
	/// Refreshes the star display on every chapter list and the mode screen, and on car select only
	/// when a CarSelect exists.
	/// </summary>
	public void UpdateAllStars()
	{
		
		drivingTest.GetComponent<LevelSelection>().UpdateStars();
		basementParking.GetComponent<LevelSelection>().UpdateStars();
		carTest.GetComponent<LevelSelection>().UpdateStars();
		cityTest.GetComponent<LevelSelection>().UpdateStars();
		snowLevel.GetComponent<LevelSelection>().UpdateStars();
		rainLevel.GetComponent<LevelSelection>().UpdateStars();
		roadSignsLevel.GetComponent<LevelSelection>().UpdateStars();
		newCity1.GetComponent<LevelSelection>().UpdateStars();
		newCity2.GetComponent<LevelSelection>().UpdateStars();
		newCity3.GetComponent<LevelSelection>().UpdateStars();
		modeselctionscreen.GetComponent<ModeselectionScript>().UpdateStars();
		if (FindObjectOfType<CarSelect>() != null)
		{
			FindObjectOfType<CarSelect>().UpdateStars();
		}
	}

	/// <summary>
	/// Indices 0 to 3 each pick a name; any other index, including -1, leaves the name empty, so
	/// the text reads "HEY, I'M , YOUR ...".
	/// </summary>
	public void UpdateInstructorText()
	{
		Debug.Log("UpdateInstructorText " + GameConstants.instructor);
		string text = "HEY, I'M ";
		string instructorName = string.Empty;
		string subText = ", YOUR DRIVING TEST INSTRUCTOR.\nJUST RELAX! I'M HERE TO TAKE YOU THROUGH THIS. LET'S BEGIN!";

		if (GameConstants.instructor == 0)
		{
			instructorName = "ANIKA";
		}
		else if (GameConstants.instructor == 1)
		{
			instructorName = "DAKSH";
		}
		else if (GameConstants.instructor == 2)
		{
			instructorName = "DIYA";
		}
		else if (GameConstants.instructor == 3)
		{
			instructorName = "RUAN";
		}

		instructorText.text = text + instructorName + subText;
	}
}
