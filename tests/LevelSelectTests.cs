/*
 * Tests the level select of the menu's chapters: the page and star display, swiping and arrow
 * paging, which scenes each kind of start builds and leaves loaded, how level buttons show locks
 * and stars, and the chapter scroller's snapping. Menu unlocks the basement chapter through prefs,
 * fills its level pages and registers scenes. Each registered scene appends its name to built when
 * it is created, so a test can compare the build order. LoadedScenes lists the scenes still loaded
 * afterwards. Drag performs a horizontal mouse drag and waits for the slide to finish.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : Host
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so this list starts empty every time.
    /// </summary>
    readonly List<string> built = new List<string>();

    // Scene 0 with the basement chapter filled in; the scenes the starts load record when they are built.
    MainMenu Menu()
    {
        // The prefs are set before StartMenu so the menu reads them while it initialises.
        PlayerPrefs.SetInt("unlockbase", 1);
        PlayerPrefs.SetInt("Level31", 1);
        MainMenu menu = StartMenu();
        Scenes.BasementLevels(menu.basementParking);
        // Covers the loading scene, the base scenes, levels "31" and "60" and license1 to
        // license5. Each builder only records its own name.
        foreach (string name in new[] { "Loading", "basement", "basement2", "city", "31", "60" }
                 .Concat(Enumerable.Range(1, 5).Select(i => "license" + i)))
            Engine.RegisterScene(name, () => built.Add(name));
        LevelSelectionAnim.canSwitch = true;
        return menu;
    }

    static string[] LoadedScenes()
    {
        return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
    }

    static SelectLevelButtons Button(LevelSelection levels, int page, int i)
    {
        return levels.panels[page].transform.GetChild(i).GetComponent<SelectLevelButtons>();
    }

    static void Drag(float fromX, float toX)
    {
        Engine.MousePosition = new Vector3(fromX, 360, 0);
        Engine.MouseDown();
        Engine.Frame();
        Engine.MousePosition = new Vector3(toX, 360, 0);
        Engine.MouseUp();
        // 0.4 s is the wait these tests use for a page slide to finish.
        Engine.Run(0.4f);
    }

    static string Shown(GameObject[] pages)
    {
        // Joins the indices of the active pages; with only page 1 active it returns "1".
        return string.Join(",", Enumerable.Range(0, pages.Length).Where(i => pages[i].activeSelf));
    }

    [Fact]
    public void OpeningTheChapterSwipingAndPressingALevelLoadsItsScenes()
    {
        PlayerPrefs.SetInt("Level21", 4);
        PlayerPrefs.SetInt("Level22", 2);
        PlayerPrefs.SetInt("Level1", 3);
        PlayerPrefs.SetInt("status2", 1);
        MainMenu menu = Menu();
        menu.OpenBasementParking();
        Engine.Run(0.4f);
        LevelSelection levels = menu.basementParking.GetComponent<LevelSelection>();
        GameObject[] pages = levels.panels;
        Assert.Equal(4, GameConstants.totalStars);
        Assert.Equal("6", levels.starsCount.text);
        Assert.False(levels.prevButton.activeSelf);
        Assert.True(levels.nextButton.activeSelf);
        Assert.Equal("1", Shown(pages));

        // A 200 px drag to the left moves from page 1 to page 2.
        Drag(900, 700);
        Assert.Equal("2", Shown(pages));

        levels.StartLicense(Button(levels, 2, 0).gameObject);
        Engine.Run(0.2f);
        // Loading is built first but is no longer loaded afterwards; only the base scene and the
        // level remain.
        Assert.Equal(new[] { "Loading", "basement", "31" }, built);
        Assert.Equal(new[] { "basement", "31" }, LoadedScenes());
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("car", 2, "license2")]
    [InlineData("day", 0, "city")]
    [InlineData("night", 0, "city")]
    [InlineData("60", 0, null)]
    public void EachStartLoadsLoadingThenTheBaseSceneThenTheLevel(string start, int pattern, string baseScene)
    {
        MainMenu menu = Menu();
        menu.OpenBasementParking();
        Engine.Frame();
        LevelSelection levels = menu.basementParking.GetComponent<LevelSelection>();
        SelectLevelButtons button = Button(levels, 2, 0);
        // Rewrites the first button on page 2 so that each kind of start reads the pattern, mode
        // and night flag set here.
        button.licensePattern = pattern;
        button.mode = "city";
        button.isNight = start == "night";
        // Cleared first, so the check at the end shows that the city start set Day or Night.
        GameConstants.constants.currentScenario = GameConstants.Scenario.None;
        if (start == "car") levels.StartCarControl(button.gameObject);
        else if (start == "60") levels.StartLevel("60");
        else levels.startCity(button.gameObject);
        Engine.Run(0.2f);

        // Level "60" needs no base scene, while a car start with pattern 2 uses license2.
        string[] level = baseScene == null ? new[] { "60" } : new[] { baseScene, "31" };
        Assert.Equal(new[] { "Loading" }.Concat(level), built);
        Assert.Equal(level, LoadedScenes());
        if (start != "car" && start != "60")
            Assert.Equal(start == "night" ? GameConstants.Scenario.Night : GameConstants.Scenario.Day,
                         GameConstants.constants.currentScenario);
    }

    [Fact]
    public void LevelButtonsAreLockedOrShowTheirStars()
    {
        // Levels 21 to 25 fill the first basement page with saved values 1, 2, 3, 4 and 0.
        int[] saved = { 1, 2, 3, 4, 0 };
        for (int i = 0; i < 5; i++) PlayerPrefs.SetInt("Level" + (21 + i), saved[i]);
        MainMenu menu = Menu();
        menu.OpenDrivingTest();
        Engine.Frame();
        // The licence chapter is opened and closed first, and its first button is checked
        // alongside the basement ones.
        menu.BackFromLevelselection();
        menu.OpenBasementParking();
        Engine.Frame();

        // interactable / lock / number text / star images shown / star sprites / animation
        string[] expected = {
            "True/False/True/3/0/pingpong", "True/False/True/3/1/", "True/False/True/3/2/",
            "True/False/True/3/3/", "False/True/False/0/0/" };
        LevelSelection basement = menu.basementParking.GetComponent<LevelSelection>();
        // For example, saved value 1 expects three star images with none lit and the pingpong
        // animation, 4 expects all three lit, and 0 expects a locked button with no number.
        var buttons = Enumerable.Range(0, 5).Select(i => Button(basement, 0, i))
            .Append(Button(menu.drivingTest.GetComponent<LevelSelection>(), 0, 0));
        Assert.Equal(expected.Append("True/False/True/3/0/"), buttons.Select(b =>
        {
            Image[] stars = { b.star1, b.star2, b.star3 };
            return b.GetComponent<Button>().interactable + "/" + b.locksprite.activeSelf + "/" + b.text.activeSelf + "/"
                + stars.Count(s => s.gameObject.activeSelf) + "/" + stars.Count(s => s.sprite == b.star) + "/"
                + Engine.AnimatorState(b.GetComponent<Animator>());
        }));
    }

    [Fact]
    public void PanelsSwitchByButtonsAndSwipesOnceTheLastSlideHasEnded()
    {
        MainMenu menu = Menu();
        menu.OpenDrivingTest();
        Engine.Frame();
        Assert.False(menu.drivingTest.GetComponent<LevelSelection>().nextButton.activeSelf);
        menu.BackFromLevelselection();
        menu.OpenBasementParking();
        Engine.Frame();
        LevelSelection levels = menu.basementParking.GetComponent<LevelSelection>();
        LevelSelectionAnim anim = menu.basementParking.GetComponent<LevelSelectionAnim>();
        GameObject[] pages = anim.panels;

        // LevelSelection's next / previous: page shown, then the previous and next buttons
        var steps = new List<string>();
        // Each step records the shown page followed by whether the previous and next buttons are
        // active.
        foreach (var step in new System.Action[] { levels.NextPanel, levels.NextPanel, levels.PrevPanel, levels.PrevPanel })
        {
            step();
            steps.Add(Shown(pages) + levels.prevButton.activeSelf + levels.nextButton.activeSelf);
        }
        // With three pages, two NextPanel calls reach page 2 and hide next; two PrevPanel calls
        // return to page 0 and hide previous.
        Assert.Equal(new[] { "1TrueTrue", "2TrueFalse", "1TrueTrue", "0FalseTrue" }, steps);

        // LevelSelectionAnim: arrows by position; a second tap during the slide is not taken
        Assert.Equal("FalseTrue", "" + anim.left.interactable + anim.right.interactable);
        anim.RightBtn();
        // The second tap comes during the slide and is ignored, so page 1 is shown after the wait,
        // not page 2.
        anim.RightBtn();
        Assert.Equal("slideOutLeft", Engine.AnimatorState(pages[0].GetComponent<Animator>()));
        Assert.Equal("slideInRight", Engine.AnimatorState(pages[1].GetComponent<Animator>()));
        Engine.Run(0.4f);
        Assert.Equal("1", Shown(pages));
        Assert.Equal("TrueTrue", "" + anim.left.interactable + anim.right.interactable);
        anim.RightBtn();
        Engine.Run(0.4f);
        Assert.Equal("2", Shown(pages));
        Assert.Equal("TrueFalse", "" + anim.left.interactable + anim.right.interactable);

        // 80 px does not count as a swipe; a 200 px drag to the right goes back one page.
        Drag(600, 680);   // too short for a swipe
        Assert.Equal("2", Shown(pages));
        Drag(600, 800);
        Assert.Equal("1", Shown(pages));
        Assert.Equal("slideInLeft", Engine.AnimatorState(pages[1].GetComponent<Animator>()));
        anim.Leftbutton();
        Engine.Run(0.4f);
        Assert.Equal("0", Shown(pages));

        // the chapter closed during a slide: opened again, its arrows still switch pages
        anim.RightBtn();
        menu.BackFromLevelselection();
        menu.OpenBasementParking();
        Engine.Run(0.4f);
        anim.RightBtn();
        Engine.Run(0.4f);
        Assert.Equal("1", Shown(pages));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(5, 0)]
    [InlineData(30, 1)]
    [InlineData(50, 2)]
    public void SnapStartsAtTheLastPlayedChapterAndSnapsToTheNearestOnRelease(int lastPlayed, int index)
    {
        MainMenu menu = StartMenu();
        Snap snap = Scenes.ChapterScroller(menu.modeselctionscreen);
        GameConstants.lastPlayedLevel = lastPlayed;
        // The scroller starts at the chapter of the last played level: 5 gives index 0, 30 gives 1
        // and 50 gives 2.
        menu.GotoLevelSelect();
        Engine.Run(2f);
        Assert.Equal(index, snap.index);
        Assert.Equal(snap.snapPoints[index], snap.scroller.anchoredPosition.x, 0);

        Engine.MouseDown();
        Engine.Frame();
        snap.scroller.anchoredPosition = new Vector2(-900, 0);   // the scroll view follows the finger
        Engine.Run(0.5f);
        Assert.Equal(-900, snap.scroller.anchoredPosition.x, 0);
        // Released at -900, the scroller settles on index 1 at x -1280 within two seconds.
        Engine.MouseUp();
        Engine.Run(2f);
        Assert.Equal(1, snap.index);
        Assert.Equal(-1280, snap.scroller.anchoredPosition.x, 0);
    }
}
