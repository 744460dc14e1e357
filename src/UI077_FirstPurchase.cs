/*
 * Fills the first-purchase offer screen from PurchaseSys.FirstpurchaseData each time it is shown
 * or refreshed. SetUIData loads the images, rebuilds PurchaseSys.RewardInfoList from each offer's
 * prize id, then lays out one prize unit per offer, reading that list by the same index;
 * SetRewardData must therefore run before SetPrizeAy. Each unit's buy button sends an activity
 * update, then opens the cash-flow selection for the offer's Idx only while PurchaseActFlag is
 * set. Reward icons open a warrior or item hint.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Debug = UnityEngine.Debug;
using System.Security.Cryptography;
using MyIails;

public class UI077_FirstPurchase : BaseUGUI
{

    // UI
    [Serializable]
    struct sPrizeUnit
    {
        public GameObject Self;

        public Button Btn;

        public Text BtnName;

        public Text Info;

        public sItemIcon[] PrizeIconAy;

        //混合選取選項
        public GameObject[] ComplexSelectAy;

        public sPrizeUnit(bool FLag)
        {
            Self = null;

            Btn = null;

            BtnName = null;

            Info = null;

            PrizeIconAy = null;

            ComplexSelectAy = null;
        }
    }

    [Serializable]
    struct sFirstPurchaseUI
    {
        public Text Title;

        public Text CharacterName;

        public RawImage SpotLightBGImage, CharacterImage;

        public RawImage BGImage;

        public GameObject CharacterGroup;

        public GameObject HintGroup;


        public GameObject[] StartGradeAy;

        public sPrizeUnit[] PrizeUnitAy;

        public sFirstPurchaseUI(bool Flag)
        {
            Title = null;

            CharacterName = null;

            SpotLightBGImage = null;

            CharacterImage = null;

            BGImage = null;

            CharacterGroup = null;

            HintGroup = null;

            StartGradeAy = null;

            PrizeUnitAy = null;
        }
    }

    [SerializeField]
    private sFirstPurchaseUI mFirstPurchaseUI = new sFirstPurchaseUI();

    private sItemType mItemType;

    private void SetUIData()
    {
        // Every later step reads this same FirstpurchaseData, so PurchaseSys must have initialised
        // it first, as OnShow does.
        PurchaseSys.sFirstPurchaseData mData = Singleton<PurchaseSys>.Inst.FirstpurchaseData;

        // .. icon
        TextureManager.Load(mData.RawImageName, mFirstPurchaseUI.CharacterImage);

        // .. spotlight bg
        TextureManager.Load("T_002", mFirstPurchaseUI.SpotLightBGImage);

        // .. bg
        TextureManager.Load("T_015", mFirstPurchaseUI.BGImage);

        // .. 獎勵
        SetRewardData(mData.FirstPurchaseAy);

        // .. 角色選擇
        mFirstPurchaseUI.CharacterGroup.SetActive(mData.RawImageName != "T_008");

        // .. 標題
        mFirstPurchaseUI.Title.text = mData.Title;

        // .. 名稱
        mFirstPurchaseUI.CharacterName.text = GText.Get(Singleton<GData>.Inst.GetWarriorData(mData.WarriorIdx).Name);

        // The warrior's rarity sets the name colour here and the number of grade icons in
        // SetStartGrade.
        mFirstPurchaseUI.CharacterName.color = Singleton<GData>.Inst.GetWarriorData(mData.WarriorIdx).Rarity.GetWarColorLv();

        // .. 賣法
        SetPrizeAy(mData);

        // .. 開始的等級
        SetStartGrade(Singleton<GData>.Inst.GetWarriorData(mData.WarriorIdx).Rarity);

        // The hint group is shown only while IsFirstPurchase is true.
        mFirstPurchaseUI.HintGroup.SetActive(Singleton<PurchaseSys>.Inst.IsFirstPurchase);
    }

    /// <summary>
    /// The shared list is cleared first, so repeated refreshes do not add to earlier results;
    /// afterwards entry i holds the unsorted reward data for offer i.
    /// </summary>
    private void SetRewardData(PurchaseSys.sFirstPurchase[] FirstPurchaseAy)
    {

        Singleton<PurchaseSys>.Inst.RewardInfoList.Clear();

        for (int i = 0; i < FirstPurchaseAy.Length; i++)
        {
            sPrizeReward[] _sPrizeReward = Singleton<GData>.Inst.GetPrize(FirstPurchaseAy[i].PrizeID).Reward;

            Singleton<PurchaseSys>.Inst.RewardInfoList.Add(ItemIconManager.GetRewardDataNoSort(_sPrizeReward));
        }
    }

    /// <summary>
    /// Hides every grade icon, then shows raity + 1 of them from the start, so rarity 0 shows one
    /// and rarity 2 shows three. StartGradeAy needs at least raity + 1 entries.
    /// </summary>
    private void SetStartGrade( byte raity )
    {
        for (int i = 0; i < mFirstPurchaseUI.StartGradeAy.Length; i++)
        {
            mFirstPurchaseUI.StartGradeAy[i].SetActive(false);
        }


        // +1 歸零為基礎
        raity += 1;

        for (int i = 0; i < raity; i++)
        {
            mFirstPurchaseUI.StartGradeAy[i].SetActive(true);
        }
    }

    /// <summary>
    /// All slots are hidden first, so slots beyond the offer count stay off. PrizeUnitAy needs at
    /// least as many entries as FirstPurchaseAy.
    /// </summary>
    private void SetPrizeAy(PurchaseSys.sFirstPurchaseData data)
    {
        for (int i = 0; i < mFirstPurchaseUI.PrizeUnitAy.Length; i++)
        {
            mFirstPurchaseUI.PrizeUnitAy[i].Self.SetActive(false);
        }

        // .. 前方先關掉

        // .. 開啟相關的禮包組合
        for (int i = 0; i < data.FirstPurchaseAy.Length; i++)
        {
            // .. actionve
            mFirstPurchaseUI.PrizeUnitAy[i].Self.SetActive(true);

            // .. 敘述文
            mFirstPurchaseUI.PrizeUnitAy[i].Info.text = (data.FirstPurchaseAy[i].Info);

            // .. 按鈕
            SetBuyBtn(ref mFirstPurchaseUI.PrizeUnitAy[i].Btn, data.FirstPurchaseAy[i].Idx);

            // .. 獎勵
            SetPrizeIcon(ref mFirstPurchaseUI.PrizeUnitAy[i].PrizeIconAy, Singleton<PurchaseSys>.Inst.RewardInfoList[i]);

            for (int j = 0; j < mFirstPurchaseUI.PrizeUnitAy[i].ComplexSelectAy.Length; j++)
            {
                // Marker j tests the bit worth 2 to the power j in ComplexSelect: j 0 checks value
                // 1 and j 2 checks value 4. The marker is shown only when that bit is set.
                if ( data.FirstPurchaseAy[i].ComplexSelect.Have( Math.Pow(2, j).ToInt().ToEnum<eComplexSelect>() ) )
                {
                    mFirstPurchaseUI.PrizeUnitAy[i].ComplexSelectAy[j].SetActive(true);
                }
                else
                {
                    mFirstPurchaseUI.PrizeUnitAy[i].ComplexSelectAy[j].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The listener captures Idx, so each slot's button opens the cash-flow selection for its own
    /// offer.
    /// </summary>
    private void SetBuyBtn(ref Button btn, ushort Idx)
    {
        btn.onClick.RemoveAllListeners();

        btn.onClick.AddListener( ()=>
        {
            // PurchaseActFlag is read right after the update request is sent. GetFirstPurchaseData
            // changes it only when a reply reports success; otherwise the value already held
            // decides.
            InitActData();
            if (Singleton<PurchaseSys>.Inst.PurchaseActFlag)
            {
                Singleton<CashFlowSelectSys>.Inst.OpenUI(Idx);
            }
            else
            {
                Singleton<GMessage>.Inst.ShowMessage(EMessageType.Default, GText.Get(38258));
            }
            
        });
    }

    private void InitActData()
    {
        Singleton<ActiveSys>.Inst.Send_UpdateActive(Singleton<PurchaseSys>.Inst.ActID, GetFirstPurchaseData);
    }

    private void GetFirstPurchaseData(bool success, ActivePackage activePackage)
    {
        if (success)
        {
            Singleton<PurchaseSys>.Inst.PurchaseActFlag = activePackage.CanPlay();
            D.log("GetFirstPurchaseData : " + Singleton<PurchaseSys>.Inst.PurchaseActFlag);
        }
    }

    /// <summary>
    /// Fills icon slots from rewardInfo by position. A slot with an entry at its index shows that
    /// reward and gets a click handler, and slots past the end are closed. mRewardInfo is reused as
    /// the target of CheckIndex.
    /// </summary>
    private void SetPrizeIcon(ref sItemIcon[] prizeIconAy, RewardSys.sRewardInfo[] rewardInfo)
    {
        RewardSys.sRewardInfo mRewardInfo = new RewardSys.sRewardInfo();
   
        for (int i = 0; i < prizeIconAy.Length; i++)
        {
            if (rewardInfo.CheckIndex(i, ref mRewardInfo))
            {
                ItemIconManager.ProcessReward( ref prizeIconAy[i], mRewardInfo, false);

                SetIconBtnClick(ref prizeIconAy[i].Button, mRewardInfo);
            }
            else
            {
                ItemIconManager.ProcessClose(ref prizeIconAy[i]);
            }
        }
    }

    private void SetIconBtnClick(ref Button Btn, RewardSys.sRewardInfo rewardInfo)
    {
        // .. 按鈕，看提示
        Btn.onClick.RemoveAllListeners();

        // The handler captures this rewardInfo copy, so each icon opens the hint for its own
        // reward: warriors open the simple role view by ID, and other rewards open the item hint.
        Btn.onClick.AddListener(()=>
        {
            if (rewardInfo.IsWarrior)
            {
                // .. 看角色簡易UI
                Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(rewardInfo.ID);
            }
            else
            {
                GFunction.ItemHint(rewardInfo.ID);
            }
        });
    }

    // ===============================================

    public void RefreshUI()
    {
        SetUIData();
    }

    public void CloseUI()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    public void OtherPurchase()
    {
        Singleton<PurchaseSys>.Inst.OpenPurchase(PurchaseSys.eOpenKind.NextPage);
    }

    public void WarriorSimpleView()
    {
        Singleton<WarriorSys>.Inst.OpenSimpleRoleUI(Singleton<PurchaseSys>.Inst.FirstpurchaseData.WarriorIdx);
    }

    // ----------------------------------------------------------------

    protected override void OnShow(bool isShow)
    {
        // PurchaseSys data is initialised before SetUIData reads FirstpurchaseData.
        if (isShow)
        {
            //檢查有无活动
            Singleton<PurchaseSys>.Inst.InitData();

            SetUIData();
        }


    }

    public override string ResName
    {
        get
        {
            return base.name;
        }
    }
}
