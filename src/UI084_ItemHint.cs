/*
 * Hosts the item-hint popup and hands its content to one of three IItemHint handlers. OnShow reads
 * the hint kind from the first page value, stores it on ItemHintSys, and picks and initialises the
 * matching handler. The handler then calls back into SetMainInfoBG, SetBG and SetDragPanel to size
 * this view. The chosen handler is kept in UISwitch so that the close button is routed to it.
 */
using UnityEngine;
using MyIails;

public class UI084_ItemHint : BaseUGUI
{
    [SerializeField]
    public UI071_Bag.sMainInfo MainInfo;
    [SerializeField]
    RectTransform mMainInfoBG;
    [SerializeField]
    RectTransform mBG;
    [SerializeField]
    RectTransform mDragPanel;
    /// <summary>
    /// 因為UI084是分成三個類別 所以要在這設定用哪一個來CloseUI
    /// </summary>
    IItemHint UISwitch;
    /// <summary>
    /// Each handler is held in its own field and passed by ref to GFunction.GetUnit when its kind
    /// is chosen.
    /// </summary>
    ItemHintNoraml mItemHint;
    ItemHintBtnFunction mItemHintBtnFunction;
    ItemHintFragment mItemHintFragment;

    /// <summary>
    /// 此UI上的黑色背景
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="size"></param>
    public void SetMainInfoBG(Vector3 pos, Vector2 size)
    {
        mMainInfoBG.anchoredPosition3D = pos;
        mMainInfoBG.sizeDelta = size;
    }

    /// <summary>
    /// 此UI上的背景 用來控制遊戲中此UI的位置
    /// </summary>
    public void SetBG(Vector3 pos, Vector2 size)
    {
        mBG.anchoredPosition3D = pos;
        mBG.sizeDelta = size;
    }

    /// <summary>
    /// 此UI上的拖曳物
    /// </summary>
    public void SetDragPanel(Vector3 pos, Vector2 size)
    {
        mDragPanel.anchoredPosition3D = pos;
        mDragPanel.sizeDelta = size;
    }

    /// <summary>
    /// 關閉UI鈕 Button.OnClick用
    /// </summary>
    public void Close()
    {
        // This closes through whichever handler the most recent OnShow selected.
        UISwitch.CloseUI();
    }

    void SetUIKind(int[] pageAy)
    {
        // pageAy[0] must be present. It is converted to the hint kind and shared through
        // ItemHintSys.
        Singleton<ItemHintSys>.Inst.ItemHintKInd = EnumUtil.ToEnum<ItemHintSys.eItemHintKind>(pageAy[0]);

        switch (Singleton<ItemHintSys>.Inst.ItemHintKInd)
        {
            case ItemHintSys.eItemHintKind.Normal:
                UISwitch = GFunction.GetUnit<ItemHintNoraml>(ref mItemHint);
                break;
            case ItemHintSys.eItemHintKind.BtnFunction:
                UISwitch = GFunction.GetUnit<ItemHintBtnFunction>(ref mItemHintBtnFunction);
                break;
            case ItemHintSys.eItemHintKind.Fragment:
                UISwitch = GFunction.GetUnit<ItemHintFragment>(ref mItemHintFragment);
                break;
        }
        UISwitch.InitUI();
    }

    protected override void OnShow(int[] pageAy)
    {
        SetUIKind(pageAy);
    }

    public override string ResName
    {
        get
        {
            // The resource name is this object's own name.
            return name;
        }
    }
}
