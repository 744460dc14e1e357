/*
 * Shows an officer-rank preview panel for one warrior. OnShow picks the warrior from the page
 * arguments and sets a base rank ID from its job kind and whether it is the player. It then fills
 * the totals panel and opens the tab that matches the current rank's office level. Each tab turns
 * a block of consecutive rank IDs into scroll items that SetData fills. BtnHandle and RePage share
 * mPage and startPos_RightPage with SetData, so a tab must be chosen before the list refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI024_OfficePreveiw : BaseUGUI
{
    [SerializeField]
    public InfiniteScrollSys mScrollSys;

    #region 參數
    [System.Serializable]
    public struct BtnObj
    {
        public Button Btn;
        public Image Select;
    }

    [System.Serializable]
    public struct ValueText
    {
        public Text Attr;
        public Text Value;
    }

    //頁面跳轉
    public GameObject lastPage;
    public GameObject RightPage;

    //--------------------------------

    private byte lasstPress;//上次選擇

    /// <summary>
    /// First rank ID of this warrior's category: 2 or 101 when JobKind is 0, otherwise 29 or 128,
    /// the larger value when the warrior is the player.
    /// </summary>
    private byte startPos;
    /// <summary>
    /// First rank ID of the open tab, which is startPos plus the tab offset; SetData adds the item
    /// index to it.
    /// </summary>
    private int startPos_RightPage;

    private bool isPlayer;

    /// <summary>戰士的位置ID</summary>
    byte mNowManIdx;
    #endregion

    #region UI

    public ValueText[] mValueTextAy;
    public BtnObj[] LeftBtn;

    //------------------------------
    #endregion

    #region 後台資料存取
    sSaveMan man;
    sWarriorType war;
    #endregion

    #region 其它參數
    /// <summary>
    /// One-shot flag. Only the first tab opened after OnShow scrolls to the warrior's current rank.
    /// </summary>
    bool mGuide;
    private byte mPage;
    Dictionary<int, uint> mVaule;
    #endregion




    #region 事件處理

    /// <summary>介面彈出時的初始化設定</summary>
    protected override void OnShow(int[] pageAy)
    {
        // Index 2 of the page arguments holds the warrior's position ID.
        mNowManIdx = (byte)pageAy[2];
        isPlayer = WarriorSys.Inst.IsPlayer(mNowManIdx);
        man = GPlayerData.Inst.GetWarrior(mNowManIdx);
        war = GData.Inst.GetWarriorData(man.ID);

        if (war.JobKind == 0)
        {
            #region  人
            if (isPlayer) startPos = 101;
            else startPos = 2;
            #endregion
        }
        else
        {
            #region 馬
            if (isPlayer) startPos = 128;
            else startPos = 29;
            #endregion
        }

        // UpdateValue needs startPos and man, so it must run after they are set above.
        mScrollSys.Init();
        UpdateValue();
        mGuide = true;

        #region 初始分頁判斷
        // Levels 0–3 open tab 1, 4–6 tab 2 and 7–9 tab 3. Any other level leaves every tab
        // unselected and the list not built.
        switch (GData.Inst.GetRankData(man.Officer).OfficeLevel)
        {
            case 0:
            case 1:
            case 2: //低階
            case 3:
                BtnHandle(LeftBtn[1].Btn.gameObject);
                break;
            case 4: //中階
            case 5:
            case 6:
                BtnHandle(LeftBtn[2].Btn.gameObject);
                break;
            case 7:
            case 8: //高階
            case 9:
                BtnHandle(LeftBtn[3].Btn.gameObject);
                break;
        }
        #endregion
    }

    //分頁選擇
    public void BtnHandle(GameObject btn)
    {
        // Button names carry the tab number in characters 1–2, so a name like "B02" gives page 2
        // and mPage 1.
        byte page = byte.Parse(btn.name.Substring(1, 2));
        mPage = (byte)(page - 1);
        // Every tab is reset first, so only the chosen one ends up disabled and highlighted.
        for (int i = 0; i < LeftBtn.Length; i++)
        {
            LeftBtn[i].Btn.interactable = true;
            LeftBtn[i].Select.enabled = false;
        }
        LeftBtn[mPage].Btn.interactable = false;
        LeftBtn[mPage].Select.enabled = true;
        RePage();
    }

    //轉換頁面
    void RePage()
    {
        D.log("頁面:" + mPage);
        if (mPage == 0)
        {
            lastPage.SetActive(true);
            RightPage.SetActive(false);
        }
        else
        {
            lastPage.SetActive(false);
            RightPage.SetActive(true);
            // The tabs cover rank offsets 0–5, 6–14 and 15–26, with 6, 9 and 12 items, so the
            // blocks run on from each other.
            byte count = 1;
            byte plus = 0;
            switch (mPage)
            {
                case 1:
                    count = 2;
                    plus = 0;
                    break;
                case 2:
                    count = 3;
                    plus = 6;
                    break;
                case 3:
                    count = 4;
                    plus = 15;
                    break;
            }
            startPos_RightPage = startPos + plus;
            mScrollSys.CommonExpand(count * 3);

            byte gotoX = 0;

            //mGuide 避免重刷時自動設定
            //將戰士的目前階級置中
            if (man.Officer != 1 && mGuide)
            {
                byte gd = (byte)(man.Officer - startPos);
                // Tab 1 caps the scroll target at 4, while other tabs cap it at the item count
                // minus 3. For example, with startPos 2 on tab 2 (base 8, 9 items), Officer 12
                // scrolls to 4 and Officer 16 scrolls to 6.
                if (mPage == 1)
                {//初級
                    if (gd > 4) gotoX = 4;
                    else gotoX = (byte)(man.Officer - startPos);
                }
                else
                {
                    if (man.Officer - startPos_RightPage > count * 3 - 3) gotoX = (byte)(count * 3 - 3);
                    else gotoX = (byte)(man.Officer - startPos_RightPage);
                }
                mGuide = false;
            }
            mScrollSys.MoveToSomeOneForOneUnit(gotoX);
            mScrollSys.RefreshData();
        }
    }

    //設定資料
    public void SetData(int count, ref WarriorRankUnit.SWarriorRankUnit Unit)
    {
        // count is the item index inside the tab, so the rank ID is count plus the tab base.
        sRankType rank = GData.Inst.GetRankData((ushort)(count + startPos_RightPage));
        Unit.Title.text = GFunction.GetRankLvStr(rank.OfficeLevel) + GText.Get(rank.StringNum);
        Unit.Mask.SetActive(cheackRank(rank.ID, count));

        //階級資訊Prop
        for (int i = 0; i < Unit.Prop.Length; i++)
        {
            if (rank.Prop[i].Kind == 0)
            {
                Unit.Prop[i].text = string.Empty;

            }
            else
            {
                string str = rank.Prop[i].Value.ToString();

                //37 統帥 移動速度百分比 一位小數
                if (rank.Prop[i].Kind == 37)
                    str = (System.Math.Round(((double)rank.Prop[i].Value / 10),1)).ToString() + "%";
                Unit.Prop[i].text = GFunction.ItemEffect(rank.Prop[i].Kind) + " +" + str;
            }
        }
    }

    /// <summary>
    /// Returns false, which hides the mask, only when all three conditions hold. The subtractions
    /// are done in int, so ranks above the current one give negative values and the item stays
    /// masked.
    /// </summary>
    bool cheackRank(ushort RankId, int pos)
    {
        bool ret = true;
        if (((man.Officer - startPos) >= pos) && ((man.Officer - startPos) >= 0) && ((man.Officer - RankId) >= 0))
            ret = false;
        return ret;
    }

    void UpdateValue()
    {
        // Sums, per property kind, the first three properties of every rank from the current one
        // down to startPos. Rank 1 skips this, so every row shows "0".
        mVaule = new Dictionary<int, uint>();
        // Row i of mValueTextAy shows attType[i], so the array of rows must not be longer than
        // this list.
        byte[] attType = new byte[] { 9,
        10,
        6,
        8,
        7,
        11,
        1,
        2,
        3,
        4,
        5,
        15,
        16,
        17,
        18,
        37
        };

        if (man.Officer != 1)
        {
            sRankType rank;
            uint tmp = 0;

            for (ushort i = man.Officer; i >= startPos; i--)
            {
                rank = GData.Inst.GetRankData(i);
                for (byte j = 0; j < 3; j++)
                {
                    if (rank.Prop[j].Kind != 0)
                    {
                        if (mVaule.ContainsKey(rank.Prop[j].Kind))
                        {
                            tmp = mVaule[rank.Prop[j].Kind] + rank.Prop[j].Value;
                            mVaule[rank.Prop[j].Kind] = tmp;
                        }
                        else
                        {
                            mVaule[rank.Prop[j].Kind] = (uint)rank.Prop[j].Value;
                        }
                    }
                }
            }
        }
        string str;
        for (int i = 0; i < mValueTextAy.Length; i++)
        {
            str = "0";
            mValueTextAy[i].Attr.text = GFunction.ItemEffect(attType[i]);
            mValueTextAy[i].Value.text = str;
            if (mVaule.ContainsKey(attType[i]))
            {
                if (attType[i] == 37)
                {
                    str = "+" + (System.Math.Round(((double)mVaule[attType[i]]/10),1)).ToString() + "%";
                    // Kind 37 uses its own label text instead of the effect name.
                    mValueTextAy[i].Attr.text = GText.Get(69999u);
                }
                else
                {
                    str = "+" + mVaule[attType[i]].ToString();
                }
            }
            mValueTextAy[i].Value.text = str;
        }
        // The totals are only needed during this call, so the dictionary is dropped afterwards.
        mVaule = null;
    }

    public void Close_UI()
    {
        UGUIManager.Inst.CloseUI((int)eUI_Type.UI024_OfficePreveiw, true);
    }
    #endregion

    public override string ResName { get { return "UI024"; } }
}
