/*
 * Drives the training overview: a lazily built table of seven training pages, each with an icon, a
 * class, a player level gate and a red-dot flag. OpenUIPage refreshes the warrior list for the
 * page's class, picks the current role and asks UGUIManager for the matching screen.
 * GetTrainDot(GameObject) sends a socket message and a UI cost query. Its callback recomputes
 * every page's DotFlag through CkeckTrain and shows the dot object when any page qualifies.
 * OpenUIPage and ClearDotFlag read the table directly, so GetPageInfor must have run before them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainOverviewSys : Singleton<TrainOverviewSys>
{
    /// <summary>
    /// Built once by GetPageInfor and shared by every caller; DotFlag lives in the array elements
    /// themselves.
    /// </summary>
    private PageInfor[] sPageInfor;

    public TrainOverviewSys()
    {
    }

    public PageInfor[] GetPageInfor()
    {
        if (sPageInfor == null)
        {
            // Order matters, because the dot callback in GetTrainDot walks this array by index.
            // Lvlimit is the player level CkeckTrain requires before it looks at a page at all.
            sPageInfor = new PageInfor[]
            {
                new PageInfor { MenuName = (uint)eUIPage.WarriorLvUp, IconName = "bk219", PageClass = PageClass.Warrior, Lvlimit = 0 },
                new PageInfor { MenuName = (uint)eUIPage.WarriorRank, IconName = "Item_01414", PageClass = PageClass.Pubic, Lvlimit = 9 },
                new PageInfor { MenuName = (uint)eUIPage.OfficeSkill, IconName = "bk143", PageClass = PageClass.Player, Lvlimit = 10 },
                new PageInfor { MenuName = (uint)eUIPage.OfficeTalent, IconName = "bk167", PageClass = PageClass.Player, Lvlimit = 17 },
                new PageInfor { MenuName = (uint)eUIPage.WarriorPartice, IconName = "bk216", PageClass = PageClass.Warrior, Lvlimit = 19 },
                new PageInfor { MenuName = (uint)eUIPage.WarriorStar, IconName = "bk055", PageClass = PageClass.Pubic, Lvlimit = 22 },
                new PageInfor { MenuName = (uint)eUIPage.WarriorSkill, IconName = "Item_00502", PageClass = PageClass.Warrior, Lvlimit = 26 },
            };
        }
        return sPageInfor;
    }

    public void OpenUIPage(eUIPage Page, bool isMain = true)
    {
        PageClass pageClass = PageClass.Pubic;
        // There is no break, so the last matching entry wins; a page absent from the table, such
        // as WarriorPower, keeps the Pubic class.
        for (int i = 0; i < sPageInfor.Length; i++)
        {
            if (sPageInfor[i].MenuName == (uint)Page)
            {
                pageClass = sPageInfor[i].PageClass;
            }
        }

        switch (pageClass)
        {
            case PageClass.Player:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal, false);
                break;
            case PageClass.Pubic:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal, false);
                break;
            // Warrior pages list warriors with OutListKind.NoPlayer; an empty list shows a warning
            // and opens nothing.
            case PageClass.Warrior:
                Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.NoPlayer, false);
                if (Singleton<WarriorSys>.Inst.GetWarriorDataCount() == 0)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(980075u, new string[0]));
                    return;
                }
                break;
        }

        // Index 0 of the refreshed list becomes the current role when opening as main, or when the
        // current role is a player.
        if (isMain || Singleton<WarriorSys>.Inst.IsPlayer(Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx()))
        {
            Singleton<WarriorSys>.Inst.SetNowRoleIdx(Singleton<WarriorSys>.Inst.GetWarriorDataIdx(0));
        }

        // WarriorPower has no case here, so nothing opens for it.
        switch (Page)
        {
            case eUIPage.WarriorLvUp:
                // WarriorLvUp, WarriorRank and WarriorStar share the EUINum.WarriorLvUp screen;
                // the first parameter is 0, 1 or 2 and the second passes isMain as 0 or 1.
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WarriorLvUp, new int[] { 0, System.Convert.ToInt32(isMain) });
                break;
            case eUIPage.WarriorRank:
                if (isMain)
                {
                    Singleton<WarriorSys>.Inst.SetNowRoleIdx(Singleton<WarriorSys>.Inst.GetWarriorDataIdx(0));
                }
                // With dynamic flag 10009 set, the main entry selects list index 1 instead of
                // index 0.
                if (isMain && Singleton<GPlayerData>.Inst.CheckDynamicFlag(10009))
                {
                    Singleton<WarriorSys>.Inst.SetNowRoleIdx(Singleton<WarriorSys>.Inst.GetWarriorDataIdx(1));
                }
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WarriorLvUp, new int[] { 1, System.Convert.ToInt32(isMain) });
                break;
            case eUIPage.OfficeSkill:
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.ChangeSkill, new int[1]);
                break;
            case eUIPage.OfficeTalent:
                sSaveMan leader = Singleton<GPlayerData>.Inst.GetWarrior(0);
                sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorData(leader.ID);
                // Same job check as CheckTalentDot: a leader whose job value is 9 gets a warning
                // instead of the talent page.
                if (warriorType.Job == 9)
                {
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(980074u, new string[0]));
                    return;
                }
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.OfficeTalent, new int[1]);
                break;
            case eUIPage.WarriorPartice:
                // The practice and skill pages receive the current role index as their only
                // parameter.
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WarriorPartice, new int[] { Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx() });
                break;
            case eUIPage.WarriorSkill:
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WarriorSkill, new int[] { Singleton<WarriorSys>.Inst.GetRoleInfoNowIdx() });
                break;
            case eUIPage.WarriorStar:
                MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.WarriorLvUp, new int[] { 2, System.Convert.ToInt32(isMain) });
                break;
        }
    }

    public void GetTrainDot(GameObject mDot)
    {
        EUISell[] queryItems = new EUISell[]
        {
            EUISell.WarriorLvUp,
            EUISell.WarriorRankUp,
            EUISell.WarriorStarUp,
            EUISell.OfficeSkillUp,
            EUISell.OfficeTalentUp,
            EUISell.WarriorPractice,
            EUISell.WarriorSkillUp,
        };
        // The dot object changes only when the query callback runs, not before this method
        // returns.
        GSocket.SendMsg(4, 60, true, null);
        bool hasDot = false;
        Singleton<WarriorSys>.Inst.SetWarriorPracticeNum();
        PageInfor[] pages = GetPageInfor();
        // The callback ignores its success flag and id list and always recomputes the flags. pages
        // and sPageInfor are the same cached array, so reads and writes meet the same elements.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(queryItems, new UIConsumeSys.UIQueryCallback((bool success, EUISell[] id) =>
        {
            for (byte i = 0; i < Singleton<TrainOverviewSys>.Inst.GetPageInfor().Length; i++)
            {
                if (CkeckTrain(pages[i].MenuName))
                {
                    sPageInfor[i].DotFlag = true;
                    hasDot = true;
                }
                else
                {
                    sPageInfor[i].DotFlag = false;
                }
            }

            // Fills the level-up cost once, while it is still 0. It is the next price divided by
            // the leader's level with integer division, so a price of 500 at level 12 gives 41.
            if (Singleton<WarriorSys>.Inst.WarriorLvUPCost == 0u)
            {
                WarriorSys warriorSys = Singleton<WarriorSys>.Inst;
                uint nextPrice = Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.WarriorLvUp);
                sSaveMan leader = Singleton<GPlayerData>.Inst.GetWarrior(0);
                warriorSys.WarriorLvUPCost = nextPrice / leader.Level.Lv;
            }

            mDot.SetActive(hasDot);
        }), false, new ushort[0]);
    }

    public bool GetTrainDot(uint Name)
    {
        return CkeckTrain(Name);
    }

    /// <summary>
    /// Decides one page's red dot. The level gate comes first: a page whose Lvlimit exceeds the
    /// player level returns false, while an unknown name gets limit 0 and passes. OfficeSkill,
    /// WarriorSkill and any other name fall to default and return false.
    /// </summary>
    private bool CkeckTrain(uint Name)
    {
        sBattlePosAy formation = Singleton<GPlayerData>.Inst.GetFormation(Singleton<GPlayerData>.Inst.GetNowTeam());
        if (Singleton<GPlayerData>.Inst.Lv < GetFeaturesLv(Name))
        {
            return false;
        }

        switch (Name)
        {
            case (uint)eUIPage.WarriorLvUp:
                // Scans the current team's formation; slots with WIdx 255 or 0 are skipped, and
                // the first warrior GetWarriorLvUpDot accepts gives true.
                for (int i = 0; i < formation.batMan.Length; i++)
                {
                    if (formation.batMan[i].WIdx == 255)
                    {
                        continue;
                    }
                    if (formation.batMan[i].WIdx != 0 && Singleton<WarriorSys>.Inst.GetWarriorLvUpDot(formation.batMan[i].WIdx))
                    {
                        return true;
                    }
                }
                break;

            case (uint)eUIPage.WarriorRank:
                // Money must be strictly above 1000 before any rank check. Unlike the other loops,
                // a WIdx of 0 is checked here and only 255 is skipped.
                if (Singleton<GPlayerData>.Inst.Money > 1000u)
                {
                    for (int i = 0; i < formation.batMan.Length; i++)
                    {
                        if (formation.batMan[i].WIdx == 255)
                        {
                            continue;
                        }
                        if (Singleton<WarriorSys>.Inst.GetWarriorRankUpResult(formation.batMan[i].WIdx, true))
                        {
                            return true;
                        }
                    }
                }
                break;

            case (uint)eUIPage.OfficeTalent:
                return CheckTalentDot();

            case (uint)eUIPage.WarriorStar:
                // Same money gate as the rank check; WIdx 255 and 0 are both skipped.
                if (Singleton<GPlayerData>.Inst.Money > 1000u)
                {
                    for (int i = 0; i < formation.batMan.Length; i++)
                    {
                        if (formation.batMan[i].WIdx == 255 || formation.batMan[i].WIdx == 0)
                        {
                            continue;
                        }
                        if (Singleton<WarriorSys>.Inst.GetWarriorStarUpDot(formation.batMan[i].WIdx))
                        {
                            return true;
                        }
                    }
                }
                break;

            case (uint)eUIPage.WarriorPartice:
                return Singleton<WarriorSys>.Inst.CheckWarriorPracticeDot();

            default:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Returns true when some talent of the leader's job can be raised now. Its page must be
    /// unlocked by level and it must be below its cap. Its required talents on the same page must
    /// be high enough, enough points must remain, and money must reach 2000 times the next level.
    /// </summary>
    private bool CheckTalentDot()
    {
        sSaveMan leader = Singleton<GPlayerData>.Inst.GetWarrior(0);
        sWarriorType warriorType = Singleton<GData>.Inst.GetWarriorData(leader.ID);
        if (warriorType.Job == 9)
        {
            return false;
        }

        ushort usedPoints = 0;
        // Cost in points of each talent level, indexed by the level being bought: a slot at level
        // 3 has spent 2+3+4 = 9 points, and its next level costs 5.
        byte[] pointCost = new byte[] { 2, 3, 4, 5, 6, 6, 7, 7, 8, 8 };
        // Sums the points spent over the five pages, skipping pages the player level has not
        // unlocked yet.
        for (byte page = 0; page < 5; page++)
        {
            if (Singleton<GPlayerData>.Inst.Lv < GConst.TALENT_NEED_PAGE_LIMIT[page])
            {
                continue;
            }
            sJobSkillPage skillPage = Singleton<GPlayerData>.Inst.GetJobSkill(page);
            for (int slot = 0; slot < skillPage.lv.Length; slot++)
            {
                for (int level = 0; level < skillPage.lv[slot]; level++)
                {
                    usedPoints += pointCost[level];
                }
            }
        }

        foreach (KeyValuePair<ushort, sOfficeTanlent> pair in Singleton<GData>.Inst.OfficeTanlent)
        {
            sOfficeTanlent talent = pair.Value;
            if (talent.OfficeID != warriorType.Job)
            {
                continue;
            }
            // PagePos 0 is skipped; otherwise it is 1-based, so PagePos 3 reads lv[2].
            if (talent.PagePos == 0)
            {
                continue;
            }
            if (Singleton<GPlayerData>.Inst.Lv < GConst.TALENT_NEED_PAGE_LIMIT[talent.OfficeType])
            {
                continue;
            }

            sJobSkillPage jobPage = Singleton<GPlayerData>.Inst.GetJobSkill(talent.OfficeType);
            byte currentLv = jobPage.lv[talent.PagePos - 1];
            if (currentLv >= talent.Lvlimlt)
            {
                continue;
            }

            bool requireMet = true;
            // A requirement counts only when both its Lv and Id are set; Id is also 1-based into
            // the same page's levels.
            for (int r = 0; r < talent.Require.Length; r++)
            {
                if (talent.Require[r].Lv != 0 && talent.Require[r].Id > 0)
                {
                    if (jobPage.lv[talent.Require[r].Id - 1] < talent.Require[r].Lv)
                    {
                        requireMet = false;
                        break;
                    }
                }
            }
            if (!requireMet)
            {
                continue;
            }

            // Example: 20 points with 9 used leaves 11; a slot at level 3 then needs pointCost[3]
            // = 5 points and 2000 * 4 = 8000 money.
            uint remainingPoints = Singleton<GPlayerData>.Inst.JobSkillPoint - usedPoints;
            if (remainingPoints >= pointCost[jobPage.lv[talent.PagePos - 1]])
            {
                if (2000 * (1 + jobPage.lv[talent.PagePos - 1]) <= (long)Singleton<GPlayerData>.Inst.Money)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Linear lookup in the table: OfficeTalent gives 17, and a name not in the table gives 0, so
    /// no level is required.
    /// </summary>
    public byte GetFeaturesLv(uint Name)
    {
        byte lvLimit = 0;
        PageInfor[] pages = GetPageInfor();
        for (byte i = 0; i < pages.Length; i++)
        {
            if (pages[i].MenuName == Name)
            {
                lvLimit = pages[i].Lvlimit;
                return lvLimit;
            }
        }
        return lvLimit;
    }

    public void ClearDotFlag()
    {
        for (int i = 0; i < sPageInfor.Length; i++)
        {
            sPageInfor[i].DotFlag = false;
        }
    }

    public void SetDotFlag(uint Name, bool flag)
    {
        // Builds the table if needed; every entry with this name is updated.
        GetPageInfor();
        for (byte i = 0; i < sPageInfor.Length; i++)
        {
            if (sPageInfor[i].MenuName == Name)
            {
                sPageInfor[i].DotFlag = flag;
            }
        }
    }

    public enum PageClass
    {
        Pubic = 0,
        Warrior = 1,
        Player = 2,
    }

    /// <summary>
    /// A struct, so a flag changed on a copy is lost; assignments go through the array index, as in
    /// sPageInfor[i].DotFlag.
    /// </summary>
    public struct PageInfor
    {
        public uint MenuName;
        public string IconName;
        public TrainOverviewSys.PageClass PageClass;
        public byte Lvlimit;
        public bool DotFlag;
    }

    public enum eUIPage
    {
        WarriorLvUp = 20826,
        WarriorRank = 20244,
        OfficeSkill = 21452,
        OfficeTalent = 20714,
        WarriorPartice = 21033,
        WarriorStar = 21578,
        WarriorSkill = 20766,
        WarriorPower = 56012, // the text the battle result's training list names it by
    }
}
