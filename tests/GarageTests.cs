/*
 * Tests the main menu's garage screen: browsing cars, painting and selecting one, unlocking cars
 * by stars, coins, store purchase or rating, and restoring items the store reports as owned. Each
 * test builds the menu through StartAtModeSelect, which registers 16 car prefabs and moves to mode
 * select. Most tests then open the garage with OpenGarage, passing the name of the screen it was
 * opened from. The tests press the garage's public handlers and advance the engine frame by frame.
 * Shown and BarsOn read back the displayed car name and the number of lit bars.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : Host
{
    // Scene 0 with the garage and 16 cars (car 0 free, the others cost 500 coins), run to the
    // mode select screen.
    static MainMenu StartAtModeSelect()
    {
        // Sixteen cars give indices 13 to 15, which the purchase tests unlock, and they make the
        // counter read "n/16".
        GameObject[] cars = new GameObject[16];
        for (int i = 0; i < cars.Length; i++) cars[i] = Scenes.CarPrefab("Car " + i, i == 0 ? 0 : 500);
        // Gives the "CarUnlocked" name a scene that builds nothing, in case the menu loads it.
        Engine.RegisterScene("CarUnlocked", () => { });
        StartMenu(new MainMenuSettings { cars = cars }, Scenes.MainMenuWithGarage);
        // Both flags are static game state, so each test sets them before the switch to mode
        // select.
        GameConstants.comingFromCarUnlockPopUp = false;
        LevelSelectionAnim.canSwitch = true;
        MainMenu.menu.GotoLevelSelect();
        // One frame lets the switch to the mode select screen take effect before any test acts on
        // it.
        Engine.Frame();
        return MainMenu.menu;
    }

    static CarSelect OpenGarage(MainMenu menu, string from)
    {
        // Garage stores the source name in GameConstants.fromScreen, and the back key uses it
        // later. The frame lets the garage build its first car before the static
        // CarSelect.carSelect is read.
        menu.Garage(from);
        Engine.Frame();
        return CarSelect.carSelect;
    }

    static string Shown(CarSelect garage) { return garage.currentCar.GetComponent<Cars>().carName; }

    /// <summary>
    /// Counts the bars showing the barON sprite. The tests compare this with the speeds or healths
    /// entry for the shown car's index.
    /// </summary>
    static int BarsOn(CarSelect garage, GameObject[] bars) { return bars.Count(b => b.GetComponent<Image>().sprite == garage.barON); }

    [Fact]
    public void GarageShowsCarsBrowsesPaintsSelectsAndGoesBack()
    {
        MainMenu menu = StartAtModeSelect();
        CarSelect garage = OpenGarage(menu, "modes");
        // Opening the garage swaps the mode select screen for the car select canvas.
        Assert.True(menu.carselectcanvas.activeSelf);
        Assert.False(menu.modeselctionscreen.activeSelf);
        Assert.Equal("modes", GameConstants.fromScreen);
        Assert.Equal("Car 0", Shown(garage));
        Assert.Equal(garage.selectedDot, garage.dots[0].GetComponent<Image>().sprite);
        Assert.True(garage.colorPalletes[0].activeSelf);
        Assert.Equal(GameConstants.constants.speeds[0], BarsOn(garage, garage.speedBars));
        Assert.Equal(GameConstants.constants.healths[0], BarsOn(garage, garage.healthBars));
        Assert.Equal("$10000", garage.moneytext.text);
        Assert.False(garage.leftButton.interactable);
        Assert.True(garage.rightButton.interactable);

        // Moving right to car 1 updates the palette, the 1-based counter "2/16" and the stat bars.
        garage.OnRightDown();
        Engine.Frame();
        Assert.Equal("Car 1", Shown(garage));
        // A single Cars object means the previous car was removed when the next one was shown.
        Assert.Single(Object.FindObjectsOfType<Cars>());
        Assert.True(garage.colorPalletes[1].activeSelf && !garage.colorPalletes[0].activeSelf);
        Assert.Equal("2/16", garage.currentCarNumberText.text);
        Assert.Equal(GameConstants.constants.speeds[1], BarsOn(garage, garage.speedBars));
        Assert.True(garage.selectButton.interactable && garage.leftButton.interactable);

        garage.OnLeftDown();
        Engine.Frame();
        Assert.Equal("Car 0", Shown(garage));
        Assert.False(garage.leftButton.interactable || garage.selectButton.interactable);

        garage.OnRightDown();
        Engine.Frame();
        Cars car = garage.currentCar.GetComponent<Cars>();
        // Paints in two ways: by palette index, then by passing the third swatch (child 2) of car
        // 1's palette. The second way also sets currentColor to 2.
        garage.SelectColorFromPalette(1);
        Assert.Equal(car.myColorOptions[1], car.myBodyMaterial.color);
        garage.SelectColor(garage.colorPalletes[1].transform.GetChild(2).gameObject);
        Assert.Equal(car.myColorOptions[2], car.myBodyMaterial.color);
        Assert.Equal(2, car.currentColor);

        // Selecting saves the shown car's index (1) under "Car" and returns to mode select.
        garage.NextButton();
        Engine.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("Car"));
        Assert.True(menu.modeselctionscreen.activeSelf);
        Assert.False(menu.carselectcanvas.activeSelf);
        Assert.Equal(GameConstants.Scenes.MODE_SELECT, GameConstants.constants.currentScene);

        // from the licence chapter's level select, the back key returns there
        menu.OpenDrivingTest();
        OpenGarage(menu, "parking");
        Assert.False(menu.drivingTest.activeSelf);
        // Because the garage was opened with "parking", Escape goes back to the licence chapter's
        // level select, not to mode select.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(menu.drivingTest.activeSelf);
        Assert.Equal(GameConstants.Scenes.LEVEL_SELECT, GameConstants.constants.currentScene);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StarsUnlockCarsAndTheGarageOpensOnTheNewestOne()
    {
        // what a win that reached 15 stars leaves (PlayTests plays it): car 1 (15 stars) unlocked and announced, not car 2 (20)
        for (int n = 1; n <= 5; n++) PlayerPrefs.SetInt("Level" + n, 4);
        // Car 1 is already marked unlocked in prefs, and the blip flag makes the garage open on it
        // instead of on car 0.
        PlayerPrefs.SetInt("car1", 1);
        GameConstants.ShowNewxCarBlip = true;
        MainMenu menu = StartAtModeSelect();

        CarSelect garage = OpenGarage(menu, "modes");
        Assert.Equal("Car 1", Shown(garage));
        Assert.True(garage.isCarUnlocked[1]);
        Assert.False(garage.unlockButton.gameObject.activeSelf);
        Assert.Equal("5", Object.FindObjectOfType<StarsRequired>().starsText.text);
        garage.GetCar(2); // before 3 s since the scene loaded: ignored
        Assert.Equal("Car 1", Shown(garage));

        // After 3 s GetCar is accepted, so browsing and the coin check below take effect.
        Engine.Run(3f);
        Text cost = garage.carUnlockButton.transform.GetChild(1).GetComponent<Text>();
        garage.OnRightDown(); // car 2: locked, 500 coins, none earned
        Assert.Equal("Car 2", Shown(garage));
        Assert.True(garage.unlockButton.gameObject.activeSelf && garage.carUnlockButton.activeSelf);
        // The cost text turns red while coins (0) are below car 2's price of 500.
        Assert.Equal(Color.red, cost.color);
        GameConstants.Coins = 500;
        // The colour only updates when the car is shown again; with exactly 500 coins it turns
        // green.
        garage.GetCar(2);
        Assert.Equal(Color.green, cost.color);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuyingAsksTheStoreWhichAnswersUnpaidUnlessTheTestPays()
    {
        // Sets the price that IAP reports for the first purchase id; car 13's unlock button shows
        // it.
        IAP.prices[GameConstants.purchaseIds[0]] = "$1.49";
        MainMenu menu = StartAtModeSelect();
        CarSelect garage = OpenGarage(menu, "modes");
        GameObject combo = GameObject.Find("Buy Combo");
        Engine.Run(3f);
        garage.GetCar(13);
        // The buy button is the first child of car 13's colour panel.
        GameObject buy = garage.colorPanels[13].transform.GetChild(0).gameObject;
        Assert.Equal("$1.49", garage.costToUnlockText.text);

        // Offline, unlocking shows the no-connection alert and sends no purchase request.
        Engine.Online = false;
        garage.UnlockCar();
        Assert.Equal("NO INTERNET CONNECTION.", EtceteraAndroid.lastAlert.title);
        Assert.Empty(IAP.purchaseRequests);

        Engine.Online = true;
        // Online, both requests reach IAP in order. IAP answers unpaid by default, so nothing is
        // unlocked and every buy control stays visible.
        garage.UnlockCar();
        garage.BuyCombo();
        Assert.Equal(new[] { GameConstants.purchaseIds[0], GameConstants.purchaseIds[3] }, IAP.purchaseRequests);
        Assert.Equal(0, PlayerPrefs.GetInt("car13"));
        Assert.False(garage.isCarUnlocked[13] || GameConstants.ComboPurchased);
        Assert.True(buy.activeSelf && combo.activeSelf && garage.unlockButton.gameObject.activeSelf);

        // A paid answer saves car13 as 1 and hides the buy and unlock buttons.
        IAP.nextPurchaseSucceeds = true;
        garage.UnlockCar();
        Assert.Equal(1, PlayerPrefs.GetInt("car13"));
        Assert.True(garage.isCarUnlocked[13]);
        Assert.False(buy.activeSelf || garage.unlockButton.gameObject.activeSelf);

        // Set again before the combo purchase, which then marks the combo bought and hides its
        // button.
        IAP.nextPurchaseSucceeds = true;
        garage.BuyCombo();
        Assert.True(GameConstants.ComboPurchased);
        Assert.False(combo.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ModeSelectRestoresWhatTheStoreReportsOwned()
    {
        // The first four purchase ids are reported as purchased, refunded, purchased and
        // purchased.
        var states = new[] { GooglePurchase.GooglePurchaseState.Purchased, GooglePurchase.GooglePurchaseState.Refunded,
            GooglePurchase.GooglePurchaseState.Purchased, GooglePurchase.GooglePurchaseState.Purchased };
        for (int i = 0; i < 4; i++) IAP.androidPurchasedItems.Add(new GooglePurchase { productId = GameConstants.purchaseIds[i], purchaseState = states[i] });
        MainMenu menu = StartAtModeSelect();
        // The garage is never opened here, so its component is read from the canvas. The restore
        // ran while the menu was starting.
        CarSelect garage = menu.carselectcanvas.GetComponent<CarSelect>();
        // Ids 0 to 2 map to cars 13 to 15, so the refunded id 1 leaves car 14 locked. Id 3 is the
        // combo.
        Assert.Equal(new[] { 1, 0, 1 }, new[] { 13, 14, 15 }.Select(i => PlayerPrefs.GetInt("car" + i)));
        Assert.Equal(new[] { true, false, true }, garage.isCarUnlocked.Skip(13).Take(3));
        Assert.True(GameConstants.ComboPurchased);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RateUsForACarOpensTheStorePageAndUnlocksItOnlyOnline()
    {
        GameConstants.gameplayCount = 1;   // one level played this session
        CarSelect garage = OpenGarage(StartAtModeSelect(), "modes");
        garage.OnRightDown();
        // Offline, rating opens no URL, shows the no-connection alert and leaves car 1 locked.
        Engine.Online = false;
        garage.Lambo_RateUs();
        Assert.Empty(Engine.OpenedUrls);
        Assert.Equal("NO INTERNET CONNECTION.", EtceteraAndroid.lastAlert.title);
        Assert.False(garage.isCarUnlocked[1]);

        Engine.Online = true;
        // Online, rating opens the store page once and unlocks car 1 in memory and in prefs.
        garage.Lambo_RateUs();
        Assert.Equal(new[] { UIManager.ITUNES_URL }, Engine.OpenedUrls);
        Assert.True(garage.isCarUnlocked[1]);
        Assert.Equal(1, PlayerPrefs.GetInt("car1"));

        garage.OnRightDown();
        garage.Lambo_RateUs();   // a second unlock counts the session's plays once
        Assert.Equal(1, PlayerPrefs.GetInt("gameplaycount"));
    }
}
