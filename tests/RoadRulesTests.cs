/*
 * Drives the car through single road-rule props placed on a long test level, then checks lives,
 * notices, the instructor's face and the level end panel. Level opens the menu's chapter screen
 * and loads the level base and scene by name, with `build` adding the rule. It stores the new
 * GameManager in the game field along with the lives to start from. Drive and SlowTo work the
 * pedals through UIManager, and the tests read the outcome. Purchases and revive settings must be
 * in place before Level runs so the chapter screen sees them.
 */
using System;
using Prime31;
using UnityEngine;
using Xunit;
using static Scenes;

public class RoadRulesTests : Host
{
    /// <summary>
    /// The notice texts are compared exactly, curly apostrophe included. LastLife is expected when
    /// one life is left; RedLight for a red light or a signalDodge area.
    /// </summary>
    const string LastLife = "Careful! You’re down to last life.", RedLight = "Breaking the signal will cost you a life!";
    GameManager game;
    UIManager ui => UIManager.ui;

    // Scene 0 and its chapter screen (which restores what the store reports as owned), then the level's
    // scenes "license1" + "1" with the rules `build` puts on the road.
    void Level(Action build, int lives = 3)
    {
        StartMenu().GotoLevelSelect();
        Engine.Frame();
        Engine.RegisterScene("license1", LevelBaseScene);
        // `build` runs inside the same scene builder after LevelScene, so rule props are added to
        // a level that already exists.
        Engine.RegisterScene("1", () => { LevelScene(2, 1000); build(); });
        // The base is loaded first and the level scene is added on top, then 0.5 s is allowed for
        // both to finish.
        Application.LoadLevel("license1");
        Application.LoadLevelAdditive("1");
        Engine.Run(0.5f);
        game = GameManager.gameManager;
        // currentDamage holds the lives left and is overwritten after loading.
        game.currentDamage = lives;
    }

    // The pedals: drives `metres` on (backwards on the brake pedal) or until the level ends, then lets go.
    void Drive(float metres, bool reverse = false)
    {
        Vector3 from = game.myCar.transform.position;
        // reverse presses only the brake, which is expected to move the car backwards once it has
        // stopped. Both pedals are released afterwards.
        ui.Accelerator(reverse ? 0 : 1);
        ui.Brake(reverse ? 1 : 0);
        // Stops once the car is more than `metres` from its start in a straight line, or once
        // GameManager.levelEnd is set. The limit is 30 s, and a timeout fails the test.
        Assert.True(Engine.RunUntil(() => (game.myCar.transform.position - from).magnitude > metres || GameManager.levelEnd, 30));
        ui.Accelerator(0);
        ui.Brake(0);
        Assert.Empty(Engine.Exceptions);
    }

    // Brakes down to `kmh`.
    void SlowTo(float kmh)
    {
        ui.Brake(1);
        // A kmh of 0 waits for a full stop.
        Assert.True(Engine.RunUntil(() => game.myCar.speed <= kmh, 10));
        ui.Brake(0);
    }

    [Fact]
    public void RunningAStopSignCostsALifeWithTheInstructorsWarning()
    {
        Level(() => StopSign(30));
        // A hand-made tap starts the level here; the other tests drive without one.
        Engine.MouseDown(); Engine.Frame(); Engine.MouseUp(); Engine.Frame();
        Assert.Equal(GameManager.AllGameStates.INGAME, game.currentGameState);

        // Driving 40 passes the stop sign at 30 without stopping. Expected: one life lost,
        // ignoredRule set, the warning shown with happyFace, lives[2] hidden and lives[1] still
        // shown, and play continuing.
        Drive(40);
        Assert.Equal(2, game.currentDamage);
        Assert.True(game.ignoredRule);
        Assert.True(ui.notificationPanel.activeSelf);
        Assert.Equal("Watch it! You’ll lose a life if you don’t follow the road sign.", ui.notificationText.text);
        Assert.Same(ui.happyFace, ui.instructorFace.sprite);
        Assert.True(ui.lives[1].activeSelf);
        Assert.False(ui.lives[2].activeSelf);
        Assert.Equal(GameManager.AllGameStates.INGAME, game.currentGameState);
        Assert.Empty(Engine.Exceptions);
    }

    // Slowing in the zone (-1: not at all) to 1 km/h or, at a yield sign, 20 spares the life; leaving resets the sign.
    [Theory]
    [InlineData(false, false, 0, false, 3)]
    [InlineData(false, true, 15, false, 3)]
    [InlineData(false, false, 15, false, 2)]
    [InlineData(false, false, -1, true, 0)]
    [InlineData(true, false, 0, false, 3)]
    public void StopSignSparesTheCarThatStoppedInItsZone(bool plain, bool yield, float slowTo, bool instantGameOver, int lives)
    {
        GameObject stopper = null;
        Level(() =>
        {
            stopper = StopSign(30, plain);
            if (!plain) stopper.transform.parent.GetComponent<StopSign1>().isYieldStopSign = yield;
            if (!plain) stopper.GetComponent<StopSign1>().instantGameOver = instantGameOver;
        });
        // The first 20 brings the car into the sign's zone before the sign at 30. The car then
        // slows to slowTo, or keeps going when slowTo is -1.
        Drive(20);
        if (slowTo >= 0) SlowTo(slowTo);
        // The stopper is expected hidden only in rows that keep all three lives. In the yield row,
        // slowing to 15 counts; in the plain-stop row, 15 costs a life.
        Assert.Equal(lives == 3, !stopper.activeSelf);
        Drive(30);
        Assert.Equal(lives, game.currentDamage);
        // An instantGameOver sign is expected to end the level with 0 lives instead of taking one.
        Assert.Equal(instantGameOver, ui.levelEndPanel.activeSelf);
        if (instantGameOver) return;
        // After the car leaves the zone, the stopper is back on and carStopped is cleared, on
        // either sign class.
        Assert.True(stopper.activeSelf);
        Assert.False(plain ? stopper.GetComponent<StopSign>().carStopped : stopper.GetComponent<StopSign1>().carStopped);
    }

    [Fact]
    public void SpeedingInALimitCostsOneLifePerVisit()
    {
        SpeedLimits limit = null;
        // For example, 60 at full throttle through the limit 40 ahead costs one life (3 to 2).
        // Backing 50 out through it costs nothing. With the limit lowered to 10, the next pass
        // costs another life, leaving 1, with the LastLife notice and angryFace.
        Level(() => limit = RuleTrigger<SpeedLimits>("Speed Limit", Ahead(40), 30));
        Drive(60);
        Assert.Equal(2, game.currentDamage);
        SlowTo(0);
        Drive(50, reverse: true);
        Assert.Equal(2, game.currentDamage);
        limit.speedLimit = 10;
        Drive(50);
        Assert.Equal(1, game.currentDamage);
        Assert.Equal(LastLife, ui.notificationText.text);
        Assert.Same(ui.angryFace, ui.instructorFace.sprite);
    }

    [Theory]
    [InlineData("one way, right way", 3)]
    [InlineData("one way, wrong end", 2)]
    [InlineData("one way, wrong end, instant", 0)]
    [InlineData("u-turn", 2)]
    [InlineData("u-turn, correct side", 3)]
    [InlineData("u-turn, instant", 0)]
    public void OneWayFromTheWrongEndAndUTurnCostALife(string rule, int lives)
    {
        Level(() =>
        {
            // The second argument of OneWaySign selects the wrong end. The instant flags on either
            // rule end the level at 0 lives with the level end panel instead of a notice.
            if (rule.StartsWith("one way")) OneWaySign(20, rule.Contains("wrong")).instantGameOver = rule.Contains("instant");
            else
            {
                UTurn uturn = RuleTrigger<UTurn>("U-Turn", Ahead(20));
                uturn.isCorrectSide = rule.Contains("correct");
                uturn.instantDeath = rule.Contains("instant");
            }
        });
        Drive(30);
        Assert.Equal(lives, game.currentDamage);
        Assert.Equal(lives == 2, ui.notificationPanel.activeSelf);
        Assert.Equal(lives == 0, ui.levelEndPanel.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ALightTurnedRedByItsDetectorCostsALife(bool detector)
    {
        // Only a light with a detector is expected to turn red as the car approaches, costing one
        // life with the RedLight notice and angryFace. Without a detector the car passes with all
        // 3 lives.
        Level(() => TrafficLight(20, detector));
        Drive(30);
        Assert.Equal(detector ? 2 : 3, game.currentDamage);
        Assert.Equal(detector, ui.notificationPanel.activeSelf);
        if (!detector) return;
        Assert.Equal(RedLight, ui.notificationText.text);
        Assert.Same(ui.angryFace, ui.instructorFace.sprite);
    }

    // Driven through, then backed through again.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RestrictedAreaWarnsOnceOrCostsALifeEachTime(bool signalDodge)
    {
        RestrictedArea area = null;
        // `area` is assigned by the builder while Level runs, so it exists when signalDodge is set
        // on the next line.
        Level(() => area = RestrictedArea(20, "No entry here."));
        area.signalDodge = signalDodge;
        Drive(30);
        Assert.Equal(signalDodge ? RedLight : "No entry here.", ui.notificationText.text);
        Assert.Same(ui.angryFace, ui.instructorFace.sprite);
        // relatedObj[0] is expected to be on only for a signal-dodge area.
        Assert.Equal(signalDodge, area.relatedObj[0].activeSelf);
        // The notice is hidden first so a warning on the way back would show up again.
        ui.HideNotificationPanel();
        SlowTo(0);
        Drive(25, reverse: true);
        // A signalDodge area costs a life on each pass, 3 to 1. A plain area costs nothing, and
        // because it warns only once, the panel stays hidden after the second pass.
        Assert.Equal(signalDodge ? 1 : 3, game.currentDamage);
        Assert.False(!signalDodge && ui.notificationPanel.activeSelf);
    }

    // The car's heading: a yaw of 180 degrees or less is the wrong side.
    [Theory]
    [InlineData(0, true)]
    [InlineData(-90, false)]
    [InlineData(270, false)]
    public void WrongSideWarnsTheCarFacingTheWrongWay(float heading, bool warned)
    {
        Quaternion facing = Quaternion.Euler(0, heading, 0);
        // The trigger sits 20 ahead along the car's heading, so the car reaches it whichever way
        // it faces. A heading of 0 is within 180 and is warned; -90 reads as a yaw of 270, so
        // neither it nor 270 is warned.
        Level(() => RuleTrigger<WrongSide>("Wrong Side", facing * Ahead(20), 8).msg = "Wrong side!");
        game.myCar.transform.rotation = facing;
        Drive(30);
        // When no warning is given, the notification text is expected to be empty.
        Assert.Equal(warned ? "Wrong side!" : "", ui.notificationText.text);
    }

    // One rule hit with `lives` left, under the shield or the combo pack, with revive on (revives left) or off (-1).
    [Theory]
    [InlineData("stop, shield", 3, -1, 3, false)]
    [InlineData("red, shield", 3, -1, 3, false)]
    [InlineData("uturn, combo", 3, -1, 3, false)]
    [InlineData("speed, combo", 3, -1, 3, false)]
    [InlineData("dodge, combo", 3, -1, 3, false)]
    [InlineData("oneway", 2, -1, 1, false)]
    [InlineData("stop", 1, -1, 0, true)]
    [InlineData("red", 1, -1, 0, true)]
    [InlineData("speed", 1, 2, 0, false)]
    [InlineData("uturn", 1, 1, 0, true)]
    public void LivesShieldComboAndRevives(string rule, int lives, int revives, int livesAfter, bool lost)
    {
        if (rule.EndsWith("combo"))
            IAP.androidPurchasedItems.Add(new GooglePurchase { productId = GameConstants.purchaseIds[3], purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
        // Revives of -1 switch revives off. Any other value switches them on with that many
        // revives.
        GameConstants.isReviveOn = revives >= 0;
        GameConstants.Revives = revives;
        Level(() =>
        {
            if (rule.StartsWith("stop")) StopSign(20);
            if (rule.StartsWith("red")) TrafficLight(20, true);
            if (rule.StartsWith("uturn")) RuleTrigger<UTurn>("U-Turn", Ahead(20));
            if (rule.StartsWith("speed")) RuleTrigger<SpeedLimits>("Speed Limit", Ahead(20), 4).speedLimit = 20;
            if (rule.StartsWith("dodge")) RestrictedArea(20, "").signalDodge = true;
            if (rule.StartsWith("oneway")) OneWaySign(20, true);
        }, lives);
        CustomPlayerController car = game.myCar.GetComponent<CustomPlayerController>();
        // In the shield rows, the hit must use up noDamage (false afterwards) while all lives are
        // kept.
        car.noDamage = rule.EndsWith("shield");
        Drive(30);
        Assert.Equal(livesAfter, game.currentDamage);
        Assert.False(rule.EndsWith("shield") && car.noDamage);
        Assert.Equal(lost, ui.levelEndPanel.activeSelf);
        // In the speed row (1 life, 2 revives), the last life goes but the level end panel stays
        // hidden and Revives drops to 1. The uturn row with 1 revive still shows the panel and
        // drops Revives to 0.
        if (revives > 0) Assert.Equal(revives - 1, GameConstants.Revives);
        // A hit that leaves one life, as in the oneway row going from 2 to 1, must show LastLife
        // with angryFace.
        if (livesAfter == 1) Assert.Equal((LastLife, ui.angryFace), (ui.notificationText.text, ui.instructorFace.sprite));
    }
}
