/*
 * Shows and lays out a floating overhead display for one bound IHUD target: name, guild, title, HP
 * bar, speech bubble, team-leader mark and mission/direction icon. Initialization binds a target
 * and refreshes every element, while Clear, DoClear and DoReset put the HUD back to an empty state
 * so the pooled object can be reused. Each Update method sets its element's active state and
 * usually then calls UpdatePosition, which stacks the active elements upward from the name by
 * adding their heights, so visibility must be set before positions are recomputed. UpdateUI moves
 * the HUD to the target's anchor and copies the main camera's rotation. Speech bubbles run a
 * DOTween sequence that lifts the HUD to the HintHUD layer and restores mBaseLayer when the
 * sequence is killed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using ResourceManagement;
using UnityEngine.UI;
using MyIails;

public class HUDController : MonoBehaviourEx, IRecycled
{
    /// <summary>
    /// Used three ways: as the character count above which the bubble wraps, as the multiplier for
    /// the bubble's maximum width, and as the Skill bubble's bottom padding.
    /// </summary>
    public const int MAX_BUBBLE_ROW_WORD = 10;

    /// <summary>
    /// Layer restored by the bubble sequence's OnKill callback; it is set at the end of
    /// Initialization.
    /// </summary>
    private EHUDLayer mBaseLayer;
    public IHUD hudTarget;

    private bool bShowHP;
    private bool bShowName;
    private bool bShowTeamLeader;
    /// <summary>
    /// Bubble style last applied, so the sprite, colour and padding are reassigned only when the
    /// kind changes; resetting it to None forces the next bubble to restyle.
    /// </summary>
    private EBubbleTalkKind mLastBubbleKind;

    public RectTransform Rect_Mission;
    public Image sprite_Mission;

    public RectTransform sprite_TitleRect;
    public Image sprite_Title_R;
    public Image sprite_Title_L;
    public GameObject sprite_Name;
    public Text label_Guild;
    public Text label_Name;

    public Image sprite_Career;

    public Image sprite_BubbleTalk;
    public RectTransform Rect_progressBar;
    public Image progressBar_HP;
    public Text label_bubble;
    public Text label_Title;
    public LayoutElement lable_bubble_layoutElement;
    public VerticalLayoutGroup lable_bubble_layoutGroup;
    public Outline lable_bubble_OutLine;
    public RectTransform Rect_TeamLeader;
    public Image Sprite_TeamLeader;

    public EffectData ShowEffect;

    /// <summary>
    /// Font size times MAX_BUBBLE_ROW_WORD, e.g. font size 20 gives a width of 200.
    /// </summary>
    private float maxBubblePreferedWidth;

    /// <summary>
    /// Direction last applied by SetDirection; Empty is stored as None so both compare equal
    /// afterwards.
    /// </summary>
    private EMissionHUD oriMissionHUD;

    /// <summary>
    /// Running bubble lifetime sequence, or null when no bubble is timed; the OnKill callback also
    /// clears it.
    /// </summary>
    private Sequence mBubbleSeq;

    /// <summary>
    /// 세컨 UI상에서는 길찾기 방향 표현 용도로 사용함.
    /// </summary>
    public EMissionHUD Direction
    {
        get { return oriMissionHUD; }
    }

    /// <summary>
    /// 체력 게이지 표시, HP: Health Points의 약자
    /// </summary>
    public bool ShowHP
    {
        get
        {
            return bShowHP;
        }
        set
        {
            // Refreshes only on a real change, so assigning the current value does not call
            // UpdateHP.
            if (bShowHP != value)
            {
                bShowHP = value;
                UpdateHP();
            }
        }
    }


    /// <summary>
    /// NPC 이름, 직위, 길드명 표시
    /// </summary>
    public bool ShowName
    {
        get
        {
            return bShowName;
        }
        set
        {
            if (bShowName != value)
            {
                bShowName = value;
                UpdateName(false);
            }
        }
    }

    public bool ShowTeamLeader
    {
        get
        {
            return bShowTeamLeader;
        }
        set
        {
            // Unlike ShowHP and ShowName, this refreshes on every assignment, even when the value
            // is unchanged.
            bShowTeamLeader = value;
            UpdateTeamLeader();
        }
    }

    public void UpdateUI()
    {
        // Does nothing without a target or while this HUD is inactive in the hierarchy; if the
        // target's object is inactive the HUD keeps its last position.
        if (hudTarget == null)
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (hudTarget.MonoObject().activeSelf)
        {
            gameObject.SetActive(true);
        }
        else
        {
            return;
        }

        if (hudTarget.HUDAnchor() != null && Camera.main)
        {
            // Copies the anchor's world position into localPosition and the camera's rotation into
            // this transform, so the HUD faces the same way as the camera.
            transform.localPosition = hudTarget.HUDAnchor().transform.position;
            transform.eulerAngles = Camera.main.transform.eulerAngles;
        }
    }

    private bool CheckNameVisible()
    {
        if (hudTarget == null)
        {
            return false;
        }
        return ShowName;
    }

    private void ClearEffect()
    {
        if (ShowEffect != null)
        {
            // The effect goes back to EffectSys and the reference is cleared so a later
            // ClearEffect does not return it a second time.
            MonoSingleton<EffectSys>.Inst.Return(ShowEffect);
            ShowEffect = null;
        }
    }

    /// <summary>
    /// The setters at the start of Clear still see the old hudTarget; the name label and its sprite
    /// are then cleared directly once the target is null.
    /// </summary>
    public void Clear()
    {
        ClearEffect();
        ShowHP = false;
        ShowName = true;
        mLastBubbleKind = EBubbleTalkKind.None;
        hudTarget = null;
        label_Name.text = string.Empty;
        sprite_Name.SetActive(false);
        progressBar_HP.fillAmount = 1;
        Rect_progressBar.gameObject.SetActive(false);
        label_Guild.gameObject.SetActive(false);
        UpdateTitleText(string.Empty, false);
        // The field is set directly, so UpdateTeamLeader is not called and the team-leader mark's
        // active state is left as it was.
        bShowTeamLeader = false;
        // Because hudTarget is already null here, SetDirection returns at its first check, so this
        // call leaves the mission icon and oriMissionHUD unchanged.
        SetDirection(EMissionHUD.None, false);
        CloseBubble();
        sprite_Career.gameObject.SetActive(false);
        maxBubblePreferedWidth = label_bubble.fontSize * MAX_BUBBLE_ROW_WORD;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Initialization(IHUD hud, bool defaultVisible = false, EHUDLayer baselayer = EHUDLayer.BaseHUD)
    {
        // ShowHP and ShowName run their setters before hudTarget is assigned; the explicit
        // UpdateName and UpdateHP calls after the assignment refresh with the new target.
        ShowHP = false;
        ShowName = true;
        mLastBubbleKind = EBubbleTalkKind.None;
        hudTarget = hud;
        UpdateName(false);
        UpdateGuildName(false);
        progressBar_HP.fillAmount = 1;
        UpdateHP();
        // Title id 0 produces an empty title, which hides the title rect; if titles are turned off
        // in settings the rect is hidden anyway.
        UpdateTitle(0, false);
        // Empty hides the mission icon, and SetDirection records None so a later real direction is
        // treated as a change.
        UpdateMission(false, false, EMissionHUD.Empty);
        // Null content makes this only kill any running bubble sequence and close the bubble.
        UpdateBubbleTalk(0, EBubbleTalkKind.Basic);
        UpdateTeamLeader();
        UpdatePosition();
        sprite_Career.gameObject.SetActive(false);
        maxBubblePreferedWidth = label_bubble.fontSize * MAX_BUBBLE_ROW_WORD;
        // Assigned last; the bubble sequence's OnKill callback reads it to restore the layer.
        mBaseLayer = baselayer;
    }

    public void UpdateMission(bool updatePosition = true, bool InTweenShow = false,
        EMissionHUD direction = EMissionHUD.Empty)
    {
        // The icon is active only outside a tween show and for a real direction, e.g. Empty or
        // None gives false; SetDirection may then change it again.
        bool activate = !InTweenShow && (EMissionHUD.None != direction && direction != EMissionHUD.Empty);
        Rect_Mission.gameObject.SetActive(activate);

        if (updatePosition)
        {
            UpdatePosition();
        }

        SetDirection(direction, InTweenShow);
    }

    private void SetDirection(EMissionHUD direction, bool inTweenShow = false)
    {
        if (hudTarget == null)
        {
            return;
        }
        if (inTweenShow)
        {
            Rect_Mission.gameObject.SetActive(false);
            return;
        }

        // An unchanged direction returns early without reloading the sprite, leaving the active
        // state set by the caller.
        if (oriMissionHUD == direction)
        {
            return;
        }
        
        // 변경 내역 정리.
        oriMissionHUD = direction;
        // None and Empty both clear the sprite, hide the icon and are stored as None.
        if (EMissionHUD.None == oriMissionHUD || EMissionHUD.Empty == oriMissionHUD)
        {
            sprite_Mission.sprite = null;
            oriMissionHUD = EMissionHUD.None;
            Rect_Mission.gameObject.SetActive(false);
            return;
        }

        sprite_Mission.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(GFunction.GetDirectionHUDSpriteName(oriMissionHUD));
        Rect_Mission.gameObject.SetActive(true);
    }
    
    public void UpdateNpcModeTexture(ENpcMode NpcMode, bool updatePosition = true, bool InTweenShow = false)
    {   
        bool activate = !InTweenShow;
        string spriteName = GFunction.GetNpcModeHUDSpriteName(NpcMode);
        // An empty sprite name leaves the icon untouched; this reuses the mission icon slot
        // without changing oriMissionHUD.
        if (spriteName != string.Empty)
        {
            sprite_Mission.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(spriteName);
            Rect_Mission.gameObject.SetActive(activate);
        }
    }

    public void UpdateTitle(ushort titleID, bool updatePosition = true)
    {
        // With titles turned off in settings this hides the title and returns before any existing
        // title effect is cleared.
        if (Singleton<SettingSys>.Inst.showPlayerTitle == false)
        {
            sprite_TitleRect.gameObject.SetActive(false);
            return;
        }

        // Any previous title effect is returned before a new one may be played.
        ClearEffect();
        string title = string.Empty;
        if (0 < titleID)
        {
            sAppellation gameInfoDataAppAI = Singleton<GData>.Inst.GetAppAI(titleID);
            // An ID of 0 means no title entry was found, so the title stays empty and is hidden.
            if (0 < gameInfoDataAppAI.ID)
            {
                bool texture = 0 < gameInfoDataAppAI.appImgID;

                if (texture)
                {
                    // The image id is zero-padded to three digits, e.g. appImgID 7 gives
                    // "Appe_007".
                    string spriteName = string.Format("Appe_{0:000}", gameInfoDataAppAI.appImgID);
                    UpdateTitleSprite(spriteName);
                }

                title = GText.ColorText(Singleton<GData>.Inst.GetBstring(EBstringKind.AppellationName, gameInfoDataAppAI.ID),
                   GColor.GetColor(gameInfoDataAppAI.textColor));

                // 이펙트 연결.
                if (0 != gameInfoDataAppAI.textEff)
                {
                    // The effect is parented to the title rect and kept in ShowEffect so
                    // ClearEffect can return it later.
                    ShowEffect = MonoSingleton<EffectSys>.Inst.Play((EShowParticle)(byte)EResourcesKind.RESOURCESKIND_PARTICLE,
                        (ushort)gameInfoDataAppAI.textEff, 12, true, sprite_TitleRect.transform);
                }

                // The side sprites show only for titles with an image id.
                sprite_Title_R.gameObject.SetActive(texture);
                sprite_Title_L.gameObject.SetActive(texture);
            }
        }

        UpdateTitleText(title, updatePosition);
    }

    public void UpdateTitleSprite(string spriteName)
    {
        sprite_Title_R.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(spriteName);
        sprite_Title_L.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(spriteName);
    }

    public void UpdateTitleText(string title, bool updatePosition = true)
    {
        label_Title.text = title;
        // An empty title hides the whole title rect.
        sprite_TitleRect.gameObject.SetActive(title == string.Empty ? false : true);
        if (updatePosition)
        {
            UpdatePosition();
        }
    }

    public void UpdateTeamLeader(bool updatePosition = true)
    {
        Rect_TeamLeader.gameObject.SetActive(ShowTeamLeader);
        if (updatePosition)
        {
            UpdatePosition();
        }
    }

    public RoleController GetRoleController()
    {
        RoleController hudTarget_roleController = null;
        if (hudTarget != null)
        {
            hudTarget_roleController = hudTarget.GetRoleControllerOnHUD();
        }
        return hudTarget_roleController;
    }

    public void UpdateName(string Name)
    {
        label_Name.text = Name;
        // 노출 여부 설정.
        bool bCheckNameVisible = CheckNameVisible();
        // Shown only when a target exists, ShowName is on and the name is not empty; when hidden
        // the layout is not recomputed.
        bool bShouldVisible = bCheckNameVisible && Name != string.Empty;
        sprite_Name.SetActive(bShouldVisible);
        if (!bShouldVisible)
        {
            return;
        }

        UpdatePosition();
    }

    public void UpdateName(bool updatePosition = true)
    {
        // Without a target the current label text is kept and then used for the visibility check.
        if (hudTarget != null)
        {
            label_Name.text = hudTarget.GetNameOnHUD();
        }

        // 노출 여부 설정.
        bool bCheckNameVisible = CheckNameVisible();
        bool bShouldVisible = bCheckNameVisible && label_Name.text != string.Empty;
        sprite_Name.SetActive(bShouldVisible);

        // 소속 길드와 적국에 대한 정보를 여기서 업데이트 한다. (ErrorLog ID : 353)
        byte nguildKind = 0;
        bool bIsEenemy = false;

        if (hudTarget != null)
        {
            RoleController pRoleController_player =
                hudTarget.GetRoleControllerOnHUD();
            if (pRoleController_player != null)
            {
                nguildKind = pRoleController_player.GuildKind;

                // Role kind is chosen by whether the controller's tag contains "Player".
                var kind = pRoleController_player.tag.Contains("Player")
                    ? ESelectRoleKind.Player
                    : ESelectRoleKind.Npc;

                bIsEenemy = GFunction.CheckIsEnemy(kind, pRoleController_player.GetCheckEnemyRoleController());
            }
        }


        // Enemies always get Game_Color_36; non-enemies get Game_Color_0 for guild 0,
        // Game_Color_71 for guild 1 and Game_Color_51 for guild 2, and any other guild value keeps
        // the label's previous colour.
        if (nguildKind == 0)
        {
            if (bIsEenemy)
            {
                label_Name.color = GColor.Game_Color_36;
            }
            else
            {
                label_Name.color = GColor.Game_Color_0;
            }
            sprite_Career.gameObject.SetActive(false);
        }
        else
        {
            if (bIsEenemy)
            {
                label_Name.color = GColor.Game_Color_36;
            }
            else if (nguildKind == 1)
            {
                label_Name.color = GColor.Game_Color_71;
            }
            else if (nguildKind == 2)
            {
                label_Name.color = GColor.Game_Color_51;
            }

            sprite_Career.gameObject.SetActive(true);
            sprite_Career.sprite = GFunction.GetCampMarkSprite(EnumUtil.ToEnum<ECampKind>(nguildKind));
            // Places the camp mark left of the centred name, e.g. a name 100 wide and a mark 20
            // wide give x = -50 - 10 = -60, at y 3.4.
            sprite_Career.rectTransform.anchoredPosition = new Vector2(
                -label_Name.preferredWidth / 2f - sprite_Career.rectTransform.sizeDelta.x / 2f, 3.4f);
        }

        if (updatePosition)
        {
            UpdatePosition();
        }
    }

    public void UpdateNameColor(Color color)
    {
        // Changes the text markup, not label_Name.color, so a later UpdateName with a target
        // replaces it.
        label_Name.text = GText.ColorText(label_Name.text, color);
    }

    public void UpdateGuildName(bool updatePosition = true)
    {
        // Hidden first so every early return below leaves the guild label hidden.
        label_Guild.gameObject.SetActive(false);
        if (Singleton<SettingSys>.Inst.showPlayerGuild == false)
        {
            return;
        }
        string guildInfo = string.Empty;
        if (hudTarget != null)
        {
            guildInfo = hudTarget.GetGuildNameOnHUD();
        }
        if (string.IsNullOrEmpty(guildInfo))
        {
            return;
        }
        label_Guild.gameObject.SetActive(true);
        if (hudTarget != null)
        {

            // The guild name is wrapped in angle brackets, e.g. "<Name>".
            label_Guild.text = string.Format("<{0}>", guildInfo);
        }
        if (updatePosition)
        {
            UpdatePosition();
        }
    }

    public void UpdateBubbleTalk(float seconds, EBubbleTalkKind bubbleKind = EBubbleTalkKind.Basic, string content = null)
    {
        // Only null closes the bubble; an empty string still shows an empty bubble.
        bool bShow = (content != null);
        if (mBubbleSeq != null)
        {
            // Killing without completing skips OnComplete but runs the old sequence's OnKill,
            // which restores the base layer and clears mBubbleSeq.
            mBubbleSeq.Kill(false);
            mBubbleSeq = null;
        }

        CloseBubble();
        if (bShow)
        {
            // More than MAX_BUBBLE_ROW_WORD characters fixes the width at maxBubblePreferedWidth
            // so the text wraps; shorter text disables the element so the bubble fits the text.
            if (content.Length > MAX_BUBBLE_ROW_WORD)
            {
                lable_bubble_layoutElement.enabled = true;
                lable_bubble_layoutElement.preferredWidth = maxBubblePreferedWidth;
            }
            else
            {
                lable_bubble_layoutElement.preferredWidth = 0;
                lable_bubble_layoutElement.enabled = false;
            }

            label_bubble.text = content;
            // Styling is reapplied only when the kind differs from the last one, and None keeps
            // the current style.
            if (mLastBubbleKind != bubbleKind)
            {
                if (bubbleKind != EBubbleTalkKind.None)
                {
                    mLastBubbleKind = bubbleKind;
                    // The kind's numeric value is zero-padded to three digits, e.g. value 1 gives
                    // "bk001".
                    sprite_BubbleTalk.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite(string.Format("bk{0:000}", (int)bubbleKind));
                    if (bubbleKind == EBubbleTalkKind.Basic)
                    {
                        label_bubble.color = GColor.BubbleBrown;
                        label_bubble.alignment = TextAnchor.UpperCenter;
                        lable_bubble_layoutGroup.padding.left = 20;
                        lable_bubble_layoutGroup.padding.right = 20;
                        lable_bubble_layoutGroup.padding.top = 20;
                        lable_bubble_layoutGroup.padding.bottom = 20;
                        lable_bubble_OutLine.enabled = false;
                    }
                    else if (bubbleKind == EBubbleTalkKind.Skill)
                    {
                        label_bubble.color = GColor.Game_Color_1;
                        label_bubble.alignment = TextAnchor.MiddleCenter;
                        lable_bubble_layoutGroup.padding.left = 50;
                        lable_bubble_layoutGroup.padding.right = 50;
                        lable_bubble_layoutGroup.padding.top = 15;
                        lable_bubble_layoutGroup.padding.bottom = MAX_BUBBLE_ROW_WORD;
                        lable_bubble_OutLine.enabled = true;
                    }
                }
            }

            sprite_BubbleTalk.gameObject.SetActive(value: true);
            // Moving to the last sibling draws this HUD above the other HUDs under the same
            // parent.
            this.transform.SetAsLastSibling();
            UpdatePosition();
            // mBubbleSeq was cleared above, so a new sequence is fetched for each bubble.
            if (mBubbleSeq == null)
            {
                mBubbleSeq = Singleton<TweenedItemSys>.Inst.GetEmptySequence();
            }

            const float Delay = 5.0f;
            // The HUD is lifted to the HintHUD layer when the sequence starts.
            mBubbleSeq.OnStart(() =>
            {
                Singleton<HUDManager>.Inst.SetHUDLayer(this, EHUDLayer.HintHUD);
            });

            mBubbleSeq.Append(Singleton<TweenedItemSys>.Inst.GetEmptyTween(Delay, seconds));
            // When the timed tween finishes, the bubble is hidden.
            mBubbleSeq.OnComplete(() =>
            {
                CloseBubble();
            });

            // Whenever the sequence is killed, the base layer is restored and the field is
            // cleared.
            mBubbleSeq.OnKill(() =>
            {
                Singleton<HUDManager>.Inst.SetHUDLayer(this, mBaseLayer);
                mBubbleSeq = null;
            });

            mBubbleSeq.Play();
        }
    }

    private void CloseBubble()
    {
        // Hides and empties the bubble but leaves any running sequence alone.
        sprite_BubbleTalk.gameObject.SetActive(false);
        label_bubble.text = string.Empty;
    }

    public void ChangeHpAmount(float Amount, float speed = 1)
    {
        // If the fill already equals Amount, nothing changes and the bar keeps its current
        // visibility.
        if (this.progressBar_HP.fillAmount == Amount)
        {
            return;
        }

        this.Rect_progressBar.gameObject.SetActive(true);
        UpdatePosition();
        // Tweens linearly over speed × 0.8 seconds, e.g. speed 1 gives 0.8 s, then hides the bar,
        // whatever ShowHP is.
        DOTween.To(() => this.progressBar_HP.fillAmount, value => this.progressBar_HP.fillAmount = value, Amount, speed * 0.8f)
            .SetEase(Ease.Linear).OnComplete(() => { this.Rect_progressBar.gameObject.SetActive(false); });
    }

    /// <summary>
    /// SceneUI 위에서 사용할 HP 바 기능 를 구현하기 위해 임시로 코드대체 시킨 함수.
    /// </summary>
    public void ChangeSceneHp(float Amount, bool isUpdatePosition = false)
    {
        // The bar is shown before the equality check and is not hidden when the tween ends, unlike
        // ChangeHpAmount.
        this.Rect_progressBar.gameObject.SetActive(true);
        if (this.progressBar_HP.fillAmount == Amount)
        {
            return;
        }

        if (isUpdatePosition)
        {
            UpdatePosition();
        }
        DOTween.To(() => this.progressBar_HP.fillAmount, value => this.progressBar_HP.fillAmount = value, Amount, 0.8f).SetEase(Ease.Linear);
    }

    private bool CheckHPVisible()
    {
        if (hudTarget == null)
        {
            return false;
        }

        return ShowHP;
    }

    public void UpdateHP()
    {
        // Hidden first, so with no target the bar stays hidden.
        this.Rect_progressBar.gameObject.SetActive(false);
        if (hudTarget == null)
        {
            return;
        }

        bool bCheckHPVisible = CheckHPVisible();
        this.Rect_progressBar.gameObject.SetActive(bCheckHPVisible);
        if (Rect_progressBar.gameObject.activeSelf)
        {
            UpdatePosition();
        }
    }

    public void UpdatePosition()
    {
        // Starts at the name (y 0) and adds each active element's height to stack the next one
        // above. Example: name 30 tall, title 40, guild 20, HP bar 10, no bubble: title at 30,
        // guild at 70, bar at 85, mission icon at 90.
        float UnderOffset = 0.0f;
        label_Name.rectTransform.anchoredPosition =
            new Vector2(label_Name.rectTransform.anchoredPosition.x, UnderOffset);
        if (sprite_Name.activeSelf)
        {
            UnderOffset += label_Name.rectTransform.sizeDelta.y;
        }

        if (sprite_BubbleTalk.gameObject.activeSelf)
        {
            sprite_BubbleTalk.rectTransform.anchoredPosition =
                new Vector2(sprite_BubbleTalk.rectTransform.anchoredPosition.x, UnderOffset);
            // While a bubble shows, the title shares the bubble's y, and the offset grows by the
            // title rect's height whether or not the title is active.
            if (sprite_TitleRect.gameObject.activeSelf)
            {
                sprite_TitleRect.anchoredPosition =
                    new Vector2(sprite_TitleRect.anchoredPosition.x, UnderOffset);
            }
            UnderOffset += sprite_TitleRect.sizeDelta.y;
        }
        else if (sprite_TitleRect.gameObject.activeSelf)
        {
            sprite_TitleRect.anchoredPosition =
                new Vector2(sprite_TitleRect.anchoredPosition.x, UnderOffset);
            UnderOffset += sprite_TitleRect.sizeDelta.y;
        }

        // The guild label is positioned even when hidden, but only adds half its height when
        // active.
        label_Guild.rectTransform.anchoredPosition =
            new Vector2(label_Guild.rectTransform.anchoredPosition.x, UnderOffset);
        if (label_Guild.gameObject.activeSelf)
        {
            UnderOffset += label_Guild.rectTransform.sizeDelta.y / 2;
        }

        // The bar gets a position even when inactive; when active it is re-centred half a bar
        // height above the offset.
        Rect_progressBar.anchoredPosition = new Vector3(Rect_progressBar.anchoredPosition.x,
            UnderOffset + progressBar_HP.rectTransform.sizeDelta.y / 2, 0);
        if (Rect_progressBar.gameObject.activeSelf)
        {
            UnderOffset += progressBar_HP.rectTransform.sizeDelta.y / 2;
            Rect_progressBar.anchoredPosition =
                new Vector2(Rect_progressBar.anchoredPosition.x, UnderOffset);
            UnderOffset += progressBar_HP.rectTransform.sizeDelta.y / 2;
        }

        if (Rect_TeamLeader.gameObject.activeSelf)
        {
            UnderOffset += Rect_TeamLeader.sizeDelta.y / 2;
            Rect_TeamLeader.anchoredPosition = new Vector3(Rect_TeamLeader.anchoredPosition.x, UnderOffset, 0);
            UnderOffset += Rect_TeamLeader.sizeDelta.y / 2;
        }

        // The mission icon always ends at the top of the stack, whether or not it is active.
        Rect_Mission.anchoredPosition =
            new Vector2(Rect_Mission.anchoredPosition.x, UnderOffset);
    }

    public void DrawHit(int hitValue, Color color)
    {
    }

    public void DoReset()
    {
        // Unbinds the target and resets all elements, with the base layer back to BaseHUD.
        Initialization(null);
    }

    public void DoClear()
    {
        // The position is zeroed before Clear resets the elements.
        this.transform.localPosition = Vector3.zero;
        Clear();
    }
}
