/*
 * Keeps the client-side state for the city siege activity: a fixed array of city records that Init
 * builds once from activity and prize master data, the selected city index, the contested city
 * number sent by the server, and six ranking warrior ids. UI code reads the selected city through
 * properties and fills reward icons, city tiles and camp rows through the Set*Info methods.
 * Clicking a city tile calls SetSelectCity, which reloads the reward list and asks the UI to
 * redraw. Server replies come in through ResultGetAttackNo, ResultGetAttackCityList and
 * SetPowerWarriorAy, which update the shared state and refresh the UI if it exists. Paid actions
 * follow a query, then confirm, then send chain in the UIConsume region.
 */
using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// 攻城戦情報データ
/// </summary>
public struct sAttackCityInfo
{
    public byte index;
    /// <summary>
    /// 0 マスタデータ
    /// 1 マスタデータ + アクティブデータ
    /// </summary>
    public byte usetype;

    /// <summary>
    /// アクティブID
    /// </summary>
    public ushort ActID;

    /// <summary>
    /// 攻城戦のシーン番号
    /// </summary>
    public ushort SceneID;

    /// <summary>
    /// 攻城戦のマップ番号
    /// </summary>
    public ushort ScenePicNo;

    /// <summary>
    /// 奖励ID
    /// </summary>
    public ushort PrizeID;

    /// <summary>
    /// 奖励信息
    /// </summary>
    public string PrizeMsg;

    /// <summary>
    /// 攻城戦に占拠しているギルドの種類
    /// </summary>
    public byte GuildKind;

    /// <summary>
    /// 攻城戦に占拠しているギルドのID
    /// </summary>
    public ushort GuildID;

    /// <summary>
    /// 攻城戦に占拠しているギルド名
    /// </summary>
    public string GuildName;

    /// <summary>
    /// 攻城戦の都市名
    /// </summary>
    public string Name;

    /// <summary>
    /// ランキングID
    /// </summary>
    public ushort LeaderboardID;

    /// <summary>
    /// ランキング名
    /// </summary>
    public string LeaderboardName;

    /// <summary>
    /// 攻城戦に参加しているギルド
    /// </summary>
    public System.Collections.Generic.List<sAttackCityCamp> CampList;

    /// <summary>
    /// The bool argument is not read; the constructor gives every string an empty value and creates
    /// an empty CampList. A struct made with new sAttackCityInfo() instead leaves the strings and
    /// CampList null, and GetAttackCity returns that form when nothing matches.
    /// </summary>
    public sAttackCityInfo(bool value)
    {
        index = 0;
        usetype = 0;
        ActID = 0;
        SceneID = 0;
        ScenePicNo = 0;
        PrizeID = 0;
        PrizeMsg = string.Empty;
        GuildKind = 0;
        GuildID = 0;
        GuildName = string.Empty;
        Name = string.Empty;
        LeaderboardID = 0;
        LeaderboardName = string.Empty;
        CampList = new System.Collections.Generic.List<sAttackCityCamp>();
    }

    /// <summary>
    /// 攻城戦に占拠しているギルドが存在するか
    /// </summary>
    public bool HaveGuild()
    {
        // GuildID 0 means no guild holds the city. CityGetGuild and the CheckIsMyCity overloads
        // use the same rule.
        return GuildID != 0;
    }
}

/// <summary>
/// 攻城戦に影響を与える情報をまとめたデータ
/// </summary>
public struct sAttackCityCamp
{
    //ギルドID
    public ushort id;
    //ギルド名
    public string name;
    //ギルドエンブレム
    public byte Camp;
    //最大人数
    public byte maxman;
    //現在人数
    public byte haveman;

    /// <summary>
    /// A function for creating a data of city own guild.
    /// </summary>
    /// <param name="info">Information for contestant</param>
    public sAttackCityCamp(ref ByteArray info)
    {
        //ギルドID
        id = TPacket.GetBufToWord(ref info);
        //ギルド名
        name = TPacket.GetBufToStr(ref info);
        //ギルドエンブレム
        Camp = TPacket.GetBufToByte(ref info);
        //最大人数
        maxman = TPacket.GetBufToByte(ref info);
        //現在攻城戦に参加しているギルドメンバー人数
        haveman = TPacket.GetBufToByte(ref info);
    }
}

public class AttackCitySys : Singleton<AttackCitySys>
{
    /// <summary>
    /// Activity id that Init looks up. That activity's prize entries list the cities, one entry per
    /// city.
    /// </summary>
    const ushort AttackCityActiveID = 58;
    /// <summary>
    /// Length of mPowerWarriorAy. SetPowerWarriorAy reads exactly this many 16-bit values from each
    /// packet.
    /// </summary>
    const int CityPowerWarriorCount = 6;
    #region Data

    /// <summary>
    /// 攻城戦の情報
    /// </summary>
    sAttackCityInfo[] mCityInfoAy;

    /// <summary>
    /// 現在のセレクトされている攻城戦の番号
    /// </summary>
    int mSelectIdx = -1;

    /// <summary>
    /// 最大攻城戦の数
    /// </summary>
    int mMaxCity;

    /// <summary>
    /// 攻城戦中間地点の番号
    /// </summary>
    ushort mAttackCityNo;

    /// <summary>
    /// 現在表示している報酬情報
    /// </summary>
    RewardSys.sRewardInfo[] mSelectRewardInfo;

    /// <summary>
    /// 功城戦パワーランキングで使うの武将
    /// </summary>
    ushort[] mPowerWarriorAy = new ushort[CityPowerWarriorCount];

    /// <summary>
    /// 武将変更メッセージ是否表示
    /// </summary>
    bool mShowChangePowerWarriorMsg = true;

    /// <summary>
    /// BOSS状態情報
    /// </summary>
    string mBossInfo;

    /// <summary>
    /// Set from outside through GetCampInfo and emptied by ClearShowInfo.
    /// </summary>
    string mGetCampInfo;
    #endregion

    #region Propert
    /// <summary>
    /// Looked up again on every access, so it can be null when the UI is not loaded. This is why
    /// callers check it before calling ResetUI or OpenCampList.
    /// </summary>
    UI118_AttackCity mUI { get { return MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.AttackCityUI) as UI118_AttackCity; } }

    /// <summary>
    /// 战力排序武将是否调整
    /// </summary>
    public bool ShowChangePowerWarriorMsg
    {
        get
        {
            return mShowChangePowerWarriorMsg;
        }
        set
        {
            mShowChangePowerWarriorMsg = value;
        }
    }

    /// <summary>
    /// 現在選択されている都市
    /// </summary>
    public int SelectIdx { get { return mSelectIdx; } }

    /// <summary>
    /// 最大都市数
    /// </summary>
    public int MaxCity { get { return mMaxCity; } }

    /// <summary>
    /// 都市名前
    /// </summary>
    public string CityName { get { return mCityInfoAy[mSelectIdx].Name; } }

    /// <summary>
    /// 城市奖励信息
    /// </summary>
    public string CityPrizeMsg
    {
        get
        {
            // An empty prize message falls back to text 21461, the same text CityGetGuild shows
            // when no guild holds the city.
            if (string.IsNullOrEmpty(mCityInfoAy[mSelectIdx].PrizeMsg))
            {
                return GText.Get(21461);
            }
            return mCityInfoAy[mSelectIdx].PrizeMsg;
        }
    }

    /// <summary>
    /// 城市占领工会信息
    /// </summary>
    public string CityGetGuild
    {
        get
        {
            // GuildID 0 means the city is unoccupied, so the fallback text is shown instead of a
            // guild name.
            if (mCityInfoAy[mSelectIdx].GuildID == 0)
            {
                return GText.Get(21461);
            }
            return mCityInfoAy[mSelectIdx].GuildName;
        }
    }

    /// <summary>
    /// 城市活动编号
    /// </summary>
    public ushort CityActID { get { return mCityInfoAy[mSelectIdx].ActID; } }

    /// <summary>
    /// 攻城戦中間地点の番号
    /// </summary>
    public ushort AttackCityNo
    {
        get
        {
            return mAttackCityNo;
        }

        set
        {
            mAttackCityNo = value;
        }
    }

    /// <summary>
    /// 城市攻占者list数量
    /// </summary>
    public int CityAttackCount { get { return mCityInfoAy[mSelectIdx].CampList.Count; } }

    /// <summary>
    /// BOSS状態情報
    /// </summary>
    public string BossInfo
    {
        get
        {
            return mBossInfo;
        }
        set
        {
            mBossInfo = value;
        }
    }

    public string GetCampInfo
    {
        get
        {
            return mGetCampInfo;
        }
        set
        {
            mGetCampInfo = value;
        }
    }
    #endregion

    #region function
    /// <summary>
    /// 都市の名前取得
    /// </summary>
    public string GetCityName(int idx)
    {
        // Takes a 1-based index, unlike CheckCityRange and SetCityInfo. With mMaxCity 4, idx 1
        // returns element 0 and idx 4 returns element 3, while 0, 5 or a negative value returns an
        // empty string.
        if (idx <= 0 || idx > mMaxCity)
        {
            return string.Empty;
        }
        return mCityInfoAy[idx - 1].Name;
    }

    /// <summary>
    /// 自公會佔領的城市名稱
    /// </summary>
    public string GetMyCityName()
    {
        // FactionID 0 means the player has no guild. The early return keeps unoccupied cities,
        // whose GuildID is also 0, from matching.
        if (Singleton<GPlayerData>.Inst.FactionID == 0)
        {
            return string.Empty;
        }
        // Returns the name of the first city held by the player's guild.
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (Singleton<GPlayerData>.Inst.FactionID == mCityInfoAy[i].GuildID)
            {
                return mCityInfoAy[i].Name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 爭奪城市名稱
    /// </summary>
    public string GetAttackCityName()
    {
        // Matches the contested number against each city's ActID and takes the first hit. The two
        // leaderboard lookups below use the same match. While mAttackCityNo is 0, a city that Init
        // left with ActID 0 is the one that matches.
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mAttackCityNo == mCityInfoAy[i].ActID)
            {
                return mCityInfoAy[i].Name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// クリアランキング名前取得
    /// </summary>
    public string GetAttackCityLeaderboardName()
    {
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mAttackCityNo == mCityInfoAy[i].ActID)
            {
                return mCityInfoAy[i].LeaderboardName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// クリアランキングID取得
    /// </summary>
    public ushort GetAttackCityLeaderboardID()
    {
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mAttackCityNo == mCityInfoAy[i].ActID)
            {
                return mCityInfoAy[i].LeaderboardID;
            }
        }
        return 0;
    }

    /// <summary>
    /// 是否有佔領城市的工會
    /// </summary>
    public bool HaveCityCamp()
    {
        // Uses the current scene from SceneSys and answers for the first city whose SceneID equals
        // it. It returns false when the current scene is not a siege city.
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mCityInfoAy[i].SceneID == MonoSingleton<SceneSys>.Inst.SceneID)
            {
                return mCityInfoAy[i].GuildID != 0;
            }
        }
        return false;
    }

    /// <summary>
    /// 取得占領城市的工會名稱
    /// </summary>
    public string GetCityCampName()
    {
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mCityInfoAy[i].SceneID == MonoSingleton<SceneSys>.Inst.SceneID)
            {
                return mCityInfoAy[i].GuildName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 通过sceneID获取sAttackCityInfo
    /// </summary>
    /// <param name="sceneid"> sceneID</param>
    /// <returns></returns>
    public sAttackCityInfo GetAttackCity(ushort sceneid)
    {
        // Before Init has built the array, this returns a default struct whose strings and
        // CampList are null.
        if (mCityInfoAy == null)
        {
            return new sAttackCityInfo();
        }
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mCityInfoAy[i].SceneID == sceneid)
            {
                return mCityInfoAy[i];
            }
        }
        return new sAttackCityInfo();
    }

    /// <summary>
    /// 攻城戦パワーサーチ武将の名前取得
    /// </summary>
    /// <param name="idx">ラベル番号</param>
    /// <returns></returns>
    public int GetWarriorName(int idx)
    {
        // Returns the warrior's Name value cast to int, not a string. An index outside the six
        // slots gives 0.
        if (!mPowerWarriorAy.CheckIndex(idx))
        {
            return 0;
        }
        return (int)Singleton<GData>.Inst.GetWarriorData(mPowerWarriorAy[idx]).Name;
    }

    /// <summary>
    /// 現在選択されているのが自分のシティかどうかを調べる
    /// </summary>
    public bool CheckIsMyCity()
    {
        if (mCityInfoAy == null)
        {
            return false;
        }
        // Excluding FactionID 0 keeps an unoccupied selected city, whose GuildID is 0, from
        // counting as the player's own.
        return Singleton<GPlayerData>.Inst.FactionID != 0 &&
            Singleton<GPlayerData>.Inst.FactionID == mCityInfoAy[mSelectIdx].GuildID;
    }

    public bool CheckIsMyCity(ushort sceneid)
    {
        if (mCityInfoAy == null)
        {
            return false;
        }
        if (Singleton<GPlayerData>.Inst.FactionID == 0)
        {
            return false;
        }
        // Finds the first city held by the player's guild and compares only that city's SceneID
        // with the argument.
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mCityInfoAy[i].GuildID == Singleton<GPlayerData>.Inst.FactionID)
            {
                return mCityInfoAy[i].SceneID == sceneid;
            }
        }
        return false;
    }

    /// <summary>
    /// 番号が指定の範囲内かどうかを調べる
    /// </summary>
    bool CheckCityRange(int idx)
    {
        // 0-based range check against the number of cities counted in Init.
        return idx >= 0 && idx < mMaxCity;
    }

    /// <summary>
    /// シティーを持っているかどうか調べる
    /// </summary>
    public bool CheckHaveCity()
    {
        if (mCityInfoAy == null)
        {
            return false;
        }
        if (Singleton<GPlayerData>.Inst.FactionID == 0)
        {
            return false;
        }
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (Singleton<GPlayerData>.Inst.FactionID == mCityInfoAy[i].GuildID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 賞の表示
    /// </summary>
    /// <param name="idx">ラベル番号</param>
    /// <param name="item">表示アイテム設定</param>
    public void SetPrizeInfo(int idx, ref sItemIcon item)
    {
        // mSelectRewardInfo stays null until SetSelectCity loads the rewards, so icons are left
        // untouched before any city is selected.
        if (mSelectRewardInfo == null || !mSelectRewardInfo.CheckIndex(idx))
        {
            return;
        }
        // A reward ID of 0 marks an empty slot, and its icon is hidden.
        if (mSelectRewardInfo[idx].ID != 0)
        {
            item.Self.SetActive(true);
            ItemIconManager.ProcessReward(ref item, mSelectRewardInfo[idx], false, false);
            // The ID and warrior flag are copied into locals so that the click handler keeps this
            // reward's values even after a later SetSelectCity replaces mSelectRewardInfo.
            ushort itemid = mSelectRewardInfo[idx].ID;
            bool iswarrior = mSelectRewardInfo[idx].IsWarrior;
            // Icons are refilled on every redraw. Removing the old listeners first keeps a click
            // from firing the handler of an earlier reward.
            item.Button.onClick.RemoveAllListeners();
            item.Button.onClick.AddListener(() =>
            {
                if (iswarrior)
                {
                    Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(itemid);
                }
                else
                {
                    GFunction.ItemHint(itemid);
                }
            });
        }
        else
        {
            item.Self.SetActive(false);
        }
    }

    /// <summary>
    /// 戦力ランキング武将の表示
    /// </summary>
    public void SetHeadInfo(int idx, ref sHeadIcon head)
    {
        if (!mPowerWarriorAy.CheckIndex(idx))
        {
            return;
        }
        ushort warid = mPowerWarriorAy[idx];
        // Warrior id 0 marks an empty ranking slot, and its head is hidden.
        if (warid == 0)
        {
            head.Obj_Head.SetActive(false);
            return;
        }
        head.Obj_Head.SetActive(true);
        head.Image_WarriorHead.sprite = GFunction.GetWarriorIcon(warid);
        // The tick shows whether this warrior belongs to the player's current team.
        head.Image_Tick.gameObject.SetActive(Singleton<FormationSys>.Inst.CheckWarIDInTeam(warid, Singleton<GPlayerData>.Inst.GetNowTeam()));
    }

    /// <summary>
    /// 都市情報のセット
    /// </summary>
    /// <param name="idx">ラベル番号</param>
    /// <param name="city">表示シティ情報</param>
    public void SetCityInfo(int idx, ref AttackCityUnit.sAttackCityUnit city)
    {
        if (!CheckCityRange(idx))
        {
            city.Self.SetActive(false);
            return;
        }
        // The texture name puts ScenePicNo in two digits, so ScenePicNo 3 loads "T_006_03".
        TextureManager.Load(string.Format("T_006_{0:00}", mCityInfoAy[idx].ScenePicNo), city.City);
        city.Name.text = mCityInfoAy[idx].Name;
        // Init sets ActID to 0 when a city's activity data is missing. Such a city is drawn
        // locked, and clicking it only shows notice 21331.
        bool islock = mCityInfoAy[idx].ActID == 0;
        city.Button.onClick.RemoveAllListeners();
        if (islock)
        {
            city.Lock.gameObject.SetActive(true);
            city.City.color = GColor.Game_Color_93;
            city.Button.onClick.AddListener(() =>
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.RollNotice, GText.Get(21331));
            });
        }
        else
        {
            city.Lock.gameObject.SetActive(false);
            // The selected city is drawn in color 0. The other open cities use the same dimmed
            // color as locked ones.
            city.City.color = (mSelectIdx == idx) ? GColor.Game_Color_0 : GColor.Game_Color_93;
            int selectidx = idx;
            city.Button.onClick.AddListener(() =>
            {
                SetSelectCity(selectidx);
            });
        }
    }

    /// <summary>
    /// 都市にいる攻城戦ギルド情報をセット
    /// </summary>
    /// <param name="idx">ラベル番号</param>
    /// <param name="camp">表示ギルド情報</param>
    public void SetCityCampInfo(int idx, ref AttackCityCampUnit.sAttackCityCampUnit camp)
    {
        //存在しない場合
        if (idx < 0 || idx >= mCityInfoAy[mSelectIdx].CampList.Count)
        {
            // Rows past the end of the selected city's CampList are hidden, so the UI can pass in
            // any number of rows.
            camp.Self.SetActive(false);
            return;
        }
        camp.Self.SetActive(true);
        camp.Name.text = mCityInfoAy[mSelectIdx].CampList[idx].name;
        camp.Number.text = mCityInfoAy[mSelectIdx].CampList[idx].haveman.ToString();
    }

    /// <summary>
    /// 選択された都市をセットさせる
    /// </summary>
    /// <param name="idx">ラベル番号</param>
    public void SetSelectCity(int idx)
    {
        // Choosing the city that is already selected does nothing, so the rewards are not reloaded
        // and the UI is not reset.
        if (mSelectIdx == idx)
        {
            return;
        }
        mSelectIdx = idx;
        // idx is not range-checked here. The reward list comes from the prize master data of the
        // city's PrizeID, and mSelectIdx is set first so that ResetUI draws the new city.
        mSelectRewardInfo = ItemIconManager.GetRewardData(Singleton<GData>.Inst.GetPrize(mCityInfoAy[idx].PrizeID).Reward);
        if (mUI != null)
        {
            mUI.ResetUI();
        }
    }
    #endregion
    #region system
    /// <summary>
    /// 全ての都市のギルド情報をセットする
    /// </summary>
    /// <param name="sceneid">シーンID</param>
    /// <param name="kind">所属色</param>
    /// <param name="id">ギルドID</param>
    /// <param name="name">ギルド名</param>
    public void SetGetGuildAy(ushort sceneid, byte kind, ushort id, string name)
    {
        // Updates every city whose SceneID matches, not just the first one.
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mCityInfoAy[i].SceneID == sceneid)
            {
                mCityInfoAy[i].GuildKind = kind;
                mCityInfoAy[i].GuildID = id;
                mCityInfoAy[i].GuildName = name;
            }
        }
    }

    /// <summary>
    /// 攻城戦のギルド情報を全てクリアする
    /// </summary>
    public void ClearGetGuildAy()
    {
        // Clears only the owner fields. ActID, names, leaderboard data and CampList stay as they
        // are.
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            mCityInfoAy[i].GuildKind = 0;
            mCityInfoAy[i].GuildID = 0;
            mCityInfoAy[i].GuildName = string.Empty;
        }
    }
    #endregion
    #region Send&Result
    /// <summary>
    /// 功城戦パワーサーチ武将をセットする
    /// </summary>
    /// <param name="buf">受信データ</param>
    public void SetPowerWarriorAy(ref ByteArray buf)
    {
        // Reads six 16-bit values in slot order, overwriting all earlier ids.
        for (int i = 0; i < mPowerWarriorAy.Length; i++)
        {
            mPowerWarriorAy[i] = TPacket.GetBufToWord(ref buf);
        }
        // The UI is redrawn only when it exists and is active.
        if (mUI != null && mUI.isActiveAndEnabled)
        {
            mUI.ResetUI();
        }
    }

    /// <summary>
    /// 送信
    /// 攻城戦に参加する
    /// </summary>
    public void AttackCity()
    {
        // Needs a selected city. Its ActID is pushed before the send call, which carries the join
        // request.
        TPacket.PushWord(mCityInfoAy[mSelectIdx].ActID);
        GSocket.SendMsg(15, 5, true, null);
    }

    /// <summary>
    /// 送信
    /// 攻城戦の中転地点の番号が欲しい
    /// </summary>
    public void SendGetAttackNo()
    {
        // Sends the request with no payload.
        GSocket.SendMsg(15, 29, true, null);
    }

    /// <summary>
    /// 結果
    /// 攻城戦の中転地点の番号が欲しい
    /// </summary>
    /// <param name="result">処理結果</param>
    /// <param name="id">攻城戦の番号</param>
    public void ResultGetAttackNo(byte result, ushort id)
    {
        switch (result)
        {
            // Result 1 means success. Any other code goes to ResultError.
            case 1:
                mAttackCityNo = id;
                // Unity's bool conversion on the component also treats a destroyed UI as false.
                if (mUI && mUI.isActiveAndEnabled)
                {
                    // A contested number of 0 selects the first city. An unknown number also ends
                    // at index 0, because GetIdxByID falls back to 0, so with ActIDs 11, 12, 13
                    // the id 12 selects index 1 and the id 99 selects index 0.
                    SetSelectCity(mAttackCityNo == 0 ? 0 : GetIdxByID(mAttackCityNo));
                }
                break;
            default:
                ResultError(result);
                break;
        }
    }

    /// <summary>
    /// 結果
    /// 攻城戦の攻城者リスト
    /// </summary>
    /// <param name="result">処理結果</param>
    public void ResultGetAttackCityList(byte result, ref ByteArray info)
    {
        switch (result)
        {
            case 1:
                // The reply is one count byte followed by that many camp records, each read by the
                // sAttackCityCamp constructor. The list is cleared first, so a repeated reply
                // replaces the old camps instead of appending to them.
                byte count = TPacket.GetBufToByte(ref info);
                // The camps are stored under the selected city, so a city must be selected when
                // this reply arrives.
                mCityInfoAy[mSelectIdx].CampList.Clear();
                for (int i = 0; i < count; i++)
                {
                    sAttackCityCamp city = new sAttackCityCamp(ref info);
                    mCityInfoAy[mSelectIdx].CampList.Add(city);
                }
                if (mUI != null)
                {
                    mUI.OpenCampList();
                }
                break;
            default:
                ResultError(result);
                break;
        }
    }

    /// <summary>
    /// エラーチェック
    /// </summary>
    void ResultError(byte result)
    {
        // Codes 2 and 3 have their own texts. Any other code is formatted into text 980088, so a
        // result of 7 shows that text with 7 filled in.
        switch (result)
        {
            case 0x02:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.RollNotice, GText.Get(210613));
                break;
            case 0x03:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.RollNotice, GText.Get(980087));
                break;
            default:
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.RollNotice, string.Format(GText.Get(980088), result));
                break;
        }
    }

    /// <summary>
    /// 通過id取都市號碼
    /// </summary>
    int GetIdxByID(int id)
    {
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            if (mCityInfoAy[i].ActID == id)
            {
                return i;
            }
        }
        // When no ActID matches, this returns 0, which is the first city.
        return 0;
    }
    #endregion
    #region System
    /// <summary>
    /// Resets selection, contested number, prompt flag and display texts. It leaves the city array
    /// and warrior ids alone. Init calls it last.
    /// </summary>
    public void Clear()
    {
        mSelectIdx = -1;
        mAttackCityNo = 0;
        mShowChangePowerWarriorMsg = true;
        ClearShowInfo();
    }

    public void ClearShowInfo()
    {
        mBossInfo = string.Empty;
        mGetCampInfo = string.Empty;
    }
    #endregion
    #region UIConsume

    void UIConsumeCallBack(bool success, EUISell id)
    {
    }

    /// <summary>
    /// Only the first returned sell id decides which purchase flow runs, and a failed or empty
    /// query does nothing.
    /// </summary>
    void UIQueryCallBack(bool success, EUISell[] id)
    {
        if (!success)
        {
            return;
        }
        if (id == null || id.Length < 1)
        {
            return;
        }
        switch (id[0])
        {
            case EUISell.AttackCityChangeWarrior:
                // When the prompt flag is off, the confirmation is skipped and the purchase is
                // sent directly with index 1001.
                if (!Singleton<AttackCitySys>.Inst.ShowChangePowerWarriorMsg)
                {
                    this.ClickBuy(null, 1001);
                }
                else
                {
                    // The confirmation routes its button to ClickBuy with index 1.
                    Singleton<GMessage>.Inst.ShowPromptMessageBox(
                        GText.Get(100531),
                        GText.Get(100532),
                        string.Empty,
                        null,
                        Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.AttackCityChangeWarrior).ToString(),
                        null,
                        0,
                        null,
                        0,
                        string.Empty,
                        this.ClickBuy,
                        1,
                        string.Empty);
                }
                break;
            case EUISell.AttackCityAddBossHp:
                // The message box shows the shared count and next price for the boss HP purchase
                // and routes its confirm button to ClickBuy with index 2.
                Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(100490),
                    string.Format(GText.Get(100491),
                    Singleton<UIConsumeSys>.Inst.GetUIConsumerShaed(EUISell.AttackCityAddBossHp), Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.AttackCityAddBossHp)),
                    null,
                    BTN_STYLE.BTN_TYPE_NULL, null, BTN_STYLE.BTN_TYPE_NULL, GText.Get(20002), ClickBuy, 2, GText.Get(20005), TextAnchor.MiddleCenter);
                break;
        }
    }

    void ClickBuy(GameObject obj, int index)
    {
        // The value modulo 1000 picks the purchase, and a value of 1000 or more also switches off
        // the confirmation. For example, 1001 gives purchase 1 and turns the prompt flag off,
        // while 1 gives purchase 1 and keeps it on.
        int clicknum = index % 1000;
        switch (clicknum)
        {
            case 1:
                Singleton<AttackCitySys>.Inst.ShowChangePowerWarriorMsg = index < 1000;
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.AttackCityChangeWarrior, UIConsumeCallBack);
                break;
            case 2:
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.AttackCityAddBossHp, UIConsumeCallBack);
                break;
        }
    }

    /// <summary>
    /// 武将変更ボタンダウン
    /// </summary>
    public void ClickChangeWarrior()
    {
        // Changing warriors needs a known contested city. While AttackCityNo is 0, only notice
        // 100530 is shown.
        if (Singleton<AttackCitySys>.Inst.AttackCityNo == 0)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.RollNotice, GText.Get(100530));
        }
        else
        {
            Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.AttackCityChangeWarrior, UIQueryCallBack);
        }
    }

    public void ClickAddBossHp()
    {
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.AttackCityAddBossHp, UIQueryCallBack, true);
    }
    #endregion

    protected override void Init()
    {
        // The prize of activity 58 lists the cities. Counting stops at the first entry whose Value
        // is 0, so Values 3, 5, 0, 7 give mMaxCity 2, and later entries are ignored.
        sActData actdata = Singleton<GData>.Inst.GetActData(AttackCityActiveID);
        sActPrize actprize = Singleton<GData>.Inst.GetActPrize(actdata.PrizeID);
        mMaxCity = 0;
        if (actprize.InfoAy != null)
        {
            for (int i = 0; i < actprize.InfoAy.Length; i++)
            {
                if (actprize.InfoAy[i].Value != 0)
                {
                    mMaxCity++;
                }
                else
                {
                    break;
                }
            }
        }
        mCityInfoAy = new sAttackCityInfo[mMaxCity];
        for (int i = 0; i < mCityInfoAy.Length; i++)
        {
            mCityInfoAy[i] = new sAttackCityInfo(true);
            // Each entry's PrizeFlag is used as the activity id of that city.
            actdata = Singleton<GData>.Inst.GetActData(actprize.InfoAy[i].PrizeFlag);
            if (actdata.ActID != 0)
            {
                mCityInfoAy[i].ActID = actdata.ActID;
                // Slots 6, 2 and 5 of the activity's ValueAy give the scene id, the prize text id
                // and the leaderboard id.
                mCityInfoAy[i].SceneID = (ushort)actdata.ValueAy[6];
                mCityInfoAy[i].PrizeMsg = GText.Get(actdata.ValueAy[2]);
                mCityInfoAy[i].LeaderboardID = (ushort)actdata.ValueAy[5];
                mCityInfoAy[i].LeaderboardName = GText.Get(Singleton<GData>.Inst.GetLeaderData(mCityInfoAy[i].LeaderboardID).NameNo);
            }
            else
            {
                // Without activity data the city keeps ActID 0, which SetCityInfo draws as locked.
                mCityInfoAy[i].ActID = 0;
                mCityInfoAy[i].SceneID = 0;
                mCityInfoAy[i].PrizeMsg = string.Empty;
                mCityInfoAy[i].LeaderboardID = 0;
                mCityInfoAy[i].LeaderboardName = string.Empty;
            }
            // Picture number, prize id and name come from the prize entry for every city, locked
            // or not.
            mCityInfoAy[i].ScenePicNo = (ushort)actprize.InfoAy[i].Value;
            mCityInfoAy[i].PrizeID = actprize.InfoAy[i].PrizeID;
            mCityInfoAy[i].Name = GText.Get(actprize.InfoAy[i].Explan);
        }
        // Clear leaves no city selected, so SetSelectCity must be called before the selected-city
        // properties are read.
        Clear();
    }
}
