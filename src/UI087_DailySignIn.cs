/*
 * Drives the daily sign-in panel. On load it fills the fixed labels from localized text and wires
 * the close and month-target buttons. It also lays the day grid out seven items per row, collects
 * every day view into ItemViewUnitList and numbers the chest buttons under G_Down. Each time the
 * panel is shown, RefreshUIView reads counts, progress and the newest day from the DailySignInSys
 * singleton and highlights that day. A click on a day becomes today's sign-in, a retroactive
 * sign-in, a doubled reward or an item hint. Click handlers read _dailySignInSys, which OnShow
 * assigns, so they depend on the panel having been shown first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI087_DailySignIn : BaseUGUI
{
    [SerializeField]
    public Button ShowRewardDetailBtn;

    [SerializeField]
    public Button CloseBtn;

    [SerializeField]
    public Text MonthAlreadySignCount;

    [SerializeField]
    public Text MonthRetroactiveCount;

    [SerializeField]
    public Text AmountInfoSwornSignIn;

    [SerializeField]
    public Image AmountBarSwornSignIn;

    [SerializeField]
    public Text MonthTargetName;
    [SerializeField]
    public Text MonthTargetTitle;
    [SerializeField]
    public Text MonthTargetAlready;
    [SerializeField]
    public Text MonthTargetVIP;
    [SerializeField]
    public Text MonthTargetRetroactive;

    [SerializeField]
    public Text InfoSwornTitle;
    [SerializeField]
    public Text InfoSwornBro1;
    [SerializeField]
    public Text InfoSwornBro2;
    [SerializeField]
    public Text InfoSwornBro3;
    [SerializeField]
    public Text InfoSwornContent;

    [SerializeField]
    private InfiniteScrollSys mScroll;

    [SerializeField]
    private Text DailySignInTitle;
    [SerializeField]
    public GameObject MonthItemFixed;

    /// <summary>
    /// View built from the SignInUnit child of MonthItemFixed; it shows the month target reward and
    /// sends clicks to ShowItemHint instead of OnSignInItemClick.
    /// </summary>
    private SignInUnitView _monthItemFixed;
    /// <summary>
    /// Found by hierarchy path in OnLoadComplete; SwornUIView shows its parent only while sworn
    /// sign-in is closed.
    /// </summary>
    private Text MakeFriendInfo;
    private DailySignInSys _dailySignInSys;
    /// <summary>
    /// Every non-null day view from the scroll, in child order; RefreshUIView indexes it with
    /// DayIndex + 7.
    /// </summary>
    private List<SignInUnitView> ItemViewUnitList = new List<SignInUnitView>();
    /// <summary>
    /// Data of the unit last passed to SetTargetItemView; AddVipLvDialogClick tag 2 re-runs the
    /// retroactive check with it.
    /// </summary>
    private SignInData currentSignInData;
    /// <summary>
    /// Set on refresh and after each handled click, and read only by the debug log.
    /// </summary>
    private int currentSelectDay;

    /// <summary>
    /// Localized text IDs read by position; OnLoadComplete uses indices 1, 3, 4, 6 to 9, 20 and 21
    /// only.
    /// </summary>
    private uint[] TextString = new uint[] { 21018 , 210152, 20707 , 21020 , 21021 , 21022 , 21023 ,
													21024 , 21025 , 21026 , 20007 , 20146 , 21027 , 21028 , 
													20206 , 21029 , 21030 , 20181 , 20110 , 21048 , 210150 , 210151};

    protected override void OnLoadComplete()
    {
        MonthTargetTitle.text = GText.Get(TextString[1]);
        MonthTargetAlready.text = GText.Get(TextString[3]);
        MonthTargetVIP.text = GText.Get(TextString[4]);
        InfoSwornTitle.text = GText.Get(TextString[6]);
        InfoSwornBro1.text = GText.Get(TextString[7]);
        InfoSwornBro2.text = GText.Get(TextString[8]);
        InfoSwornBro3.text = GText.Get(TextString[9]);
        MonthTargetRetroactive.text = GText.Get(TextString[20]);
        InfoSwornContent.text = GText.Get(TextString[21]);
        // Looked up by path, so renaming any object along G_Down/G01/S04_04/L01 makes this lookup
        // fail.
        MakeFriendInfo = transform.FindChild("G_Down/G01/S04_04/L01").GetComponent<Text>();

        CloseBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(CloseUI));
        ShowRewardDetailBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(OnMonthTargetClick));

        mScroll.Init();
        // One grid cell per sign-in data entry, seven per row, so 30 entries give five rows.
        mScroll.OneRowMuitItemExpand(7, Singleton<DailySignInSys>.Inst.GetSignInDataCount());

        //初始化月目標物件
        _monthItemFixed = GUIViewCreater.Create<SignInUnitView>(MonthItemFixed.transform.FindChild("SignInUnit").gameObject);
        _monthItemFixed.OnClickAction2 = ShowItemHint;
        _monthItemFixed.isTargetMonth = true;

        ItemViewUnitList.Clear();
        // The true argument includes inactive children, so day views that are currently hidden
        // still get the click handler.
        DailySignInUnit[] DailySignIns = mScroll.GetComponentsInChildren<DailySignInUnit>(true);
        for (var i = 0; i < DailySignIns.Length; i++)
        {
            SignInUnitView[] ItemViews = DailySignIns[i].signInUnitViews;
            for (var j = 0; j < ItemViews.Length; j++)
            {
                if (ItemViews[j] != null)
                {
                    ItemViews[j].OnClickAction2 = OnSignInItemClick;
                    ItemViewUnitList.Add(ItemViews[j]);
                }
            }
        }

        // Each child named exactly "Button_Box" gets a running number appended, so the first
        // becomes Button_Box1 and the second Button_Box2. OnBoxClick later reads that trailing
        // digit back.
        GameObject ButtonBox = gameObject.transform.FindChild("G_Down").gameObject;
        Transform GameSub;
        int CountChest=0;
        for (var i = 0; i < ButtonBox.transform.childCount; i++)
        {
            GameSub = ButtonBox.transform.GetChild(i);
            if (GameSub.name.Equals("Button_Box"))
            {
                CountChest++;
                GameSub.name +=CountChest.ToString();
                // The animator starts disabled so the chest stays still until ShakeBox turns it
                // on.
                GameSub.GetComponent<Animator>().enabled = false;
                Button btn = GameSub.GetComponent<Button>();
                // btn is declared inside the loop, so each lambda captures its own button rather
                // than the last one.
                btn.onClick.AddListener( ()=>{ OnBoxClick(btn); } );
            }

        }

    }



    /// <summary>
    /// A month target that is a role opens the role view; otherwise the item hint for the unit's
    /// ItemID is shown.
    /// </summary>
    void ShowItemHint(SignInUnitView unit)
    {
        if (_dailySignInSys.MonthTargetItem.IsRole)
            OpenRewardRoleUI(_dailySignInSys.MonthTargetItem.RoleID);
        else
            GFunction.ItemHint(unit.Data.ItemID);
    }
    #region 打開寶箱獎勵提示

    void OnBoxClick(Button btn)
    {
        string tmp = btn.name;
        // Only the last character of the name is parsed. For example, "Button_Box3" gives 3, which
        // picks needDay[3] = 30 and prize 3097.
        ShowBoxRewardHint(int.Parse(tmp[tmp.Length - 1].ToString()));
    }

    /// <summary>
    /// Plays the particle on the button and lets the animator run for 2.5 seconds. It then destroys
    /// the spawned effect clone by name, stops the animator and resets the rotation that the
    /// animation left behind.
    /// </summary>
    IEnumerator ShakeBox(Button btn)
    {
        MonoSingleton<EffectSys>.Inst.Play(EShowParticle.UI_A, 31, true, btn.transform);
        btn.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(2.5f);
        Transform light = btn.transform.FindChild("eu_0031(Clone)");
        if (light != null)
        {
            Destroy(light.gameObject);
        }
        btn.GetComponent<Animator>().enabled = false;
        btn.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }



    void ShowBoxRewardHint(int boxIndex)
    {
        // needDay and rewardPrizeID are parallel seven-entry arrays indexed by the same boxIndex.
        int[] needDay = new int[] { 5, 5, 15, 30, 50, 75, 75 };
        ushort[] rewardPrizeID = new ushort[] { 3095, 3095, 3096, 3097, 3098, 3099, 3099 };
        // The prize rewards are copied into a new list and set before the box opens. Two of the
        // box texts are formatted with the day count for the chosen box.
        Singleton<RewardBoxSys>.Inst.SetRewards(new List<sPrizeReward>(Singleton<GData>.Inst.GetPrize(
            rewardPrizeID[boxIndex]).Reward));
        Singleton<RewardBoxSys>.Inst.OpenRewardBox(string.Format(GText.Get(210053)
                        , needDay[boxIndex]), string.Format(GText.Get(210054), needDay[boxIndex]), GText.Get(210060));
    }


    #endregion

   

    protected override void OnShow( bool isShow )
    {
        // Nothing happens when the panel is hidden; the state is rebuilt on the next show.
        if (isShow)
        {
            _dailySignInSys = Singleton<DailySignInSys>.Inst;
            RefreshUIView();
        }
    }

#region public

    public override string ResName
    {
        get
        {
            // The resource name is simply this GameObject's name.
            return this.name;
        }
    }
    #endregion
    public void RefreshUIView()
    {
        _dailySignInSys = Singleton<DailySignInSys>.Inst;
        mScroll.MoveToSomeOneForMutil(4, 0);
        mScroll.RefreshData();

        AmountInfoSwornSignIn.text = _dailySignInSys.SwornSignInAmountInfo;
        // Image.fillAmount is clamped to 0 to 1, so the system value is expected as a fraction.
        AmountBarSwornSignIn.fillAmount = _dailySignInSys.SwornSignInAmount;

        // Shown as signed days over Day, for example "12/20".
        MonthAlreadySignCount.text = string.Format("{0}/{1}", _dailySignInSys.MonthAlreadySignCount, _dailySignInSys.Day);
        MonthRetroactiveCount.text = _dailySignInSys.MonthRetroactiveCount.ToString();
        DailySignInTitle.text = _dailySignInSys.DailySignInTitle;

        SignInData data = _dailySignInSys.NewestItemData;
        currentSelectDay = data.DayIndex;
        // The list is read seven entries past DayIndex, so DayIndex 0 selects the eighth collected
        // view. The list must therefore hold at least DayIndex + 8 entries.
        SetTargetItemView(ItemViewUnitList[data.DayIndex + 7]);
        _monthItemFixed.ResetHintObjectShow();
        // The detail button is hidden on every refresh, so OnMonthTargetClick needs another path
        // to become reachable.
        ShowRewardDetailBtn.gameObject.SetActive(false);
        SwornUIView();
    }

    void SwornUIView()
    {
        MakeFriendInfo.text = GText.Get(210055);
        MonthTargetName.text = GText.Get(_dailySignInSys.MonthTargetItem.GetWarriorName);
        MonthTargetName.color = GColor.GetColorLv(_dailySignInSys.MonthTargetItem.SignInItem.ColorLv);

        // Every sworn element follows SwornSignInOpen, and the make-friend info below takes the
        // opposite state, so exactly one of the two blocks is visible.
        AmountInfoSwornSignIn.gameObject.SetActive(_dailySignInSys.SwornSignInOpen);
        InfoSwornContent.gameObject.SetActive(_dailySignInSys.SwornSignInOpen);
        InfoSwornBro1.gameObject.transform.parent.gameObject.SetActive(_dailySignInSys.SwornSignInOpen);
        InfoSwornBro2.gameObject.transform.parent.gameObject.SetActive(_dailySignInSys.SwornSignInOpen);
        InfoSwornBro3.gameObject.transform.parent.gameObject.SetActive(_dailySignInSys.SwornSignInOpen);
        MakeFriendInfo.gameObject.transform.parent.gameObject.SetActive(!_dailySignInSys.SwornSignInOpen);

        //美編調整過後的位置
        if (_dailySignInSys.SwornSignInOpen)
            InfoSwornTitle.gameObject.transform.localPosition = new Vector3(11.55f, InfoSwornTitle.gameObject.transform.localPosition.y);
        else
            InfoSwornTitle.gameObject.transform.localPosition = new Vector3(34f, InfoSwornTitle.gameObject.transform.localPosition.y);
    }

    void CloseUI()
    {
        // Closing steps back to the previous page in UGUIManager rather than hiding this panel
        // directly.
        MonoSingleton<UGUIManager>.Inst.LastPage();
     }

    public void SetTargetItemView(SignInUnitView curUnit)
    {
        // The month target view is re-bound here as well, so each focus change also refreshes it.
        currentSignInData = curUnit.Data;
        _monthItemFixed.Data = _dailySignInSys.MonthTargetItem;

        // The focus frame is cleared on every view before it is set on curUnit, so at most one day
        // shows it.
        foreach (SignInUnitView unit in ItemViewUnitList)
            unit.VisibleImgFocusFrame = false;

        curUnit.VisibleImgFocusFrame = true;

        // Once the month is fully signed, with no retroactive sign-in pending and today collected,
        // no frame is shown. For example, this happens with 20 signed days out of Day 20.
        if ((_dailySignInSys.MonthAlreadySignCount >= _dailySignInSys.Day) &&
                !_dailySignInSys.HasRetroactiveSignIn && _dailySignInSys.IsTodayAlreadyGet)
            curUnit.VisibleImgFocusFrame = false;
        
    }

    #region SignInUnitView 點擊

    //item點擊後處理
    public void OnSignInItemClick(SignInUnitView curUnit)
    {
        // Debug mode logs the selection and posts a chat line with a one-based day number, so
        // DayIndex 4 prints day 5.
        if (_dailySignInSys.IsDebugMode)
        {
            if (_dailySignInSys.IsDebugMode)
                D.error("*****************last select Index = {0}  now selectIndex = {1} 7000 has Sign = {2}", currentSelectDay, curUnit.Data.DayIndex, Singleton<GPlayerData>.Inst.CheckFlagAy(7001));
            string tmp = string.Format("第{0}天 : {1} id:{2} ", curUnit.Data.DayIndex + 1, GText.Get(Singleton<GData>.Inst.GetItemType(curUnit.Data.ItemID).Name), curUnit.Data.SignInItem.ID);
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Chat, tmp);
        }
        // 已領取 且 已領取雙倍
        if (curUnit.Data.IsAlreadyGet && curUnit.Data.IsGetDoubleReward())
        {
            // A day that is claimed and doubled is ignored, and currentSelectDay keeps its old
            // value.
            return;
        }
        // 滿足第一個條件 今天
        if (curUnit.Data.IsCurrentSignInDay)
        {
            // The checks run in this order, so today's sign-in wins over a retroactive one when
            // both flags are set.
            _dailySignInSys.SendTodaySignIn();
        }
        // 滿足第二個條件 補簽
        else if (curUnit.Data.IsRetroactiveSignInDay)
        {
            CheckRetroactiveSignIn(curUnit.Data);
        }
        // 滿足第三個條件 翻倍領取
        else if (curUnit.Data.IsAlreadyGet && !curUnit.Data.IsGetDoubleReward())
        {
            // VIP 等級翻倍
            if (curUnit.Data.CanGetDoubleReward)
            {
                // The day index is sent as a byte.
                _dailySignInSys.SendNextSignIn((byte)curUnit.Data.DayIndex);
            }
            // 請求加 VIP 等級
            else
            {
                // Kind 3 makes AskAddVipLvDialog show its single-button box.
                AskAddVipLvDialog(3, curUnit.Data);
            }
        }
        else if (!curUnit.Data.IsAlreadyGet && !curUnit.Data.IsCurrentSignInDay)
        {
            // Days that are neither claimed nor today and not retroactive only show the item hint.
            GFunction.ItemHint(curUnit.Data.ItemID);
        }

        currentSelectDay = curUnit.Data.DayIndex;
    }

    #endregion

    #region 確認窗

    // 購買物品 Go To 商會
    void OpenCommerceUI()
    {
        if (_dailySignInSys.IsDebugMode)
        {
           D.error("**************** Go 去商會瞭解 ");
        }
        // Opens VipUI as the next page, so closing it returns here through LastPage.
        MonoSingleton<UGUIManager>.Inst.NextPage( EUINum.VipUI );
    }

    // 檢查補簽 沒補簽則出彈窗
    void CheckRetroactiveSignIn(SignInData data)
    {
        // With HidePopup set, a retroactive sign-in is sent at once. Otherwise a prompt shows the
        // cost, and its confirm goes through ClickEnter. Without the right to sign retroactively,
        // a one-button box offers the VIP page.
        if (_dailySignInSys.CanRetroactiveSignIn)
        {
            if (_dailySignInSys.HidePopup)
            {
                _dailySignInSys.SendRetroactiveSignIn();
            }
            else
            {
                Singleton<GMessage>.Inst.ShowPromptMessageBox(GText.Get(21048), GText.Get(21027), GText.Get(21167),GFunction.GetItemIcon(1),
                                _dailySignInSys.RetroactiveCost.ToString(), null, 0, null,  0, GText.Get(110094), ClickEnter, 0, GText.Get(110093));
            }
        }
        else
        {
            // 補簽 VIP 等級不足
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21048), GText.Get(21028), null,  1, OnGoCommerceClick, 0, GText.Get(20206));
        }
    }

    private void CheckPopup(int num)
    {
        // HidePopup is true only for tag 1000. Any other confirm tag turns it back off, so the
        // setting follows the most recent confirm.
        _dailySignInSys.HidePopup = num == 1000;
    }

    private void ClickEnter(GameObject Obj, int tagIndex)
    {
        CheckPopup(tagIndex);
        _dailySignInSys.SendRetroactiveSignIn();
    }
    // 補簽按了
    void OnRetroactiveClick(GameObject Obj, int tagIndex)
    {
        if (_dailySignInSys.IsDebugMode)
        {
            D.log("#257****************OnRetroactiveClick 確認補簽  index = {0}", tagIndex);
        }

        // Only tag 0 sends the retroactive request; other tags close without action.
        if (tagIndex == 0)
        {
            _dailySignInSys.SendRetroactiveSignIn();
        }
    }

    // 購買物品 Go To 商會
    void OnGoCommerceClick(GameObject Obj, int tagIndex)
    {
        // Only tag 0 leads to the VIP page.
        if (tagIndex == 0)
        {
            OpenCommerceUI();
        }
    }

    // 請求加 VIP 等級
    void AskAddVipLvDialog(int signInKind, SignInData data)
    {
        // The message names the VIP level the day needs and the player's current VIP level.
        string tmp = string.Format(GText.Get(21029), GFunction.GetVipName((byte)data.VipLimit), GFunction.GetVipName(Singleton<GPlayerData>.Inst.VipLv));
        // Kind 3 gets one button. Other kinds get two buttons, one tagged with signInKind and one
        // tagged 0.
        if (signInKind == 3)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.Get(21048), tmp, null, 0, AddVipLvDialogClick, 0, GText.Get(20206));
        }
        else
        {
            Singleton<GMessage>.Inst.ShowMessageBox(GText.Get(21048), tmp, null, 99, AddVipLvDialogClick, signInKind, GText.Get(21030), AddVipLvDialogClick, 0, GText.Get(20206));
        }
    }

    void AddVipLvDialogClick(GameObject Obj, int tagIndex)
    {
        // Tag 0 opens the VIP page, tag 1 signs in today, and tag 2 re-checks retroactive sign-in
        // for currentSignInData.
        if (tagIndex == 0)
        {
            OpenCommerceUI();
        }
        else if (tagIndex == 1)
        {
            _dailySignInSys.SendTodaySignIn();
        }
        else if (tagIndex == 2)
        {
            CheckRetroactiveSignIn(currentSignInData);
        }
    }
    #endregion

    void OpenRewardRoleUI(ushort roleID)
    {
        Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(roleID);
    }

    void OnMonthTargetClick()
    {
        // The month target button does nothing unless the target is a role.
        if(_dailySignInSys.MonthTargetItem.IsRole)
        Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(_dailySignInSys.MonthTargetItem.RoleID);
    }

}
