using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Scenes, NPCs, the map, chat, camps, VIP, screens, prizes, and the text IDs these helpers show.
/// </summary>
public static partial class GFunction
{
    #region Text IDs
    // First IDs of the text table's runs of names; a name is its run's first ID plus its number. The
    // code gives no ids for these runs (only the camps', InfoSys), so they sit in a range of their own.
    private const uint TEXT_PROPERTY_BASE = 990100;
    private const uint TEXT_JOB_BASE = 990140;
    private const uint TEXT_NATION_BASE = 990160;
    private const uint TEXT_TWO_NATION_BASE = 990170;
    private const uint TEXT_ARMS_BASE = 990180;
    private const uint TEXT_WEAPON_BASE = 990190;
    private const uint TEXT_STATE_BASE = 990200;
    private const uint TEXT_RANK_LV_BASE = 990210;
    private const uint TEXT_RANK_KIND_BASE = 990240;
    private const uint TEXT_FORMATION_APT_BASE = 990250;
    private const uint TEXT_FORMATION_APT2_BASE = 990255;
    private const uint TEXT_GUILD_RANK_BASE = 990260;
    private const uint TEXT_SKILL_KIND_BASE = 990270;
    private const uint TEXT_CHANNEL_BASE = 990380;
    private const uint TEXT_CAMP_BASE = 20947;
    private const uint TEXT_VIP_NAME_BASE = 990390;
    private const uint TEXT_VIP_INFO_BASE = 990410;
    private const uint TEXT_VIP_MESSAGE_BASE = 990430;
    private const uint TEXT_WEEKDAY_BASE = 990450;
    private const uint TEXT_DAYS_LEFT = 990460;
    private const uint TEXT_NOT_ENOUGH = 990461;
    private const uint TEXT_GET_ITEM = 990462;
    private const uint TEXT_FUNCTION_LOCKED = 990463;
    private const uint TEXT_ACTIVE_LV_LIMIT = 990464;
    private const uint TEXT_ACTIVE_VIP_LIMIT = 990465;
    private const uint TEXT_BRANCH = 990466;
    #endregion

    #region Scene
    public static string GetSceneName(ushort sceneID)
    {
        return GText.Get(Singleton<GData>.Inst.GetSceneData(sceneID).NameNo);
    }

    /// <summary>
    /// Scene name with a branch (line) number, "{name} {n}線".
    /// </summary>
    public static string GetSceneNameAndBranch(ushort sceneID, byte branch)
    {
        return GetSceneName(sceneID) + string.Format(GText.Get(TEXT_BRANCH), branch);
    }

    public static string GetSceneNameAndSpecificParam(ushort sceneID, string param)
    {
        return GetSceneName(sceneID) + " " + param;
    }

    /// <summary>
    /// Colour of the scene name by the kind of scene: fields where players fight are red.
    /// </summary>
    public static Color GetSceneBranchColor(ushort sceneID)
    {
        sSceneLimit limit = Singleton<GData>.Inst.GetSceneLimit(sceneID);
        return CheckSceneLimitByLimit(limit, ESceneLimit.CanPVP) ? GColor.FontRed : GColor.Game_Color_0;
    }

    /// <summary>
    /// Whether a scene allows a thing: bit kind of the scene limit's LimitValue.
    /// </summary>
    public static bool CheckSceneLimitByLimit(sSceneLimit limit, ESceneLimit kind)
    {
        return GUtil.GetFlag(limit.LimitValue, (int)kind);
    }

    /// <summary>
    /// Whether the player may walk to another place now: not while changing scenes, in a battle (its
    /// scene loading too) or in an event show.
    /// </summary>
    public static bool CanSceneMove()
    {
        if (Singleton<GPlayerData>.Inst.isChangeScene)
            return false;
        if (MonoSingleton<SceneSys>.Inst.SceneKind == EScene.Battle || MonoSingleton<BattleSys>.Inst.IsInBattle)
            return false;
        if (!MonoSingleton<SceneSys>.Inst.IsLoadingComplete)
            return false;
        if (Singleton<TSM_EventManager>.Inst.InEvent)
            return false;
        return true;
    }

    /// <summary>
    /// Whether the main screen may open: the same as moving, and no loading screen.
    /// </summary>
    public static bool CanOpenMainUI()
    {
        return CanSceneMove();
    }

    /// <summary>
    /// Map block number of a ground point, numbered as MergeTerrainSys builds the blocks: blocks
    /// BLOCK_SIZE a side counted from 1 along x and z, the number x * 100 + z; 0 outside the map.
    /// </summary>
    private const float BLOCK_SIZE = 45f;
    private const int BLOCK_ROW = 100;

    public static ushort GetBlockNo(float x, float z)
    {
        if (x < 0 || z < 0)
            return 0;
        int noX = (int)(x / BLOCK_SIZE) + 1;
        int noZ = (int)(z / BLOCK_SIZE) + 1;
        if (noX >= BLOCK_ROW || noZ >= BLOCK_ROW)
            return 0;
        return (ushort)(noX * BLOCK_ROW + noZ);
    }

    public static string GetBlockSlotName(byte meshKind, int slotNo)
    {
        return string.Format("Slot_{0:00}_{1:00}", meshKind, slotNo);
    }

    public static string GetBlockOverlayName(byte meshKind, byte textureKind)
    {
        return string.Format("Overlay_{0:00}_{1:00}", meshKind, textureKind);
    }

    /// <summary>
    /// The ground point under pos (found by a ray down from above onto the terrain layer: the
    /// roles' and blocks' colliders are not ground), lifted by offset.
    /// </summary>
    public static Vector3 GetFloorPosition(Vector3 pos, float offset = 0f)
    {
        RaycastHit hit;
        if (Physics.Raycast(new Ray(new Vector3(pos.x, pos.y + 100f, pos.z), Vector3.down), out hit, 1000f, GetLayerMask(false, (int)eLayer.Terrain)))
            return hit.point + Vector3.up * offset;
        return new Vector3(pos.x, pos.y + offset, pos.z);
    }

    /// <summary>
    /// Name of a particle effect's prefab by its kind and ID.
    /// </summary>
    public static string GetEffectName(EShowParticle kind, ushort particleID)
    {
        return string.Format("Ef_{0}_{1:0000}", (int)kind, particleID);
    }
    #endregion

    #region NPC and map marks
    public static string GetNpcModeHUDSpriteName(ENpcMode mode) { return string.Format("HUD_Npc_{0:00}", (int)mode); }

    public static string GetNpcModeMapSpriteName(ENpcMode mode) { return string.Format("Map_Npc_{0:00}", (int)mode); }

    public static Color GetNpcModeMapSpriteColor(ENpcMode mode)
    {
        switch (mode)
        {
            case ENpcMode.AreaBoss_Npc:
            case ENpcMode.WorldBoss_Npc:
            case ENpcMode.FollowBoss_Npc:
            case ENpcMode.PhantomBoss_Npc:
                return GColor.NpcRed;
            case ENpcMode.Mission_Npc:
                return GColor.NpcBlue;
        }
        return GColor.NpcGreen;
    }

    public static Color GetNpcModeNameColor(ENpcMode mode)
    {
        return GetNpcModeMapSpriteColor(mode);
    }

    public static string GetDirectionHUDSpriteName(EMissionHUD hud) { return string.Format("HUD_Mission_{0}", (int)hud); }

    public static string GetDirectionMapSpriteName(EMissionHUD hud) { return string.Format("Map_Mission_{0}", (int)hud); }

    public static Color GetDirectionMapSpriteColor(EMissionHUD hud)
    {
        return hud == EMissionHUD.DoneQuest ? GColor.Yellow : GColor.NpcBlue;
    }

    /// <summary>
    /// Whether the target is an enemy to attack: other players only where the scene allows
    /// fighting, NPCs when they fight.
    /// </summary>
    public static bool CheckIsEnemy(ESelectRoleKind kind, RoleController target)
    {
        if (target == null)
            return false;
        if (kind == ESelectRoleKind.Player)
            return MonoSingleton<SceneSys>.Inst.isPKscene;
        return kind == ESelectRoleKind.Npc;
    }

    /// <summary>
    /// Whether a boss appearing is told to everyone (system messages are on).
    /// </summary>
    public static bool BroadcastBossAppear()
    {
        return MonoSingleton<SceneSys>.Inst.SceneKind != EScene.Battle;
    }
    #endregion

    #region Camp, chat and VIP
    public static string GetCampStr(byte camp) { return GText.Get((uint)(TEXT_CAMP_BASE + camp)); }

    public static Sprite GetCampMarkSprite(ECampKind camp)
    {
        return MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("Camp_{0}", (int)camp));
    }

    /// <summary>
    /// A name in its camp's colour, with the camp's name in brackets first when withCamp.
    /// </summary>
    public static string GetColorCampKindName(byte camp, string name, bool withCamp)
    {
        Color color = camp == (byte)ECampKind.Militia ? GColor.ParserBlue : camp == (byte)ECampKind.Rebel ? GColor.FontRed : GColor.Game_Color_0;
        string text = withCamp && camp != 0 ? "[" + GetCampStr(camp) + "]" + name : name;
        return GText.ColorText(text, color);
    }

    public static string GetChannelName(byte channel) { return GText.Get((uint)(TEXT_CHANNEL_BASE + channel)); }

    public static string GetColorChannelName(byte channel)
    {
        return GText.ColorText("[" + GetChannelName(channel) + "]", GColor.GetColorChannel(channel));
    }

    public static string GetVipName(byte lv) { return GText.Get((uint)(TEXT_VIP_NAME_BASE + lv)); }

    public static string GetVipInfo(byte lv) { return GText.Get((uint)(TEXT_VIP_INFO_BASE + lv)); }

    public static string GetVipMessage(byte lv) { return GText.Get((uint)(TEXT_VIP_MESSAGE_BASE + lv)); }

    /// <summary>
    /// Colours a VIP level's label in its level's colours (gradient top colour).
    /// </summary>
    public static void SetVipNameColor(byte lv, Text text)
    {
        if (text != null)
            text.color = GColor.VipNameTopColor(lv);
    }
    #endregion

    #region Screens and navigation
    /// <summary>
    /// True while the function is still locked (its bit of the player's function-lock bytes is not
    /// set); with showMsg the player is told.
    /// </summary>
    public static bool CheckFunctionLock(EFunctionNum func, bool showMsg = false)
    {
        if (func == EFunctionNum.Lock_0)
            return false;
        bool locked = !GUtil.GetFlag(Singleton<GPlayerData>.Inst.FunctionLock, (int)func);
        if (locked && showMsg)
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, GText.Get(TEXT_FUNCTION_LOCKED));
        return locked;
    }

    /// <summary>
    /// The same by the function's number, as event data gives it.
    /// </summary>
    public static bool CheckFunctionLock(int func, bool showMsg = false)
    {
        return CheckFunctionLock((EFunctionNum)func, showMsg);
    }

    /// <summary>
    /// Whether a main-screen button shows: its level and flag are reached, and (when a place kind
    /// is given) it belongs to that place.
    /// </summary>
    public static bool CheckMainUIShow(byte idx, byte placeKind = 0)
    {
        sMainBtnType btn = Singleton<GData>.Inst.GetMainBtn(idx);
        if (btn.Idx == 0 && idx != 0)
            return false;
        if (btn.HideFlag != 0)
            return false;
        if (placeKind != 0 && btn.PlaceKind != placeKind)
            return false;
        if (Singleton<GPlayerData>.Inst.Lv < btn.OpenLv)
            return false;
        if (btn.OpenFlag != 0 && !Singleton<GPlayerData>.Inst.CheckFlagAy(btn.OpenFlag))
            return false;
        return true;
    }

    /// <summary>
    /// Whether a main-screen button shows on the main screen of the given kind: its OpenKind is a
    /// mask of the kinds it shows in (bit 0 Normal, 1 Dungeon, 2 Active; 0 shows in all), then the
    /// checks above.
    /// </summary>
    public static bool CheckMainUIShow(sMainBtnType btn, MainUIKind kind)
    {
        if (btn.OpenKind != 0 && (btn.OpenKind & (1 << (int)kind)) == 0)
            return false;
        return CheckMainUIShow(btn.Idx);
    }

    /// <summary>
    /// The chapters open once the first story stage (101011) is passed.
    /// </summary>
    public static bool CheckOpenChapter()
    {
        return Singleton<GData>.Inst.CheckStagePass(101011);
    }

    /// <summary>
    /// True when the activity's limit keeps the player out (level or VIP level not reached); with
    /// showMsg the player is told what is missing.
    /// </summary>
    public static bool CheckActiveLimit(sActData act, bool showMsg)
    {
        if (Singleton<GPlayerData>.Inst.Lv < act.LvLimit)
        {
            if (showMsg)
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, string.Format(GText.Get(TEXT_ACTIVE_LV_LIMIT), act.LvLimit));
            return true;
        }
        if (Singleton<GPlayerData>.Inst.VipLv < act.VIPLimit)
        {
            if (showMsg)
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Warning, string.Format(GText.Get(TEXT_ACTIVE_VIP_LIMIT), act.VIPLimit));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Follows a link of the game: UI opens screen id (with the parameter as its page), Move
    /// reports the kind of move (the parameter) to the caller, who walks there; a Jump to the
    /// guild (NetWork.ID) opens its screen at once (UI137 lists the guilds to join or make).
    /// </summary>
    public static void ClickUINavigate(InstructionType type, uint id, int param = 0, Action<byte> callback = null)
    {
        switch (type)
        {
            case InstructionType.UI:
                MonoSingleton<UGUIManager>.Inst.NextPage((int)id, param);
                break;
            case InstructionType.Move:
                if (id == (uint)NetWork.ID.MoveName.Faction && param == (int)NetWork.ID.MoveWhere.Jump)
                    MonoSingleton<UGUIManager>.Inst.NextPage(UIName.FactionUI);
                if (callback != null)
                    callback((byte)param);
                break;
        }
    }

    /// <summary>
    /// Follows an activity's link: the DayMission row of that ID gives it (Movement, MovementID,
    /// Parameter), as a daily mission's link is followed (DailyEventUnit.OnClick).
    /// </summary>
    public static void ClickUINavigateForActive(uint missionID, Action<byte> callback)
    {
        sDayMission link = Singleton<GData>.Inst.GetDayMission((ushort)missionID);
        ClickUINavigate((InstructionType)link.Movement, link.MovementID, link.Parameter, callback);
    }

    /// <summary>
    /// Leaves the new-player teaching.
    /// </summary>
    public static void JumpNewHand()
    {
        Singleton<TeachSys>.Inst.OpenTeach = false;
        MonoSingleton<UGUIManager>.Inst.ReturnToMainUI();
    }
    #endregion

    #region Prize
    /// <summary>
    /// "{item name} x{count}".
    /// </summary>
    public static string GetPrizeRewardString(sPrizeReward reward)
    {
        return GetItemName(reward.ItemID) + " x" + GetShortenerNumber(reward.Num, true);
    }

    /// <summary>
    /// Tells the player each reward they got.
    /// </summary>
    public static void GetPrizeShowMessage(IEnumerable<sPrizeReward> rewards, bool show)
    {
        if (!show || rewards == null)
            return;
        foreach (sPrizeReward reward in rewards)
        {
            if (reward.ItemID == 0)
                continue;
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Central, string.Format(GText.Get(TEXT_GET_ITEM), GetPrizeRewardString(reward)));
        }
    }

    /// <summary>
    /// Points of an activity: the two values of its data added.
    /// </summary>
    public static int GetPoints(ushort a, ushort b)
    {
        return a + b;
    }

    /// <summary>
    /// Tourney level of a score: one level per step points.
    /// </summary>
    public static ushort GetPkLv(uint score, int step)
    {
        const uint POINTS_PER_LV = 100;
        return (ushort)((score / POINTS_PER_LV) * Math.Max(step, 1) + 1);
    }
    #endregion

    #region Random name
    private static readonly string[] NameFamily = { "張", "王", "李", "趙", "劉", "陳", "楊", "黃", "周", "吳", "孫", "馬", "曹", "關", "諸葛", "司馬" };
    private static readonly string[] NameMale = { "雲", "飛", "羽", "備", "亮", "超", "忠", "遼", "權", "瑜", "昭", "德", "文", "武", "翼", "龍" };
    private static readonly string[] NameFemale = { "蟬", "婉", "月", "香", "蓮", "雪", "玉", "瑤", "琴", "鳳", "靈", "芸", "燕", "霜" };

    /// <summary>
    /// A random name for the given sex (0 male, else female), at most seven characters.
    /// </summary>
    public static string GetRandomName(byte sex)
    {
        System.Random rnd = new System.Random();
        string[] given = sex == 0 ? NameMale : NameFemale;
        string name = NameFamily[rnd.Next(NameFamily.Length)] + given[rnd.Next(given.Length)];
        if (rnd.Next(2) == 0)
            name += given[rnd.Next(given.Length)];
        return name;
    }
    #endregion
}
