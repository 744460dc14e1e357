/*
 * Builds and drives a scrolling list of cloned buttons on the content object this component sits
 * on. One InitDragSystem overload must run first: it stores the spacing, the template button and
 * the data callbacks, and it lets Update run. CreateBtn then makes one clone per data entry,
 * records the content's start position and sizes the panel. Each frame, CheckMove compares the
 * content's position with a window around mNowCenter and steps the center by one when the content
 * leaves it. UpdateItemActive then shows only the clones near the center and fills each one's data
 * the first time it is shown. UpdateBtn grows or hides clones when the data count changes, and
 * SetPosition jumps straight to an index.
 */
using UnityEngine;
using UnityEngine.UI;

using System;


public class DragSys : MonoBehaviour
{
    /// <summary>
    /// Called for one item with its data index and its clone. SetData always passes
    /// mDragItemAy[index] as the object.
    /// </summary>
    public delegate void SetDataFun(int itemIdx, GameObject obj);
    /// <summary>
    /// Called mMultiItemNum times for one data index, with the second argument running from 0 to
    /// mMultiItemNum - 1.
    /// </summary>
    public delegate void SetMultiDataFun(int dataIdx, int num);

    /// <summary>
    /// Count of live entries. Every loop over the clones stops here, even when the arrays are
    /// longer after a shrink.
    /// </summary>
    private int mDataCount;
    /// <summary>
    /// Spacing between clones along the scroll axis. It is also the size of one step of the center
    /// window.
    /// </summary>
    private float mLength;
    private bool mIsHorizon;
    private GameObject[] mDragItemAy;
    private bool[] mUpdateFlagAy;
    private SetDataFun mSetDataFun;
    private SetMultiDataFun mSetMultiDataFun;
    /// <summary>
    /// Template that every clone is instantiated from. It is switched off again after each build.
    /// </summary>
    private GameObject mOrginBtn;
    /// <summary>
    /// Content's local x or y, captured in CreateDragBtn. CheckMove and SetPosition measure from
    /// this value.
    /// </summary>
    private float mOriginTrans;
    private bool mIsInit;
    private int mItemNum;
    private int mMultiItemNum;
    /// <summary>
    /// Index the scroll window is built around. Update moves it by at most one per frame.
    /// </summary>
    private int mNowCenter;
    public enum MoveDirection
    {
        Nothing,
        Before,
        Next
    }
    MoveDirection mMoveDir;

    /// <summary>
    /// A fling that crosses several units is caught up over the following frames, because the
    /// window is checked again each frame.
    /// </summary>
    void Update()
    {
        if (!mIsInit)
        {
            return;
        }



        // The center is moved before UpdateItemActive so that the activation window uses the new
        // center. ResetCheck then clears the direction for the next frame.
        if (CheckMove())
        {
            UpdateCenter();

            UpdateItemActive();

            ResetCheck();
        }

    }

    bool CheckMove()
    {
        bool mMove = false;
        float mNowTrans = 0;
        float mCheckMin = 0;
        float mCheckMax = 0;

        if (mIsHorizon)
        {
            mNowTrans = gameObject.transform.localPosition.x;
            // Horizontal content moves left as the list advances, so passing below one unit after
            // the center means the next item is centered. Example: origin 0, length 100, center 3
            // gives a window from -400 to -200.
            mCheckMin = mOriginTrans - (mLength * (mNowCenter + 1));
            mCheckMax = mOriginTrans - (mLength * (mNowCenter - 1));

            if (mNowTrans <= mCheckMin)
            {
                mMoveDir = MoveDirection.Next;
            }
            else if (mNowTrans >= mCheckMax)
            {
                mMoveDir = MoveDirection.Before;
            }
            else
            {
                mMoveDir = MoveDirection.Nothing;
            }
        }
        else
        {
            mNowTrans = gameObject.transform.localPosition.y;
            // Vertical content moves up as the list advances. With origin 0, length 100 and center
            // 3, a y of 400 or more means Next and a y of 200 or less means Before.
            mCheckMin = mOriginTrans + (mLength * (mNowCenter + 1));
            mCheckMax = mOriginTrans + (mLength * (mNowCenter - 1));

            if (mNowTrans >= mCheckMin)
            {
                mMoveDir = MoveDirection.Next;
            }
            else if (mNowTrans <= mCheckMax)
            {
                mMoveDir = MoveDirection.Before;
            }
            else
            {
                mMoveDir = MoveDirection.Nothing;
            }
        }

        // Only Next or Before reports a move.
        if (mMoveDir != MoveDirection.Nothing)
        {
            mMove = true;
        }

        return mMove;
    }

    void ResetCheck()
    {
        mMoveDir = MoveDirection.Nothing;
    }

    void UpdateCenter()
    {
        switch (mMoveDir)
        {
            case MoveDirection.Next:
                mNowCenter++;
                break;
            case MoveDirection.Before:
                mNowCenter--;
                break;
        }
    }

    /// <summary>
    /// Shows the clones with index in [mNowCenter - 4, mNowCenter + mItemNum + 3) and hides the
    /// rest. With center 10 and mItemNum 5, indices 6 to 17 are shown. Data is filled only on a
    /// clone's first showing, guarded by mUpdateFlagAy, so later data changes need UpdateBtnInfo.
    /// </summary>
    void UpdateItemActive()
    {
        for (int i = 0; i < mDataCount; i++)
        {
            if (i >= (mNowCenter - 4) && i < (mNowCenter + mItemNum + 3))
            {
                mDragItemAy[i].SetActive(true);

                if (!mUpdateFlagAy[i])
                {
                    SetData(i, mDragItemAy[i]);
                    mUpdateFlagAy[i] = true;
                }
            }
            else
            {
                mDragItemAy[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Leaves the multi callback and mMultiItemNum as they were. mOriginTrans is set later, by
    /// CreateBtn.
    /// </summary>
    public void InitDragSystem(int unitLength, GameObject orginBtn, SetDataFun fun, bool isHorizon, byte itemNum)
    {
        mLength = unitLength;
        mSetDataFun = fun;
        mOrginBtn = orginBtn;
        mIsHorizon = isHorizon;
        mItemNum = itemNum;
        mIsInit = true;
    }

    public void InitDragSystem(int unitLength, GameObject orginBtn, SetDataFun fun1, SetMultiDataFun fun2, bool isHorizon, byte itemNum, int multiItemNum)
    {
        mLength = unitLength;
        mSetDataFun = fun1;
        mSetMultiDataFun = fun2;
        mOrginBtn = orginBtn;
        mIsHorizon = isHorizon;
        mItemNum = itemNum;
        mMultiItemNum = multiItemNum;
        mIsInit = true;
    }

    /// <summary>
    /// Replaces both arrays with fresh clones. It relies on mOrginBtn and mLength from
    /// InitDragSystem. No data callback runs here; InitData or SetPosition fills the clones.
    /// </summary>
    public GameObject[] CreateBtn(int dataCount)
    {
        mDataCount = dataCount;

        return CreateDragBtn();
    }

    /// <summary>
    /// A negative count returns null and changes nothing. Otherwise the returned array can be
    /// longer than the new count after a shrink.
    /// </summary>
    public GameObject[] UpdateBtn(int dataCount)
    {
        if (dataCount < 0)
        {
            return null;
        }

        UpdateDragBtn(dataCount);

        return mDragItemAy;
    }

    /// <summary>
    /// A count equal to mDataCount is still accepted. Horizontal example: origin 0, length 100,
    /// count 5 gives x = -500. The center is set directly instead of being stepped.
    /// </summary>
    public void SetPosition(int count)
    {
        if (count > mDataCount)
        {
            return;
        }

        float mSetValue;

        if (mIsHorizon)
        {
            mSetValue = mOriginTrans - (mLength * count);
            TransformUtil.SetLocalPositionX(gameObject.transform, mSetValue);
        }
        else
        {
            mSetValue = mOriginTrans + (mLength * count);
            TransformUtil.SetLocalPositionY(gameObject.transform, mSetValue);
        }
        mNowCenter = count;

        UpdateItemActive();

    }

    void UpdateDragBtn(int dataCount)
    {
        byte mDiff = 0;
        int dif = dataCount - mDataCount;

        if (dif < 0)
        {
            mDiff = 1; //刪減
        }
        else if (dif > 0)
        {
            mDiff = 2;  //增加
        }

        int mStartIndex = 0;
        int mEndIndex = 0;

        // When the count is unchanged, the loop below matches no case and does nothing. Going from
        // 10 to 7 gives start 7 and end 10, so clones 7 to 9 are hidden and the arrays stay at 10.
        // Going from 10 to 13 gives start 10 and end 13, so three clones are made.
        switch (mDiff)
        {
            case 0:
                mStartIndex = 0;
                mEndIndex = mDataCount;
                break;
            case 1:
                mStartIndex = dataCount;
                mEndIndex = mDataCount;
                break;
            case 2:
                mStartIndex = mDataCount;
                mEndIndex = dataCount;
                break;
        }

        // Only the scroll axis is resized, to count × mLength. The other axis keeps its current
        // size.
        float mPanelSize = mLength * (dataCount);
        RectTransform mRT = gameObject.GetComponent<RectTransform>();
        mRT.sizeDelta = mIsHorizon ? new Vector2(mPanelSize, mRT.rect.height) : new Vector2(mRT.rect.width, mPanelSize);

        Array.Resize(ref mDragItemAy, mEndIndex);

        Array.Resize(ref mUpdateFlagAy, mEndIndex);

        // Instantiate copies the active state, so the template is on during the loop and the new
        // clones come out active. It is switched off again at the end.
        mOrginBtn.SetActive(true);

        for (int i = mStartIndex; i < mEndIndex; i++)
        {
            switch (mDiff)
            {
                case 1:
                    mDragItemAy[i].SetActive(false);
                    break;

                case 2:
                    GameObject myGObj = GameObject.Instantiate(mOrginBtn);
                    myGObj.transform.SetParent(gameObject.transform);
                    myGObj.transform.localPosition = Vector3.zero;
                    if (mIsHorizon)
                    {
                        // New buttons are placed relative to the template, so a list created empty
                        // can grow.
                        TransformUtil.SetLocalPositionX(myGObj.transform, mOrginBtn.transform.localPosition.x + (mLength * i));

                    }
                    else
                    {
                        TransformUtil.SetLocalPositionY(myGObj.transform, mOrginBtn.transform.localPosition.y - (mLength * i));
                    }

                    myGObj.transform.localScale = Vector3.one;

                    // Names come out as G01, G02 and so on. Index 99 gives G100.
                    myGObj.name = string.Format("G{0:00}", i + 1);

                    mDragItemAy[i] = myGObj;

                    mUpdateFlagAy[i] = false;
                    break;
            }
        }
        // The count is stored before UpdateItemActive so that the window loop uses the new size.
        mDataCount = dataCount;

        UpdateItemActive();

        mOrginBtn.SetActive(false);

    }

    /// <summary>
    /// Assumes the parent carries a ScrollRect. It stops any inertia that is still moving the
    /// content.
    /// </summary>
    public void StopDrag()
    {
        ScrollRect mScrollRect = gameObject.transform.parent.gameObject.GetComponent<ScrollRect>();
        mScrollRect.StopMovement();
    }

    public void UpdateBtnInfo()
    {
        UpdateAllBtnInfo();
    }

    /// <summary>
    /// Sends data again for every clone that is active in the hierarchy, whatever its update flag
    /// says.
    /// </summary>
    void UpdateAllBtnInfo()
    {
        for (int i = 0; i < mDataCount; i++)
        {
            if (mDragItemAy[i].activeInHierarchy)
            {
                SetData(i, mDragItemAy[i]);
            }
        }
    }

    /// <summary>
    /// Fills indices center - 1 to center + mItemNum, clipped to [0, mDataCount). Center 0 with
    /// mItemNum 5 fills 0 to 5. Update flags are not set here, so UpdateItemActive may fill these
    /// clones again.
    /// </summary>
    public void InitData(int center)
    {
        for (int i = center - 1; i < center + mItemNum + 1; i++)
        {
            if (i < 0 || i >= mDataCount)
            {
                continue;
            }
            SetData(i, mDragItemAy[i]);
        }
    }

    /// <summary>
    /// The single-item callback runs before the multi callback. Either one is skipped when it is
    /// null.
    /// </summary>
    void SetData(int index, GameObject obj)
    {
        if (mSetDataFun != null)
        {
            mSetDataFun(index, mDragItemAy[index]);
        }

        if (mSetMultiDataFun != null)
        {
            for (int i = 0; i < mMultiItemNum; i++)
            {
                mSetMultiDataFun(index, i);
            }
        }
    }

    /// <summary>
    /// Lays buttons out from the template, spacing each one mLength to its right when mIsHorizon is
    /// set, else mLength below it.
    /// </summary>
    GameObject[] CreateDragBtn()
    {
        mDragItemAy = new GameObject[mDataCount];
        mUpdateFlagAy = new bool[mDataCount];

        // The origin is taken from wherever the content is now, so CreateBtn needs the content at
        // its starting position.
        if (mIsHorizon)
        {
            mOriginTrans = gameObject.transform.localPosition.x;
        }
        else
        {
            mOriginTrans = gameObject.transform.localPosition.y;
        }

        float mPanelSize = mLength * (mDataCount);
        RectTransform mRT = gameObject.GetComponent<RectTransform>();
        mRT.sizeDelta = mIsHorizon ? new Vector2(mPanelSize, mRT.rect.height) : new Vector2(mRT.rect.width, mPanelSize);
        for (int i = 0; i < mDragItemAy.Length; i++)
        {
            GameObject myGObj = GameObject.Instantiate(mOrginBtn);
            myGObj.transform.SetParent(gameObject.transform);
            myGObj.transform.localPosition = Vector3.zero;
            if (mIsHorizon)
            {
                TransformUtil.SetLocalPositionX(myGObj.transform, mOrginBtn.transform.localPosition.x + (mLength * i));
            }
            else
            {
                TransformUtil.SetLocalPositionY(myGObj.transform, mOrginBtn.transform.localPosition.y - (mLength * i));
            }
            myGObj.transform.localScale = Vector3.one;

            myGObj.name = string.Format("G{0:00}", i + 1);

            mDragItemAy[i] = myGObj;

            mUpdateFlagAy[i] = false;
        }

        mOrginBtn.SetActive(false);
        return mDragItemAy;
    }
}
