using System;
using System.Collections.Generic;
using System.Linq;
using MyIails;
using UnityEngine.UI;
using Xunit;
using static TestGame;

/// <summary>
/// The guild's activities (UI138, its kind its page) as a member reaches them from the guild page (UI137) and the
/// server's answers to their buttons.
/// </summary>
public class GuildActivitiesTests : IDisposable
{
    readonly GameServer mServer = StartServer(shop: true);

    public void Dispose()
    {
        Stop(mServer);
    }

    /// <summary>
    /// Each row of the guild's info page follows its link to its kind of UI138 and the salaries tab to the salaries;
    /// each kind's button is answered: the box handed, the punch-in counted, the hall of fame's and the salaries'
    /// prizes taken (their flags), the donation counted as contribution, the fight signed up for.
    /// </summary>
    [Fact]
    public void EachActivityOfTheGuildPageOpensItsKindWhoseButtonTheServerAnswers()
    {
        Enter(mServer.Port, "Warden");
        Assert.True(mServer.SetGold("Warden", 10));
        Singleton<GPlayerData>.Inst.GoldMoney = 10;
        NetWork.UI137_Faction guild = PvpTests.LoadPage<NetWork.UI137_Faction>(137);
        UI138_FactionActivity page = PvpTests.LoadPage<UI138_FactionActivity>(138);
        FactionSys fs = Singleton<FactionSys>.Inst;
        GPlayerData me = Singleton<GPlayerData>.Inst;
        fs.ObtainFactionData(true);
        guild.m_ifFactionName.text = "Willow";
        Press(guild, "NoFactionObj/BtnCreate");
        Pump(() => fs.MembersCount == 1);
        Func<string, string> text = path => page.transform.Find(path).GetComponent<Text>().text;
        const string BTN = "mWelfareInfo/GroupSelf/mBtn";
        // the kind's title -> its button, when it may be pressed, what the answer shows
        var kinds = new Dictionary<string, (string, Func<bool>, Func<bool>)>
        {
            { "軍團寶箱", ("mFactionBoxInfo/GroupSelf/Scroll/mScrollSys/0/membersItem/btnSend", () => page.MembersCount == 1, () => fs.MyFaction.ActBoxdNum == 0) },
            { "軍團打卡", (BTN, () => true, () => fs.MyFaction.PunchCardToday == 1) },
            { "軍團名人堂", (BTN, () => page.actprizeNum > 0, () => me.CheckFlagAy(7017)) },
            { "軍團捐獻", ("mDonateInfo/GroupSelf/mBtn0", () => text("mDonateInfo/GroupSelf/Number") == "今日可捐獻：5次", () => fs.GetMemberData(0).ContributionWeek == 10) },
            { "軍團戰", (BTN, () => text(BTN + "/mBtnText") == "報名", () => text(BTN + "/mBtnText") == "已報名") },
            { "軍團薪資", (BTN, () => page.actprizeNum > 0, () => me.CheckFlagAy(8003)) },
        };
        List<string> opened = new List<string>();
        foreach (string opener in Enumerable.Range(0, 6).Select(i => "FactionObj/PageObjAy0/ActivitiesScroll/ActivitiesScrollSys/" + i + "/ActivityItem/ActivityBtn").Append("FactionObj/PageTab3"))
        {
            Click(guild, opener);
            Assert.True(page.Visible);
            opened.Add(text("mTitle"));
            (string btn, Func<bool> ready, Func<bool> done) = kinds[opened.Last()];
            if (opened.Last() != "軍團薪資" || opener.EndsWith("PageTab3"))
            {
                Pump(ready);
                Click(page, btn);
                Pump(done);
                Assert.True(done(), opened.Last());
            }
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }
        Assert.Equal(kinds.Keys.OrderBy(x => x), opened.Take(6).OrderBy(x => x));
        Assert.Equal("軍團薪資", opened[6]);
    }

    /// <summary>
    /// Only the leader hands a box, and a member one box a week (act 35): a member's try and a second box are refused.
    /// </summary>
    [Fact]
    public void OnlyTheLeaderHandsABoxAndAMemberGetsOneAWeek()
    {
        using (var lead = new SocialTests.OtherPlayer(mServer.Port, "BoxLead"))
        using (var member = new SocialTests.OtherPlayer(mServer.Port, "BoxMember"))
        {
            lead.Send(20, 1, SocialTests.OtherPlayer.Str("Chest"), new byte[] { 0 });
            ushort id = BitConverter.ToUInt16(lead.Wait(20, 1), 1);
            member.Send(20, 3, BitConverter.GetBytes(id));
            member.Wait(20, 3);
            lead.Send(20, 17, BitConverter.GetBytes(member.ID));
            Assert.Equal(new byte[] { 1 }, lead.Wait(20, 17));
            Func<SocialTests.OtherPlayer, uint, byte> hand = (p, to) =>
            {
                p.Send(15, 4, BitConverter.GetBytes(GameServer.GUILD_BOX_ACT), BitConverter.GetBytes(to));
                return p.Wait(15, 4)[0];
            };
            Assert.Equal(5, hand(member, lead.ID));
            Assert.Equal(1, hand(lead, member.ID));
            Assert.Equal(5, hand(lead, member.ID));
        }
    }
}
