using UnityEngine;
using UnityEngine.UI;
using MyIails;

/// <summary>
/// Story talk page: the speakers' models left and right, their names and name plates, and the
/// layers (centre, mask, left, right) the talk pipes of UI045 reorder for each line.
/// Opened by event effect 201 with the effect's values as page: [1] the talk (Talk table),
/// [3] to [7] the NpcBasic ids that speak as NPC_1 to NPC_5. A click shows the next line; after
/// the last one the page closes, which lets the waiting event go on.
/// </summary>
public class UI046_Talk : BaseUGUI
{
    public const int MODEL_SLOT_COUNT = 6;

    public GameObject Center;
    public GameObject Mask;
    public GameObject Left;
    public GameObject Right;

    public Text LeftName;
    public Text RightName;
    public Text Leftlable;
    public Text Rightlable;

    public Transform ModelPosition_L;
    public Transform ModelPosition_R;
    /// <summary>
    /// Holders of the loaded speaker models, indexed by a talk line's ModelPos.
    /// </summary>
    public Transform[] ModelTransAy = new Transform[MODEL_SLOT_COUNT];

    public float DefaultOffsetX_Left = -2f;
    public float DefaultOffsetY_Left = 0f;
    public float DefaultOffsetX_Right = 2f;
    public float DefaultOffsetY_Right = 0f;

    public Button BtnSkip;
    public Button BtnNext;
    public Text TalkText;

    const int PAGE_TALK = 1;
    const int PAGE_NPC = 3;

    private sTalk mTalk;
    private int mLine;
    private int[] mPage;
    private sTalkInfo mLastInfo = new sTalkInfo(true);
    /// <summary>
    /// The pipe of each EModelLocation: left, right, and the plain one (no side speaking) for
    /// both and mask.
    /// </summary>
    private ITalkPipe[] mPipes;

    public override string ResName { get { return "UI046"; } }

    protected override void OnLoadComplete()
    {
        mPipes = new ITalkPipe[] { new TalkPipe_Left(this), new TalkPipe_Right(this), new TalkPipe_Base(this), new TalkPipe_Base(this) };
    }

    protected override void InitBtnFunc()
    {
        BtnSkip.onClick.AddListener(Skip);
        BtnNext.onClick.AddListener(Next);
    }

    /// <summary>
    /// A loaded speaker model is put into its holder and shown; a null model only marks that
    /// the render mode has finished loading.
    /// </summary>
    public void LoadModelEnd(int modelPos, GameObject model)
    {
        if (model == null)
            return;
        if (modelPos < 0 || modelPos >= ModelTransAy.Length)
            return;
        model.transform.SetParent(ModelTransAy[modelPos], false);
        model.transform.localPosition = Vector3.zero;
        ModelTransAy[modelPos].gameObject.SetActive(true);
    }

    /// <summary>
    /// Ends the talk at once: models are hidden and the page closes.
    /// </summary>
    public void Skip()
    {
        if (!Visible)
            return;
        for (int i = 0; i < ModelTransAy.Length; i++)
        {
            ModelTransAy[i].gameObject.SetActive(false);
        }
        Leftlable.gameObject.SetActive(false);
        Rightlable.gameObject.SetActive(false);
        // The page was opened as the next page: going back closes it and shows the one before.
        MonoSingleton<UGUIManager>.Inst.LastPage();
    }

    /// <summary>
    /// The next line, or the end of the talk after the last one.
    /// </summary>
    public void Next()
    {
        mLine++;
        if (!ShowLine())
            Skip();
    }

    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            LeftName.text = string.Empty;
            RightName.text = string.Empty;
        }
    }

    protected override void OnShow(params int[] pageAy)
    {
        OnShow(true);
        mPage = pageAy;
        mTalk = Singleton<GData>.Inst.GetTalk(pageAy.Length > PAGE_TALK ? (uint)pageAy[PAGE_TALK] : 0u);
        mLine = 0;
        mLastInfo.Clear();
        if (!ShowLine())
            Skip();
    }

    /// <summary>
    /// Shows line mLine through the pipe of its side; false when the talk has no such line (a
    /// line with no speaker and no text ends the talk).
    /// </summary>
    bool ShowLine()
    {
        if (mTalk.Speak == null || mLine >= mTalk.Speak.Length)
            return false;
        sSpeak speak = mTalk.Speak[mLine];
        string text = string.Empty;
        for (int i = 0; i < speak.TextID.Length; i++)
        {
            if (speak.TextID[i] > 0)
                text += (text.Length > 0 ? "\n" : string.Empty) + GText.Get(speak.TextID[i]);
        }
        if (speak.Speaker == ESpeaker.Null && text.Length == 0)
            return false;

        sTalkInfo info = new sTalkInfo(true);
        info.location = speak.Location;
        info.speaker = speak.Speaker;
        info.act = speak.Act;
        info.appear = SpeakerAppearance(speak.Speaker);
        ITalkPipe pipe = mPipes[(int)speak.Location < mPipes.Length ? (int)speak.Location : (int)EModelLocation.Mask];
        pipe.SetModelOffset(ref info);
        pipe.SetName(ref info, ref mLastInfo);
        pipe.SetModelLocateSible(ref info);
        pipe.SetModelRotation(ref info);
        pipe.HideModelUnUse(ref info, ref mLastInfo);
        pipe.ShowModelInUse(ref info);
        pipe.PlayAni(ref info, ref mLastInfo);
        TalkText.text = text;
        mLastInfo = info;
        return true;
    }

    /// <summary>
    /// The player speaks with the role's name; NPC_1 to NPC_5 as the NPCs the page names.
    /// </summary>
    Appearance SpeakerAppearance(ESpeaker speaker)
    {
        Appearance appear = new Appearance();
        if (speaker == ESpeaker.Player)
        {
            appear.name = Singleton<GPlayerData>.Inst.Name;
        }
        else if (speaker >= ESpeaker.NPC_1 && speaker <= ESpeaker.NPC_5)
        {
            int slot = PAGE_NPC + (speaker - ESpeaker.NPC_1);
            if (slot < mPage.Length && mPage[slot] > 0 && mPage[slot] <= ushort.MaxValue)
                appear = new Appearance(0, Singleton<GData>.Inst.GetNpcBasicData((ushort)mPage[slot]));
        }
        return appear;
    }
}
