/*
 * Tests the mode selection screen and its chapter buttons through the main menu. ModeScreen seeds
 * PlayerPrefs and the GameConstants revive thresholds, starts the menu, collects the chapter
 * buttons and taps past the first screen, so that one frame runs with the mode screen open. The
 * Fact covers the star count, paging and three openers. The first Theory checks, for each chapter,
 * that it unlocks at exactly its threshold while another button stays locked. The second Theory
 * checks that each opener refuses to open its chapter until the chapter's key is set. Each test
 * ends by requiring that the engine logged no exception.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChapterTests : Host
{
    // A returning player with `stars` stars, on the mode selection screen with its chapter
    // buttons; the chapters `open` need just those stars (revive_N_stars), the others one more.
    static ChapterStatus[] ModeScreen(int stars, out MainMenu menu, params int[] open)
    {
        // Sets stars/3 level keys to 4, which the assertions count as three stars each. For
        // example, 9 stars writes Level1 to Level3, and the screen shows "09". Integer division
        // drops any remainder, so 10 stars would write the same three levels.
        for (int n = 1; n <= stars / 3; n++) PlayerPrefs.SetInt("Level" + n, 4);
        // Sets the ten static revive_N_stars properties by reflection. Chapters listed in open
        // need exactly the seeded stars; every other chapter needs one more. With 12 stars and
        // open {n}, only chapter n is reached, and a locked button reads "NEED 13".
        for (int n = 1; n <= 10; n++) typeof(GameConstants).GetProperty("revive_" + n + "_stars").SetValue(null, open.Contains(n) ? stars : stars + 1);
        // Set, like the keys above, before StartMenu builds the menu, so that the values are
        // already there when the menu reads them.
        PlayerPrefs.SetInt("First Time 1", 1);
        menu = StartMenu();
        // The buttons are gathered from the mode screen's transform before TapToContinue, so the
        // same objects are inspected after the screen opens.
        ChapterStatus[] chapters = Scenes.ChapterButtons(menu.modeselctionscreen.transform);
        menu.TapToContinue();
        // One frame lets the opened mode screen run its own per-frame work before any assertion.
        Engine.Frame();
        return chapters;
    }

    [Fact]
    public void ModeScreenShowsStarsTurnsPagesAndOpensUnlockedChapters()
    {
        MainMenu menu;
        // Nine stars (Level1 to Level3), with chapters 1 and 6 reachable. Chapter 6 is what lets
        // OpenFreeDrive succeed further down.
        ChapterStatus[] chapters = ModeScreen(9, out menu, 1, 6);
        ModeselectionScript modes = menu.modeselctionscreen.GetComponent<ModeselectionScript>();
        Assert.Equal("09", modes.starsCount.text);
        Assert.Equal("9/120", chapters[0].lockcondition[0].text);

        modes.NextPage();
        // NextPage's slide is given a second of frames. An x below -1200 shows the levels panel
        // has moved a whole page.
        Engine.Run(1f);
        Assert.Equal("ALSO PLAY", modes.modeSelectText.text);
        Assert.Same(modes.selectedSprite, modes.dots[1].sprite);
        Assert.False(modes.rightButton.gameObject.activeSelf);
        Assert.True(modes.levelsPanel.anchoredPosition.x < -1200);
        // The label, dot and arrow checks after PrevPage run without a frame, so PrevPage must
        // change them during the call itself.
        modes.PrevPage();
        Assert.Equal("MODE SELECT", modes.modeSelectText.text);
        Assert.Same(modes.selectedSprite, modes.dots[0].sprite);
        Assert.False(modes.leftButton.gameObject.activeSelf);
        modes.SecondPage();
        Assert.Same(modes.selectedSprite, modes.dots[1].sprite);
        Assert.True(modes.leftButton.gameObject.activeSelf);

        menu.OpenFreeDrive();
        Assert.True(modes.LevelSelectPanel.activeSelf);
        Assert.Equal(GameConstants.Modes.Free, GameConstants.constants.currentMode);
        modes.backButton();
        Assert.False(modes.LevelSelectPanel.activeSelf);
        Assert.True(modes.rightButton.gameObject.activeSelf);

        // No pack is downloaded in this test, so opencity stops at the download confirmation even
        // though chapter 3 is locked.
        menu.opencity();
        Assert.True(menu.downloadConfirmationPopUp.activeSelf);
        Assert.Equal("Explore and drive around 2 connecting cities!", menu.downloadText.text);
        menu.CloseDownloadConfirmationPopUp();
        // Chapter 1 is reachable, so the opener switches screens, sets theme 1 and writes 1 to
        // Level21, the chapter's first level.
        menu.OpenBasementParking();
        Assert.True(menu.basementParking.activeSelf);
        Assert.False(menu.modeselctionscreen.activeSelf);
        Assert.Equal(1, GameConstants.themeNumber);
        Assert.Equal(1, PlayerPrefs.GetInt("Level21"));
        Assert.Empty(Engine.Exceptions);
    }

    // Each chapter unlocks once when the stars reach its own threshold: its key, its first
    // level, its star and blip; a locked one shows its lock, what it needs and a toast for a second.
    [Theory]
    [InlineData("unlockbase", 1, 21)]
    [InlineData("unlockCarTest", 2, 41)]
    [InlineData("unlockCity", 3, 61)]
    [InlineData("unlockSnow", 4, 101)]
    [InlineData("unlockRain", 5, 81)]
    [InlineData("unlockFree", 6, 0)]
    [InlineData("unlockroadsigns", 7, 121)]
    [InlineData("unlockCity1", 8, 201)]
    [InlineData("unlockCity2", 9, 221)]
    [InlineData("unlockCity3", 10, 241)]
    public void ChapterUnlocksOnceAtItsThresholdAndLockedOnesToast(string key, int n, int firstLevel)
    {
        // Set before the menu starts, so the key is already in PlayerPrefs when the screen first
        // shows.
        PlayerPrefs.SetInt("ChapterViewed" + key, 1);
        MainMenu menu;
        ChapterStatus[] chapters = ModeScreen(12, out menu, n);
        // The open button is found by the key's position in Scenes.ChapterKeys. The locked one is
        // button 1, or button 2 when the key is unlockbase, so that it never coincides with the
        // open one.
        ChapterStatus open = chapters[System.Array.IndexOf(Scenes.ChapterKeys, key)];
        ChapterStatus locked = chapters[key == "unlockbase" ? 2 : 1];
        Assert.Equal("12", menu.modeselctionscreen.GetComponent<ModeselectionScript>().starsCount.text);

        Assert.Equal(1, PlayerPrefs.GetInt(key));
        // unlockFree has no first level (0), so the level check is skipped for it.
        if (firstLevel > 0) Assert.Equal(1, PlayerPrefs.GetInt("Level" + firstLevel));
        Assert.True(open.starImage.activeSelf && open.blip.activeSelf && !open.lockImage.activeSelf);
        Assert.Equal("0/60", open.lockcondition[0].text);

        Assert.False(PlayerPrefs.HasKey(locked.playerprefs_name));
        Assert.True(locked.lockImage.activeSelf && !locked.starImage.activeSelf);
        Assert.Equal("NEED 13", locked.lockcondition[1].text);

        // Tapping an unlocked chapter shows no toast. Only the free drive chapter also opens the
        // level select panel.
        open.toastedMsg();
        Assert.False(open.toast.activeSelf);
        Assert.Equal(key == "unlockFree", menu.modeselctionscreen.GetComponent<ModeselectionScript>().LevelSelectPanel.activeSelf);
        locked.toastedMsg();
        Assert.True(locked.toast.activeSelf);
        // 1.1 s of frames is longer than the toast stays up.
        Engine.Run(1.1f);
        Assert.False(locked.toast.activeSelf);

        // Already unlocked: shown again, it leaves the played first level and the blip alone.
        menu.modeselctionscreen.SetActive(false);
        // Hiding the blip and marking the first level as played to 3, then reshowing the screen,
        // checks that the unlock does not run a second time.
        open.blip.SetActive(false);
        if (firstLevel > 0) PlayerPrefs.SetInt("Level" + firstLevel, 3);
        menu.modeselctionscreen.SetActive(true);
        Engine.Frame();
        Assert.False(open.blip.activeSelf);
        if (firstLevel > 0) Assert.Equal(3, PlayerPrefs.GetInt("Level" + firstLevel));
        Assert.Empty(Engine.Exceptions);
    }

    // With the packs downloaded, each opener opens its chapter only once it is unlocked.
    [Theory]
    [InlineData("OpenBasementParking", "basementParking", "unlockbase", 1, GameConstants.Modes.Parking_garage, 21, false)]
    [InlineData("OpencarTest", "carTest", "unlockCarTest", 2, GameConstants.Modes.Car_test, 41, false)]
    [InlineData("opencity", "cityTest", "unlockCity", 3, GameConstants.Modes.City_test, 61, true)]
    [InlineData("opencity1", "newCity1", "unlockCity1", 7, GameConstants.Modes.New_City1, 201, true)]
    [InlineData("opencity2", "newCity2", "unlockCity2", 8, GameConstants.Modes.New_City2, 221, true)]
    [InlineData("opencity3", "newCity3", "unlockCity3", 9, GameConstants.Modes.New_City3, 241, true)]
    [InlineData("openSnow", "snowLevel", "unlockSnow", 5, GameConstants.Modes.Snow, 101, true)]
    [InlineData("openRain", "rainLevel", "unlockRain", 4, GameConstants.Modes.Rain, 81, true)]
    [InlineData("openRoadSigns", "roadSignsLevel", "unlockroadsigns", 6, GameConstants.Modes.Road_Signs, 121, true)]
    public void OpenerShowsItsChapterOnlyWhenUnlocked(string opener, string panel, string key, int theme, GameConstants.Modes mode, int firstLevel, bool opensFirstLevel)
    {
        // Writes one-byte files pack0 and pack1 into the persistent data folder, and sets status 2
        // for each. The openers then treat those packs as downloaded instead of asking for a
        // download.
        for (int pack = 0; pack < 2; pack++)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "pack" + pack), new byte[1]);
            PlayerPrefs.SetInt("pack" + pack + "status", 2);
        }
        // Sentinel values, so the assertions only pass if the opener wrote them.
        GameConstants.themeNumber = -1;
        GameConstants.lastPlayedLevel = 0;
        MainMenu menu;
        // With zero stars and no open chapters, every chapter's threshold is one star away.
        ModeScreen(0, out menu);
        GameObject chapter = (GameObject)typeof(MainMenu).GetField(panel).GetValue(menu);
        // The opener and its panel are looked up by the names in InlineData. GetField or GetMethod
        // returns null if a name is wrong, so the test then fails with a NullReferenceException.
        System.Action open = () => typeof(MainMenu).GetMethod(opener).Invoke(menu, null);

        open();
        Assert.True(!chapter.activeSelf && menu.modeselctionscreen.activeSelf);
        PlayerPrefs.SetInt(key, 1);
        open();
        Assert.True(chapter.activeSelf && !menu.modeselctionscreen.activeSelf);
        Assert.Equal(theme, GameConstants.themeNumber);
        Assert.Equal(mode, GameConstants.constants.currentMode);
        // Openers with opensFirstLevel leave lastPlayedLevel at 0 and write 1 to the first level's
        // key; the others set lastPlayedLevel instead. For example, opencity gives 0 and Level61 =
        // 1, while OpenBasementParking gives 21 and Level21 = 0.
        Assert.Equal(opensFirstLevel ? 0 : firstLevel, GameConstants.lastPlayedLevel);
        Assert.Equal(opensFirstLevel ? 1 : 0, PlayerPrefs.GetInt("Level" + firstLevel));
        Assert.Empty(Engine.Exceptions);
    }
}
