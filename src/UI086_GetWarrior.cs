/*
 * Presents a newly obtained warrior. OnShow resets the view and reads the warrior ID and rank from
 * the page values. GetWarrior looks the warrior up and starts a coroutine that loads its model
 * into render-texture slot 10. When loading finishes, EndLoadModel plays the rarity or rank
 * effect, fills the name and rank display, starts the attack animation and voice line, and sets
 * isEnd. Only then does the close click advance GetWarriorSys to the next entry.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 獲得角色或是碎片的背景UI
/// </summary>
public class UI086_GetWarrior : BaseUGUI
{
    /// <summary>
    /// This render-texture slot is used for loading, hiding and animating the model.
    /// </summary>
    const int USEMODELNUM = 10;

    public GameObject NameGroup;
    public Transform WarriorPos;
    public Transform EffectPos;

    public Text TitleName;
    public Text WarriorName;
    public Text WarriorNameEx;
    public Image WarriorImage;
    public Image WarriorRank;

    /// <summary>
    /// This stays false until EndLoadModel runs, which blocks the close click while the model is
    /// still loading.
    /// </summary>
    bool isEnd = false;
    byte mRank = 0;
    ushort mID = 0;

    sWarriorType mWarrior;
    Sequence mSequence;
    EffectData mEffectData;

    /// <summary>
    /// Indexed by warrior rarity. Rarities 0 and 1 map to 0 and play no effect, and rarity 2 plays
    /// effect 14.
    /// </summary>
    readonly ushort[] mEffectIDAy = new ushort[] { 0, 0, 14, 15, 16 };

    void ClearUI()
    {
        isEnd = false;
        mRank = 0;
        mID = 0;

        NameGroup.SetActive(false);
        WarriorName.text = string.Empty;
        WarriorImage.gameObject.SetActive(false);
        WarriorRank.gameObject.SetActive(false);

        // Any running tween sequence is forced to finish before the view is reused.
        if (mSequence != null) mSequence.Complete();

        // The previous effect goes back to EffectSys, and the reference is cleared so it is not
        // returned twice.
        if (mEffectData != null) MonoSingleton<EffectSys>.Inst.Return(mEffectData);
        mEffectData = null;

        RenderTextureManager.HideModel(USEMODELNUM);
    }

    void EndLoadModel(int idx, GameObject obj = null)
    {
        //配置Effect與撥放
        ushort effectID = 0;
        // The epic critical rank overrides the rarity table with effect 54.
        if (mRank == (byte)STRange.CriticalStar_Epic)
        {
            effectID = 54;
        }
        else
        {
            effectID = mEffectIDAy[mWarrior.Rarity];
        }

        if (effectID != 0) mEffectData = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.Bone, effectID, false, EffectPos);
        
        if (obj != null) obj.SetActive(true);

        //設定UI開啟後會遇到的資訊
        NameGroup.SetActive(true);
        // The epic rank uses title text 21495, and every other rank uses 20109.
        TitleName.text = mRank == (byte)STRange.CriticalStar_Epic ? GText.Get(21495) : GText.Get(20109);
        WarriorName.text = GText.Get(mWarrior.Name);
        WarriorName.color = GFunction.GetWarColorLv(mWarrior.Rarity);

        // The epic rank hides the extra name and both rank images. The master rank shows only the
        // extra name. Any other rank shows the star icon for mRank and the rank icon for the
        // warrior's own Rank.
        if (mRank == (byte)STRange.CriticalStar_Epic)
        {
            WarriorNameEx.gameObject.SetActive(false);
            WarriorImage.gameObject.SetActive(false);
            WarriorRank.gameObject.SetActive(false);
        }
        else if (mRank == (byte)STRange.CriticalStar_Master)
        {
            WarriorNameEx.gameObject.SetActive(true);
            WarriorImage.gameObject.SetActive(false);
            WarriorRank.gameObject.SetActive(false);
        }
        else
        {
            WarriorNameEx.gameObject.SetActive(false);
            WarriorImage.gameObject.SetActive(true);
            WarriorImage.overrideSprite = GFunction.GetRankStarIcon(mRank);
            WarriorRank.gameObject.SetActive(true);
            WarriorRank.overrideSprite = GFunction.GetLvRankIcon(mWarrior.Rank);
        }        

        RenderTextureManager.PlayAni(USEMODELNUM, EPlayAniType.Attack1);
        MonoSingleton<MultimediaSys>.Inst.PlayWarriorTalking(mID, 0);
        isEnd = true;
    }

    void GetWarrior(ushort warriorID, byte rank , int lv = 0)
    {
        mRank = rank;
        mID = warriorID;
        mWarrior = Singleton<GData>.Inst.GetWarriorData(mID);
        // An ID of 0 means no warrior data was found. No model is loaded, so isEnd stays false.
        if (mWarrior.ID == 0)
            return;
        Appearance appear = new Appearance((uint)mWarrior.ID, mWarrior, lv);
        CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(USEMODELNUM, WarriorPos, appear, EndLoadModel, false));
    }

    public void OnClick_CloseUI()
    {
        if(!isEnd) return;

        Singleton<GetWarriorSys>.Inst.Next();
    }

    protected override void OnShow(params int[] pageAy)
    {
        // An empty array is ignored. Otherwise pageAy[1] is read as well, so two values are
        // expected.
        if (pageAy.Length <= 0) return;

        ClearUI();

        // The page values are cast to ushort and byte, so out-of-range integers wrap.
        ushort id = (ushort)pageAy[0];
        byte rank = (byte)pageAy[1];

        GetWarrior(id , rank , 0);

    }

    public override string ResName
    {
        get
        {
            return "UI086";
        }
    }
}
