/*
 * Shows the player's formations in a scroll grid of four per row, with a detail panel for the
 * chosen one, and confirms the choice in the way set by the mode given when the page opens. OnShow
 * reads the starting list index and the UIState from pageAy, fills the detail panel and expands
 * the scroll view, which then calls SetData for each cell. Cell taps call
 * FormationSys.DoClickForIcon with the list index. DoClickForIcon here reloads the detail panel
 * and redraws the cells. DoClickEnter then sets the formation in use, requests a level-up, or
 * hands the bag index back to page 31, and each of these paths closes page 29.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UI029_FormationList : BaseUGUI {
    public enum UIState : int {
        Set = 0,
        LvUp = 1,
        Express = 2,
    }
    /// <summary>
    /// Set in OnShow from pageAy[1]; it decides what DoClickEnter does and which page CloseUI
    /// refreshes afterwards.
    /// </summary>
    UIState mUIState;
    public UIState State { get { return mUIState; } set { mUIState = value; } }

    #region InspectorProperty

    public Image mIconSpr;
    public Text mNameText;
    public Text mLvText;
    public Text mAptText;
    public Image mAptBack;
    public Image IconBlock;
    public Text mInfoText;
    public Text mExpText;
    public Image mExpBar;

    #endregion

    [SerializeField] private InfiniteScrollSys mScrollSys;

    /// <summary>
    /// List index, not bag index, of the formation in the detail panel; SetData compares it with
    /// each cell's data index to show the selection frame.
    /// </summary>
    public int mNowChooseIdx;

    #region summary

    /// <summary> close this Ui and if state is express the express update the formation icon</summary>
    public void CloseUI() {
        MonoSingleton<UGUIManager>.Inst.CloseUI(29, true);

        if (mUIState == UIState.Express) {
            // The as cast gives null when the component is not of that type, so the refresh is
            // skipped; in the LvUp state no page is refreshed here.
            var page = MonoSingleton<UGUIManager>.Inst.GetUIComponent(31) as UI031_FormationExpress;
            if (page != null) {
                page.RefeashFormationList();
            }
        }
        else if (mUIState == UIState.Set) {
            var page = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.WarriorFormationUI) as UI013_Formation;
            if (page != null) {
                page.UpdateUI();
            }
        }
    }

    /// <summary> update formation info by index </summary>
    /// <param name="index"> FormationListIdx </param>
    public void UpdateFormationInfo(int index) {
        mNowChooseIdx = index;
        // The list entry pairs a bag item with its BagIdx; the item ID gives the item type, and
        // its SetOfEquip picks the formation data with name, icon and effects.
        var item = Singleton<FormationSys>.Inst.GetFormationList(index);
        var type = Singleton<GData>.Inst.GetItemType(item.Item.ID);
        var data = Singleton<GData>.Inst.GetFormationData((byte)type.SetOfEquip);

        mNameText.text = GText.Get(data.NameStr);
        mIconSpr.sprite = GFunction.GetFormationIcon(data.IconNo);
        // GrowLv is zero-based and shown plus one, so GrowLv 0 reads as level 1.
        mLvText.text = string.Format(GText.Get(20008), item.Item.GrowLv + 1);
        mAptText.text = GFunction.GetFormationAptStr2((byte)item.Item.AttrAy[0]);
        mAptBack.color = GColor.GetColorLv((byte)(item.Item.AttrAy[0] + 1));
        // Below GrowLv 4 the bar shows AttrAy[1] against the exp for the next level, looked up
        // with lv = GrowLv + 1; GrowLv 2 with ColorLv 3 reads FORMATION_NEED_EXP[2, 2]. At GrowLv
        // 4 the text is MAX and the bar is empty.
        if (item.Item.GrowLv < 4) {
            mExpText.text = string.Format(GText.Get(20146), item.Item.AttrAy[1],
                GetFormationExpBase(item.Item.GrowLv + 1, type.ColorLv));
            // The float cast avoids integer division, which would give 0 until the bar is full.
            mExpBar.fillAmount = (float)item.Item.AttrAy[1] / GetFormationExpBase(item.Item.GrowLv + 1, type.ColorLv);
        } else {
            mExpText.text = "MAX";
            mExpBar.fillAmount = 0;
        }

        IconBlock.sprite = GFunction.GetColorLvIcon(type.ColorLv);
        var sb = new StringBuilder();
        sb.Length = 0;
        string Kind = string.Empty;
        string Add = string.Empty;
        string About = string.Empty;
        // Each effect slot with a nonzero ValueKind adds one line to the info text.
        for (int i = 0; i < data.EffectAy.Length; i++) {
            if (data.EffectAy[i].ValueKind == 0) {
                continue;
            }

            Color LvColor, MaxLvColor;
            // Slots up to index AttrAy[0] use the active colours; later slots use Game_Color_93
            // for both the current and the next value.
            if (i <= item.Item.AttrAy[0]) {
                LvColor = GColor.Game_Color_11;
                MaxLvColor = GColor.PureGreen;
            }
            else {
                LvColor = GColor.Game_Color_93;
                MaxLvColor = GColor.Game_Color_93;
            }
            Kind = string.Empty;

            Kind = GText.ColorText(GetKindStr(data.EffectAy[i].TargetKind) + GFunction.ItemEffect(data.EffectAy[i].ValueKind), LvColor);

            // Kinds 29 and above are divided by ten and shown with %: now = floor(Base/10 + Up/10
            // × GrowLv), next = floor((Base + Up × (GrowLv+1))/10). Base 50, Up 15, GrowLv 2 gives
            // +8% and (9%).
            if (data.EffectAy[i].ValueKind >= 29)
            {
                Add = GText.ColorText("+" + Mathf.FloorToInt(data.EffectAy[i].BaseValue / 10f + data.EffectAy[i].UpValue / 10f * item.Item.GrowLv) + "%", LvColor) +
                  GText.ColorText("(" + (Mathf.FloorToInt((data.EffectAy[i].BaseValue + data.EffectAy[i].UpValue * (item.Item.GrowLv + 1)) / 10f)) + "%)\n", MaxLvColor);
            }
            else {
                // Other kinds are whole numbers: Base + Up × GrowLv now, and in brackets the value
                // one level higher.
                Add = GText.ColorText("+" + (data.EffectAy[i].BaseValue + data.EffectAy[i].UpValue * item.Item.GrowLv), LvColor) +
                    GText.ColorText("(" + ((data.EffectAy[i].BaseValue + data.EffectAy[i].UpValue * (item.Item.GrowLv + 1))) + ")\n", MaxLvColor);
            }
            About = Kind + Add;
            sb.Append(About);
        }
        mInfoText.text = sb.ToString();
    }

    /// <summary> get string by kind </summary>
    /// <param name="kind"> kind</param>
    /// <returns> str </returns>
    public string GetKindStr(byte kind) {
        // Target kind names sit at consecutive text ids from 69800, so kind 3 reads text 69803.
        uint idx = 69800u + kind;
        return GText.Get(idx);
    }

    #endregion

    #region infinite expand 

    /// <summary> expand setting </summary>
    public void SetData(int count, int num, ref FormationListUnit.SForUnit unit) {
        int dataNum = 0;
        // Four cells per row: row count and column num give data index count*4+num, so row 2,
        // column 1 is index 9.
        dataNum = count * 4 + num;

        // Cells past the end of the list in the last row are hidden and left unbound.
        if (dataNum >= Singleton<FormationSys>.Inst.GetFormationListCount()) {
            unit.Self.SetActive(false);
            return;
        }

        unit.Self.SetActive(true);

        FormationSys.FormationListUnit item = Singleton<FormationSys>.Inst.GetFormationList(dataNum);
        var type = Singleton<GData>.Inst.GetItemType(item.Item.ID);
        var data = Singleton<GData>.Inst.GetFormationData((byte) type.SetOfEquip);

        unit.Image.sprite = GFunction.GetFormationIcon(data.IconNo);
        unit.Kind.text = GFunction.GetFormationAptStr(type.ColorLv);
        unit.Lv.text = (item.Item.GrowLv + 1).ToString();
        unit.Back1.color = GColor.GetColorLv(type.ColorLv);
        unit.Back2.color = GColor.GetColorLv(type.ColorLv);
        unit.Back3.color = GColor.GetColorLv(type.ColorLv);
        unit.Back4.color = GColor.GetColorLv(type.ColorLv);
        unit.Self.GetComponent<Image>().sprite = GFunction.GetColorLvIcon(type.ColorLv);

        if (mNowChooseIdx == dataNum) {
            unit.Select.gameObject.SetActive(true);
        }
        else {
            unit.Select.gameObject.SetActive(false);
        }

        if (Singleton<FormationSys>.Inst.NowUseIdx == item.BagIdx) {
            unit.Equip.gameObject.SetActive(true);
        }
        else {
            unit.Equip.gameObject.SetActive(false);
        }

        // Cells are reused, so the button is added only if missing and its old listeners are
        // cleared; otherwise one tap would fire for every index the cell has shown.
        var button = unit.Self.GetComponent<Button>();
        if (button == null) {
            button = unit.Self.AddComponent<Button>();
        }
        button.onClick.RemoveAllListeners();
        // dataNum is local to this call, so each lambda captures its own index.
        button.onClick.AddListener(() => Singleton<FormationSys>.Inst.DoClickForIcon(dataNum));
    }

    /// <summary> just only update content info </summary>
    public void DoClickForIcon(int dataNum) {
        UpdateFormationInfo(dataNum);
        // Redrawing the cells moves the selection frame to the new mNowChooseIdx.
        mScrollSys.RefreshData();
    }

    #endregion

    #region NetWork

    /// <summary> if state =  Set then set formation use you can chose set OR LVUP OR Not. </summary>
    public void DoClickEnter() {
        switch (State) {
            case UIState.Set:
                DoSendSetFormationUse();
                break;
            case UIState.LvUp:
                DoSetLvUp();
                break;
            case UIState.Express:
                DoSendSetFormationExpress();
                break;
            default:
                break;
        }

    }

    /// <summary> back to Express page , and open Express page</summary>
    public void DoSendSetFormationExpress() {
        // The cast result is used without a null check, so GetUIComponent(31) must return a
        // UI031_FormationExpress; that page takes the chosen bag index as its material.
        var page = MonoSingleton<UGUIManager>.Inst.GetUIComponent(31) as UI031_FormationExpress;
        page.UI029Back(Singleton<FormationSys>.Inst.GetFormationList(mNowChooseIdx).BagIdx);

        MonoSingleton<UGUIManager>.Inst.CloseUI(29, true);
    }

    /// <summary> send set formation use and close this page </summary>
    public void DoSendSetFormationUse() {
        // FormationSys receives the list index here, not the bag index.
        Singleton<FormationSys>.Inst.DoSendSetFormationUse(mNowChooseIdx);
        MonoSingleton<UGUIManager>.Inst.CloseUI(29, true);
    }

    /// <summary> if it can't upgrade ,up show a message else send update packten </summary>
    public void DoSetLvUp() {
        var item = Singleton<FormationSys>.Inst.GetFormationList(mNowChooseIdx);
        // GrowLv 4 is the top level, matching the MAX display; at that level only a message
        // appears and the page stays open.
        if (item.Item.GrowLv == 4) {
            //已經最大等級了
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.Normal, GText.Get(68728));
        }
        else {
            Singleton<FormationSys>.Inst.DoSetLvUp(Singleton<FormationSys>.Inst.GetFormationList(mNowChooseIdx).BagIdx);
            // mOpenUIflag is raised after the request, and the level-up page gets UI029Back before
            // this page closes; that page is also used without a null check.
            Singleton<FormationSys>.Inst.mOpenUIflag = true;


            var page = MonoSingleton<UGUIManager>.Inst.GetUIComponent(EUINum.FormationLvUp) as UI028_FormationLvUp;
            page.UI029Back();
            MonoSingleton<UGUIManager>.Inst.CloseUI(29, true);
        }
    }

    #endregion

    /// <summary> get exp by lv and rank </summary>
    /// <param name="lv"> lv </param>
    /// <param name="rank"> rank </param>
    /// <returns> return exp </returns>
    ushort GetFormationExpBase(int lv, int rank) {
        // Both arguments are one-based and must be at least 1: lv 1 with rank 1 reads [0, 0].
        return GConst.FORMATION_NEED_EXP[rank - 1, lv - 1];
    }

    protected override void OnLoadComplete() {
        mScrollSys.Init();
    }

    protected override void OnShow(bool isShow) {

    }

    protected override void OnShow(int[] pageAy) {
        int idx = pageAy[0];
        State = EnumUtil.ToEnum<UIState>(pageAy[1]);
        // Rows for four cells each, rounded up: 10 formations give ceil(2.5) = 3 rows.
        int num = Mathf.CeilToInt((Singleton<FormationSys>.Inst.GetFormationListCount() / 4f));
        UpdateFormationInfo(idx);
        mScrollSys.CommonExpand(num);
        // Every show scrolls back to the first row before the cells are drawn.
        mScrollSys.MoveToSomeOneForOneUnit(0);
        mScrollSys.RefreshData();
    }

    public override string ResName {
        get {
            return "UI029";
        }
    }
}
