// Rate us, ads and the promo image, achievements and sign-in.
using System;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests : Host
{
    // Each won level counts toward the review prompt and the fifth asks for it; a lost level counts nothing.
    [Fact]
    public void WonLevelsCountTowardTheReviewAndTheFifthAsksForIt()
    {
        // Captured by the level setup lambda rather than copied, so setting it false later changes
        // what any later run of that lambda applies to the level.
        bool timed = true;
        GameManager game = EnterLevelOne(null, level => { level.hasTimer = timed; level.maxTimeInSeconds = 3; });
        // One tap starts the level, and four seconds outrun the three-second limit, so the level
        // ends lost and the rate counter stays at zero.
        Engine.MouseDown(); Engine.Frame(); Engine.MouseUp();
        Engine.Run(4f);
        Assert.Equal(GameManager.AllGameStates.OTHER, game.currentGameState);
        Assert.Equal(0, PlayerPrefs.GetInt("ratecounter"));

        timed = false;
        // Five wins in a row; the check at the top of each pass means none of the first four wins
        // has asked for a review yet.
        for (int win = 1; win <= 5; win++)
        {
            Assert.Null(EtceteraAndroid.lastReviewRequest);
            // Restarts the level through its ResetLevel component; the frame lets the restarted
            // level come up before the car is driven.
            Object.FindObjectOfType<ResetLevel>().Reset();
            Engine.Frame();
            DriveIntoFirstSpot(GameManager.gameManager);
            Assert.Equal(GameManager.AllGameStates.OTHER, GameManager.gameManager.currentGameState);
            // The counter climbs 1, 2, 3, 4 and then holds: on the fifth win Math.Min(5, 4) is 4,
            // because that win asks for the review instead of counting.
            Assert.Equal(Math.Min(win, 4), PlayerPrefs.GetInt("ratecounter"));
        }
        Assert.NotNull(EtceteraAndroid.lastReviewRequest);
        // The OnceRatePopedUp pref records that the prompt has been shown.
        Assert.Equal(1, PlayerPrefs.GetInt("OnceRatePopedUp"));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RateUsButtonStaysOnlyWhileRatingIsOn(bool ratingOn)
    {
        StartMenu();
        GameConstants.dynamic_rateus = ratingOn;
        // Both objects and their components are built before a single frame runs, so the first
        // frame must leave each one active exactly when dynamic_rateus is on.
        GameObject button = Scenes.Make("Rate us Button");
        GameObject needed = Scenes.Make("Stars Required");
        // StarsRequired is given a text label to write into.
        needed.AddComponent<StarsRequired>().starsText = Scenes.Label("Text", needed.transform);
        button.AddComponent<RateUsButton>();
        Engine.Frame();
        Assert.Equal(ratingOn, button.activeSelf);
        Assert.Equal(ratingOn, needed.activeSelf);
    }

    [Fact]
    public void BannerShowsOnLevelSelectAndNeverOnceTheComboPackIsOwned()
    {
        MainMenu menu = StartMenu();
        string banner = AdsCustom.ads.bannerAdUnitId;
        Assert.False(MoPub.isBannerVisible(banner));

        // The driving test screen shows the banner that the main menu keeps hidden.
        menu.OpenDrivingTest();
        Engine.Frame();
        Assert.True(MoPub.isBannerVisible(banner));

        // Records the product at index 3 of GameConstants.purchaseIds as purchased in the store's
        // list of owned items.
        IAP.androidPurchasedItems.Add(new GooglePurchase { productId = GameConstants.purchaseIds[3], purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
        menu.GotoLevelSelect();   // the chapter screen restores what the store reports as owned
        Engine.Frame();
        Assert.False(MoPub.isBannerVisible(banner));
        // Reopening the driving test after the purchase must not bring the banner back.
        menu.OpenDrivingTest();
        Engine.Frame();
        Assert.False(MoPub.isBannerVisible(banner));
    }

    [Fact]
    public void LevelRequestsAnInterstitialShowsItAtTheEndWithThePromoImage()
    {
        string promo = Path.Combine(Engine.PersistentDataPath, "promo-source.png");
        // Copies a bundled image into persistent data so that its file URI can be served as the
        // promo image address.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "char0_happy.png"), promo);
        GameManager game = EnterLevelOne(new MainMenuSettings { promoImageUrl = new Uri(promo).AbsoluteUri });
        Assert.True(Engine.RunUntil(() => YoYocaching.yoyoLoaded, 5f));
        // Two more seconds give the interstitial time to load before the test checks that it is
        // ready.
        Engine.Run(2f);
        string interstitial = AdsCustom.ads.interstitialAdUnitId;
        Assert.Contains(interstitial, MoPub.interstitialsReady);

        // Waiting out interstitialTime is what sets adCanBeShowed; winning the level shows the ad
        // and clears the flag again.
        Engine.Run(GameConstants.constants.interstitialTime);
        Assert.True(GameConstants.constants.adCanBeShowed);
        DriveIntoFirstSpot(game);
        Assert.Equal(GameManager.AllGameStates.OTHER, game.currentGameState);
        Assert.Contains(interstitial, MoPub.interstitialsShown);
        Assert.False(GameConstants.constants.adCanBeShowed);
        Assert.True(UIManager.ui.Yoyo.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GoogleSignInIsAskedAtTheStartAndLoggedWhenItSucceeds()
    {
        StartMenu();
        Assert.Equal(1, PlayGameServices.authenticateCalls);
        Assert.DoesNotContain(FlurryAnalytics.events, e => e.name == "Google Sign In");
        // The event is logged only on a successful sign-in, not on the authenticate request
        // itself.
        GPGManager.signInSucceeds("player");
        Assert.Contains(FlurryAnalytics.events, e => e.name == "Google Sign In");
    }

    [Fact]
    public void AchievementsScreenOpensOnlyOnline()
    {
        MainMenu menu = StartMenu();
        // Offline, the achievements screen is not opened and a no-connection alert is shown in its
        // place.
        Engine.Online = false;
        menu.GameCenter();
        Assert.Equal(0, PlayGameServices.achievementsShown);
        Assert.Equal("NO INTERNET CONNECTION.", EtceteraAndroid.lastAlert.title);

        Engine.Online = true;
        menu.GameCenter();
        Assert.Equal(1, PlayGameServices.achievementsShown);
    }
}
