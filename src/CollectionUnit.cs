/*
 * Fills one row of a collection list from CollectionSys data. UpdateUnit reads entry count; an
 * entry whose Idx is 0 hides the row. Otherwise the row shows the first reward of the entry's
 * prize, the collected item's title, message and bag count, and the state of its claim. The claim
 * button is rebuilt on every update to request a VIP upgrade, claim the prize or navigate to where
 * the item can be found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

public class CollectionUnit : UIBehaviour, IUnitSetup
{
    [System.Serializable]
    public struct CollectionItem
    {
        public sItemIcon Item;

        public Text Title;

        public Text Msg;

        public Text Ing;

        public Text BagNum;

        public Text GetBtnText;

        public Button GetBtn;

        public GameObject GetMark;

        public GameObject Self;
    }

    /// <summary>
    /// True once the player's flag for this entry is set, meaning the reward was already claimed.
    /// It hides the claim button and progress text and shows the claimed mark.
    /// </summary>
    private bool            mIsGet = false;

    private sItemType       mTempItem = new sItemType();

    private sPrizeType      mPrize = new sPrizeType();

    private sCollection     mTempData = new sCollection();

    [SerializeField]
    public CollectionItem mItem = new CollectionItem();

    public GameObject Unit
    {
        get { return this.gameObject; }
    }

    public void UpdateUnit(int count)
    {
        mTempData = Singleton<CollectionSys>.Inst.GetInfo(count);
        if (mTempData.Idx != 0)
        {
            mIsGet = (Singleton<GPlayerData>.Inst.CheckFlagAy(mTempData.GetFlag));

            mPrize = Singleton<GData>.Inst.GetPrize(mTempData.Prize);
            // Only Reward[0] of the prize is shown, so a prize with several rewards shows just its
            // first.
            mTempItem = Singleton<GData>.Inst.GetItemType(mPrize.Reward[0].ItemID);
            ItemIconManager.ProcessNormal(ref mItem.Item, mTempItem, mPrize.Reward[0].Num, false);
            // The icon's quantity text is cleared after ProcessNormal, so no count appears on the
            // reward icon.
            mItem.Item.Num.text = string.Empty;
            mItem.Self.SetActive(true);

            mTempItem = Singleton<GData>.Inst.GetItemType(mTempData.ItemNo);
            mItem.Title.text = GText.Get(mTempItem.Name);
            mItem.Msg.text = GText.Get(mTempData.Msg);
            ushort Num = GFunction.GetBagItemTotalNum(mTempData.ItemNo);
            // Players under the entry's VIP limit see no bag count. Everyone else sees Num
            // formatted into text 20139.
            mItem.BagNum.text = Singleton<GPlayerData>.Inst.VipLv < mTempData.VIPLimet ? string.Empty : string.Format(GText.Get(20139), Num);

            mItem.GetMark.SetActive(mIsGet);
            mItem.GetBtn.gameObject.SetActive(!mIsGet);
            mItem.Ing.gameObject.SetActive(!mIsGet);

            // Copied into a local so the hint listener keeps this row's item ID even if mPrize is
            // replaced by a later update of the reused row.
            ushort GetItemID = mPrize.Reward[0].ItemID;
            // Listeners are cleared before adding, because rows are reused and each update would
            // otherwise stack another handler.
            mItem.Item.Button.onClick.RemoveAllListeners();
            mItem.Item.Button.onClick.AddListener(() =>
            {
                GFunction.ItemHint(GetItemID);
            });

            if (!mIsGet)
            {
                // The index is captured in a local so each closure keeps the entry index this row
                // was built for.
                int showIdx = count;
                mItem.GetBtn.onClick.RemoveAllListeners();
                // The VIP check comes first, so a player under the limit gets the VIP button even
                // if they already hold enough items.
                if (Singleton<GPlayerData>.Inst.VipLv < mTempData.VIPLimet)
                {
                    mItem.GetBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but01");
                    mItem.GetBtnText.text = GText.Get(21686);
                    mItem.GetBtn.onClick.AddListener(() =>
                    {
                        Singleton<CollectionSys>.Inst.Click_GetVIP(showIdx);
                    });
                }
                else
                {
                    mItem.GetBtn.image.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but02");
                    // The bag count is compared against ItemNum. For example, holding 5 with
                    // ItemNum 5 enables the claim, while 4 falls to the navigation or
                    // hidden-button cases.
                    if (GFunction.GetBagItemTotalNum(mTempData.ItemNo) >= mTempData.ItemNum)
                    {
                        mItem.GetBtnText.text = GText.Get(21414);
                        mItem.GetBtn.onClick.AddListener(() =>
                        {
                            Singleton<CollectionSys>.Inst.Click_GetPrize(showIdx);
                        });
                    }
                    else if (mTempData.MoveIdx != 0)
                    {
                        mItem.GetBtnText.text = GText.Get(20004);
                        mItem.GetBtn.onClick.AddListener(() =>
                        {
                            Singleton<CollectionSys>.Inst.Click_MoveToTarget(showIdx);
                            // After asking CollectionSys to move to the target, the current UI
                            // page is closed back to the previous one.
                            MonoSingleton<UGUIManager>.Inst.LastPage();
                        });
                    }
                    else
                    {
                        // With no item shortfall route (MoveIdx 0), the button is hidden while the
                        // progress text stays visible.
                        mItem.GetBtn.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            mItem.Self.SetActive(false);
        }
    }
}
