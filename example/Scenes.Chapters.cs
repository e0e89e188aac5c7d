// The host's part for the chapter select: the mode selection screen's chapter buttons.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The array order sets the buttons' order, and each key also becomes that chapter's
    /// playerprefs_name.
    /// </summary>
    public static readonly string[] ChapterKeys =
    {
        "licence", "unlockbase", "unlockCarTest", "unlockCity", "unlockSnow", "unlockRain",
        "unlockFree", "unlockroadsigns", "unlockCity1", "unlockCity2", "unlockCity3"
    };

    // One button per chapter (ChapterKeys' order) with what its ChapterStatus shows.
    public static ChapterStatus[] ChapterButtons(Transform modeScreen)
    {
        var chapters = new ChapterStatus[ChapterKeys.Length];
        for (int i = 0; i < chapters.Length; i++)
        {
            // The button is made inactive and switched on only at the end, so its ChapterStatus
            // wakes with every field already set.
            GameObject button = MakeUI(ChapterKeys[i], modeScreen, false);
            ChapterStatus chapter = button.AddComponent<ChapterStatus>();
            chapter.playerprefs_name = ChapterKeys[i];
            // Only the first chapter gets a star total; the others keep the component's default.
            if (i == 0) chapter.totalStarsForThisChapter = 120;   // the licence test's 40 levels
            chapter.lockImage = MakeUI("Lock", button.transform);
            chapter.starImage = MakeUI("Star", button.transform, false);
            chapter.toast = MakeUI("Toast", button.transform, false);
            // The lock condition is shown by two labels, "Stars" and "Need".
            chapter.lockcondition = new[] { Label("Stars", button.transform), Label("Need", button.transform) };
            chapter.blip = MakeUI("Blip", button.transform, false);
            chapter.lockStatus = MakeUI("Lock Status", button.transform);
            chapter.lockStar = MakeUI("Lock Star", button.transform);
            button.SetActive(true);
            chapters[i] = chapter;
        }
        return chapters;
    }
}
