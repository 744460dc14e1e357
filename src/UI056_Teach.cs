/*
 * Draws the tutorial overlay for whatever step TeachSys currently holds. On show, ReSetUI copies
 * the step number, tutorial info and step info out of TeachSys, and the mask, title panel,
 * pointing finger and talking model are then each set from those copies. Step 0 can show the
 * tutorial's intro (title, picture, model talk), and later steps show the finger, highlight and
 * step message. Advancing goes back through TeachSys: SetArrowGroup registers NextTeach on the
 * arrow button through SetTeachCondition, and NextTeach clears that button and asks TeachSys to
 * run the condition and move on. Hiding turns all four groups off.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI056_Teach : BaseUGUI
{
    /// <summary>
    /// Format pattern for the step-0 picture; the 000 specifier pads the number to three digits, so
    /// MessageNo 7 loads "T_Teach_007".
    /// </summary>
    private const string TeaxhPicName = "T_Teach_{0:000}";
    public UnityEngine.GameObject AllMask;
    public UnityEngine.GameObject TeachUIGroup;
    public UnityEngine.GameObject ArrowGroup;
    public UnityEngine.GameObject ModelTalkGroup;

    public UnityEngine.UI.Image AllMaskImage;

    public UnityEngine.UI.Text TeachUI_Title;
    public UnityEngine.UI.RawImage TeachUI_Message;

    public RectTransform Arrow_RT;
    public Image Arrow_Icon;
    public Image Arrow_Light;
    public RawImage Arrow_Mask;
    public Button Arrow_Button;
    public Button Arrow_NextButton;

    public RectTransform Model_RT;
    public Text Model_Talk;
    public Image Model_TalkBg;
    public Transform Model_Transform;

    /// <summary>
    /// Copied from TeachSys in ReSetUI; 0 selects the intro layout in every Set method, and any
    /// other value selects the per-step layout.
    /// </summary>
    private int mTeachSetp = 0;
    private Appearance mAppearance;
    /// <summary>
    /// Finger rotation in degrees about z, indexed by FingerDir - 1, so FingerDir must be 1 to 8.
    /// Each step down the table lowers the angle by 45, so FingerDir 1 gives 0 and FingerDir 3
    /// gives 270.
    /// </summary>
    private readonly float[] arrowRotAy = new float[8] { 0, 315f, 270f, 225f, 180f, 135f, 90f, 45f };
    private readonly Vector2 upperCenterVec = new Vector2(0.5f, 1.0f);
    private readonly Vector2 middleCenterVec = new Vector2(0.5f, 0.5f);
    private readonly Vector2 lowerCenterVec = new Vector2(0.5f, 0f);

    /// <summary>
    /// The looping finger animation; its OnKill handler nulls this field, so a non-null value means
    /// an animation is still alive and must be killed before a new one is built.
    /// </summary>
    private Sequence mSequence = null;
    /// <summary>
    /// NPC id whose appearance is looked up in GData the first time the talking model is needed.
    /// </summary>
    public ushort teachModelID = 11002;

    private sTeachInfo mTeachInfo = new sTeachInfo();
    private sTeachStepInfo mTeachStepInfo = new sTeachStepInfo();

    public void OnClick_Exit()
    {
        Singleton<TeachSys>.Inst.ClearTeach(false, true);
    }

    public void OnClick_Next()
    {
        // On the intro step only, a non-zero ConveyNo also moves the player to that portal before
        // the tutorial advances.
        if (mTeachSetp == 0 && mTeachInfo.ConveyNo != 0)
        {
            Singleton<GPlayerData>.Inst.MoveToPortal((ushort)mTeachInfo.ConveyNo,null,null);
        }
        NextTeach();
    }

    public void OnClick_ErrorClick()
    {
        // Once the error count reaches the TeachSys limit, the counter is reset to 0 right away,
        // before the player answers the box. Pressing its button clears the tutorial, flags
        // TeachError and jumps to the new-hand flow.
        if (Singleton<TeachSys>.Inst.ErrorClick >= Singleton<TeachSys>.Inst.MAX_CLICK_ERRORNUM)
        {
            Singleton<GMessage>.Inst.ShowMessageBoxByOneBtn(GText.MESSAGETITLE, GText.Get(230678), null, 0, new OnClickEvent3((GameObject obj, int arg) =>
            {
                Singleton<TeachSys>.Inst.ClearTeach(true);
                Singleton<TeachSys>.Inst.TeachError = true;
                GFunction.JumpNewHand();
            }), 0, String.Empty, TextAnchor.MiddleCenter);
            Singleton<TeachSys>.Inst.ErrorClick = 0;
        }
        else
        {
            // Below the limit, a stray click counts only outside the new-hand battle and when
            // TeachSys has no teach flag set.
            if (!NewHandBattle.isNewHand && 
                !Singleton<TeachSys>.Inst.HaveTeachFlag)
            {
                Singleton<TeachSys>.Inst.ErrorClick++;
            }
        }
    }

    public void NextTeach()
    {
        if (null != Arrow_Button)
        {
            // Drops NextTeach (and any other listener) first, so a second click on the same button
            // cannot advance the tutorial twice.
            Arrow_Button.onClick.RemoveAllListeners();
        }
        Singleton<TeachSys>.Inst.DoTeachCondition();
        Singleton<TeachSys>.Inst.NextStep();
    }

    #region UI setup
    private void TextureCallBack()
    {
        // Run when the mask texture load reports completion, so the mask's visibility follows the
        // finger icon: it is hidden on steps without a finger.
        Arrow_Mask.gameObject.SetActive(Arrow_Icon.IsActive());
    }

    private void ReSetUI()
    {
       
        // The other Set methods read the fields copied below, so those copies must happen before
        // any of them runs.
        TextureManager.LoadFromResources("T_TeachMask", Arrow_Mask, false, TextureCallBack);
        mTeachSetp = Singleton<TeachSys>.Inst.TeachStep;
        mTeachInfo = Singleton<TeachSys>.Inst.TeachInfo;
        mTeachStepInfo = Singleton<TeachSys>.Inst.TeachStepInfo;
        SetAllMask();
        SetTeachUI();
        SetArrowGroup();
        SetModelTalk();
    }

    private void CloseAll()
    {
        AllMask.SetActive(false);
        TeachUIGroup.SetActive(false);
        ArrowGroup.SetActive(false);
        ModelTalkGroup.SetActive(false);
    }

    private void SetAllMask()
    {
        if (mTeachSetp == 0)
        {
            // Color divided by 255 gives an alpha of 90/255, about 0.35. The dim background
            // appears on the intro step only when the tutorial has model talk.
            AllMaskImage.color = new Color(0, 0, 0, 90) / 255f;
            AllMask.SetActive(mTeachInfo.ModelTalk != 0);
        }
        else
        {
            // A 1024 by 1024 mask turns the full-screen mask on with alpha 1/255, which is almost
            // invisible. Any other size leaves it off.
            if (mTeachStepInfo.MaskW == 1024 && mTeachStepInfo.MaskH == 1024)
            {
                AllMaskImage.color = new Color(0, 0, 0, 1f) / 255;
                AllMask.SetActive(true);
            }
            else
            {
                AllMask.SetActive(false);
            }
        }
    }

    private void SetTeachUI()
    {
        if (mTeachSetp == 0)
        {
            // The title and picture panel is shown only on the intro step, and only when that
            // tutorial has model talk.
            if (mTeachInfo.ModelTalk != 0)
            {
                TeachUIGroup.SetActive(true);
                TeachUI_Title.text = GText.Get(mTeachInfo.TitleNo);
                TextureManager.Load(string.Format(TeaxhPicName, mTeachInfo.MessageNo), TeachUI_Message, true);
            }
            else
            {
                TeachUIGroup.SetActive(false);
            }
        }
        else
        {
            TeachUIGroup.SetActive(false);
        }
    }

    private void SetArrowGroup()
    {
        if (null != this.mSequence)
        {
            // Stops the previous step's finger loop; without this the old tween would keep moving
            // Arrow_Icon alongside the new one.
            this.mSequence.Pause();
            this.mSequence.Kill(false);
        }

        if (mTeachSetp == 0)
        {
            ArrowGroup.SetActive(false);
            Arrow_NextButton.gameObject.SetActive(false);
        }
        else
        {
            // Step info with ID 0 leaves the arrow group hidden and skips the button setup below,
            // so no NextTeach listener is registered.
            if (mTeachStepInfo.ID == 0)
            {
                ArrowGroup.SetActive(false);
                return;
            }
            ArrowGroup.SetActive(true);

            // DirPoint 1 pins the group 270 units below the top centre, 3 pins it 270 units above
            // the bottom centre, and any other value centres it.
            switch (mTeachStepInfo.DirPoint)
            {
                case 1:
                    {
                        Arrow_RT.anchoredPosition = new Vector2(0, -270f);
                        Arrow_RT.anchorMin = upperCenterVec;
                        Arrow_RT.anchorMax = upperCenterVec;
                    }
                    break;
                case 3:
                    {
                        Arrow_RT.anchoredPosition = new Vector2(0, 270f);
                        Arrow_RT.anchorMin = lowerCenterVec;
                        Arrow_RT.anchorMax = lowerCenterVec;
                    }
                    break;
                default:
                    {
                        Arrow_RT.anchoredPosition = new Vector2(0, 0);
                        Arrow_RT.anchorMin = middleCenterVec;
                        Arrow_RT.anchorMax = middleCenterVec;
                    }
                    break;
            }

            // Both finger X values at 0 mean a step with no pointing finger. A Next button appears
            // only for ConditionKind 1, plus a highlight frame when FrameW and FrameH are both
            // non-zero.
            if (0 == mTeachStepInfo.StartFingerX && 0 == mTeachStepInfo.EndFingerX)
            {
                Arrow_Icon.gameObject.SetActive(false);
                Arrow_Light.gameObject.SetActive(false);
                Arrow_Mask.gameObject.SetActive(false);
                Arrow_Button.gameObject.SetActive(false);

                if (mTeachStepInfo.ConditionKind == 1)
                {
                    Arrow_NextButton.gameObject.SetActive(true);

                    if (mTeachStepInfo.FrameW != 0 && mTeachStepInfo.FrameH != 0)
                    {
                        Arrow_Light.gameObject.SetActive(true);
                        Arrow_Light.rectTransform.anchoredPosition = new Vector2(mTeachStepInfo.MaskX, mTeachStepInfo.MaskY);
                        // Frame sizes are in tenths of UI units: FrameW 12 gives a width of 120.
                        Arrow_Light.rectTransform.sizeDelta = new Vector2(mTeachStepInfo.FrameW * 10, mTeachStepInfo.FrameH * 10);
                    }
                }
                else
                {
                    Arrow_NextButton.gameObject.SetActive(false);
                }
            }
            else
            {

                Arrow_Icon.gameObject.SetActive(true);
                Arrow_Light.gameObject.SetActive(true);
                Arrow_Mask.gameObject.SetActive(true);
                Arrow_Button.gameObject.SetActive(true);
                // Finger steps show the icon, highlight, mask and hit button together. The Next
                // button also appears when ConditionKind is 1.
                Arrow_NextButton.gameObject.SetActive(mTeachStepInfo.ConditionKind == 1);

                Arrow_Icon.transform.localPosition = new Vector2(mTeachStepInfo.StartFingerX, mTeachStepInfo.StartFingerY);
                Arrow_Icon.transform.localEulerAngles = new Vector3(0, 0, arrowRotAy[mTeachStepInfo.FingerDir - 1]);
                Arrow_Mask.rectTransform.anchoredPosition = new Vector2(mTeachStepInfo.MaskX, mTeachStepInfo.MaskY);
                // The mask is scaled by the raw MaskW and MaskH, while the hit button below uses
                // ten times those values as its size in UI units.
                Arrow_Mask.transform.localScale = new Vector3(mTeachStepInfo.MaskW, mTeachStepInfo.MaskH, 1);
                RectTransform rect = Arrow_Button.GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(mTeachStepInfo.MaskX, mTeachStepInfo.MaskY);
                rect.sizeDelta = new Vector2(mTeachStepInfo.MaskW * 10, mTeachStepInfo.MaskH * 10);
                Arrow_Light.rectTransform.anchoredPosition = new Vector2(mTeachStepInfo.MaskX, mTeachStepInfo.MaskY);
                Arrow_Light.rectTransform.sizeDelta = new Vector2(mTeachStepInfo.FrameW * 10, mTeachStepInfo.FrameH * 10);

                // Loops forever with Restart, so every second the finger snaps back to the start
                // point and slides again to the end point.
                mSequence = DOTween.Sequence().SetLoops(-1, LoopType.Restart).OnKill(()=> { mSequence = null; });
                mSequence.Append(Arrow_Icon.transform.
                    DOLocalMove(new Vector2(mTeachStepInfo.EndFingerX, mTeachStepInfo.EndFingerY), 1f).
                    SetSpeedBased(false));
            }


            // Clears old listeners before TeachSys attaches NextTeach, so exactly one NextTeach
            // listener is on the button per setup.
            Arrow_Button.onClick.RemoveAllListeners();
            Singleton<TeachSys>.Inst.SetTeachCondition(this.Arrow_Button, new UnityEngine.Events.UnityAction(this.NextTeach));
        }
    }

    private void SetModelTalk()
    {
        bool bShow = false;
        // Uses the same DirPoint anchors as the arrow group. This reads the step info even on step
        // 0.
        switch (mTeachStepInfo.DirPoint)
        {
            case 1:
                {
                    Model_RT.anchoredPosition = new Vector2(0, -270f);
                    Model_RT.anchorMin = upperCenterVec;
                    Model_RT.anchorMax = upperCenterVec;
                }
                break;
            case 3:
                {
                    Model_RT.anchoredPosition = new Vector2(0, 270f);
                    Model_RT.anchorMin = lowerCenterVec;
                    Model_RT.anchorMax = lowerCenterVec;
                }
                break;
            default:
                {
                    Model_RT.anchoredPosition = new Vector2(0, 0);
                    Model_RT.anchorMin = middleCenterVec;
                    Model_RT.anchorMax = middleCenterVec;
                }
                break;
        }

        // On the intro step the bubble and model use fixed positions; later steps take the
        // position and size from the step info.
        if (mTeachSetp == 0)
        {
            bShow = mTeachInfo.ModelTalk != 0;
            ModelTalkGroup.SetActive(bShow);
            if (bShow)
            {
                Model_Talk.text = GText.Get(mTeachInfo.ModelTalk);
                Model_Talk.rectTransform.anchoredPosition = new Vector2(-212, 50);
                Model_Talk.rectTransform.sizeDelta = new Vector2(240, 150);
                Model_TalkBg.rectTransform.anchoredPosition = new Vector2(-212, 45);
                Model_TalkBg.rectTransform.sizeDelta = new Vector2(280, 178);
                Model_Transform.localPosition = new Vector3(-196f, -170f, -150f);
            }
        }
        else
        {
            bShow = mTeachStepInfo.MessageNo != 0;
            ModelTalkGroup.SetActive(bShow);
            if (bShow)
            {
                Model_Talk.text = GText.Get(mTeachStepInfo.MessageNo);
                // The text is inset from its background: MessageW 300 and MessageH 200 give a 260
                // by 160 text box, 6 units above the bubble's position.
                Model_Talk.rectTransform.anchoredPosition = new Vector2(mTeachStepInfo.MessageX, mTeachStepInfo.MessageY + 6);
                Model_Talk.rectTransform.sizeDelta = new Vector2(mTeachStepInfo.MessageW - 40, mTeachStepInfo.MessageH - 40);
                Model_TalkBg.rectTransform.anchoredPosition = new Vector2(mTeachStepInfo.MessageX, mTeachStepInfo.MessageY);
                Model_TalkBg.rectTransform.sizeDelta = new Vector2(mTeachStepInfo.MessageW, mTeachStepInfo.MessageH);
                Model_Transform.localPosition = new Vector3(mTeachStepInfo.ModelX, mTeachStepInfo.ModelY, -150f);
            }
        }


        if (bShow)
        {
            // The NPC appearance is built once and reused for every later step while this UI
            // exists.
            if (null == mAppearance)
            {
                mAppearance = new Appearance(0, Singleton<GData>.Inst.GetNpcBasicData(teachModelID));
            }
            // Renders the model into render-texture slot 10 and calls LoadModelEnd when it is
            // ready.
            CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel_Complete(10, this.Model_Transform, this.mAppearance,LoadModelEnd, true));
        }
    }

    public void LoadModelEnd(int idx, GameObject obj)
    {
        // Plays the step's ModelAni, converted to EPlayAniType, on the same slot 10 model.
        RenderTextureManager.PlayAni(10, EnumUtil.ToEnum<EPlayAniType>(mTeachStepInfo.ModelAni));
    }
    #endregion

    #region BaseUGUI overrides
    protected override void OnLoadComplete() { }
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            ReSetUI();
            return;
        }
        CloseAll();
    }

    public override string ResName { get { return "UI056"; } }
    #endregion
}
