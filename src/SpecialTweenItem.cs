/*
 * Holds a tween item together with a UI page number and its parameters, and opens that page on
 * request.
 */
using System;

public class SpecialTweenItem
{
    private sTweenedItem mTweendata;
    private int mUInum;
    private int[] mUIParamAy;

    public SpecialTweenItem(sTweenedItem item, int uinum, int[] uiparam)
    {
        mTweendata = new sTweenedItem(item);
        mUInum = uinum;
        if (uiparam != null)
        {
            mUIParamAy = new int[uiparam.Length];
            // The parameters go into a fresh array, so later edits to the caller's array do not
            // reach it.
            Array.Copy(uiparam, mUIParamAy, mUIParamAy.Length);
        }
    }

    public sTweenedItem TweenData
    {
        get { return mTweendata; }
    }

    public int UInum
    {
        get { return mUInum; }
    }

    public int[] UIParamAy
    {
        get { return mUIParamAy; }
    }

    public void OpenUI()
    {
        if (mUInum != 0 && mUIParamAy != null)
        {
            MonoSingleton<UGUIManager>.Inst.NextPage(mUInum, mUIParamAy);
        }
    }
}
