/*
 * Shows floating battle text on one pooled UI object: a centred message banner, an ultimate skill
 * name card, or a damage or status line over a fighter. Each Show method places the root, Status,
 * Value and BG, builds a paused DOTween sequence in mSeq with durations scaled by
 * BattleActShow.BattleSpeed, and plays it. When the sequence completes, ShowEnd hides the object
 * and hands it back to BattleUI's text pool. For damage lines, ShowDamageText first turns an
 * EHurtType into a label, colour, value string and background through the GetDef helpers, then
 * SetBattleText animates it. DoClear and DoReset put text, colour, positions and scales back so
 * the next Show starts from a known state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

// 戰鬥中所有文字。統一管理(顏色)
public partial class BattleText : MonoBehaviourEx, ResourceManagement.IRecycled
{
    /// <summary>
    /// Heights are in UI units. CONTEXT_BASIC_HEIGHT is how far a damage line slides up, and the
    /// text and number heights are what SetBattleText returns so callers can stack lines.
    /// </summary>
    const float CONTEXT_BASIC_HEIGHT = 25f;
    const float SKILLCONTEXT_BASIC_HEIGHT = 30f;
    const float CONTEXT_TEXT_HEIGHT = 22.5f;            // 正常文字高度
    const float CONTEXT_NUM_HEIGHT = 22.5f;             // 正常數字高度
    const float SKILLEFFECT_TEXT_HEIGHT = 25f;          // 技能效果文字高度
    const float SKILLMSG_TEXT_HEIGHT = 50f;				// 技能中訊息文字高度
    /// <summary>
    /// All durations below are seconds before being multiplied by BattleSpeed.
    /// </summary>
    const float SKILL_CHAR_SHOW_TIME = 0.5f;            // 技能名或訊息展示時間
    const float MAX_SKILL_NAME_LENGTH = 5f;             // 技能名不變形最大長度
    const float CONDITION_UPDONW_SCALE_TIME = 0.15f;    // 狀態升降變化時間
    const float CONDITION_UPDONW_SLIDE_TIME = 0.6f;     // 狀態升降滑動時間
    const float CONDITION_UPDONW_SHOW_TIME = 0.5f;      // 狀態升降展示時間     
    const float CONDITION_INTERVAL_TIME = 0.15f;        // 狀態升降展示切換間隔
    const float CONDITION_SHOW_TIME = 0.5f;             // 狀態效果展示時間
    const float SKILL_MSG_TIME = 1f;                    // 一般訊息展示時間

    public GameObject Group;
    public Text Status;                             // 狀態
    public Text Value;                              // 數值
    public Image BG;                                // Damage Text Background Color
    /// <summary>
    /// Set only by ShowDamage and cleared by DoClear, so ReSetRootPos does nothing for banner and
    /// skill-name messages.
    /// </summary>
    private Transform mTarget;                      // 浮動字樣是對那個角色
    /// <summary>
    /// Holds the sequence currently playing for this text; ShowEnd drops the reference once it
    /// completes.
    /// </summary>
    private Sequence mSeq;

    #region 單 人 攻 擊
    /// <summary>
    /// Starts Status and BG off to the right at x 960 and slides both to x 0 in 0.25 s. It holds
    /// for SKILL_MSG_TIME, then slides both out to x -960 and calls ShowEnd. Every duration is
    /// multiplied by BattleSpeed.
    /// </summary>
    public void ShowMiddleMsg(string msg)
    {
		GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		Status.rectTransform.anchoredPosition = new Vector2(960, 230);
		BG.rectTransform.anchoredPosition = new Vector2(960, 230);
		BG.rectTransform.sizeDelta = new Vector2(480, SKILLMSG_TEXT_HEIGHT);
        gameObject.SetActive(true);
        Status.text = msg;
        Status.color = GColor.Game_Color_21;
		BG.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("but12");
        // Components are written on a 0–255 scale and divided by 255 to get Unity's 0–1 range, so
        // an alpha of 200 is about 78% opaque.
        BG.color = new Color(89,149,141,200)/255;
        BG.transform.localScale *= 1;
        Status.transform.localScale *= 1;
		mSeq = DOTween.Sequence().Pause();
		mSeq.Append(BG.rectTransform.DOAnchorPos(new Vector2(0,200), 0.25f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
		mSeq.Join(Status.rectTransform.DOAnchorPos(new Vector2(0,200), 0.25f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
		mSeq.AppendInterval(SKILL_MSG_TIME * MonoSingleton<BattleActShow>.Inst.BattleSpeed);
		mSeq.Append(BG.rectTransform.DOAnchorPos(new Vector2(-960,200), 0.25f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
		mSeq.Join(Status.rectTransform.DOAnchorPos(new Vector2(-960,200), 0.25f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
		mSeq.OnComplete(ShowEnd);
		mSeq.Play();
	}

    /// <summary>
    /// Slides the BG card in first, then fires a particle effect, then slides the name in. It holds
    /// for SKILL_CHAR_SHOW_TIME times BattleSpeed plus one unscaled second, then fades both out
    /// before ShowEnd.
    /// </summary>
    public void ShowUltSkillName(string name)
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        Status.GetComponent<RectTransform>().anchoredPosition = new Vector2(500f, -195);
        BG.GetComponent<RectTransform>().anchoredPosition = new Vector2(500f, -247);
        BG.GetComponent<RectTransform>().sizeDelta = new Vector2(700, 700);
        gameObject.SetActive(true);
        Status.text = name;
        Status.color = GColor.LightYellow; 
		BG.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("eu_0035_02");
		BG.color = GColor.Game_Color_1;
        // Scales are multiplied rather than assigned, so they grow with each reuse unless DoReset
        // has set them back to one.
        BG.transform.localScale *= 1.2f;
        Status.transform.localScale *= 2f;
		mSeq = DOTween.Sequence().Pause();
		mSeq.Append(BG.GetComponent<RectTransform>().DOAnchorPos(new Vector2(73, -247),
                                                                        0.25f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
	
        mSeq.AppendCallback(() =>
        {
            // Runs as a callback so the effect starts only after the BG has finished sliding in.
            // The effect is parented to the battle UI, not this text, and gets 1 / BattleSpeed,
            // the inverse of the factor applied to the tween durations.
            MonoSingleton<EffectSys>.Inst.Play(EShowParticle.Ef_P_En_MainAct_Long_1_Normal_Click, 5, false, 
                MonoSingleton<BattleSys>.Inst.BattleUI.transform, 1f / MonoSingleton<BattleActShow>.Inst.BattleSpeed, 
                0f);
        });
        mSeq.Append(Status.GetComponent<RectTransform>().DOAnchorPos(new Vector2(237f, -195),
                                                                        0.25f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
		mSeq.AppendInterval(SKILL_CHAR_SHOW_TIME * MonoSingleton<BattleActShow>.Inst.BattleSpeed + 1f);
		mSeq.Append(Status.DOFade(0, 0.2f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
		mSeq.Join(BG.DOFade(0, 0.2f * MonoSingleton<BattleActShow>.Inst.BattleSpeed));
		mSeq.OnComplete(ShowEnd);
		mSeq.Play();
	}
    
    /// <summary>
    /// Snaps the root back onto the target fighter's current screen position, so a damage line can
    /// follow a fighter that moves while the line is shown.
    /// </summary>
    public void ReSetRootPos() 
    {
        if (mTarget == null)
            return;
        GetComponent<RectTransform>().anchoredPosition3D = MonoSingleton<BattleSys>.Inst.GetTargetScreenPos(mTarget);
    }

    // 一次顯示一個
    public float ShowDamage(Transform target, float height, UI011_Battle.sTextData data)
    {
        // Remembers the fighter so ReSetRootPos can re-anchor later; height is the offset of lines
        // already stacked above this one.
        mTarget = target;
        return  ShowDamageText(MonoSingleton<BattleSys>.Inst.GetTargetScreenPos(target), data.HurtType, data.StatusStr, data.DataValue, height);
    }

    /// <summary>
    /// Shows several lines one after another at a fixed position, waiting CONDITION_INTERVAL_TIME
    /// between them. Each returned height is added to the running offset, so with three lines of
    /// 22.5 the offsets are 0, 22.5 and 45. A null or empty array shows nothing.
    /// </summary>
    private IEnumerator ShowDamageTextInu(Vector3 pos, UI011_Battle.sTextData[] dataAy)
    {
        var height = 0f;
        if (dataAy != null && dataAy.Length > 0)
        {
            for (var i = 0; i < dataAy.Length; i++)
            {
                height += ShowDamageText(pos, dataAy[i].HurtType, dataAy[i].StatusStr, dataAy[i].DataValue, height);
                yield return new WaitForSeconds(CONDITION_INTERVAL_TIME);
            }
        }
    }

    /// <summary>
    /// Default label, colour, value text and background are all decided from the hurt type before
    /// any animation starts.
    /// </summary>
    private float ShowDamageText(Vector3 pos, EHurtType type, string conStr, string avalue, float height)
    {
        conStr = GetDefInfoStr(type, conStr);
        Color color = GetDefInfoColor(type);
        string value = GetDefValueStr(type, avalue);
        SetDefBG(type);
        return SetBattleText(pos, conStr, value, color, type, height);
    }

    /// <summary>
    /// Shows one line over the fighter's screen position pos, raised by height above the lines
    /// already shown, and pools it when its sequence ends. A stat going up or down pops in from
    /// a larger scale and slides up; other lines wait, rise and fade. Returns the line's own height.
    /// </summary>
    private float SetBattleText(Vector3 pos, string conStr, string value, Color color, EHurtType type, float height)
    {
        float speed = MonoSingleton<BattleActShow>.Inst.BattleSpeed;
        RectTransform group = Group.GetComponent<RectTransform>();
        // z of -1 keeps the text slightly in front on the depth axis, matching the value DoReset
        // restores.
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(pos.x, pos.y, -1);
        // Offsets the inner group, not the root, so stacked lines share one anchor at the fighter.
        group.anchoredPosition = new Vector2(0, height);
        Status.text = conStr;
        Status.color = color;
        Value.text = value;
        Value.color = color;
        gameObject.SetActive(true);

        mSeq = DOTween.Sequence().Pause();
        switch (type)
        {
            // Stat rises and falls pop from 1.5× down to normal size, slide up by
            // CONTEXT_BASIC_HEIGHT, then hold before fading.
            case EHurtType.ActUp:
            case EHurtType.ActDown:
            case EHurtType.SpUp:
            case EHurtType.SpDown:
            case EHurtType.AttrUp:
            case EHurtType.AttrDown:
                Group.transform.localScale = Vector3.one * 1.5f;
                mSeq.Append(Group.transform.DOScale(Vector3.one, CONDITION_UPDONW_SCALE_TIME * speed));
                mSeq.Append(group.DOAnchorPos(new Vector2(0, height + CONTEXT_BASIC_HEIGHT), CONDITION_UPDONW_SLIDE_TIME * speed));
                mSeq.AppendInterval(CONDITION_UPDONW_SHOW_TIME * speed);
                break;
            default:
                // Every other type holds first, then slides up by the same CONTEXT_BASIC_HEIGHT.
                mSeq.AppendInterval(CONDITION_SHOW_TIME * speed);
                mSeq.Append(group.DOAnchorPos(new Vector2(0, height + CONTEXT_BASIC_HEIGHT), CONDITION_UPDONW_SLIDE_TIME * speed));
                break;
        }
        // Both texts fade together over 0.2 s times BattleSpeed, and only then does ShowEnd pool
        // the object.
        mSeq.Append(Status.DOFade(0, 0.2f * speed));
        mSeq.Join(Value.DOFade(0, 0.2f * speed));
        mSeq.OnComplete(ShowEnd);
        mSeq.Play();
        // The caller adds this to its running offset to place the next line.
        return string.IsNullOrEmpty(value) ? CONTEXT_TEXT_HEIGHT : CONTEXT_NUM_HEIGHT;
    }
    #endregion

    /// <summary>
    /// Types with a fixed meaning get a localized label from GText; every other type keeps the
    /// caller's string unchanged.
    /// </summary>
    private string GetDefInfoStr(EHurtType type, string str)
    {
        switch (type)
        {
            case EHurtType.Dodge: return GText.Get(20835); // 閃避
            case EHurtType.Crit:return GText.Get(20752);    // 爆击
            case EHurtType.Resist: return GText.Get(20753);    // 抵抗
            case EHurtType.ActUp:
            case EHurtType.ActDown: return GText.Get(20067); // ACT
            case EHurtType.SpUp:
            case EHurtType.SpDown: return GText.Get(20065);   // Sp
            case EHurtType.DmgNull: return GText.Get(20833);   // 無效化傷害
            case EHurtType.BuffNull: return GText.Get(20832);    // 無效化buff
            default: return str;
        }
    }

    /// <summary>
    /// Types not listed here, such as Common, fall back to COMON_COLOR.
    /// </summary>
    private Color GetDefInfoColor(EHurtType type)
    {
        switch (type)
        {
            case EHurtType.Dodge:
            case EHurtType.Resist:
            case EHurtType.BuffDodge: return GColor.DODGE_COLOR;
            case EHurtType.Heal:
            case EHurtType.Recover: return GColor.RECOVER_COLOR;  // 回復
            case EHurtType.Crit: return GColor.CRITICAL_COLOR;
            case EHurtType.ActDown:
            case EHurtType.SpDown:
            case EHurtType.AttrDown: return GColor.DOWN_COLOR;
            case EHurtType.ActUp:
            case EHurtType.SpUp:
            case EHurtType.AttrUp: return GColor.UP_COLOR;
            default: return GColor.COMON_COLOR;
        }
    }

    /// <summary>
    /// Types whose label already says everything get an empty value, which also makes SetBattleText
    /// return the text height. ActDown gets a percent sign, so "30" shows as "30%".
    /// </summary>
    public string GetDefValueStr(EHurtType type, string avalue)
    {
        switch (type)
        {
            case EHurtType.Recover:
            case EHurtType.BuffHit:
            case EHurtType.DmgNull:
            case EHurtType.BuffNull:
            case EHurtType.Dodge:
                return string.Empty;
            case EHurtType.ActDown:
                return avalue + "%";
            default:
                return avalue;
        }
    }

    /// <summary>
    /// Only Crit and Resist show a background, each with its own sprite and fixed size; every other
    /// type hides BG. DoReset turns BG back on for the next use.
    /// </summary>
    private void SetDefBG(EHurtType type)
    {
        switch (type)
        {
            case EHurtType.Crit:
                    BG.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk136");
                    BG.GetComponent<RectTransform>().sizeDelta = new Vector2(112, 56);
                    break;
            case EHurtType.Resist:
                    BG.sprite = MonoSingleton<UGUIManager>.Inst.GetSprite("bk137");
                    BG.GetComponent<RectTransform>().sizeDelta = new Vector2(46, 50);
                    break;
            default:
                BG.gameObject.SetActive(false);
                return;
        }
        BG.gameObject.SetActive(true);
    }

    /// <summary>
    /// Registered as each sequence's OnComplete, so the object returns to the pool only after its
    /// animation has finished.
    /// </summary>
    public void ShowEnd()
    {
        ClearSeq();
        gameObject.SetActive(false);
        MonoSingleton<BattleSys>.Inst.BattleUI.ReturnTextPool(this);
    }
    private void ClearSeq()
    {
        mSeq = null;
    }
    
    /// <summary>
    /// Drops the tracked fighter and blanks the texts. BG colour becomes fully transparent, so a
    /// stale background cannot show.
    /// </summary>
    public void DoClear()
    {
        mTarget = null;
        BG.color = new Color(0f,0f,0f,0f)/255;
        Status.text = string.Empty;
        Value.text = string.Empty;
    }

    #region 資 源 回 收
    /// <summary>
    /// Restores root, group, Status, Value and BG to zero position and unit scale, undoing the
    /// offsets and scale multiplications made by the Show methods.
    /// </summary>
    public void DoReset()
    {
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, 0f, -1);

        transform.localScale = Vector3.one;

        Group.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

        Group.transform.localScale = Vector3.one;


        Status.rectTransform.anchoredPosition3D = Vector3.zero;

        Status.transform.localScale = Vector3.one;


        Value.rectTransform.anchoredPosition3D = Vector3.zero;

        Value.transform.localScale = Vector3.one;


        BG.rectTransform.anchoredPosition3D = Vector3.zero;
        
        BG.transform.localScale = Vector3.one;

        BG.gameObject.SetActive(true);

    }
    #endregion
}
