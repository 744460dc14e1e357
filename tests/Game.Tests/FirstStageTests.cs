using Player;
using Xunit;

/// <summary>
/// The first stage (101011): the main screen's stage button starts it, and once it is won the
/// chapter select opens.
/// </summary>
public static class FirstStageTests
{
    /// <summary>
    /// (Run by StartTests' player, after BattleTapTests' round in the stage the button started.) The
    /// stage is won; after its result the main screen's chapter button opens UI042 on the first
    /// chapter's card with the stage's button in it, and the rank card and the pool show no button.
    /// </summary>
    internal static void TheWonFirstStageOpensTheChapterSelectWithItsChapter(Host host)
    {
        Assert.True(StartTests.Until(host, "UI034/BtnExit", 60), "the stage's result did not show" + StartTests.Tail(host));
        host.Execute("click UI034/BtnExit");
        Assert.True(StartTests.Until(host, "UI002/Button_ChapterSelect", 10), "the main screen did not come back" + StartTests.Tail(host));
        host.Execute("click UI002/Button_ChapterSelect");
        Assert.True(StartTests.Until(host, "UI042/GridRoot/OriginalChpterItem1/Chapter/Text_ChapterName \"序章\"", 10), "no chapter card" + StartTests.Tail(host));
        string ui = host.Execute("ui");
        Assert.Contains("UI042/GridRoot/OriginalChpterItem1/LevelBtn0/Text_LevelName \"初陣\"", ui);
        Assert.DoesNotContain("OriginalChpterItem0/Chapter", ui);
        Assert.DoesNotContain("LevelBtnPool", ui);
    }

    /// <summary>
    /// (Run by StartTests' player, on the chapter select the won first stage opened.) The chapter's most stars
    /// are three for each of its two stages (初陣, 山寨): 初陣's three of six.
    /// </summary>
    internal static void TheFirstChaptersStarsCountBothItsStages(Host host)
    {
        Assert.Contains("UI042/GridRoot/OriginalChpterItem1/Chapter/Text_Star \"3/6\"", host.Execute("ui"));
    }
}
