using System.Collections.Generic;
using System.Reflection;
using MyIails;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The daily page's rows open their screens as the next page (GFunction.ClickUINavigate).
/// </summary>
public class DailyLinksTests
{
    /// <summary>
    /// The reminder (UI115) and bingo (UI777) opened from the daily page's rows close back to the
    /// daily page, and it closes back to the main screen.
    /// </summary>
    [Fact]
    public void ReminderAndBingoCloseBackToTheDailyPageAndItToTheMainScreen()
    {
        GameServer server = StartAndEnter("DailyLinks", items: true);
        try
        {
            UGUIManager ui = MonoSingleton<UGUIManager>.Inst;
            // the loading page (the start loads it from Resources), which the main screen asks when it hides
            ((Dictionary<int, BaseUGUI>)typeof(UGUIManager).GetField("mComAy", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(ui)).Add(4, new GameObject("UI004").AddComponent<UI004_Loading>());
            UI002_Main main = PvpTests.LoadPage<UI002_Main>(2);
            UI109_DailyEvent daily = PvpTests.LoadPage<UI109_DailyEvent>(109);
            UI115_Remind remind = PvpTests.LoadPage<UI115_Remind>(115);
            UI777_Bingo bingo = PvpTests.LoadPage<UI777_Bingo>(777);
            ui.OpenUI(2);
            main.OpenDailyEventUI();

            GFunction.ClickUINavigateForActive(14, null);
            Assert.True(remind.Visible);
            Click(remind, "BtnClose");
            Assert.True(daily.Visible);

            GFunction.ClickUINavigateForActive(63, null);
            Assert.True(bingo.Visible);
            Click(bingo, "BtnBack");
            Assert.False(bingo.Visible);
            Assert.True(daily.Visible);

            daily.CloseUI();
            Assert.True(main.Visible);
            Pump(() => true);
        }
        finally { Stop(server); }
    }
}
