/*
 * Binds one sign-in day's view to its SignInData. Init finds the day's child widgets by path under
 * the base object, then SyncDataToUI redraws the reward icon, amount, color level, double-reward
 * marks, retroactive and already-claimed states, and target-month role stars. A click is forwarded
 * to OnClickAction2 with this view so the owner decides what happens.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class SignInUnitView : GUIView<SignInData>
{
    #region -------------------引用变量104

    public Button BtnEvent;
    public Image ImgLv;
    public Image Img_CanGetFocus;       //可领取状态
    public Image ImgFocusFrame;          //选中框 
    public Image ImgReward;
    public Text TextRewardAmount;
    public Image ImgGet;
    public Text TextGetInfo;           //已领取***
    public Text TextBonus;            //额外多领***
    public Text Text_Retroactive;     //补签过的天显示“补”
    public Image ImgBonus;
    public Image StarLv;
    public Image MuitlImage;

    /// <summary>
    /// When true, the view is drawn in target-month mode: multi and bonus images and all hint
    /// markers are hidden, and a role reward shows a star-rank icon.
    /// </summary>
    public bool isTargetMonth;

    /// <summary>
    /// Set by the owner. OnItemClick invokes it only when it is not null.
    /// </summary>
    public Action<SignInUnitView> OnClickAction2;
    /// <summary>
    /// Child paths under the base object. Init reads them by fixed index, so their order is tied to
    /// the lookups below.
    /// </summary>
    string[] componentName = {
        "Img_Lv",
        "Img_CanGetFocus",
        "Img_SelectFocus",
        "Img_Reward",
        "Img_Reward/Text_Reward",
        "Img_Get",
        "Img_Get/Text_Get",
        "Text_Bonus ",
        "Text_Retroactive",
        "Image_Bonus ",
        "StarLv",
        "MuitlImage"
    };
    #endregion
    /// <summary>
    /// A null componentNames falls back to the built-in path list. Each FindChild result is used
    /// straight away, so every listed child must exist under baseObject.
    /// </summary>
    public override void Init(GameObject baseObject, string[] componentNames)
    {
        this._baseObject = baseObject;
        if (componentNames == null)
        {
            componentNames = this.componentName;
        }
        this._compomentNames = componentNames;
        

        BtnEvent = this._baseObject.GetComponent<Button>();
        TextBonus = _baseObject.transform.FindChild(componentName[7]).GetComponent<Text>();
        ImgLv = _baseObject.transform.FindChild(componentName[0]).GetComponent<Image>();
        Img_CanGetFocus = _baseObject.transform.FindChild(componentName[1]).GetComponent<Image>();
        ImgFocusFrame = _baseObject.transform.FindChild(componentName[2]).GetComponent<Image>();
        ImgReward = _baseObject.transform.FindChild(componentName[3]).GetComponent<Image>();
        TextRewardAmount = _baseObject.transform.FindChild(componentName[4]).GetComponent<Text>();
        ImgGet = _baseObject.transform.FindChild(componentName[5]).GetComponent<Image>();
        TextGetInfo = _baseObject.transform.FindChild(componentName[6]).GetComponent<Text>();
        Text_Retroactive = _baseObject.transform.FindChild(componentName[8]).GetComponent<Text>();
        ImgBonus = _baseObject.transform.FindChild(componentName[9]).GetComponent<Image>();
        StarLv = _baseObject.transform.FindChild(componentName[10]).GetComponent<Image>();
        MuitlImage = _baseObject.transform.FindChild(componentName[11]).GetComponent<Image>();
    }

    public override void SyncDataToUI()
    {
        if (this.BtnEvent != null)
        {
            // Listeners are cleared first so a view redrawn many times still fires OnItemClick
            // once per click.
            this.BtnEvent.onClick.RemoveAllListeners();
            this.BtnEvent.onClick.AddListener(OnItemClick);
        }
        #region-------设置item的显示内容

        this.TextRewardAmount.text = this.Data.Amount;

        this.ImgReward.overrideSprite = GFunction.GetItemIcon(this.Data.SignInItem.ID);

        this.ImgLv.overrideSprite = GFunction.GetColorLvIcon(Data.SignInItem.ColorLv);

        // 设置双倍信息
        this.ImgBonus.gameObject.SetActive(Data.IsDoubleReward);
        this.TextBonus.gameObject.SetActive(Data.IsDoubleReward);
        this.TextBonus.text = Data.GetRewardInfo;// 双倍信息
        
        // The can-claim highlight shows for both today's day and a day that can be signed in
        // retroactively.
        this.Img_CanGetFocus.gameObject.SetActive(this.Data.IsCurrentSignInDay || this.Data.IsRetroactiveSignInDay);

        // 设置补签信息
        this.EnableRetroactiveView(Data.IsRetroactiveSignInDay);

        // 设置已领取信息
        this.EnableAlreadyGet(this.Data.IsAlreadyGet);

        // 设置额外多领情况
        this.TextBonus.text = Data.GetDoubleInfo;//双倍信息
        this.TextGetInfo.color = this.Data.IsGetDoubleReward() ? GColor.Game_Color_92 : GColor.Game_Color_51;
        this.TextGetInfo.text = this.Data.GetRewardInfo;// 领取信息 已领取/已补签
        this.MuitlImage.gameObject.SetActive(Data.SignInItem.Kind == ItemKind.RewardMuit);
        // The star icon is hidden by default and shown again only in target-month mode for role
        // rewards.
        this.StarLv.gameObject.SetActive(false);
        // 模版复用，克隆会带有隐藏上一月数据
        if (isTargetMonth)
        {
            this.MuitlImage.gameObject.SetActive(false);
            this.ImgBonus.gameObject.SetActive(false);
            ResetHintObjectShow();

            if (Data.IsRole)
            {
                StarLv.gameObject.SetActive(true);
                // The star icon rank is the warrior's Rarity plus one, converted to a byte, so
                // rarity 2 requests rank icon 3.
                StarLv.overrideSprite = GFunction.GetRankStarIcon(Convert.ToByte(Singleton<GData>.Inst.GetWarriorData(Data.RoleID).Rarity + 1));
            }
            else
            {
                StarLv.gameObject.SetActive(false);
            }
        }
        #endregion
    }

    private void HideItemHint()
    {
        MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.ItemHint, true);
    }

    public void OnItemClick()
    {
        if (this.OnClickAction2 != null)
            this.OnClickAction2(this);
    }

    /// <summary>
    /// Write-only switch for the selection frame; the owner uses it to move the highlight between
    /// days.
    /// </summary>
    public bool VisibleImgFocusFrame
    {
        set
        {
            this.ImgFocusFrame.gameObject.SetActive(value);
        }
    }
    /// <summary>
    /// Clears every per-day marker so a reused template shows none of the previous month's state.
    /// For roles, the amount text is hidden as well.
    /// </summary>
    public void ResetHintObjectShow()
    {
        this.VisibleImgFocusFrame = false;
        this.Img_CanGetFocus.gameObject.SetActive(false);
        this.ImgGet.gameObject.SetActive(false);
        this.Text_Retroactive.gameObject.SetActive(false);
        if (Data.IsRole)
        {
            this.TextRewardAmount.gameObject.SetActive(false);
        }
        else
        {
            this.TextRewardAmount.gameObject.SetActive(true);
        }
        this.TextBonus.gameObject.SetActive(false);
    }

    /// <summary>
    /// A retroactive day shows its marker and grays the reward icon, level icon and amount.
    /// </summary>
    private void EnableRetroactiveView(bool isEnable)
    {
        this.Text_Retroactive.gameObject.SetActive(isEnable);
        ImgReward.color = isEnable ? Color.gray : Color.white;
        ImgLv.color = isEnable ? Color.gray : Color.white;
        TextRewardAmount.color = isEnable ? Color.gray : Color.white;
    }

    /// <summary>
    /// Already-claimed days show the claimed image. The reward is grayed only when
    /// IsGetDoubleReward is true, and every unclaimed day resets to white.
    /// </summary>
    private void EnableAlreadyGet(bool isEnable)
    {
        bool canGet = !Data.IsGetDoubleReward();
        this.ImgGet.gameObject.SetActive(isEnable);
        ImgReward.color = isEnable ? (canGet ? Color.white : Color.gray) : Color.white;
        ImgLv.color = isEnable ? (canGet ? Color.white : Color.gray) : Color.white;
        TextRewardAmount.color = isEnable ? (canGet ? Color.white : Color.gray) : Color.white;
    }
}
