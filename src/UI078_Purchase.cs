/*
 * Shows the purchase screen: the two currency balances, VIP level progress and a scroll list of
 * PurchaseSys.DataCount entries laid out two per row. OnLoadComplete initialises the list and
 * applies SetHK once. Each OnShow initialises PurchaseSys data, fills the balances and icons, then
 * sizes, rewinds and refreshes the list, and RefreshUI repeats those steps. VIP figures arrive
 * through the UpdateVipData callback given to VipSys.GetVipInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using System.Security.Cryptography;

public class UI078_Purchase : BaseUGUI
{

    [SerializeField]
    private InfiniteScrollSys mScrollSys;

    [SerializeField]
    private Text mGoldMoney;

    [SerializeField]
    private Text mFakeMoney;

    //VIP
    [SerializeField]
    private Text mMemberLv, mExpandGoldMoney, mExpandMemberLv, mSliderBarText;

    [SerializeField]
    private Image mSliderFill;

    [SerializeField]
    private RectTransform mMoveObj;
    [SerializeField]

    private GameObject VIPNextInfo;


    // .. 組合圖示
    [SerializeField]
    private GameObject mComplexIcon, mMyCardIcon, mAlipayIcon;

    //港台绑定星石钻石描述
    [SerializeField]
    private GameObject mBindingGoldMoney;

    private void InitUI()
    {
        UpDateGoldMoney();

        // .. 混合圖示
        SetComplexIcon();
    }

    /// <summary>
    /// Balances are written directly, while the VIP fields change when VipSys calls UpdateVipData.
    /// </summary>
    private void UpDateGoldMoney()
    {
        Singleton<VipSys>.Inst.GetVipInfo(UpdateVipData);
        mGoldMoney.text = Singleton<GPlayerData>.Inst.GoldMoney.ToString();
        mFakeMoney.text = Singleton<GPlayerData>.Inst.FakeMoney.ToString();
    }

    private void SetComplexIcon()
    {
        mComplexIcon.SetActive(true);

        mMyCardIcon.SetActive(true);

        mAlipayIcon.SetActive(true);
    }


    /// <summary>
    /// Below level 20 it shows the gap to the next level and the fill ratio, e.g. nowexp 300 and
    /// nextexp 500 give 200 remaining and a fill of 0.6. At 20 or above the bar is full and shows
    /// maxexp twice.
    /// </summary>
    private void UpdateVipData(byte lv, uint nowexp, uint nextexp, uint maxexp)
    {
        mSliderFill.fillAmount = 0f;
        mMemberLv.text = GFunction.GetVipName(lv);
        GFunction.SetVipNameColor(lv,mMemberLv);
        if (lv < 20)
        {
            VIPNextInfo.SetActive(true);
            mExpandGoldMoney.text = (nextexp - nowexp).ToString();
            mExpandMemberLv.text = GFunction.GetVipName((byte)(lv + 1));
            GFunction.SetVipNameColor((byte)(lv + 1), mExpandMemberLv);
            mSliderBarText.text = string.Format(GText.Get(20146), nowexp, nextexp);
            // nextexp is raised from 0 to 1 only after the text is formatted, so the ratio never
            // divides by zero.
            if (nextexp == 0)
            {
                nextexp = 1;
            }
            float t1 = (float)nowexp;
            float t2 = (float)nextexp;
            mSliderFill.fillAmount = t1 / t2;
            // Places mMoveObj 10 units past the preferred width of the remaining-amount text and
            // keeps its y.
            mMoveObj.anchoredPosition = new Vector2(mExpandGoldMoney.preferredWidth + 10.0f, mMoveObj.anchoredPosition.y);
        }
        else
        {
            VIPNextInfo.SetActive(false);
            mSliderBarText.text = string.Format(GText.Get(20146), maxexp, maxexp);
            mSliderFill.fillAmount = 1f;
        }
    }
    public void OpenVIPUI()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.VipUI);
    }

    public void OpenFristPurchaseUI()
    {
        MonoSingleton<UGUIManager>.Inst.NextPage(EUINum.FirstPurchase);
    }

    public void Close()
    {
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// Same list steps as OnShow: two items per row for DataCount entries, move to the first row,
    /// then redraw.
    /// </summary>
    public void RefreshUI()
    {
        UpDateGoldMoney();

        mScrollSys.OneRowMuitItemExpand( 2, Singleton<PurchaseSys>.Inst.DataCount );

        mScrollSys.MoveToSomeOneForMutil(2,0);

        mScrollSys.RefreshData();



    }
    public void RefreshVIP()
    {
        UpDateGoldMoney();
    }
    /// <summary>
    /// Hides the second currency's parent and the binding description, and moves VIPNextInfo to a
    /// fixed anchored position.
    /// </summary>
    private void SetHK()
    {
        mFakeMoney.transform.parent.gameObject.SetActive(false);
        mBindingGoldMoney.transform.gameObject.SetActive(false);
        VIPNextInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f,-230.0f);
    }
    private void SetOtherVersion()
    {
    }

    protected override void OnLoadComplete()
    {
        mScrollSys.Init();
        SetHK();
        SetOtherVersion();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            Singleton<PurchaseSys>.Inst.InitData();

            InitUI();

            mScrollSys.OneRowMuitItemExpand(2, Singleton<PurchaseSys>.Inst.DataCount);

            mScrollSys.MoveToSomeOneForMutil(2, 0);

            mScrollSys.RefreshData();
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
