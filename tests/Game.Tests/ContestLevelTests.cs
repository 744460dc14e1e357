using UnityEngine;
using Xunit;

/// <summary>
/// The contest (function 28, UI125) opens at its level: the activity door's 比武挑戰 tile leads to it.
/// </summary>
public class ContestLevelTests
{
    /// <summary>
    /// Below the contest's level UI140's contest tile is refused; a role raised to level 45 (gift
    /// code LV45, its entry's opened functions) follows it to UI125 and beats the other role.
    /// </summary>
    [Fact]
    public void AtItsLevelTheActivityDoorsContestTileOpensTheContestAndARivalIsFought()
    {
        GameServer server = PvpTests.StartWithRival("ContestRival", "ContestRole");
        try
        {
            UI140_ActiveDoor door = PvpTests.LoadPage<UI140_ActiveDoor>(140);
            UI125_Contest page = PvpTests.LoadPage<UI125_Contest>(125);
            new GameObject("UI002").AddComponent<UI002_Main>().OpenActiveDoor();
            door.mTabBtn[2].onClick.Invoke();
            Transform tile = door.mScrollSys.mItemList[0].Find("mItem0/Self");
            Assert.Equal("比武挑戰", tile.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
            TestGame.Click(tile, "Click");
            Assert.False(page.Visible);

            Singleton<SerialNumberInputSys>.Inst.SerialNumber = "LV45";
            Singleton<SerialNumberInputSys>.Inst.ChangePrize();
            TestGame.Pump(() => !GSocket.ProtocalFlag);
            TestGame.Reenter(() => !GFunction.CheckFunctionLock(EFunctionNum.BattleContest));
            TestGame.Click(tile, "Click");
            Assert.True(page.Visible);
            TestGame.Pump(() => page.RivalAy[0].Name.text == "ContestRival");
            string points = page.RivalAy[0].Points.text;
            TestGame.Click(page, "RivalAy0/Btn");
            page.BtnFight.onClick.Invoke();
            TestGame.Pump(() => page.SelfPoint.text == points);
            Assert.Equal(points, page.SelfPoint.text);
        }
        finally
        {
            TestGame.Stop(server);
        }
    }
}
