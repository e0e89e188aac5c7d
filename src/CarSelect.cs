/*
 * Runs a car-selection menu that shows one car at a time at carOrigin, picked by the index
 * counter, with arrow and page buttons, a position label, colour palettes and panels, stat bars,
 * and unlock and purchase controls. Start picks the first index from the unlock-popup path or the
 * saved "Car" pref. It spawns the car from the bundle container if one exists, else from the local
 * prefab container, and otherwise shows a still image with a download button. OnLeftDown,
 * OnRightDown and GetCar change counter, replace currentCar, then rebuild the panels and call
 * UpdateAllStats, which reads the per-car stat arrays and isCarUnlocked. Unlocks persist as
 * PlayerPrefs keys "car"+index equal to 1, which are loaded in Start and OnEnable and written by
 * purchase. NextButton saves counter as "Car" and opens the screen named by
 * GameConstants.fromScreen.
 */
using UnityEngine;

using System.Collections.Generic;
using Prime31;
using UnityEngine.UI;

public class CarSelect : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake so other scripts can call into the menu through the class without holding
	/// a reference.
	/// </summary>
	public static CarSelect carSelect;
	public GameObject[] cars;
	[HideInInspector]
	public GameObject currentCar;
	public Transform carOrigin;
	public Button leftButton;
	public Button rightButton;
	public int[] carUnlockCost;
	/// <summary>
	/// Indexed by car number, filled from the "car"+i prefs and set true by purchase;
	/// UpdateAllStats reads it at counter, so it needs an entry for every index the menu can reach.
	/// </summary>
	public bool[] isCarUnlocked;
	public Text moneytext;
	public Text costToUnlockText;
	public Button unlockButton;
	public Button nextButton;
	public Transform[] dots;
	public GameObject firstCube;
	public GameObject secondCube;
	/// <summary>
	/// Arrow buttons and GetCar return at once while this is non-null; GetCar assigns it and
	/// ChangeCar destroys it.
	/// </summary>
	public GameObject oldCar;
	public Button selectButton;
	public int[] speed;
	public int[] handling;
	public Slider speedBar;
	public Slider handlingBar;
    public Button[] carPageButtons;
    public GameObject carUnlockButton;
    public GameObject[] colorPanels;
    public GameObject beetleUnlockButton;
    public Sprite selectedDot;
    public Sprite unselectedDot;
    public GameObject[] colorPalletes;
    private Vector2 startPos;
    public Text starsText ;
    public Image carsImage;
    /// <summary>
    /// Indexed by counter - 16, so entry 0 is the picture for car 16.
    /// </summary>
    public Sprite[] notDownloadedCars;

    [HideInInspector]
    public int counter;

    public GameObject[] healthBars;
    public GameObject[] speedBars;

    public Sprite barON;
    public Sprite barOFF;
    public GameObject downloadingProgressPanel;

    public Slider downloadProgressSlider;
    public GameObject downloadCarsButton;
    public Text percentText;
    public Text currentCarNumberText;
    /// <summary>
    /// Grows in NextButton each time a car gets its "used" pref for the first time while this
    /// component lives.
    /// </summary>
    int carUsedCount = 0;
    static Dictionary<string, int> kh;
	/// <summary>
	/// Registers the instance before any Start runs, so scripts that read carSelect in their own
	/// Start find it.
	/// </summary>
	void Awake()
	{
		carSelect = this;
	}

	public void Start () {
		// Start is public and can be run again, so any car left from an earlier run is removed
		// first.
		if(currentCar!=null)
			Destroy(currentCar);
        if (GameConstants.comingFromCarUnlockPopUp)
        {
            counter = GameConstants.carCounterOverride;
            // This overwrites the override on the line above, so counter ends as the latest
            // unlocked car.
            counter = CarAndLevelUnlockManager.instance.GetLatestUnlockedCar2();
            GameConstants.comingFromCarUnlockPopUp = false;
        }
        else
        {
            // Otherwise the menu resumes on the saved choice, or car 0 when nothing is saved.
            counter = PlayerPrefs.GetInt("Car", 0);
        }
        // A loaded bundle container takes priority; the local container is used only when there is
        // no bundle and its slot for this car holds a prefab.
        if (CarsPrefabContainerBundle.instance == null && CarsPrefabContainer.instance.allCars[counter] != null)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainer.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        else if (CarsPrefabContainerBundle.instance != null)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainerBundle.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        else
        {
           // Neither source has the car, so its still image and the download button are shown; for
           // example counter 18 shows notDownloadedCars[2].
           carsImage.gameObject.SetActive(true);
           carsImage.sprite = notDownloadedCars[counter - 16];
           colorPalletes[counter].SetActive(false);
           downloadCarsButton.SetActive(true);
        }
		if (currentCar != null)
		{
			ScaleCar();
			currentCar.SetActive (true);
		}
		moneytext.text = "$"+ GameConstants.money.ToString ();

        dots[counter].GetComponent<Image>().sprite = selectedDot;
        dots[counter].GetComponent<Image>().SetNativeSize();
        colorPalletes[counter].SetActive(true);
		// Disables whichever arrow would step past either end of cars.
		if (counter>= cars.Length-1) {
			rightButton.interactable = false;
		} else {
			rightButton.interactable = true;
		}
		if(counter<=0){
			leftButton.interactable = false;
		}
		else{
			leftButton.interactable = true;
		}
		// Select is disabled when the shown car is already the saved choice; GetInt returns 0 for
		// a missing key, so on a first run car 0 counts as selected.
		if(PlayerPrefs.GetInt("Car")==counter){
			selectButton.interactable = false;
		}
		else{
			selectButton.interactable = true;
		}
		// The unlock button hides when there is no instance, when the car's cost is 0, or when its
		// own Cars component reports it unlocked.
		if (currentCar == null || currentCar.GetComponent<Cars> ().carUnlockCost == 0 || currentCar.GetComponent<Cars> ().isCarUnlocked) {
			carUnlockButton.SetActive(false);
		} else {
			carUnlockButton.SetActive (true);
		}
       

        for(int i = 0; i < colorPanels.Length; i++)
        {
            if(i == counter)
            {
                colorPanels[i].SetActive(true);
            }
            else
            {
                colorPanels[i].SetActive(false);
            }
        }
        
        // Loads saved unlocks: a "car"+i value of 1 marks car i as bought.
        for (int i=0; i<cars.Length; i++) {
			if(PlayerPrefs.GetInt("car"+i) == 1)
			{
				isCarUnlocked[i] = true;
				UpdateAllStats();
			}
		}
        // Puts a "0" in front of the allStarsInTotal text while totalStars is below 10.
        if(GameConstants.totalStars<10)
        {
            starsText.text = ("0" + GameConstants.allStarsInTotal().ToString());
        }
        else
        {
            starsText.text = GameConstants.allStarsInTotal().ToString();
        }
		RefreshDots ();
		UpdateAllStats ();
		AdsCustom.ads.HideAllBanners();
	}

	/// <summary>
	/// Runs on every enable: it closes the main menu's exit popup and its script, clears the
	/// new-car blip flag and reloads the unlock flags.
	/// </summary>
	void OnEnable()
	{
		MainMenu.menu.ExitPopUp.SetActive (false);
		MainMenu.menu.ExitPopUpScript.enabled = false;
		GameConstants.ShowNewxCarBlip = false;
        checkIfPurchsed();
    }

    /// <summary>
    /// Only ever sets flags to true, so an unlock loaded here stays set for the rest of the session
    /// even if its pref is later removed.
    /// </summary>
    public void checkIfPurchsed()
    {
        for (int i = 0; i < cars.Length; i++)
        {
            if (PlayerPrefs.GetInt("car" + i) == 1)
            {
                isCarUnlocked[i] = true;
                UpdateAllStats();
            }

        }
    }

    /// <summary>
    /// Each frame it handles the debug keys, the download progress label and records where a press
    /// begins.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
            print(counter);

        if(Input.GetKeyDown(KeyCode.T))
        {
            // Pressing T deletes every PlayerPrefs entry and reloads the current scene.
            PlayerPrefs.DeleteAll();
            Application.LoadLevel(Application.loadedLevel);
        }

        // The progress panel closes once the slider goes past 99; the label below shows the raw
        // slider value followed by a percent sign.
        if (downloadProgressSlider.value > 99)
        {
            downloadingProgressPanel.SetActive(false);
        }
        percentText.text = downloadProgressSlider.value + "%";
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Input.mousePosition;
        }
    }

    /// <summary>
    /// Sets the one-based position label, for example counter 4 with 20 cars gives "5/20", and
    /// activates only the palette at counter; the dot sprites are not changed here.
    /// </summary>
    public void RefreshDots()
    {
        currentCarNumberText.text = (counter + 1) + "/" + cars.Length;
        for (int i = 0; i < colorPalletes.Length; i++)
        {
            if (i == counter)
            {
                colorPalletes[i].SetActive(true);
            }
            else
            {
                colorPalletes[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shrinks the new car to 86% on anything that is not an Android phone; the factor multiplies,
    /// so each new instance is scaled only once.
    /// </summary>
    void ScaleCar()
    {
        if(!GameConstants.IsAndroidPhone())
        {
            currentCar.transform.localScale *= 0.86f;
        }
    }

    public void UpdateCarAfterDownload()
    {
        colorPalletes[counter].SetActive(true);
        if (CarsPrefabContainerBundle.instance == null && CarsPrefabContainer.instance.allCars[counter] != null)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainer.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        else if (CarsPrefabContainerBundle.instance != null)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainerBundle.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        downloadCarsButton.SetActive(false);
        carsImage.gameObject.SetActive(false);
    }
    /// <summary>
    /// Steps back one car, clamped at 0, then rebuilds the car and its panels; it does nothing
    /// while oldCar is set.
    /// </summary>
    public void OnLeftDown() {
		if (oldCar != null)
			return;
        counter--;
        rightButton.interactable = true;
        if (counter<=0){
			counter=0;
			leftButton.interactable = false;
		}
		else{
			leftButton.interactable = true;
		}
		// Puts the orbit camera back to its default view for the new car.
		FindObjectOfType<MouseOrbitImproved>().ResetPos();
		if(PlayerPrefs.GetInt("Car")==counter){
			selectButton.interactable = false;
		}
		else{
			selectButton.interactable = true;
		}
		
		// The old instance goes before the next one spawns, so only one car stands at carOrigin.
		Destroy(currentCar);
		currentCar = null;
        if (counter == 0)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainerBundle.instance != null ? CarsPrefabContainerBundle.instance.allCars[0] : CarsPrefabContainer.instance.allCars[0], carOrigin.position, carOrigin.rotation);
       
        }
        carsImage.gameObject.SetActive(false);
        downloadCarsButton.SetActive(false);
        RefreshDots();
        if (CarsPrefabContainerBundle.instance == null && CarsPrefabContainer.instance.allCars[counter] != null && counter>0)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainer.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        else if (CarsPrefabContainerBundle.instance != null && counter > 0)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainerBundle.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        else if (counter > 0)
        {
            carsImage.gameObject.SetActive(true);
            carsImage.sprite = notDownloadedCars[counter - 16];
            colorPalletes[counter].SetActive(false);
            downloadCarsButton.SetActive(true);
        }

        if (currentCar!=null) { 
        currentCar.gameObject.SetActive(true);
        ScaleCar();
        // The lock check here reads isCarUnlocked, whereas Start and GetCar read the Cars
        // component's own flag.
        if (currentCar.GetComponent<Cars>().carUnlockCost == 0 || isCarUnlocked[counter])
        {
            carUnlockButton.SetActive(false);
        }
        else
        {

            carUnlockButton.SetActive(true);
            // Tints the label at child 1 green when Coins covers the cost and red otherwise; for
            // example 500 coins against a cost of 800 gives red.
            if (GameConstants.Coins >= currentCar.GetComponent<Cars>().carUnlockCost)
            {
                carUnlockButton.transform.GetChild(1).GetComponent<Text>().color = Color.green;
            }
            else
            {
                carUnlockButton.transform.GetChild(1).GetComponent<Text>().color = Color.red;
            }
        }
        }
            for (int i = 0; i < colorPanels.Length; i++)
        {
            if (i == counter)
            {
                colorPanels[i].SetActive(true);
            }
            else
            {
                colorPanels[i].SetActive(false);
            }
        }
        UpdateAllStats();

    }
	/// <summary>
	/// Steps forward one car, clamped at cars.Length - 1, and rebuilds the view the same way
	/// OnLeftDown does, but without a separate case for car 0.
	/// </summary>
	public void OnRightDown() {
		if (oldCar != null)
			return;
        counter++;
        leftButton.interactable = true;
        if (counter>=cars.Length-1){
			counter=cars.Length-1;
			rightButton.interactable = false;
		}
		else{
			rightButton.interactable = true;
		}
		FindObjectOfType<MouseOrbitImproved>().ResetPos();
		if(PlayerPrefs.GetInt("Car")==counter){
			selectButton.interactable = false;
		}
		else{
			selectButton.interactable = true;
		}

		Destroy (currentCar);
		currentCar = null;

		Debug.Log ("counter :"+counter);


        carsImage.gameObject.SetActive(false);
        downloadCarsButton.SetActive(false);
        for (int i = 0; i < colorPanels.Length; i++)
        {
            if (i == counter)
            {
                colorPanels[i].SetActive(true);
            }
            else
            {
                colorPanels[i].SetActive(false);
            }
        }
        RefreshDots();
        if (CarsPrefabContainerBundle.instance == null && CarsPrefabContainer.instance.allCars[counter] != null)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainer.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        else if (CarsPrefabContainerBundle.instance != null)
        {
            currentCar = (GameObject)Instantiate(CarsPrefabContainerBundle.instance.allCars[counter], carOrigin.position, carOrigin.rotation);
        }
        else
        {
            carsImage.gameObject.SetActive(true);
            print("counter -10 " + (counter-10));
            carsImage.sprite = notDownloadedCars[counter - 16];
            colorPalletes[counter].SetActive(false);
            downloadCarsButton.SetActive(true);
        }

        if (currentCar != null)
        {
            currentCar.gameObject.SetActive(true);
            ScaleCar();
            if (currentCar.GetComponent<Cars>().carUnlockCost == 0 || isCarUnlocked[counter])
            {
                carUnlockButton.SetActive(false);
            }
            else
            {
                carUnlockButton.SetActive(true);
                if (GameConstants.Coins >= currentCar.GetComponent<Cars>().carUnlockCost)
                {
                    carUnlockButton.transform.GetChild(1).GetComponent<Text>().color = Color.green;
                }
                else
                {
                    carUnlockButton.transform.GetChild(1).GetComponent<Text>().color = Color.red;
                }
            }
        }
        UpdateAllStats();
    }
	/// <summary>
	/// Called by Invoke two seconds after GetCar; it destroys oldCar and cancels any ChangeCar
	/// calls still pending.
	/// </summary>
	void ChangeCar () {
		Destroy (oldCar);
		CancelInvoke("ChangeCar");

	}
	/// <summary>
	/// Saves counter as the chosen car, hides the car menu, sets the scene to LEVEL_SELECT and then
	/// opens the screen for fromScreen; some cases change the scene again.
	/// </summary>
	public void NextButton () {
		PlayerPrefs.SetInt ("Car", counter);
		PlayerPrefs.Save ();
        MainMenu.menu.carSelect.enabled = false;
        MainMenu.menu.mainMenu.SetActive(false);
        GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;

        Debug.Log("from screen:" + GameConstants.fromScreen);
		print(" coming from here " + GameConstants.fromScreen);
		// A fromScreen value that matches no case opens nothing, and only the hidden menu and the
		// LEVEL_SELECT scene remain.
		switch (GameConstants.fromScreen) {
		case "parking":
                MainMenu.menu.levelSelect.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			break;
		case "modes" :
                MainMenu.menu.modeselctionscreen.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.MODE_SELECT;
			break;
		case "basement" :
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.mainMenu.SetActive(false);
                MainMenu.menu.basementParking.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			break;
		case "city" :
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.mainMenu.SetActive(false);
                MainMenu.menu.carTest.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			break;
		case "cartest" :
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.mainMenu.SetActive(false);
                MainMenu.menu.carTest.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			break;
		case "citytest" :
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.mainMenu.SetActive(false);
                MainMenu.menu.cityTest.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			break;
		case "cityrain" :
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.mainMenu.SetActive(false);
                MainMenu.menu.rainLevel.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			break;
		case "citysnow" :
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.mainMenu.SetActive(false);
                MainMenu.menu.snowLevel.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			break;
        case "roadsigns":
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.roadSignsLevel.SetActive(true);
                MainMenu.menu.snowLevel.SetActive(false);
                // NextPage moves the mode screen on one page; newcity1 calls it twice, the other
                // city cases once.
                MainMenu.menu.modeselctionscreen.GetComponent<ModeselectionScript>().NextPage();
            GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
            break;
        case "newcity1":
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.newCity1.SetActive(true);
                MainMenu.menu.snowLevel.SetActive(false);
                MainMenu.menu.modeselctionscreen.GetComponent<ModeselectionScript>().NextPage();
                MainMenu.menu.modeselctionscreen.GetComponent<ModeselectionScript>().NextPage();
            GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
            break;
        case "newcity2":
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.newCity2.SetActive(true);
                MainMenu.menu.snowLevel.SetActive(false);
                MainMenu.menu.modeselctionscreen.GetComponent<ModeselectionScript>().NextPage();
            GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
            break;
        case "newcity3":
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.newCity3.SetActive(true);
                MainMenu.menu.snowLevel.SetActive(false);
                MainMenu.menu.modeselctionscreen.GetComponent<ModeselectionScript>().NextPage();
            GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
            break;
        // free does not set currentScene, so it stays LEVEL_SELECT, and reopens the mode screen on
        // its level panel.
        case "free" :
                MainMenu.menu.carSelect.enabled = false;
                MainMenu.menu.mainMenu.SetActive(false);
                MainMenu.menu.rainLevel.SetActive(false);
                MainMenu.menu.modeselctionscreen.GetComponent<ModeselectionScript>().NextPage();
                MainMenu.menu.modeselctionscreen.GetComponent<ModeselectionScript>().showLevelSelectPanel();
                MainMenu.menu.modeselctionscreen.SetActive(true);
			break;
		case "levels" :
			// themeNumber 0 to 7 picks the level screen to open; any other value opens none.
			if(GameConstants.themeNumber==0){
                    MainMenu.menu.levelSelect.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}
			else if (GameConstants.themeNumber==1){
                    MainMenu.menu.basementParking.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}
			else if (GameConstants.themeNumber==2){
                    MainMenu.menu.carTest.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}else if (GameConstants.themeNumber==3){
                    MainMenu.menu.cityTest.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}else if (GameConstants.themeNumber==4){
                    MainMenu.menu.rainLevel.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}else if (GameConstants.themeNumber==5){
                    MainMenu.menu.snowLevel.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}
			else if (GameConstants.themeNumber==6){
                    MainMenu.menu.roadSignsLevel.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}
			else if (GameConstants.themeNumber==7){
                    MainMenu.menu.newCity1.SetActive(true);
			GameConstants.constants.currentScene = GameConstants.Scenes.LEVEL_SELECT;
			}
		
			break;
		}

		// The car just saved is now the current choice, so Select turns off.
		selectButton.interactable = false;

        // Acts only where i equals counter; these "used" keys are one-based, unlike the zero-based
        // unlock keys, so counter 2 writes car3used, and carUsedCount grows only if that key was
        // not already 1.
        for (int i = 0; i < CarsPrefabContainer.instance.allCars.Length; i++)
        {
            if (counter == i) {
                if (PlayerPrefs.GetInt("car" + (i + 1) + "used", 0) != 1)
                    carUsedCount++;
                PlayerPrefs.SetInt("car" + (i + 1) + "used", 1);
                PlayerPrefs.Save();
                FlurryHelper.LogEvent("Select Car " + (counter + 1));
            }
        }
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Properties", carUsedCount.ToString());
    }

	/// <summary>
	/// Lights the first N of five health bars and five speed bars, with N read from the healths and
	/// speeds arrays at counter. For example, speed 3 gives ON, ON, ON, OFF, OFF; values of 5 or
	/// more light all five, and 0 or less light none.
	/// </summary>
	public void UpdateAllStats()
    {
		for (int i = 0; i < 5; i++) {
			if(i < GameConstants.constants.healths[counter])
			{
                healthBars[i].GetComponent<Image>().sprite = barON;
            }
			else
			{
                healthBars[i].GetComponent<Image>().sprite = barOFF;
            }
		}

		for (int i = 0; i < 5; i++) {
			if(i < GameConstants.constants.speeds[counter])
			{
                speedBars[i].GetComponent<Image>().sprite = barON;
            }
			else
			{
                speedBars[i].GetComponent<Image>().sprite = barOFF;
            }
		}

       
        
        // A locked car shows the unlock button with DynamicPrices[0] for any car. An unlocked one
        // hides it, shows Next, and refreshes any PurchaseButtons and StarsRequired in the scene.
        if (!isCarUnlocked [counter]) {
			unlockButton.gameObject.SetActive (true);
            costToUnlockText.text = GameConstants.DynamicPrices[0];
		} else {
			costToUnlockText.text = string.Empty;
			unlockButton.gameObject.SetActive (false);
            nextButton.gameObject.SetActive(true);
			if(FindObjectOfType<PurchaseButtons>() != null)
				FindObjectOfType<PurchaseButtons>().UpdateThisButton();
			if(FindObjectOfType<StarsRequired>()!=null)
				FindObjectOfType<StarsRequired>().Start();
		}

	}

	/// <summary>
	/// Only cars 13, 14 and 15 start a store purchase, using purchaseIds 0, 1 and 2; other indices
	/// only log, and with no connection nothing happens. On success the callback unlocks the car at
	/// counter as it stands when the callback runs.
	/// </summary>
	public void UnlockCar(){
		print (counter);
        if (GameConstants.isNetConnected())
        {
            Dictionary<string, string> flurryParams = new Dictionary<string, string>();
            FlurryHelper.LogEvent("Get IAP Car  " + (counter + 1));

            if (counter == 13)
            {
                Prime31.IAP.purchaseNonconsumableProduct((GameConstants.purchaseIds[0]), (bool didSucceed, string error) => {
                    if (!didSucceed)
                        Debug.Log("purchase error: " + error);
                    else
                    {
                        purchase();
                        LogPurchase();
                    }
                });
            }
            if (counter == 14)
            {
                Prime31.IAP.purchaseNonconsumableProduct((GameConstants.purchaseIds[1]), (bool didSucceed, string error) => {
                    if (!didSucceed)
                        Debug.Log("purchase error: " + error);
                    else
                    {
                        purchase();
                        LogPurchase();
                    }
                });
            }
            if (counter == 15)
            {
                Prime31.IAP.purchaseNonconsumableProduct((GameConstants.purchaseIds[2]), (bool didSucceed, string error) => {
                    if (!didSucceed)
                        Debug.Log("purchase error: " + error);
                    else
                    {
                        purchase();
                        LogPurchase();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Saves "car"+counter as 1, sets the flag, shows Next, refreshes any PurchaseButtons, saves
    /// the prefs and redraws through UpdateAllStats, which then hides the unlock button.
    /// </summary>
    public void purchase()
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Properties", GameConstants.constants._gamePlayCount.ToString());
        PlayerPrefs.SetInt("car" + counter, 1);
        isCarUnlocked[counter] = true;
        nextButton.gameObject.SetActive(true);

        if (FindObjectOfType<PurchaseButtons>() != null)
            FindObjectOfType<PurchaseButtons>().UpdateThisButton();
        PlayerPrefs.Save();
        UpdateAllStats();
    }

    /// <summary>
    /// Sends an analytics event with the one-based car number and the gameplay count as its
    /// property.
    /// </summary>
    void LogPurchase()
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Properties", GameConstants.gameplayCount.ToString());

        FlurryHelper.LogEvent("Buy IAP Car " + (counter + 1), flurryParams);
        Debug.Log("Buy IAP Car " + (counter + 1));
    }
    public void RestorePurchases()
    {
    }
    /// <summary>
    /// Asks for the car asset download in both branches. The progress panel opens only when the
    /// pack is not marked downloaded, and the slider takes the current percentage just once, here.
    /// </summary>
    public void DownloadCars()
    {
        if (!AssetBundleManagerNew.isCarPackDownloaded)
        {
            AssetBundleManagerNew.instance.DownloadCarAssets(AssetBundleManagerNew.carsUrl, 1);
            downloadingProgressPanel.SetActive(true);
            downloadProgressSlider.value = AssetBundleManagerNew.instance.downloadPercentage;
        }
        else
        {
            AssetBundleManagerNew.instance.DownloadCarAssets(AssetBundleManagerNew.carsUrl, 1);
            downloadingProgressPanel.SetActive(false);
        }

    }

    /// <summary>
    /// Stops the running asset download and closes the progress panel.
    /// </summary>
    public void CancelDownloadCars()
    {
        AssetBundleManagerNew.instance.StopDownload();
        downloadingProgressPanel.SetActive(false);
    }

    private void OnRestorePurchasesFailed( string errMessage )
    {
    }

    private void OnRestorePurchasesComplete()
    {
        Debug.Log("Store Kit : Restoring complete1");
    }
    /// <summary>
    /// Adds one to the saved achievementcount and returns it under the key "Properties:"; a stored
    /// 4 becomes 5 and the method returns "5".
    /// </summary>
    public Dictionary<string, string> achievementcount()
    {
        int temp = PlayerPrefs.GetInt("achievementcount");

        PlayerPrefs.SetInt("achievementcount", temp + 1);
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Properties:", PlayerPrefs.GetInt("achievementcount").ToString());
        return parameters;
    }
	/// <summary>
	/// Jumps straight to a car from a page button. It is ignored for the first 3 seconds after the
	/// scene loads and while oldCar is set. Unlike the arrows, it spawns from the cars array and
	/// takes the lock state from the Cars component.
	/// </summary>
	public void GetCar(int carNumber){
        if (Time.timeSinceLevelLoad < 3)
        {
            return;
        }
        if (oldCar != null)
            return;
        // Disables the page button for the chosen car and enables the rest.
        for (int i = 0; i < carPageButtons.Length; i++)
        {
            if (i == carNumber)
            {
                carPageButtons[i].interactable = false;
            }
            else
            {
                carPageButtons[i].interactable = true;
            }

        }
        counter = carNumber;
        // Clamps the requested index into range; with 20 cars, 99 becomes 19 and -3 becomes 0, and
        // the arrows are set to match.
        leftButton.interactable = true;
        if (counter >= cars.Length - 1)
        {
            counter = cars.Length - 1;
            rightButton.interactable = false;
        }
        else
        {
            rightButton.interactable = true;
        }
        if (counter <= 0)
        {
            counter = 0;
            leftButton.interactable = false;
        }
        else
        {
            leftButton.interactable = true;
        }
        if (PlayerPrefs.GetInt("Car") == counter)
        {
            selectButton.interactable = false;
        }
        else
        {
            selectButton.interactable = true;
        }

        // The outgoing instance is held in oldCar while it is destroyed, and ChangeCar is
        // scheduled two seconds later.
        oldCar = currentCar;
		currentCar=null;
		Destroy(oldCar);
		Invoke("ChangeCar",2);
        
		currentCar = (GameObject)Instantiate (cars [counter], carOrigin.position, carOrigin.rotation);
		currentCar.SetActive (true);
        
        if (currentCar.GetComponent<Cars>().carUnlockCost == 0 || currentCar.GetComponent<Cars>().isCarUnlocked)
        {
            carUnlockButton.SetActive(false);
        }
        else
        {

            carUnlockButton.SetActive(true);
            if (GameConstants.Coins >= currentCar.GetComponent<Cars>().carUnlockCost)
            {
                carUnlockButton.transform.GetChild(1).GetComponent<Text>().color = Color.green;
            }
            else
            {
                carUnlockButton.transform.GetChild(1).GetComponent<Text>().color = Color.red;
            }
        }

        for (int i = 0; i < colorPanels.Length; i++)
        {
            if (i == counter)
            {
                colorPanels[i].SetActive(true);
            }
            else
            {
                colorPanels[i].SetActive(false);
            }
        }

        UpdateAllStats();
    }

    /// <summary>
    /// Paints the body material with the colour option at the button's myColorNumber and records
    /// that number on the car; currentCar must be non-null.
    /// </summary>
    public void SelectColor(GameObject temp)
    {
        currentCar.GetComponent<Cars>().myBodyMaterial.color = currentCar.GetComponent<Cars>().myColorOptions[temp.GetComponent<ColorButtons>().myColorNumber];
        currentCar.GetComponent<Cars>().currentColor = temp.GetComponent<ColorButtons>().myColorNumber;
    }

    /// <summary>
    /// Takes whichever Cars object FindObjectOfType returns, which is currentCar only when it is
    /// the sole one present.
    /// </summary>
    public void SelectColorFromPalette(int num)
    {
        Cars temp = FindObjectOfType(typeof(Cars)) as Cars;
        temp.SwitchColor(num);
    }
    /// <summary>
    /// Buys the product at purchaseIds[3]; a failure is only logged, and success runs
    /// ComboPurchaseSuccess.
    /// </summary>
    public void BuyCombo()
    {
        print(GameConstants.purchaseIds[3]);
        Prime31.IAP.purchaseNonconsumableProduct((GameConstants.purchaseIds[3]), (bool didSucceed, string error) => {
            if (!didSucceed)
                Debug.Log("purchase error: " + error);
            else
            {
                ComboPurchaseSuccess();

            }
        });
    }

    /// <summary>
    /// Needs a PurchaseButtons in the scene to refresh. It then hides the ad banners when the ads
    /// object exists and sets ComboPurchased.
    /// </summary>
    public void ComboPurchaseSuccess()
    {
        
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        FindObjectOfType<PurchaseButtons>().UpdateThisButton();
        flurryParams.Add("Properties", GameConstants.DynamicPrices[3].ToString());

        if (AdsCustom.ads != null)
        {
            
            AdsCustom.ads.HideAllBanners();
            AdsCustom.ads.HideAllBanners();
        }

        GameConstants.ComboPurchased = true;
    }

    /// <summary>
    /// With no network it shows an alert and returns. Otherwise it opens the store URL and unlocks
    /// the current car through purchase.
    /// </summary>
    public void Lambo_RateUs()
    {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                string[] btns = new string[] { "OK" };
                EtceteraAndroid.showAlert("NO INTERNET CONNECTION.", "YOU ARE NOT CONNECTED TO INTERNET. TRY AGAIN LATER.", "OK");
                return;
            }
        Application.OpenURL(UIManager.ITUNES_URL);
        purchase();
    }

    /// <summary>
    /// Writes the star total without the leading zero that Start adds.
    /// </summary>
    public void UpdateStars()
    {
        starsText.text = GameConstants.allStarsInTotal().ToString();
    }
}
