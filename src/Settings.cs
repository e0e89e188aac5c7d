/*
 * Runs the settings screen that opens over a menu or a game. Start hides whatever it covers: the
 * level or mode select screen named by GameConstants.fromScreen, or the in-game level-end panel
 * and on-screen UI. GoBack restores that screen and destroys this object. The Show methods switch
 * between the controls, tutorials, audio, share and instructor panels. The other handlers store
 * drive mode, volume and tilt sensitivity in PlayerPrefs and mirror them to GameManager when a
 * game is running. Link and share actions first check network reachability.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
		/// <summary>
		/// Set in Awake so other scripts can reach the live panel; each new instance overwrites it.
		/// </summary>
		public static Settings settings;
		/// <summary>
		/// Alternates between "control" and "help" so that ShowControlsPanel and ShowTutorials each
		/// log their event only once per switch.
		/// </summary>
		string currentPanel = String.Empty;
		public GameObject controlsPanel;
		public GameObject tutorialsPanel;
		public GameObject audioPanel;
		public GameObject sharePanel;
		public Slider volumeController;
		public Button LHC;
		public Button RHC;
		LevelSelection tempLevels;
		ModeselectionScript tempmode;
		public Button audioButton;
		public Sprite audioMuteButton;
		public Sprite audioOnButton;
		public Slider tiltSensitivitySlider;
		public Button switchButton;
		public Text reviveCountText;
		/// <summary>
		/// Limits analytics logging for outside links. A tap or a loss of focus sets it, and
		/// OnEnable or regained focus clears it.
		/// </summary>
		bool externalLinkclicked;
		public GameObject sharePanelnew;
		public GameObject reverseSharePanelnew;
		/// <summary>
		/// Records which of the two share slider panels OpenShareSlider showed last.
		/// </summary>
		bool isShowingSharePanel;
		public GameObject shareButton;
		public GameObject restoreButton;
		public GameObject selectInstructorPanel;
	
		void Awake ()
		{
				settings = this;
		}

		void Start ()
		{
				currentPanel = "control";
				restoreButton.SetActive (false);
				// Green means revive is on and red means off; SwitchRevive keeps the same colour
				// rule.
				if (GameConstants.isReviveOn) {
						switchButton.image.color = Color.green;
				} else { 
						switchButton.image.color = Color.red;
				}
				reviveCountText.text = GameConstants.Revives.ToString ();
				// When opened over a paused game, this resumes Pause, silences the game manager's
				// audio source and sets inPause, so that ShowControlsPanel takes its pause branch
				// and freezes time.
				if (Pause.pause != null) {
						Pause.pause.Resume ();
						GameManager.gameManager.GetComponent<AudioSource> ().enabled = false;
						Pause.inPause = true;
				}
		
				// The controls panel appears after 0.7 seconds of scaled time. If the user opens
				// it sooner, ShowControlsPanel cancels this pending call.
				Invoke ("ShowControlsPanel", 0.7f);
				if (GameManager.gameManager != null) {
						if (GameManager.gameManager.currentGameState == GameManager.AllGameStates.OTHER) {
								print ("from here");
								UIManager.ui.levelEndPanel.SetActive (false);
						}
						UIManager.ui.HideOnScreenUI ();
				} else { 
						// The found menu object is kept so that GoBack can reactivate the same
						// instance.
						switch (GameConstants.fromScreen) {
			
						case "levels":
								tempLevels = FindObjectOfType<LevelSelection> ();
								tempLevels.gameObject.SetActive (false);
								break;
						case "modes":
								tempmode = FindObjectOfType<ModeselectionScript> ();
								tempmode.gameObject.SetActive (false);
								break;
						}
				}

				// "drive" values are 1 for left-hand touch, 2 for right-hand touch, 3 for
				// accelerometer and 4 for buttons, with 1 as the default. The selected hand's
				// button is made non-interactable to mark it, so a key of 1 disables LHC. Modes 3
				// and 4 enable both buttons.
				if (PlayerPrefs.GetInt ("drive", 1) == 1) {
						LHC.interactable = false;
						RHC.interactable = true;
				} else if (PlayerPrefs.GetInt ("drive", 1) == 2) {
						RHC.interactable = false;
						LHC.interactable = true;
				} else if (PlayerPrefs.GetInt ("drive", 1) == 3) {
						RHC.interactable = true;
						LHC.interactable = true;
				} else if (PlayerPrefs.GetInt ("drive", 1) == 4) {
						RHC.interactable = true;
						LHC.interactable = true;
				}

				// The button sprite shows mute only when the listener volume is exactly 0.
				if (AudioListener.volume == 0) {
			
						audioButton.image.sprite = audioMuteButton;
			
				} else { 
			
						audioButton.image.sprite = audioOnButton;
			
				}
		
		
		
				tiltSensitivitySlider.value = GameConstants.tiltSensitivity;
				isShowingSharePanel = false;
		}
	
		/// <summary>
		/// Pairs with OnEnable, which hides all banners while this panel is open.
		/// </summary>
		void OnDisable ()
		{
				AdsCustom.ads.ShowBanner ();
		}
		// Update is called once per frame
		void Update ()
		{
				// Escape also catches the Android back button, which closes the panel in the same
				// way as the on-screen back button.
				if (Input.GetKeyDown (KeyCode.Escape)) {
						GoBack (); 
				}
		}

		public void GoBack ()
		{
				showads ();
				if (GameManager.gameManager != null) {
						if (GameManager.gameManager.currentGameState == GameManager.AllGameStates.OTHER) {
								print ("from here");
								UIManager.ui.levelEndPanel.SetActive (true);
						}
				} else {
						// This uses the references found in Start, so fromScreen must hold the
						// same value as when Start ran; otherwise the matching reference is null.
						switch (GameConstants.fromScreen) {
			
						case "levels":
								tempLevels.gameObject.SetActive (true);
								break;
						case "modes":
								tempmode.gameObject.SetActive (true);
								break;
						}
				}


				// In a scene other than index 0, and unless the game state is OTHER, this loads
				// the "Pause" scene additively before the panel destroys itself.
				if (Application.loadedLevel != 0 && GameManager.gameManager.currentGameState != GameManager.AllGameStates.OTHER) {
						Application.LoadLevelAdditive ("Pause");
				}
		
				Destroy (gameObject);
		}

		public void ShowControlsPanel ()
		{
				ShowInstructorSelect (false);
				shareButton.SetActive (true);
				Dictionary<string,string> properties = new  Dictionary <string,string>();
		
				if (GameManager.gameManager != null) {

						// When opened from pause, this freezes gameplay by setting timeScale to 0.
						// The share slider animators run on unscaled time so that they still
						// animate.
						if (Pause.inPause) {
								properties.Add ("Property", "pause screen");// calling from pause screen
								Debug.Log ("pause mein aaya");
								Time.timeScale = 0;
				 		}else if (UIManager.ui.bGameWon) {
								properties.Add ("Property", "level win");// calling from level win screen
						} else { 

								properties.Add ("Property", "level Lose");// calling from level lose screen
						}
				} else { 
						properties.Add ("Property", "level select");// calling from level select screen
				}

				// Example: controls, controls, tutorials logs "open control" once and then "Static
				// Tutorial 1" once. Only the first call flips currentPanel to "help", and
				// ShowTutorials flips it back.
				if (currentPanel == "control") {
						FlurryHelper.LogEvent ("open control");
						currentPanel = "help";
						Debug.Log ("open control");
				}
				controlsPanel.SetActive (true);
				tutorialsPanel.SetActive (false);
				audioPanel.SetActive (false);
				sharePanel.SetActive (false);
				showads ();
				// Cancels the delayed call queued in Start, so the panel is not re-shown after the
				// user has already moved on.
				CancelInvoke ("ShowControlsPanel");
	
		}
		void showads ()
		{
		}

		void Hideads ()
		{
		}

		public void ShowTutorials ()
		{ 
				// Resets the slider state and hides both share panels, so the next OpenShareSlider
				// shows sharePanelnew.
				isShowingSharePanel = false;
				shareButton.SetActive (false);
				sharePanelnew.SetActive (false);
				reverseSharePanelnew.SetActive (false);
				ShowInstructorSelect (false);
				if (GameManager.gameManager != null) {
						// A timeScale at or below 0.1 is treated as paused, and win or lose is
						// told apart by bGameWon. Each branch logs "Static Tutorial 1" only while
						// currentPanel is "help".
						if (Time.timeScale <= 0.1f) {
								Dictionary<string,string> properties = new  Dictionary<string,string>();
								properties.Add ("Property", "Pause screen");
								if (currentPanel == "help") {

				
										FlurryHelper.LogEvent ("Static Tutorial 1");
										currentPanel = "control";
										Debug.Log ("static tutorial");
								}
								print ("from pause screen static tutorial");
						} else if (UIManager.ui.bGameWon) {
								Dictionary<string,string> properties = new  Dictionary<string,string>();
								properties.Add ("Property", "Win Screen");
								if (currentPanel == "help") {
				
				
										FlurryHelper.LogEvent ("Static Tutorial 1");
										currentPanel = "control";
										Debug.Log ("static tutorial");
								}
						} else { 
								Dictionary<string,string> properties = new  Dictionary<string,string>();
								properties.Add ("Property", "Lose Screen");
								if (currentPanel == "help") {
				
				
										FlurryHelper.LogEvent ("Static Tutorial 1");
										currentPanel = "control";
										Debug.Log ("static tutorial");
								}
						}
			
				} else { 
						Dictionary<string,string> properties = new  Dictionary<string,string>();
						properties.Add ("Property", "Settings");
						if (currentPanel == "help") {
				
				
								FlurryHelper.LogEvent ("Static Tutorial 1");
								currentPanel = "control";
								Debug.Log ("static tutorial");
						}
				
				}
				Hideads ();
				controlsPanel.SetActive (false);
				tutorialsPanel.SetActive (true);
				audioPanel.SetActive (false);
				sharePanel.SetActive (false);
		}
	
		/// <summary>
		/// Toggles mute: a volume of 0 becomes 1, and any other value becomes 0. The state is saved
		/// as int "Volume".
		/// </summary>
		public void ShowAudioPanel ()
		{
				if (AudioListener.volume == 0) {
			
						AudioListener.volume = 1f;
						audioButton.image.sprite = audioOnButton;
						FlurryHelper.LogEvent ("Sound ON");
						PlayerPrefs.SetInt ("Volume", 1);
						PlayerPrefs.Save ();
				} else { 
						AudioListener.volume = 0;
						audioButton.image.sprite = audioMuteButton;
			FlurryHelper.LogEvent ("Sound OFF");
						PlayerPrefs.SetInt ("Volume", 0);
						PlayerPrefs.Save ();
				}
		}

		public void ShowSharePanel ()
		{
				controlsPanel.SetActive (false);
				tutorialsPanel.SetActive (false);
				audioPanel.SetActive (false);
				sharePanel.SetActive (true);
		}
	
		/// <summary>
		/// Applies the slider value straight to the listener volume and saves it as a float under
		/// "Volume".
		/// </summary>
		public void ChangeAudioVolume ()
		{
				AudioListener.volume = volumeController.value;
				PlayerPrefs.SetFloat ("Volume", volumeController.value);
				print ("volume");
				PlayerPrefs.Save ();
		}

		public void ShowInstructorSelect (bool show)
		{
				// Hides the tutorials and controls panels first, so only the instructor panel is
				// showing.
				if (show) {
						if (tutorialsPanel.activeSelf) {
								tutorialsPanel.SetActive (false);
						}
			
						if (controlsPanel.activeSelf) {
								controlsPanel.SetActive (false);
						}
			
						selectInstructorPanel.SetActive (true);
				} else {
						selectInstructorPanel.SetActive (false);
				}
		}

		/// <summary>
		/// Saves drive 1 and pushes it to GameManager only when a game is running. UpdateDrive lets
		/// the UI refresh its controls.
		/// </summary>
		public void SelectLHC ()
		{
		
				LHC.interactable = false;
				RHC.interactable = true;
				PlayerPrefs.SetInt ("drive", 1);
				PlayerPrefs.Save ();
				if (GameManager.gameManager != null) {
						GameManager.gameManager.currentDrive = GameManager.allDrives.LEFT_HAND;
						UIManager.ui.UpdateDrive ();
				}
				FlurryHelper.LogEvent ("Controls Selected - Touch - LHD (Settings menu)");
		}

		public void SelectAccelerometer ()
		{
				// Neither touch side is chosen in accelerometer mode, so both hand buttons stay
				// enabled.
				LHC.interactable = true;
				RHC.interactable = true;
				PlayerPrefs.SetInt ("drive", 3);
				PlayerPrefs.Save ();
				if (GameManager.gameManager != null) {
						GameManager.gameManager.currentDrive = GameManager.allDrives.ACCELEROMETER;
						UIManager.ui.UpdateDrive ();
				}
		}
		
		public void SelectRHC ()
		{
		
				RHC.interactable = false;
				LHC.interactable = true;
				PlayerPrefs.SetInt ("drive", 2);
				PlayerPrefs.Save ();

				if (GameManager.gameManager != null) {
						GameManager.gameManager.currentDrive = GameManager.allDrives.RIGHT_HAND;
						UIManager.ui.UpdateDrive ();
				}
		
				FlurryHelper.LogEvent ("Controls Selected - Touch - RHD (Settings menu)");
		}

		public void MoreGames ()
		{
				// With no network, this shows an alert and opens nothing. Otherwise the event is
				// logged only on the first tap since the flag was last cleared, and the page opens
				// on every tap.
				if (Application.internetReachability == NetworkReachability.NotReachable) {
						EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
						
				} else {
					if(!externalLinkclicked)
					{
					FlurryHelper.LogEvent ("MORE GAMES");
						externalLinkclicked = true;
					}
						Application.OpenURL (
			"http://www.ralnovan.com/?utm_source=game&utm_medium=high_school_driving_test_android&utm_campaign=android_more_games"
			);
				}
		}

		public void OnGameCenter ()
		{
				// Calls the game-center hook only when the network is reachable; otherwise it
				// shows the same offline alert.
				if (Application.internetReachability != NetworkReachability.NotReachable) {
						GameConstants.constants.OnGameCenter ();
				} else {
						EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
				}
		}

		void OnEnable ()
		{
				AdsCustom.ads.HideAllBanners ();
				// Clearing the flag here lets the first link tap after opening the panel be
				// logged.
				externalLinkclicked = false;
		}

		void OnApplicationFocus (bool focus)
		{
				// Opening a link usually moves focus away from the app. Returning clears the flag,
				// so the next tap is logged again.
				if (!focus) {
						externalLinkclicked = true;
				} else {
						externalLinkclicked = false;
				}
		}

		public void ChangeSensitivity ()
		{		
				// The global sensitivity changes immediately and is saved under "sensitivity".
				GameConstants.tiltSensitivity = tiltSensitivitySlider.value;
				PlayerPrefs.SetFloat ("sensitivity", GameConstants.tiltSensitivity);
				PlayerPrefs.Save ();
		}

		public void SelectButtons ()
		{
				LHC.interactable = true;
				RHC.interactable = true;
				// Saves drive 4. Like the accelerometer, it enables both hand buttons.
				PlayerPrefs.SetInt ("drive", 4);
				PlayerPrefs.Save ();
				if (GameManager.gameManager != null) {
						GameManager.gameManager.currentDrive = GameManager.allDrives.BUTTONS;
						UIManager.ui.UpdateDrive ();
				}
				FlurryHelper.LogEvent ("Controls Selected - Touch - LHD (Settings menu)");
		}

		public void SwitchRevive ()
		{
				// This flips only the global flag and the button colour; the flag is not saved to
				// PlayerPrefs here.
				GameConstants.isReviveOn = !GameConstants.isReviveOn;
				if (GameConstants.isReviveOn) {
						switchButton.image.color = Color.green;
				} else { 
						switchButton.image.color = Color.red;
				}
				print (" is revive on " + GameConstants.isReviveOn);
		}

		public void InAppPurchases ()
		{
				GameConstants.constants.RestorePurchases ();

		}

		public void OpenShareSlider (bool open)
		{
				// Unscaled time lets the slide animations play while timeScale is 0 in pause. Each
				// call swaps which of the two panels is active, based on isShowingSharePanel.
				sharePanelnew.GetComponent<Animator> ().updateMode = AnimatorUpdateMode.UnscaledTime;
				reverseSharePanelnew.GetComponent<Animator> ().updateMode = AnimatorUpdateMode.UnscaledTime;
				if (!isShowingSharePanel) {
						sharePanelnew.SetActive (true);
						reverseSharePanelnew.SetActive (false);
						isShowingSharePanel = true;
				} else {
						sharePanelnew.SetActive (false);
						reverseSharePanelnew.SetActive (true);
						isShowingSharePanel = false;
				}
		}

		public void OnFacebook ()
		{
				// Returns early with an alert when offline; otherwise it marks the link as clicked
				// and opens the share page.
				if (Application.internetReachability == NetworkReachability.NotReachable) {
						EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
						return;
				}
				if(!externalLinkclicked)
				{
					externalLinkclicked = true;
				}

				Application.OpenURL ("http://s01.pelbero.com/appsharer/index.php?appID=com.ralnovan.highschooldt&feed=FB&source=android");
		}

		public void OnTwitter ()
		{
				// Follows the same offline check and flag handling as OnFacebook, with a different
				// share feed.
				if (Application.internetReachability == NetworkReachability.NotReachable) {
						EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
						return;
				}
				if(!externalLinkclicked)
				{
					externalLinkclicked = true;
				}
				Application.OpenURL ("http://s01.pelbero.com/appsharer/index.php?appID=com.ralnovan.highschooldt&feed=Tweet&source=android");
		}
	
		public void ShowEmailComposer ()
		{
				if (Application.internetReachability == NetworkReachability.NotReachable) {
						EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
						return;
				}
				if(!externalLinkclicked)
				{
					externalLinkclicked = true;
				}
				// Builds a plain-text message body and opens the device email composer with an
				// empty recipient and a fixed subject.
				StringBuilder emailBody = new StringBuilder ();
				emailBody.Append ("Hey!\n\n");
				emailBody.Append ("You are now talking to an official license holder! No, really. I’ve learnt all the techniques and I’m a pro with the city roads.\n\n");
				emailBody.Append ("So whether it’s driving around with my BFF or dashing for concerts last minute, I can do it all!\n\n");
				emailBody.Append ("I’m so loving this freedom!\n\n");
				emailBody.Append ("Why don’t you hit the city roads and experience the fun yourself! Get Car Driving and Parking School @RalnoVan from the play store NOW!\n\n");
				emailBody.Append ("http://bit.ly/highsdt_andr\n\n");
				
				EtceteraAndroid.showEmailComposer ("", "Prove that you’re ready for the road!", emailBody.ToString (), false);
		}
	
		public void WhatsappShare ()
		{
				if (Application.internetReachability == NetworkReachability.NotReachable) {
						EtceteraAndroid.showAlert ("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
						return;
				}
				if(!externalLinkclicked)
				{
					FlurryHelper.LogEvent("Share - Whatsapp");
					externalLinkclicked = true;
				}
				// Opens the messaging app through its URI scheme with a prefilled message. The
				// analytics event is logged once until the flag is cleared.
				Application.OpenURL ("whatsapp://send?text=Hey! Get over your fear of driving and take charge of the wheel. Play Indian Driving Test and earn your license to freedom. Download for FREE @RalnoVan from Google play store NOW! http://bit.ly/idt_andr\n");
		}
}
