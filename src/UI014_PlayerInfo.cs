/*
 * Drives a player-info panel with two views. The info view shows the player's name, level with
 * experience percent, ID, arms, rank and a rendered model of warrior slot 0. A shared key-in view
 * is reused for three edits: battle win and loss lines, the player's name, and the legion name.
 * OnShow picks the view from a single page number. ShowKeyInPage stores the chosen edit in
 * mKeyInType, and KeyInPageYes and KeyInPageCancel branch on that field, so they act on whichever
 * edit was last opened. A rename first queries the consume system, then pays through it, and
 * refreshes the info view in ChangeNameResult.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI014_PlayerInfo : BaseUGUI
{
    /// <summary>
    /// Selects which edit the shared key-in page is set up for; it is kept in mKeyInType between
    /// opening and confirming.
    /// </summary>
    enum eKeyInPage
    {
        BattleTalk,
        ChangeName,
        ChangeLegionName,
    }

    public Text mName;
    public Text mLv;
    public Text mUID;
    public Text mArm;
    public Text mOfRank;
    public Transform mModelPos;
    public RawImage mTexture;
    public GameObject mInfoPage;

    public GameObject mKeyInPage;
    public GameObject mBtnYes;
    public GameObject mBtnCancel;
    public GameObject mBtnRandom;
    public Text mShowText;
    public Text mKeyInTitle;
    public InputField mInput1;
    public InputField mInput2;
    public Text mInputBaseStr1;
    public Text mInputBaseStr2;
    public Text mChangeTitle;

    /// <summary>
    /// Scratch holder reused for each RectTransform moved at the end of ShowKeyInPage; its value is
    /// not read elsewhere.
    /// </summary>
    RectTransform rc;
    /// <summary>
    /// Set by ShowKeyInPage and read by KeyInPageYes and KeyInPageCancel; it is BattleTalk until a
    /// page is shown.
    /// </summary>
    eKeyInPage mKeyInType;

    /// <summary>
    /// Activates the key-in page and rewrites the widgets that differ between edits, since all
    /// three share the same objects; any widget a case does not set keeps the value left by an
    /// earlier call.
    /// </summary>
    void ShowKeyInPage(eKeyInPage type)
    {
        mKeyInType = type;
        mKeyInPage.SetActive(true);

        // Vertical positions are chosen per case and applied after the switch to the first input
        // and both buttons; ChangeLegionName uses 40 and -60, the other two use 70 and -110.
        float titlePosY = 0;
        float btnPosY = 0;
        switch (mKeyInType)
        {
            case eKeyInPage.BattleTalk:
                mKeyInTitle.text = GText.Get(20821);
                mShowText.gameObject.SetActive(true);
                mShowText.fontSize = 26;
                mShowText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -55);
                mShowText.GetComponent<RectTransform>().sizeDelta = new Vector2(360, 100);
                mShowText.text = GText.Get(21326);
                mChangeTitle.text = GText.Get(20822);
                mInputBaseStr1.text = string.Empty;
                mInputBaseStr2.text = string.Empty;
                mInput1.characterLimit = 20;
                // Both inputs are prefilled with the stored lines, so the player edits them rather
                // than retyping.
                mInput1.text = Singleton<GPlayerData>.Inst.BattleWinTalk;
                mInput2.text = Singleton<GPlayerData>.Inst.BattleLossTalk;
                mInput2.gameObject.SetActive(true);
                mBtnRandom.SetActive(false);
                titlePosY = 70;
                btnPosY = -110;
                break;

            case eKeyInPage.ChangeName:
                mKeyInTitle.text = GText.Get(21329);
                mShowText.gameObject.SetActive(true);
                mShowText.fontSize = 26;
                mShowText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -20);
                mShowText.GetComponent<RectTransform>().sizeDelta = new Vector2(360, 100);
                // The format string receives the next rename price from the consume system and the
                // player's current gold.
                mShowText.text = string.Format(GText.Get(21327), Singleton<UIConsumeSys>.Inst.GetUIConsumerNextPrice(EUISell.ChangeName), Singleton<GPlayerData>.Inst.GoldMoney);
                mChangeTitle.text = GText.Get(21330);
                mInputBaseStr1.text = Singleton<GPlayerData>.Inst.Name;
                mInput1.characterLimit = 7;
                mInput1.text = string.Empty;
                mInput2.gameObject.SetActive(false);
                mBtnRandom.SetActive(true);
                titlePosY = 70;
                btnPosY = -110;
                break;

            case eKeyInPage.ChangeLegionName:
                // This edit hides the info page, and its cancel goes back a whole UI page instead
                // of only closing the key-in page.
                mInfoPage.SetActive(false);
                mKeyInTitle.text = GText.Get(210631);
                mShowText.gameObject.SetActive(false);
                mChangeTitle.text = GText.Get(210220);
                mInput1.characterLimit = 7;
                mInput1.text = MonoSingleton<PlayerManager>.Inst.Self.RoleController.GuildName;
                mInput2.gameObject.SetActive(false);
                mBtnRandom.SetActive(false);
                titlePosY = 40;
                btnPosY = -60;
                break;
        }


        rc = mInput1.GetComponent<RectTransform>();
        rc.anchoredPosition = new Vector2(rc.anchoredPosition.x, titlePosY);
        rc = mBtnYes.GetComponent<RectTransform>();
        rc.anchoredPosition = new Vector2(rc.anchoredPosition.x, btnPosY);
        rc = mBtnCancel.GetComponent<RectTransform>();
        rc.anchoredPosition = new Vector2(rc.anchoredPosition.x, btnPosY);
    }

    public void SetBattleTalk()
    {
        ShowKeyInPage(eKeyInPage.BattleTalk);
    }

    public void GoRoleInfoUI()
    {
        // Selects warrior index 0 and rebuilds the unfiltered warrior list before switching to
        // page 15.
        Singleton<WarriorSys>.Inst.SetNowRoleIdx(0);
        Singleton<WarriorSys>.Inst.UpdateWarriorList(WarriorSys.ShowAptKind.All, WarriorSys.ShowKind.All, WarriorSys.OutListKind.Normal);
        MonoSingleton<UGUIManager>.Inst.NextPage(15);
    }

    public void GoClassUI()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(131);
    }

    public void GoSoulUI()
    {
        // The soul and nation buttons both only show a tip and open no page.
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(20541));
    }

    public void GoNationUI()
    {
        Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(20541));
    }

    public void GoChangeLegionName()
    {
        ShowKeyInPage(eKeyInPage.ChangeLegionName);
    }

    public void GoChangeName()
    {
        // The key-in page opens only when the query callback reports success; on failure nothing
        // is shown.
        Singleton<UIConsumeSys>.Inst.Send_UIQuery(EUISell.ChangeName, (bool success, EUISell[] id) =>
        {
            if (success)
                ShowKeyInPage(eKeyInPage.ChangeName);
        });
    }

    public void GoRandomName()
    {
        // Fills the first input with a random name for the player's stored sex; it can still be
        // edited before confirming.
        mInput1.text = GFunction.GetRandomName(Singleton<GPlayerData>.Inst.Sex);
    }

    /// <summary>
    /// Reads the inputs' displayed Text components, checks them per edit and sends the request; a
    /// failed check returns with nothing sent and the page left open.
    /// </summary>
    public void KeyInPageYes()
    {
        string content1 = string.Empty;
        string content2 = string.Empty;

        switch (mKeyInType)
        {
            case eKeyInPage.BattleTalk:
                content1 = mInput1.textComponent.text;
                content2 = mInput2.textComponent.text;
				int maxStr = 20;
                // Both lines must be 1 to 20 characters long; for example, an empty loss line or a
                // 21-character win line shows the tip and sends nothing.
                if (content1.Length > maxStr || string.IsNullOrEmpty(content1) || content2.Length > maxStr || string.IsNullOrEmpty(content2))
                {
                    //输入不能为空或不符合要求
                    Singleton<GMessage>.Inst.ShowMessage(EMessageType.Tip, GText.Get(21486));
                    return;
                }
                if (GText.CheckHaveDirtyWord(content1, content2)) //检查是否有屏蔽词
                    return;

                // Strings are pushed into the shared TPacket buffer in order, win line then loss
                // line, before SendMsg sends them.
                TPacket.PushString(content1);
                TPacket.PushString(content2);
                GSocket.SendMsg(4, 132, true);
                break;

            case eKeyInPage.ChangeName:
                content1 = mInput1.textComponent.text;
                if (!GText.CheckPlayCreatName(content1))
                    return;

                TPacket.PushString(content1);
                // Moves the pushed name into TPacket.TempBuf so the consume system can send it
                // with the payment; ChangeNameResult runs when that request answers.
                TPacket.SendBufToTemp();
                Singleton<UIConsumeSys>.Inst.Send_UIConsume(EUISell.ChangeName, TPacket.TempBuf, ChangeNameResult);
                break;

            case eKeyInPage.ChangeLegionName:
                content1 = mInput1.textComponent.text;
                TPacket.PushString(content1);
                GSocket.SendMsg(10, 34, true);
                break;
        }
    }

    public void KeyInPageCancel()
    {
        // The two edits opened over the info page just hide the key-in page. The legion edit,
        // which hid the info page, returns to the previous UI page instead.
        switch (mKeyInType)
        {
            case eKeyInPage.BattleTalk:
            case eKeyInPage.ChangeName:
                mKeyInPage.SetActive(false);
                break;

            case eKeyInPage.ChangeLegionName:
                MonoSingleton<UGUIManager>.Inst.LastPage();
                break;
        }
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    //更改玩家名字时，须返回成功(服务器返回)时调用
    public void ChangeNameResult(bool success, EUISell id)
    {
        // Refreshes only on a successful rename, so the new name from GPlayerData appears and the
        // key-in page closes.
        if (success && id == EUISell.ChangeName)
        {
            UpdateUI();
        }
    }

    public void UpdateUI()
    {
        // Switches back to the info view and fills it from warrior slot 0 and player data; model
        // rendering is started again on each call.
        mInfoPage.SetActive(true);
        mKeyInPage.SetActive(false);
        LoadTexture();

        sSaveMan sm = Singleton<GPlayerData>.Inst.GetWarrior(0);
        sWarriorType w = Singleton<GData>.Inst.GetWarriorData(sm.ID);

        float xp = sm.Level.Exp; //获得的经验
        float nextXp = Singleton<GData>.Inst.GetPrestigeExpData(sm.Level.Lv).Prestige; //所需经验
        // Percent of the amount the current level requires, truncated toward zero; for example,
        // 450 of 1000 gives 45.
        int percent = (int)((xp / nextXp) * 100);   //经验条

        mName.text = Singleton<GPlayerData>.Inst.Name;
        mLv.text = string.Format(GText.Get(20757), sm.Level.Lv, percent);
        mUID.text = Singleton<GPlayerData>.Inst.ManID.ToString();
        mArm.text = GFunction.GetArmsStr(Singleton<GPlayerData>.Inst.Arms);
        // Officer 0 uses a fixed text; any other value looks up that rank's text id.
        mOfRank.text = sm.Officer == 0 ? GText.Get(69510) : GText.Get(Singleton<GData>.Inst.GetRankData(sm.Officer).StringNum);
        CoroutineMgr.StartCoroutineEx(ShowModel(0, mModelPos, 0));
    }

    IEnumerator ShowModel(byte manIdx, Transform trans, System.Int32 index)
    {
        // Uses the warrior's evolution module for its current evolution level, where level 1 reads
        // entry 0. If that module is 0, it falls back to a default appearance built from the
        // warrior's sex. The coroutine then waits for the render manager to show the model at
        // trans.
        sSaveMan man = Singleton<GPlayerData>.Inst.GetWarrior(manIdx);
        sWarriorType war = Singleton<GData>.Inst.GetWarriorData(man.ID);
        UInt16 ID = war.EvoModule[man.EvoLevel.Lv - 1];
        Appearance apperance;
        if (ID != 0) apperance = new Appearance(ID, war, man.EvoLevel.Lv - 1);
        else apperance = new Appearance(0, (EGender)war.Sex, ECareer.Infanteryman);
        yield return CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(index, trans, apperance));
    }

    protected override void OnShow(bool isShow)
    {
        // Ignores its argument and opens the info view as page 1.
        OnShow(1);
    }

    protected override void OnShow(params int[] pageAy)
    {
        // Exactly one page number is accepted; any other count closes this UI.
        if (pageAy.Length != 1)
        {
            MonoSingleton<UGUIManager>.Inst.CloseUI(UINum, true);
            return;
        }

        // Pages 0 and 1 open the info view on layer 2, page 2 opens the legion edit on layer 4,
        // and other numbers do nothing more.
        switch (pageAy[0])
        {
            case 0:
            case 1:
                MonoSingleton<UGUIManager>.Inst.SetUILayer(UINum, EUILayer.Layer2);
                UpdateUI();
                PlayAudio();
                break;
            case 2:
                MonoSingleton<UGUIManager>.Inst.SetUILayer(UINum, EUILayer.Layer4);
                mInfoPage.SetActive(true);
                mKeyInPage.SetActive(false);
                ShowKeyInPage(eKeyInPage.ChangeLegionName);
                break;
        }
    }

    void LoadTexture()
    {
        TextureManager.Load("T_009", mTexture);
    }

    void PlayAudio()
    {
        // Plays the talking clip for warrior slot 0's ID, the same warrior that UpdateUI shows.
        sSaveMan sm = Singleton<GPlayerData>.Inst.GetWarrior(0);
        MonoSingleton<MultimediaSys>.Inst.PlayWarriorTalking(sm.ID);
    }

    public override string ResName { get { return "UI014"; } }
}
