/*
 * Recycles a fixed pool of copies of one template cell inside a ScrollRect's content, so a list of
 * any length scrolls with only mInstantateItemCount cells alive. Init builds the pool once. After
 * that, each UpdateUnit call compares the content offset with mDiffPreFramePosition and moves
 * cells from one end of mItemList to the other, raising onUpdateItem with the data index each cell
 * now shows. The jump, expand and reset methods move the content or change the controller's max,
 * then rebind through UpdateUnit or the controller. InsertUnit and RemoveUnit animate cells with
 * DOTween under mIsLock, which stops UpdateUnit until the animation ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Infinite scroll rect 的擴充功能,載入一定數目的格子,重複再利用來製造出無限功能
/// 請將此script 附著到 scroll rect 的 content 物件
/// </summary>
public class InfiniteScrollSys : UIBehaviour
{
    /// <summary>
    /// 因為 infinite scroll需要與 format 的結果耦合,需要另外提供一個介面
    /// 在需要作與 scroll 相關的計算時,可以使用這個介面來作處理
    /// </summary>

    [Serializable]
    public class OnUnitPositionChange : UnityEvent<int, GameObject> { }

    /// <summary>
    /// 處理 scroll 物件的資料結構
    /// </summary>
    public enum Direction : int
    {
        Vertical,
        Horizontal
    }
    public Direction mDirection;

    /// <summary>
    /// 取出 scroll rect 物件
    /// </summary>
    public ScrollRect ScrollRect { get { return mScrollRect; } }

    /// <summary>
    /// Offset, in the same sign as AnchoredPosition, that recycled cells already cover. UpdateUnit
    /// steps it by one ItemScale for each cell it moves, which keeps AnchoredPosition minus this
    /// value between -2 ItemScale and 0.
    /// </summary>
    protected float mDiffPreFramePosition;
    /// <summary>
    /// 取得位置資料
    /// </summary>
    private float AnchoredPosition
    {
        get
        {
            // Negates y for vertical lists, so in both directions the value drops below zero as
            // the user scrolls toward later items.
            return mDirection == Direction.Vertical ? -mRectTransform.anchoredPosition.y : mRectTransform.anchoredPosition.x;
        }
    }
    /// <summary>
    /// 目前排在第幾個,通常用來當作 ID 用
    /// </summary>
    protected int mCurrentItemNo;

    /// <summary>
    /// When set, the template's own anchored position is added as an offset to each cell position
    /// this class computes.
    /// </summary>
    public bool ReferItemBaseAP;

    private RectTransform mItemBase;
    private RectTransform mRectTransform;
    private UnityEngine.UI.ScrollRect mScrollRect;
    private InfiniteController mInfiniteController;

    /// <summary>
    /// 只會產生固定格子,將此固定格子做重複使用
    /// </summary>
    [Range(0, 30)]
    [SerializeField]
    private int mInstantateItemCount = 6;
    /// <summary>
    /// Live cells in on-screen order. Index 0 shows data index mCurrentItemNo and index k shows
    /// mCurrentItemNo + k; UpdateUnit and RefreshData depend on this order.
    /// </summary>
    [NonSerialized]
    /// <summary>
    /// 實質上產生出來的東西
    /// </summary>
    public List<RectTransform> mItemList = new List<RectTransform>();

    /// <summary>
    /// Raised with a data index and the cell object whenever a cell must show new data.
    /// </summary>
    public OnUnitPositionChange onUpdateItem = new OnUnitPositionChange();

    /// <summary>
    /// 這個值最好可以整除
    /// </summary>
    private Vector2 mVect2 = new Vector2();
    private RectTransform mItem;
    private int mItemListLastCount;

    /// <summary>
    /// 圓形化
    /// </summary>
    public bool IsCircular;
    /// <summary>
    /// CircularRatio scales how far a cell is pushed sideways per unit of distance from the peak.
    /// CircularPeak is counted in cells from the current scroll start.
    /// </summary>
    public float CircularRatio = 1f;
    public int CircularPeak;

    private Sequence mSeq;
    private float mPosition;
    /// <summary>
    /// The direction comes from the parent ScrollRect's horizontal flag and overwrites any
    /// inspector value of mDirection. The template is the Unit of the first IUnitSetup found on
    /// this object or its children.
    /// </summary>
    protected override void Awake()
    {
        mScrollRect = GetComponentInParent<UnityEngine.UI.ScrollRect>();
        mRectTransform = GetComponent<RectTransform>();
        mItemBase = GetComponentInChildren<IUnitSetup>().Unit.GetComponent<RectTransform>();
        mInfiniteController = GetComponent<IInfiniteScrollSetup>().Unit.GetComponent<InfiniteController>();
        mDirection = mScrollRect.horizontal ? Direction.Horizontal : Direction.Vertical;
    }
    #region 自動對齊運算區
    private float mLastAnchoredPosition;
    /// <summary>
    /// 是否強制對齊,自動拉回定位
    /// </summary>
    public bool IsAlign;
    /// <summary>
    /// 對齊速度
    /// </summary>
    public float AlignSpeed = 0.01f;

    /// <summary>
    /// Snaps only after a drag has begun (mIsListen) and the pointer is up. When the content moved
    /// less than 1% of a cell since the last frame, the scroll counts as settled and AlignToCenter
    /// runs; that clears mIsListen, so the snap happens once per drag.
    /// </summary>
    private void Update()
    {
        if (mIsListen && IsAlign)
        {
            if (mIsPointerDown)
                return;
            if (Math.Abs(AnchoredPosition - mLastAnchoredPosition) < mItemScale / 100f)
            {
                //自動最佳化contain坐落於整數位，產生超過特定範圍
                AlignToCenter();
            }
            else
            {
                mLastAnchoredPosition = AnchoredPosition;
            }
        }
    }
    #endregion

    #region Public 變數區

    private bool mIsInit;
    /// <summary>
    /// 是否使用自行更新Ui
    /// </summary>
    private bool mIsUpdateData;
    /// <summary>
    /// 使用於插入/移除動畫,這期間會暫停服務
    /// </summary>
    private bool mIsLock;
    public bool IsLock { get { return mIsLock; } }

    private bool mIsPointerDown;
    /// <summary>
    /// Cached cell size along the scroll axis, where -1 means not read yet. AlignToCenter and
    /// Update use the field directly, so ItemScale must have been read first, which UnitCreate
    /// does.
    /// </summary>
    private float mItemScale = -1;
    public float ItemScale {
        get
        {
            if (mItemBase != null && mItemScale == -1)
                mItemScale = mDirection == Direction.Vertical ? mItemBase.sizeDelta.y : mItemBase.sizeDelta.x;
            return mItemScale;
        }
    }
    private bool mIsListen;
    #endregion

    /// <summary>
    /// Builds the pool only on the first call; later calls do nothing.
    /// </summary>
    public void Init()
    {
        if (!mIsInit)
            UnitCreate();

    }


    /// <summary>
    /// 建立初始單位
    /// </summary>
    private void UnitCreate()
    {
        // Makes the ScrollRect scroll only along mDirection with this object as content and hides
        // the template. It then lays out copies named 0, 1, 2… one ItemScale apart; with size 100
        // on a vertical list they sit at y 0, -100, -200.
        mIsInit = true;
        UnityEngine.UI.ScrollRect tRect = GetComponentInParent<UnityEngine.UI.ScrollRect>();
        tRect.horizontal = mDirection == Direction.Horizontal;
        tRect.vertical = mDirection == Direction.Vertical;
        tRect.content = mRectTransform;
        mItemBase.gameObject.SetActive(false);

        for (int i = 0; i < mInstantateItemCount; ++i)
        {
            RectTransform tInstance = UnityEngine.Object.Instantiate(mItemBase);
            tInstance.SetParent(transform, false);
            tInstance.name = i.ToString();
            tInstance.anchoredPosition = mDirection == Direction.Vertical ? new Vector2(0, -ItemScale * i) : new Vector2(ItemScale * i, 0);
            if (ReferItemBaseAP)
                tInstance.anchoredPosition += mItemBase.anchoredPosition;
            mItemList.Add(tInstance);
            tInstance.gameObject.SetActive(true);
        }

        // Alignment needs drag events, so a ScrollController is added to the ScrollRect. Beginning
        // a drag stops any running snap tween and arms the snap; ending it lets Update watch for
        // the scroll to settle.
        if (IsAlign)
        {
            var controller = tRect.gameObject.AddComponent<ScrollController>();
            if (controller == null)
                return;
            controller.EndDragEvent = () => { mIsPointerDown = false; };
            controller.BeginDragEvent = () =>
            {
                mIsPointerDown = true;
                mIsListen = true;
                ClearSequence();
            };
        }
    }

    /// <summary>
    /// 更新Ui
    /// </summary>
    public void UpdateUnit()
    {
        // Does nothing while inactive or while an insert or remove animation holds the lock.
        if (!isActiveAndEnabled)
            return;
        if (IsLock)
            return;

        //往上捲
        while ((AnchoredPosition - mDiffPreFramePosition) < -ItemScale * 2)
        {
            // Scrolling forward moves the first cell past the last. Example with ItemScale 100, 6
            // cells, offset 0 and item number 0: AnchoredPosition -250 gives -250 < -200, so the
            // offset becomes -100 and the cell goes to 600 (y -600). It is bound to data index 6,
            // the item number becomes 1, and -150 then ends the loop.
            mDiffPreFramePosition -= ItemScale;
            mItem = mItemList[0];
            mItemList.RemoveAt(0);
            mItemList.Add(mItem);
            mPosition = ItemScale * mInstantateItemCount + ItemScale * mCurrentItemNo;
            if (mDirection == Direction.Vertical)
                mVect2.Set(0, -mPosition);
            else
                mVect2.Set(mPosition, 0);
            mItem.anchoredPosition = mVect2;
            if (ReferItemBaseAP)
                mItem.anchoredPosition += mItemBase.anchoredPosition;
            if (mIsUpdateData)
                onUpdateItem.Invoke(mCurrentItemNo + mInstantateItemCount, mItem.gameObject);
            ++mCurrentItemNo;
        }

        // Scrolling back moves the last cell to the front and binds it to the item number just
        // below. Continuing the example, returning to 0 gives 0 - (-100) > 0, so the offset goes
        // back to 0 and the cell returns to 0 with data index 0.
        mItemListLastCount = (mInstantateItemCount - 1);
        //往下捲
        while ((AnchoredPosition - mDiffPreFramePosition) > 0)
        {
            mDiffPreFramePosition += ItemScale;
            mItem = mItemList[mItemListLastCount];
            mItemList.RemoveAt(mItemListLastCount);
            mItemList.Insert(0, mItem);
            --mCurrentItemNo;
            mPosition = ItemScale * mCurrentItemNo;
            if (mDirection == Direction.Vertical)
                mVect2.Set(0, -mPosition);
            else
                mVect2.Set(mPosition, 0);
            mItem.anchoredPosition = mVect2;
            if (ReferItemBaseAP)
                mItem.anchoredPosition += mItemBase.anchoredPosition;
            if (mIsUpdateData)
                onUpdateItem.Invoke(mCurrentItemNo, mItem.gameObject);
        }

        // The first call after init, and the call made by MoveToSomeOneForOneUnit, move cells
        // without raising onUpdateItem; from here on, later calls raise it.
        mIsUpdateData = true;
        // Pushes each cell across the scroll axis by the absolute scaled distance between its
        // position and the peak, so the cells form a V around that point. For example, with ratio
        // 0.5, peak 0 and a vertical cell 200 units away, the cell moves 100 to the side.
        if (IsCircular)//畫圓形
            for (int i = 0; i < mItemList.Count; ++i)
            {
                float tDistance = CircularRatio;
                if (mDirection == Direction.Vertical)
                {
                    tDistance *= mItemList[i].anchoredPosition.y - AnchoredPosition + CircularPeak * ItemScale;
                    mItemList[i].anchoredPosition = new Vector2(Math.Abs(tDistance), mItemList[i].anchoredPosition.y);
                }
                else
                {
                    tDistance *= mItemList[i].anchoredPosition.x + AnchoredPosition - CircularPeak * ItemScale;
                    mItemList[i].anchoredPosition = new Vector2(mItemList[i].anchoredPosition.x, Math.Abs(tDistance));
                }
            }


    }
    /// <summary>
    /// 當前的序號
    /// </summary>
    /// <returns></returns>
    public int NowItemNo()
    {
        // Counts the half-cells scrolled and then halves that count, rounding down. For example,
        // ItemScale 100 and AnchoredPosition -250 give floor(-5) = -5, which is 5 half-cells; 5 is
        // odd, so the result is item 2.
        int num = Mathf.Abs(Mathf.FloorToInt(AnchoredPosition / (ItemScale * 0.5f)));
        if (num % 2 == 0)
            return num / 2;
        else
            return (num - 1) / 2;
    }
    /// <summary>
    /// 自動回到中心點
    /// </summary>
    public void AlignToCenter()
    {
        // When the content is pulled more than half a cell before the start, this only stops
        // listening. Otherwise diff is the offset's remainder in cells, keeping the offset's sign,
        // and a remainder over half a cell becomes the distance to the next cell. With size 100,
        // -230 gives diff -30 and the content moves back to -200, while -270 gives 30 and it moves
        // on to -300. The tween lasts |diff| × AlignSpeed, 0.3 s here.
        ClearSequence();
        mIsListen = false;
        if (AnchoredPosition > mItemScale * 0.5f)
        {
            return;
        }
        mScrollRect.StopMovement();
        var diff = AnchoredPosition % mItemScale;
        if (Math.Abs(diff) > mItemScale * 0.5f)
            diff = mItemScale + diff;

        mSeq = DOTween.Sequence().Pause();
        if (mDirection == Direction.Vertical)
            mSeq.Append(mRectTransform.DOAnchorPos(mRectTransform.anchoredPosition + new Vector2(0, diff), Math.Abs(diff) * AlignSpeed));
        else
            mSeq.Append(mRectTransform.DOAnchorPos(mRectTransform.anchoredPosition + new Vector2(-diff, 0), Math.Abs(diff) * AlignSpeed));
        mSeq.Play();
    }
    /// <summary>
    /// 回到第一項
    /// </summary>
    public void ResetPage()
    {
        // Returns the content to the start and lets UpdateUnit bring the cells back to data index
        // 0. It then tells the controller to finish its setup.
        if (!mScrollRect.gameObject.activeSelf)
        {
            D.error("GameObject Active Is False");
            return;
        }

        mScrollRect.StopMovement();
        mRectTransform.anchoredPosition = new Vector3(0, 0, 0);
        UpdateUnit();
        //通知OnPost
        mInfiniteController.OnPostSetupItems();
    }
    /// <summary>
    /// 只有更新Ui,不重設元素位置
    /// </summary>
    public void RefreshData()
    {
        if (!mScrollRect.gameObject.activeSelf)
        {
            D.error("GameObject Active Is False");
            return;
        }

        // Rebinds every cell in list order with consecutive indices from mCurrentItemNo, without
        // moving anything.
        int index = mCurrentItemNo;
        for (int i = 0; i < mItemList.Count; ++i)
            onUpdateItem.Invoke(index++, mItemList[i].gameObject);
    }
    /// <summary>
    /// 從指定索引開始跳轉(多列)
    /// ※直行為column改變,扣除buffer格數(6格)
    /// ※橫行為row改變,扣除buffer格數(8格)
    /// </summary>
    /// <param name="rowNum">每行的Item數量</param>
    /// <param name="someOne">要跳過的起始索引</param>
    public void MoveToSomeOneForMutil(int rowNum, int someOne)
    {
        if (!mScrollRect.gameObject.activeSelf)
        {
            D.error("GameObject Active Is False");
            return;
        }

        mScrollRect.StopMovement();
        // Turns the item index into a row by integer division and clamps it to max - rowNum; an
        // index that starts a row jumps one row earlier. Example with rowNum 4: index 8 is a
        // boundary and lands on row 2, so the content moves to 1 × ItemScale.
        bool isBoundary = someOne % rowNum == 0;
        someOne = Mathf.RoundToInt(someOne / rowNum);
        if (someOne > mInfiniteController.max - rowNum)
            someOne = mInfiniteController.max - rowNum;
        else if (isBoundary && someOne > 0)
            someOne--;
        var tPos = someOne * ItemScale;
        mRectTransform.anchoredPosition = (mDirection == Direction.Vertical ? new Vector3(0, tPos, 0) : new Vector3(-tPos, 0, 0));
        UpdateUnit();
    }
    /// <summary>
    /// 從指定索引開始跳轉(單列)
    /// </summary>
    /// <param name="someOne">要跳過的起始索引</param>
    public void MoveToSomeOneForOneUnit(int someOne)
    {
        if (!mScrollRect.gameObject.activeSelf)
        {
            D.error("GameObject Active Is False");
            return;
        }
        mScrollRect.StopMovement();
        var tPos = someOne * ItemScale;

        mRectTransform.anchoredPosition = (mDirection == Direction.Vertical ? new Vector3(0, tPos, 0) : new Vector3(-tPos, 0, 0));

        // Suppresses onUpdateItem during the recycle that follows the jump.
        mIsUpdateData = false;
        UpdateUnit();
    }
    /// <summary>
    /// 從指定索引開始跳轉(當用戶下滑到底再動作,類似於緩慢模式,不會打斷動作,此模式限單列)
    /// </summary>
    /// <param name="someOne"></param>
    public void MoveToSomeOneForOneUnitByDoTween(int someOne)
    {
        if (!mScrollRect.gameObject.activeSelf)
        {
            D.error("GameObject Active Is False");
            return;
        }
        mScrollRect.StopMovement();
        var tPos = (mDirection == Direction.Vertical ? new Vector3(0, someOne * ItemScale) : new Vector3(-someOne * ItemScale, 0));
        // The tween takes 0.1 s per whole cell between the current and target offsets; from 500 to
        // 200 with ItemScale 100 that is 0.3 s. No UpdateUnit call is made here.
        float tDistance = mDirection == Direction.Vertical ? Math.Abs(mRectTransform.anchoredPosition.y) - Math.Abs(tPos.y) : Math.Abs(mRectTransform.anchoredPosition.x) - Math.Abs(tPos.x);
        tDistance = Math.Abs((int)(tDistance / mItemScale)) * 0.1f;
        mRectTransform.DOAnchorPos(tPos, tDistance);
    }
    /// <summary>
    /// 重設指定目標的內容物並展開(多列，但只限扣除buffer格數，舊版為"便利格式參數生成無限捲動系統")
    /// </summary>
    /// <param name="RowNum">目前行數</param>
    /// <param name="Num">目前有的數量</param>
    public void OneRowMuitItemExpand(int RowNum, int Num)
    {
        if (!mScrollRect.gameObject.activeSelf)
        {
            D.error("GameObject Active Is False");
            return;
        }
        if (RowNum < 0 || Num < 0)
            return;
        // Rows needed are Num divided by RowNum, rounded up; 10 items in rows of 4 give 3. A
        // negative argument returns with no change.
        var tRemainder = Num % RowNum;
        if (tRemainder != 0)
            tRemainder = Num / RowNum + 1;
        else
            tRemainder = Num / RowNum;
        //修改此格數
        mInfiniteController.max = tRemainder;
        //聲明需後置處理
        mInfiniteController.OnPostSetupItems();
    }
    /// <summary>
    /// 重設指定目標的內容物並展開(單列)
    /// </summary>
    /// <param name="expandNum">目前數量</param>
    public void CommonExpand(int expandNum)
    {
        if (!mScrollRect.gameObject.activeSelf)
        {
            D.error("GameObject Active Is False");
            return;
        }
        if (expandNum < 0)
            return;
        // Sets the controller's item count to expandNum and lets the controller rebuild; negative
        // counts are ignored.
        mInfiniteController.max = expandNum;
        mInfiniteController.OnPostSetupItems();
    }

    #region 須辨認
    /// <summary>
    /// 從指定對象那邊插入新開啟的位置(須辨認，動畫版)
    /// ※使用尺寸現成固定600 Item 最高須30
    /// </summary>
    /// <param name="go">挑出來的對象</param>
    /// <param name="num">往後插入的數量</param>
    public void InsertUnit(GameObject go, int num, TweenCallback callBack = null)
    {
        // Acts only on a cell that is in mItemList, and only when no other animation is running.
        // It grows the controller count by num, then limits num so the new cells fit in the pool
        // after the chosen one; with 6 cells, chosen index 3 and num 5, num becomes 2.
        if (mIsLock)
            return;
        var rt = go.GetComponent<RectTransform>();
        if (rt == null)
            return;
        int idx = mItemList.FindIndex(x => x == rt);
        if (idx == -1)
            return;
        mIsLock = true;
        Sequence seq = DOTween.Sequence().Pause();
        seq.OnKill(callBack);

        CommonExpand(mInfiniteController.max + num);

        //取得對象索引＆超出邊界範圍修正
        int startPoint = idx + 1;
        if (startPoint + num > mInstantateItemCount)
            num = mInstantateItemCount - startPoint;
        mInfiniteController.OnUpdateItem(idx + mCurrentItemNo, go);

        // New cells start on top of the chosen cell, one sibling below it in draw order. They take
        // the list slots right after it and are bound to the next data indices.
        for (int i = 0; i < num; i++)
        {
            RectTransform tInstance = UnityEngine.Object.Instantiate(mItemBase);
            tInstance.SetParent(transform, false);
            tInstance.name = (startPoint + i).ToString();
            tInstance.anchoredPosition = rt.anchoredPosition;
            //修正次序
            if (startPoint > 0)
                tInstance.SetSiblingIndex(rt.GetSiblingIndex() - 1);
            if (ReferItemBaseAP)
                tInstance.anchoredPosition += mItemBase.anchoredPosition;

            mItemList.Insert(startPoint + i, tInstance);
            tInstance.gameObject.SetActive(true);
            mInfiniteController.OnUpdateItem(startPoint + i + mCurrentItemNo, tInstance.gameObject);
        }

        // New cells slide out to their own slots, (i - idx) cells past the chosen one, and the
        // cells after them slide on by num cells. All tweens play together over 0.5 s.
        for (int i = startPoint; i < mItemList.Count; i++)
        {
            if (i - startPoint < num)
            {
                mItemList[i].name = i.ToString();
                var tPos = mDirection == Direction.Vertical ? new Vector2(0, -ItemScale * (i - idx)) : new Vector2(ItemScale * (i - idx), 0);
                tPos += mItemList[i].anchoredPosition;
                if (ReferItemBaseAP)
                    tPos += mItemBase.anchoredPosition;
                seq.Join(mItemList[i].DOAnchorPos(tPos, 0.5f));
            }
            else
            {
                mItemList[i].name = i.ToString();
                var tPos = mDirection == Direction.Vertical ? new Vector2(0, -ItemScale * num) : new Vector2(ItemScale * num, 0);
                tPos += mItemList[i].anchoredPosition;
                if (ReferItemBaseAP)
                    tPos += mItemBase.anchoredPosition;
                seq.Join(mItemList[i].DOAnchorPos(tPos, 0.5f));
            }
        }
        // When the tweens finish, cells beyond the pool size are destroyed, so mItemList returns
        // to mInstantateItemCount. The lock is then released, and killing the sequence fires
        // callBack through OnKill.
        seq.AppendCallback(() =>
        {
            for (int i = mInstantateItemCount; i < mItemList.Count; i--, i++)
            {
                UnityEngine.Object.Destroy(mItemList[i].gameObject);
                mItemList.RemoveAt(i);
            }
            mIsLock = false;
            seq.Kill(false);
        });

        seq.Play();
    }
    /// <summary>
    /// 從指定對象移除＆刪除下方的格子(須辨認,動畫版)
    /// ※使用尺寸現成固定600 Item 最高須30
    /// </summary>
    /// <param name="go">挑出來的對象</param>
    /// <param name="num">往後刪除的數量</param>
    public void RemoveUnit(GameObject go, int num, TweenCallback callBack = null)
    {
        // Uses the same guards and clamp as InsertUnit, but shrinks the controller count by num.
        if (mIsLock)
            return;
        var rt = go.GetComponent<RectTransform>();
        if (rt == null)
            return;
        int idx = mItemList.FindIndex(x => x == rt);
        if (idx == -1)
            return;
        mIsLock = true;
        Sequence seq = DOTween.Sequence().Pause();
        seq.OnKill(callBack);

        CommonExpand(mInfiniteController.max - num);
        //取得對象索引＆超出邊界範圍修正
        int first = idx + 1;
        if (first + num > mInstantateItemCount)
            num = mInstantateItemCount - first;
        mInfiniteController.OnUpdateItem(idx + mCurrentItemNo, go);

        // Extra cells are first added past the last cell, one ItemScale apart, and bound to the
        // indices that will show at the tail. For example, 6 cells, item number 10 and num 2 give
        // indices 14 and 15.
        int last = mItemList.Count - 1;
        //先生成格子供動畫偷看後方,再移動刪除
        for (int i = 0; i < num; i++)
        {
            RectTransform tInstance = UnityEngine.Object.Instantiate(mItemBase);
            tInstance.SetParent(transform, false);
            tInstance.name = (first + i).ToString();
            tInstance.anchoredPosition = mItemList[last].anchoredPosition;
            tInstance.anchoredPosition += mDirection == Direction.Vertical ? new Vector2(0, -ItemScale * (i + 1)) : new Vector2(ItemScale * (i + 1), 0);
            if (ReferItemBaseAP)
                tInstance.anchoredPosition += mItemBase.anchoredPosition;
            mItemList.Add(tInstance);
            tInstance.gameObject.SetActive(true);
            mInfiniteController.OnUpdateItem(mInstantateItemCount + i + mCurrentItemNo - num, tInstance.gameObject);
        }

        // The num cells after the chosen one slide under it and are drawn below it. The rest slide
        // back by num cells to close the gap.
        for (int i = first; i < mItemList.Count; i++)
        {
            if (i - first < num)
            {
                mItemList[i].name = i.ToString();
                var tPos = rt.anchoredPosition;
                if (ReferItemBaseAP)
                    tPos += mItemBase.anchoredPosition;
                if (first > 0)
                    mItemList[i].SetSiblingIndex(rt.GetSiblingIndex() - 1);
                seq.Join(mItemList[i].DOAnchorPos(tPos, 0.5f));
            }
            else
            {
                mItemList[i].name = i.ToString();
                var tPos = mDirection == Direction.Vertical ? new Vector2(0, ItemScale * num) : new Vector2(-ItemScale * num, 0);
                tPos += mItemList[i].anchoredPosition;
                if (ReferItemBaseAP)
                    tPos += mItemBase.anchoredPosition;
                seq.Join(mItemList[i].DOAnchorPos(tPos, 0.5f));
            }
        }
        // After the tweens, the collapsed cells are destroyed, which returns the list to its
        // earlier count. RefreshData rebinds every cell, and then the lock is released.
        seq.AppendCallback(() =>
        {
            for (int i = 0; i < num; i++)
            {
                UnityEngine.Object.Destroy(mItemList[first].gameObject);
                mItemList.RemoveAt(first);
            }
            RefreshData();
            mIsLock = false;
        });
        seq.Play();
    }
    #endregion

    /// <summary>
    /// 清除Sequence
    /// </summary>
    public void ClearSequence()
    {
        // Stops the alignment tween without completing it, so a new drag is not pulled against.
        if (mSeq != null)
        {
            mSeq.Kill(false);
            mSeq = null;
        }
    }
}
