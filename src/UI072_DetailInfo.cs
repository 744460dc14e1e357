/*
 * Fills a detail panel each time it is shown, then sizes its scroll content to fit. The orb,
 * warrior info, fate warrior and item mix sections are only hidden. The equipment-set section is
 * filled from the current item's SetOfEquip, looked up through GData. Content height is computed
 * last, from whichever sections ended up active. Closing either goes back a page or closes the
 * panel, depending on how DetailInfoSys opened it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI072_DetailInfo : BaseUGUI
{

    /// <summary>
    /// Extra height added after the active sections' heights are summed.
    /// </summary>
    const float RESERVED_LENGTH = 50f;

    [SerializeField]
    public RectTransform mSrcollContent;
    [SerializeField]
    private sOrb mOrb = new sOrb();
    [SerializeField]
    private sWarriorInfo mWarriorInfo = new sWarriorInfo();
    [SerializeField]
    private sCommonObj mFateWarrior = new sCommonObj();
    [SerializeField]
    private sCommonObj mItemMix = new sCommonObj();
    [SerializeField]
    private sOneSet mOneSet = new sOneSet();


    [System.Serializable]
    public struct sCommonObj
    {
        public GameObject Self;
        public RectTransform Srcollrect;
        public Text Title;
        public sCommonUnit Unit;
    }

    /// <summary>
    /// The arrays are used in parallel: slot i is drawn with Btn[i], Name[i], Color[i] and Icon[i].
    /// </summary>
    [System.Serializable]
    public struct sCommonUnit
    {
        public Button[] Btn;
        public Text[] Name;
        public Image[] Color;
        public Image[] Icon;
    }

    [System.Serializable]
    public struct sOneSet
    {
        public GameObject Self;
        public RectTransform Srcollrect;
        public Text Title;
        public sEffect[] Effect;
        public sCommonUnit Unit;
    }

    [System.Serializable]
    public struct sEffect
    {
        public GameObject Self;
        public Text Name;
        public Text[] Info;
    }


    [System.Serializable]
    public struct sOrb
    {
        public GameObject Self;
        public RectTransform Srcollrect;
        public Text Title;
        public Text[] Info;
        public Image[] Icon;
    }

    [System.Serializable]
    public struct sWarriorInfo
    {
        public GameObject Self;
        public RectTransform Srcollrect;
        public Text Title;
        public Text Info;
    }


    /// <summary>
    /// The content length must be computed last, because it reads each section's activeSelf, which
    /// the setters above decide.
    /// </summary>
    private void SetAllInfo()
    {
        SetOrbInfo();
        SetWarriorInfo();
        SetFateWarrior();
        SetItemMix();
        SetOneSet();
        SetSrcollContentLenght();
    }

    private void SetOrbInfo()
    {
        mOrb.Self.SetActive(false);
    }

    private void SetWarriorInfo()
    {
        mWarriorInfo.Self.SetActive(false);
    }

    private void SetFateWarrior()
    {

        mFateWarrior.Self.SetActive(false);
    }

    private void SetItemMix()
    {
        mItemMix.Self.SetActive(false);
    }

    private void SetOneSet()
    {
        sEquipmentSet mSet = new sEquipmentSet(true);
        // If the set lookup fails, the whole set section stays hidden and nothing else is filled.
        if (!Singleton<GData>.Inst.GetEquipmentSet(Singleton<DetailInfoSys>.Inst.ItemInfoData.SetOfEquip, ref mSet)){
            mOneSet.Self.SetActive(false);
            return;
        }

        mOneSet.Self.SetActive(true);
        mOneSet.Title.text = GText.Get(mSet.SetName);
        // Every slot is hidden first, so slots left over from a previously shown set do not stay
        // visible; Btn and Name must be at least as long as Icon.
        for (int i = 0; i < mOneSet.Unit.Icon.Length; i++)
        {
            mOneSet.Unit.Btn[i].gameObject.SetActive(false);
            mOneSet.Unit.Name[i].gameObject.SetActive(false);
        }
        // A zero item ID marks an empty slot, which stays hidden; the unit arrays must be at least
        // as long as SetAy.
        for (int i = 0; i < mSet.SetAy.Length; i++)
        {
            if (mSet.SetAy[i] != 0)
            {
                mOneSet.Unit.Btn[i].gameObject.SetActive(true);
                mOneSet.Unit.Name[i].gameObject.SetActive(true);

                mOneSet.Unit.Icon[i].overrideSprite = GFunction.GetItemIcon(mSet.SetAy[i]);
                mOneSet.Unit.Name[i].text = GFunction.GetItemName(mSet.SetAy[i]);
                mOneSet.Unit.Name[i].color = GColor.GetColorLv(Singleton<GData>.Inst.GetItemType(mSet.SetAy[i]).ColorLv);
                mOneSet.Unit.Color[i].overrideSprite = GFunction.GetColorLvIcon(Singleton<GData>.Inst.GetItemType(mSet.SetAy[i]).ColorLv);
                SetBtn(ref mOneSet.Unit.Btn[i], mSet.SetAy[i]);
            }
        }

        for (int i = 0; i < mOneSet.Effect.Length; i++)
        {
            mOneSet.Effect[i].Self.SetActive(false);
        }

        // Each tier i is shown only when its Kind01 is nonzero, and Effect must be at least as
        // long as EquipSetValueAy.
        for (int i = 0; i < mSet.EquipSetValueAy.Length; i++)
        {
            if (mSet.EquipSetValueAy[i].Kind01 != 0)
            {
                mOneSet.Effect[i].Self.SetActive(true);
                mOneSet.Effect[i].Name.text = GetSetName(i);
                mOneSet.Effect[i].Info[0].text = GFunction.ItemEffect(mSet.EquipSetValueAy[i].Kind01) + " +" + GFunction.GetItemEffectValueStr(mSet.EquipSetValueAy[i].Kind01,mSet.EquipSetValueAy[i].Value01);
                mOneSet.Effect[i].Info[1].text = GFunction.ItemEffect(mSet.EquipSetValueAy[i].Kind02) + " +" + GFunction.GetItemEffectValueStr(mSet.EquipSetValueAy[i].Kind02, mSet.EquipSetValueAy[i].Value02);
            }
        }
    }

    private void SetBtn(ref Button Btn,ushort itemID)
    {
        // Old listeners are cleared first, so reopening the panel does not stack several hint
        // calls on one button.
        Btn.onClick.RemoveAllListeners();
        // The closure captures itemID, so each button shows the hint for its own item.
        Btn.onClick.AddListener(delegate
        {
            GFunction.ItemHint(itemID);
        });
    }

    private string GetSetName(int i)
    {
        // The tier index is offset by two, so tier 0 prints 2 and tier 1 prints 3 into the text.
        return string.Format(GText.Get(320565), (i + 2));
    }

    /// <summary>
    /// Example: with only the set section active and its rect 300 high, the content gets 300 + 50 =
    /// 350.
    /// </summary>
    private void SetSrcollContentLenght()
    {
        float mLenght = 0f;

        if (mOrb.Self.activeSelf)
        {
            mLenght += mOrb.Srcollrect.sizeDelta.y;
        }
        if (mWarriorInfo.Self.activeSelf)
        {
            mLenght += mWarriorInfo.Srcollrect.sizeDelta.y;
        }
        if (mFateWarrior.Self.activeSelf)
        {
            mLenght +=  mFateWarrior.Srcollrect.sizeDelta.y;
        }
        if (mItemMix.Self.activeSelf)
        {
            mLenght += mItemMix.Srcollrect.sizeDelta.y;
        }
        if (mOneSet.Self.activeSelf)
        {
            mLenght += mOneSet.Srcollrect.sizeDelta.y;
        }

        mLenght += RESERVED_LENGTH;
        // Only the height is set here; the width delta is forced to zero.
        mSrcollContent.sizeDelta = new Vector2(0f, mLenght);
    }

    public void CloseUI()
    {
        // A screen opened as NextPage goes back to the previous page. Any other open kind just
        // closes this UI.
        if (Singleton<DetailInfoSys>.Inst.NowOpenKind == DetailInfoSys.eOpenKind.NextPage)
        {
            MonoSingleton<UGUIManager>.Inst.LastPage();
        }else{
            MonoSingleton<UGUIManager>.Inst.CloseUI(EUINum.DetailInfo);
        }
    }

    protected override void OnShow(bool isShow)
    {
        if(isShow){
            // The panel is refilled on every show and nothing is done on hide.
            SetAllInfo();
        }

    }

    public override string ResName
    {
        get
        {
            return this.name;
        }
    }
}
