// The host's part for choosing a level: what scene 0's file holds inside objects that
// MainMenuScene leaves empty. Each builder fills an object that is not active yet, so the scripts
// find it as Unity would when the scene loads.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The basement parking chapter: LevelSelection (stars text, next / previous buttons) and
    // LevelSelectionAnim (left / right arrows) over three pages of five level buttons, levels 21
    // to 35 in mode "basement"; each page has its slide animator, only the first is shown.
    public static void BasementLevels(GameObject chapter)
    {
        LevelSelection levels = ChapterLevels(chapter, LevelSelection.chapter_select.Basement, "basement");
        LevelSelectionAnim anim = chapter.AddComponent<LevelSelectionAnim>();
        anim.isBasement = true;
        anim.left = MakeButton("Left", chapter.transform);
        anim.right = MakeButton("Right", chapter.transform);
        levels.panels = new GameObject[3];
        // Page 1 holds levels 21 to 25, page 2 levels 26 to 30 and page 3 levels 31 to 35.
        for (int page = 0; page < 3; page++)
        {
            GameObject panel = MakeUI("Page " + (page + 1), chapter.transform, page == 0);
            panel.AddComponent<Animator>();
            levels.panels[page] = panel;
            for (int n = 21 + 5 * page; n < 26 + 5 * page; n++) LevelButton(panel.transform, n, "basement");
        }
        // Both scripts hold the same array, so a change to one's panels shows in the other.
        anim.panels = levels.panels;
    }

    // The chapters' scroller on the mode select screen: Snap with a snap point per chapter page
    // (licence, basement, car test).
    public static Snap ChapterScroller(GameObject modeSelect)
    {
        Snap snap = MakeUI("Chapter Scroller", modeSelect.transform).AddComponent<Snap>();
        snap.scroller = MakeUI("Chapters", snap.transform).GetComponent<RectTransform>();
        // Pages are 1280 apart, leftward: licence at 0, basement at -1280, car test at -2560.
        snap.snapPoints = new[] { 0f, -1280f, -2560f };
        return snap;
    }
}
