/*
 * Presents one combatant in a turn-based battle: it keeps the unit's HP, SP and identifiers copied
 * from battle data, and turns attack, defence, catch and buff records into tweens, animations,
 * particles, floating text and HUD updates. The public Step* methods share the ActionStep
 * delegate's signature and read as phases of one action (start and approach, attack animation,
 * hurt, complete), with matching variants for unite attacks and AtkBack; each returns a float
 * time. Hits lower or raise HP locally through DefDmgHeal, and later phases overwrite HP and SP
 * with the values held by BattleSys before deciding death through CheckDefDie or CheckAtkDie. The
 * body owns its RoleController and three DOTween sequences and hands them back through ClearModel
 * and Clear.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyIails;

public class BatBody
{
    /// <summary>
    /// Signature shared by every Step* method: it takes the whole fight record and returns a time
    /// value, which is 0 in many steps and a scaled move or animation time in others.
    /// </summary>
    public delegate float ActionStep(sFightInfo info);
    private const float DIE_FADEOUT_TIME = 0.4f;
    /// <summary>
    /// Duration of each leg of a dodge hop. The model moves 0.5 units back on local z in 0.2 s and
    /// then returns to local zero in another 0.2 s, so a dodge takes 0.4 s.
    /// </summary>
    private const float DODGE_MOVE_TIME = 0.2f;
    /// <summary>
    /// Skill name number that ShowSkillBubble compares against; a skill carrying this name number
    /// gets no speech bubble.
    /// </summary>
    private const ushort COMON_SKILL_ID = 63021;

    /// <summary>
    /// Both ids are copied from battle data and together select this body's battle point through
    /// GetBattlePointPos. They are also compared with defender ids to detect self-targeting. An
    /// mCID of 0 routes HP and SP to the warrior panel, picks target effect 4044 and gives a leave
    /// direction of +1.
    /// </summary>
    private byte mCID;
    private byte mWID;

    /// <summary>
    /// Number of DefDmgHeal calls in the current attack. It is compared with HitNum so that only
    /// the last hit can trigger a hit-fly and earlier hits play Weak, and AfterHurtHandle resets it
    /// to 0.
    /// </summary>
    private byte mHitCount;

    private uint mFullHp;
    private uint mCurrentHp;

    /// <summary>
    /// Key passed to BattleSys.GetBattleManData to reload HP, SP and templates, and the id the
    /// battle UI uses for this unit's bars and buttons.
    /// </summary>
    private int mDataID;
    /// <summary>
    /// Appearance id used to look up the voice data for ultimate skills; ChangeAppearance replaces
    /// it.
    /// </summary>
    private ushort mApprID;

    /// <summary>
    /// Only read through IsActive, which also requires a live model.
    /// </summary>
    private bool mIsActive;
    /// <summary>
    /// Set only by the death checks and cleared by Clear; StepEnd and StepUniteEnd do nothing while
    /// it is true.
    /// </summary>
    private bool mIsDie;
    /// <summary>
    /// Set on a successful catch, so that AfterHurtHandle removes the model instead of running the
    /// normal death and return logic.
    /// </summary>
    private bool mIsCatch;
    /// <summary>
    /// True from PreMove until the WinShow callback runs; MoveToTarget also clears it when its
    /// tween completes.
    /// </summary>
    private bool mIsMoveShow;

    /// <summary>
    /// When true, CheckDefDie releases the model at once instead of waiting for the death
    /// animation; Clear resets it.
    /// </summary>
    private bool mIsFadeOut;

    /// <summary>
    /// Destination of the latest move tween. StepGuardCheck also writes other bodies' values
    /// through NextPostion.
    /// </summary>
    private Vector3 mNextPostion;

    /// <summary>
    /// Owned role; ClearModel returns it to RoleFactory and sets the field to null, which turns
    /// every ModelCtrl-guarded method into a no-op.
    /// </summary>
    private RoleController mRole;
    /// <summary>
    /// Hit-fly sequence (spin or arc). mOutlineSeq drives the looping outline pulse, and mColorSeq
    /// drives the timed tint reset.
    /// </summary>
    private Sequence mSeq;
    private Sequence mOutlineSeq;
    private Sequence mColorSeq;

    /// <summary>
    /// When true, dying or leaving the battle shows the prize appearance in the battle UI.
    /// </summary>
    public bool HasPrize;

    /// <summary>
    /// Pooled marker effect created by ShowTargetEffect; it must go back through EffectSys.Return,
    /// not just be dropped.
    /// </summary>
    EffectData mTargetEffect;
    /// <summary>
    /// Raw SP; SpRatio treats 10000 as full.
    /// </summary>
    public ushort CurrentSP;
    /// <summary>
    /// Both values are one tenth of the appearance table entry, so a table value of 15 becomes 1.5.
    /// </summary>
    public float BodyPatch;
    public float WeaponRange;

    public string Name;

    /// <summary>
    /// Collider added to the model by ShowTargetEffect; ClearModel destroys it and clears this
    /// field.
    /// </summary>
    public BoxCollider TargetBox;

    public byte CID
    {
        get { return mCID; }
    }

    /// <summary>
    /// Writing WID changes the battle point that later returns and idle snaps use, because every
    /// GetBattlePointPos call reads mWID.
    /// </summary>
    public byte WID
    {
        get { return mWID; }
        set { mWID = value; }
    }

    public uint FullHp
    {
        get { return mFullHp; }
        set { mFullHp = value; }
    }

    public uint CurrentHp
    {
        get { return mCurrentHp; }
        set
        {
            if (mCurrentHp < 0)
                mCurrentHp = 0;
            else
                mCurrentHp = value;
        }
    }

    /// <summary>
    /// Ratio of current to full HP, capped at 1. A FullHp of 0 reads as full so an unset body does
    /// not divide by zero. Example: 450 of 600 gives 0.75, and 700 of 600 gives 1.
    /// </summary>
    public float HpRatio
    {
        get
        {
            if (FullHp == 0 || ((float)CurrentHp / (float)FullHp) > 1)
                return 1;
            return (float)CurrentHp / (float)FullHp;
        }
    }
    // SP最大值為10000
    public float SpRatio
    {
        get
        {
            // Example: 2500 gives 0.25; 12000 is capped to 1.
            if (((float)CurrentSP / (float)10000) > 1)
                return 1;
            return (float)CurrentSP / (float)10000;
        }
    }

    public RoleController Role
    { get { return mRole; } set { mRole = value; } }

    /// <summary>
    /// Null whenever no role is attached (before setup or after ClearModel), which is why most
    /// presentation methods check it first.
    /// </summary>
    public ModelController ModelCtrl
    {
        get
        {
            if (mRole == null)
                return null;
            return mRole.modelController;
        }
    }

    public bool IsMoveShow
    {
        get { return mIsMoveShow; }
        set { mIsMoveShow = value; }
    }

    public bool IsDie
    {
        get { return mIsDie; }
        set { mIsDie = value; }
    }

    public bool IsActive
    {
        // Reads false whenever the model is gone, whatever the stored flag says.
        get { return ModelCtrl != null && mIsActive; }
        set
        {
            mIsActive = value;
            // Unity's object bool conversion, so a destroyed model is also skipped.
            if (ModelCtrl)
                ModelCtrl.gameObject.SetActive(mIsActive);
        }
    }

    public Vector3 NextPostion
    {
        get { return mNextPostion; }
        set { mNextPostion = value; }
    }

    /// <summary>
    /// 依戰鬥資料配置任務Body
    /// </summary>
    /// <param name="id"></param>
    /// <param name="manInfo"></param>
    public void SetBodyData(int id, sBattleManInfo manInfo)
    {
        // Copies identity, name and HP from the battle record. FullHp is assigned before CurrentHp
        // so HpRatio is valid as soon as this returns.
        mDataID = id;
        mCID = manInfo.CID;
        mWID = manInfo.WID;
        Name = manInfo.Name;
        mApprID = manInfo.ModelAppr;
        FullHp = manInfo.ManAtrr.Atrr.Hp;
        CurrentHp = manInfo.BattleInfo.NowHp;
        HasPrize = manInfo.HasPrize;
        // The appearance record is looked up once for each of the two values.
        BodyPatch = 0.1f * Singleton<GData>.Inst.GetSimpleAppearanceData(manInfo.ModelAppr).BodyPatch;
        WeaponRange = 0.1f * Singleton<GData>.Inst.GetSimpleAppearanceData(manInfo.ModelAppr).WeaponRange;
    }

    /// <summary>
    /// 扣血
    /// </summary>
    /// <param name="value"></param>
    public void DecHp(uint value)
    {
        // HP is unsigned, so the subtraction is clamped at 0 instead of wrapping. Example: 30 HP
        // hit for 50 ends at 0.
        if (value > mCurrentHp)
            mCurrentHp = 0;
        else
            mCurrentHp -= value;
    }

    /// <summary>
    /// 回血
    /// </summary>
    /// <param name="value"></param>
    public void AddHp(uint value)
    {
        // Heals are capped at mFullHp. Example: 580 + 50 with a full HP of 600 ends at 600.
        mCurrentHp += value;

        if (mCurrentHp > mFullHp)
            mCurrentHp = mFullHp;
    }

    /// <summary>
    /// Writes the authoritative value without the clamping of DecHp and AddHp, then refreshes every
    /// HP bar.
    /// </summary>
    public void SetDataHp(uint dataHp)
    {
        mCurrentHp = dataHp;
        ShowHpChange();
    }

    /// <summary>
    /// Stores SP and refreshes the warrior SP bar (ShowSPChange updates only when CID is 0).
    /// </summary>
    public void SetDataSp(ushort dataSp)
    {
        CurrentSP = dataSp;
        ShowSPChange();
    }

    /// <summary>
    /// 被打動畫
    /// </summary>
    /// <param name="def"></param>
    public float LeftDefHurt(sDefInfo def)
    {
        // Returns how long this defender's reaction lasts. No effects means 0. A dodge hops back
        // and returns one ActFreezeTime. StepBack returns 0. Any other type shows the effects one
        // after another and returns their count times ActFreezeTime; for example 3 effects with a
        // freeze time of 0.5 give 1.5.
        if (def.EffectAy.Count == 0)
            return 0;

        switch (def.DefType)
        {
            case EDefType.Dodge:
                // The return leg targets local zero, not the starting position.
                Vector3 tarPos = new Vector3(ModelCtrl.transform.localPosition.x, ModelCtrl.transform.localPosition.y, ModelCtrl.transform.localPosition.z - 0.5f);
                DOTween.To(() => ModelCtrl.transform.localPosition, value => ModelCtrl.transform.localPosition = value, tarPos, DODGE_MOVE_TIME).SetEase(Ease.Linear).OnComplete(
                    () =>
                    {
                        DOTween.To(() => ModelCtrl.transform.localPosition, value => ModelCtrl.transform.localPosition = value, Vector3.zero, DODGE_MOVE_TIME).SetEase(Ease.Linear);
                    });
                return MonoSingleton<BattleActShow>.Inst.ActFreezeTime;
            case EDefType.StepBack:
                return 0;
            default:
                CoroutineMgr.StartCoroutineEx(ShowHurtEffect(def.EffectAy));
                return def.EffectAy.Count * MonoSingleton<BattleActShow>.Inst.ActFreezeTime;
        }
    }

    /// <summary>
    /// Def受傷加血
    /// </summary>
    /// <param name="def"></param>
    /// <param name="HitNum"></param>
    public void DefDmgHeal(bool ShowHit, int hitFly, sSkillLight HitLight, sDefInfo def, int HitNum, byte cameraKind)
    {
        // Applies one hit to this defender: plays the reaction, builds the floating texts, changes
        // local HP, and on a fatal last critical hit launches the hit-fly. HitNum must be at least
        // 1 because it divides the damage and heal values.
        UI011_Battle.sTextData[] textAy = null;
        // Counted before the type switch, so None, Dodge and StepBack hits also advance the count
        // toward HitNum.
        mHitCount++;

        switch (def.DefType)
        {
            case EDefType.None:
                return;
            // A dodge shows one Dodge text and leaves HP untouched.
            case EDefType.Dodge:
                Vector3 tarPos = new Vector3(ModelCtrl.transform.localPosition.x, ModelCtrl.transform.localPosition.y, ModelCtrl.transform.localPosition.z - 0.5f);
                DOTween.To(() => ModelCtrl.transform.localPosition, value => ModelCtrl.transform.localPosition = value, tarPos, DODGE_MOVE_TIME).SetEase(Ease.Linear).OnComplete(
                    () =>
                    {
                        DOTween.To(() => ModelCtrl.transform.localPosition, value => ModelCtrl.transform.localPosition = value, Vector3.zero, DODGE_MOVE_TIME).SetEase(Ease.Linear);
                    });

                textAy = new UI011_Battle.sTextData[1];
                textAy[0] = UI011_Battle.CreateData(EHurtType.Dodge, string.Empty, string.Empty);
                CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.BattleUI.ShowDamageText(this, textAy));
                return;

            // StepBack movement is done by StepGuardCheck, so nothing is shown here.
            case EDefType.StepBack:
                return;
            default:
                // Number of leading text slots used by a catch message. It is 1 in the catch cases
                // and 0 otherwise, so the arrays below are sized DmgNum + HealNum, plus one when a
                // catch message is present.
                byte valueCount = 0;
                switch (def.CatchKind)
                {
                    // A successful catch sets mIsCatch, and AfterHurtHandle then removes the model
                    // instead of checking death.
                    case ECatchKind.CatchSuccess:
                        mIsCatch = true;
                        if (ShowHit)
                            ModelCtrl.PlayAnimator(EPlayAniType.Hit);
                        SetHurtLight(HitLight.ID, HitLight.Space, cameraKind);
                        ShowLightEffect(1057, 2, false);

                        textAy = new UI011_Battle.sTextData[def.DmgNum + def.HealNum + 1];
                        textAy[valueCount] = UI011_Battle.CreateData(EHurtType.Common, GText.Get(20875), string.Empty);
                        valueCount++;
                        break;
                    case ECatchKind.CatchFail:
                        // A failed catch plays the same 0.4 s hop as a dodge.
                        tarPos = new Vector3(ModelCtrl.transform.localPosition.x, ModelCtrl.transform.localPosition.y, ModelCtrl.transform.localPosition.z - 0.5f);
                        DOTween.To(() => ModelCtrl.transform.localPosition, value => ModelCtrl.transform.localPosition = value, tarPos, DODGE_MOVE_TIME).SetEase(Ease.Linear).OnComplete(
                            () =>
                            {
                                DOTween.To(() => ModelCtrl.transform.localPosition, value => ModelCtrl.transform.localPosition = value, Vector3.zero, DODGE_MOVE_TIME).SetEase(Ease.Linear);
                            });

                        textAy = new UI011_Battle.sTextData[def.DmgNum + def.HealNum + 1];
                        textAy[valueCount] = UI011_Battle.CreateData(EHurtType.Common, GText.Get(20876), string.Empty);
                        valueCount++;
                        break;
                    case ECatchKind.CatchUnable:
                        textAy = new UI011_Battle.sTextData[def.DmgNum + def.HealNum + 1];
                        textAy[valueCount] = UI011_Battle.CreateData(EHurtType.Common, GText.Get(20874), string.Empty);
                        valueCount++;
                        break;
                    case ECatchKind.CatchNoNum:
                        textAy = new UI011_Battle.sTextData[def.DmgNum + def.HealNum + 1];
                        textAy[valueCount] = UI011_Battle.CreateData(EHurtType.Common, GText.Get(21467), string.Empty);
                        valueCount++;
                        break;
                    default:
                        // Shield hits show a fixed light with camera kind 0 and no hit animation.
                        if (def.HurtType == EHurtType.Sheild)
                            SetHurtLight(1044, 0, 0);
                        else
                        {
                            if (ShowHit && def.HurtType != EHurtType.DmgNull)
                            {
                                // Hits before the last request Weak and then Hit; the last hit
                                // requests only Hit.
                                if (mHitCount < HitNum)
                                    ModelCtrl.PlayAnimator(EPlayAniType.Weak);
                                ModelCtrl.PlayAnimator(EPlayAniType.Hit);
                            }
                            SetHurtLight(HitLight.ID, HitLight.Space, cameraKind);
                        }
                        textAy = new UI011_Battle.sTextData[def.DmgNum + def.HealNum];
                        break;
                }

                //扣血
                for (int i = 0; i < def.DmgNum; i++)
                {
                    textAy[valueCount + i] = UI011_Battle.CreateData(def.HurtType, string.Empty, ((ulong)def.Dmg / (uint)HitNum / (ushort)def.DmgNum).ToString());
                    DecHp((uint)def.Dmg / (uint)HitNum / (ushort)def.DmgNum);
                }

                //回血
                for (int i = 0; i < def.HealNum; i++)
                {
                    textAy[valueCount + def.DmgNum + i] = UI011_Battle.CreateData(EHurtType.Healthy, string.Empty, ((ulong)def.Heal / (uint)HitNum / (ushort)def.HealNum).ToString());
                    AddHp((uint)def.Heal / (uint)HitNum / (ushort)def.HealNum);
                }
                CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.BattleUI.ShowDamageText(this, textAy));
                ShowHpChange();

                // The hit-fly plays only if it is requested, the hit is a critical, it is the last
                // hit of the attack, and local HP has reached 0.
                if (hitFly != 0 && def.HurtType == EHurtType.Crit && mHitCount == HitNum && mCurrentHp == 0)
                {
                    ClearSeq(mSeq);
                    ModelCtrl.PlayAnimator(EPlayAniType.Weak);
                    switch (hitFly)
                    {
                        // Kind 1 slides the model to local (0,0,-30) over 2 s. Kind 2 adds an
                        // endless spin of 360° every 0.3 s. Kind 3 follows an arc while turning
                        // 720°.
                        case 1:
                            ModelCtrl.transform.DOLocalMove(new Vector3(0, 0, -30), 2f);
                            break;
                        case 2:
                            ModelCtrl.PlayAnimator(EPlayAniType.Weak);
                            ModelCtrl.transform.DOLocalMove(new Vector3(0, 0, -30), 2f);
                            mSeq = DOTween.Sequence().Pause().SetLoops(-1);
                            mSeq.OnComplete(() => { ClearSeq(mSeq); });
                            mSeq.Append(ModelCtrl.transform.DOLocalRotate(new Vector3(0, 360, 0), 0.3f, RotateMode.FastBeyond360));
                            mSeq.Play();
                            break;
                        case 3:
                            ModelCtrl.PlayAnimator(EPlayAniType.Weak);
                            // Heights for i = 1..10 are 1,2,3,4,5,4,3,2,1,0, and the z offset is
                            // 3·i (or -3·i unless CID is 1). The arc therefore rises 5 units and
                            // lands 30 units along z from the model's world position.
                            Vector3[] _path = new Vector3[10];
                            for (int i = 1; i <= 10; i++)
                            {
                                int y;
                                if (i < 6)
                                    y = i;
                                else
                                    y = 10 - i;
                                _path[i - 1] = new Vector3(0, y, CID == 1 ? i * 3 : i * -3) + ModelCtrl.transform.position;
                            }

                            mSeq = DOTween.Sequence().Pause().SetLoops(1);
                            mSeq.OnComplete(() => { ClearSeq(mSeq); });
                            mSeq.Append(ModelCtrl.transform.DOPath(_path, 2f, PathType.Linear, PathMode.Full3D));
                            // Joined, so the 1 s double turn runs during the first half of the 2 s
                            // path.
                            mSeq.Join(ModelCtrl.transform.DOLocalRotate(new Vector3(0, 720f, 0), 1f, RotateMode.FastBeyond360));
                            mSeq.Play();
                            break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 顯示DEF特效
    /// </summary>
    /// <param name="effectAys"></param>
    IEnumerator ShowAllHurtEffect(List<List<EffectInfo>> effectAys)
    {
        // Starts each effect list in its own coroutine, ActTextTime apart. A list can still be
        // running when the next one starts.
        for (int i = 0; i < effectAys.Count; i++)
        {
            CoroutineMgr.StartCoroutineEx(ShowHurtEffect(effectAys[i]));
            yield return new WaitForSeconds(MonoSingleton<BattleActShow>.Inst.ActTextTime);
        }
    }

    /// <summary>
    /// Shows one list of effects in order, waiting ActFreezeTime after each effect that shows a
    /// text. Attack and Healthy entries with a value of 0 are skipped without a wait. None and
    /// PosChange show nothing.
    /// </summary>
    IEnumerator ShowHurtEffect(List<EffectInfo> effectAy)
    {
        sBuffType buffInfo;
        for (int i = 0; i < effectAy.Count; i++)
        {
            switch (effectAy[i].EffectType)
            {
                case EEffectType.None:
                    break;
                case EEffectType.Attack:
                    {
                        // The break leaves only the switch, so the loop moves on to the next
                        // effect.
                        if (effectAy[i].BattleValue == 0)
                            break;
                        UI011_Battle.sTextData[] textAy = new UI011_Battle.sTextData[1];
                        for (int j = 0; j < textAy.Length; j++)
                        {
                            textAy[j] = UI011_Battle.CreateData(effectAy[i].HurtType, string.Empty, effectAy[i].BattleValue.ToString());
                        }
                        CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.BattleUI.ShowDamageText(this, textAy));
                        yield return new WaitForSeconds(MonoSingleton<BattleActShow>.Inst.ActFreezeTime);
                    }
                    break;
                case EEffectType.Healthy:
                    {
                        if (effectAy[i].BattleValue == 0)
                            break;
                        UI011_Battle.sTextData[] textAy = new UI011_Battle.sTextData[1];
                        for (int j = 0; j < textAy.Length; j++)
                        {
                            textAy[j] = UI011_Battle.CreateData(effectAy[i].HurtType, string.Empty, effectAy[i].BattleValue.ToString());
                        }
                        CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.BattleUI.ShowDamageText(this, textAy));
                        yield return new WaitForSeconds(MonoSingleton<BattleActShow>.Inst.ActFreezeTime);
                    }
                    
                    break;
                case EEffectType.ValueChange:
                    {
                        UI011_Battle.sTextData[] textAy = new UI011_Battle.sTextData[1];
                        // Non-negative values get a leading plus sign: 5 shows as "+5", 0 as "+0",
                        // and -5 as "-5".
                        if (effectAy[i].BattleValue < 0)
                            textAy[0] = UI011_Battle.CreateData(effectAy[i].HurtType, effectAy[i].StatusStr, effectAy[i].BattleValue.ToString());
                        else
                            textAy[0] = UI011_Battle.CreateData(effectAy[i].HurtType, effectAy[i].StatusStr, "+" + effectAy[i].BattleValue.ToString());

                        CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.BattleUI.ShowDamageText(this, textAy));
                        yield return new WaitForSeconds(MonoSingleton<BattleActShow>.Inst.ActFreezeTime);
                    }
                    break;
                case EEffectType.PosChange:
                    break;
                case EEffectType.Buff:
                    {
                        UI011_Battle.sTextData[] textAy = new UI011_Battle.sTextData[1];
                        // BattleValue holds the buff id here and is narrowed to ushort for the
                        // lookup.
                        buffInfo = Singleton<GData>.Inst.GetBuffData((ushort)effectAy[i].BattleValue);

                        ShowLightEffect(buffInfo.LightID, buffInfo.LightPos, buffInfo.IsKeepLight, true);
                        textAy[0] = UI011_Battle.CreateData(effectAy[i].HurtType, effectAy[i].StatusStr, string.Empty);

                        CoroutineMgr.StartCoroutineEx(MonoSingleton<BattleSys>.Inst.BattleUI.ShowDamageText(this, textAy));
                        yield return new WaitForSeconds(MonoSingleton<BattleActShow>.Inst.ActFreezeTime);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 顯示受擊光效
    /// </summary>
    /// <param name="id"></param>
    /// <param name="bonePlace"></param>
    /// <param name="cameraKind"></param>
    private void SetHurtLight(ushort id, byte bonePlace, byte cameraKind)
    {
        // Runs the camera effect first and then a one-shot light on the given bone.
        MonoSingleton<BattleActShow>.Inst.CameraEffect(cameraKind);
        ShowLightEffect(id, bonePlace, false);
    }

    /// <summary>
    /// Plays a show-effect entry on a bone together with its sounds. An id of 0, or a lookup that
    /// returns ID 0, does nothing. During an ultimate the unit layer is passed so the effect uses
    /// that layer. A one-shot effect either follows the bone or is dropped at the bone's current
    /// world position. A looping effect is registered with the model instead.
    /// </summary>
    public void ShowLightEffect(ushort id, byte bonePlace, bool isLoop, bool setParent = true)
    {
        if (id != 0)
        {
            sShowEffect data = Singleton<GData>.Inst.GetShowEffectData(id);

            if (data.ID == 0)
                return;
            int unite_battle_effect = 0;
            if (MonoSingleton<BattleActShow>.Inst.IsUlt)
                unite_battle_effect = EffectSys.UnitLayer;
            if (!isLoop)
            {
                if (setParent)
                    MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, data.EffectID, unite_battle_effect, false, ModelCtrl.GetBone(bonePlace), MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
                else
                    MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, data.EffectID, unite_battle_effect, false, ModelCtrl.GetBone(bonePlace).position, Vector3.zero, Vector3.zero, MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
            }
            else
            {
                sModelEffect model_effect = new sModelEffect();
                model_effect.ID = id;
                model_effect.Bone = (EModelBone)bonePlace;

                ModelCtrl.SetModelEffect(model_effect);
            }

            // Sounds are added for both looping and one-shot effects, scaled by
            // BattleSpeedInverse.
            for (int i = 0; i < data.SoundAy.Length; i++)
            {
                ModelCtrl.AddSoundInfo(data.SoundAy[i], MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
            }
        }
    }

    /// <summary>
    /// 生死檢查
    /// </summary>
    public void CheckLiveState()
    {
        // Returns the model to its idle state. It clears any rotation left by LookAt or the
        // hit-fly spin, then picks Ready when HpRatio is above 0.3 and Weak otherwise; exactly 300
        // of 1000 therefore plays Weak.
        if (ModelCtrl == null)
            return;

        if (ModelCtrl.transform.localEulerAngles != Vector3.zero)
        {
            ModelCtrl.transform.localEulerAngles = Vector3.zero;
        }

        if (HpRatio > 0.3f)
        {
            ModelCtrl.PlayAnimator(EPlayAniType.Ready);
        }
        else
        {
            ModelCtrl.PlayAnimator(EPlayAniType.Weak);
        }
    }

    /// <summary>
    /// Death check for defenders. It replaces local HP with the BattleSys value, so the per-hit
    /// arithmetic in DefDmgHeal never decides death. It returns the die flag, which this method can
    /// only set, never clear.
    /// </summary>
    private bool CheckDefDie()
    {
        mCurrentHp = MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowHp;
        if (mCurrentHp > 0)
        {
            CheckLiveState();
        }
        else
        {
            mIsDie = true;
            if (ModelCtrl != null)
            {
                if (HasPrize)
                    MonoSingleton<BattleSys>.Inst.BattleUI.ShowPrizeAppr(this);

                // With fade-out set the model is released at once; otherwise ClearModel waits for
                // the death animation to call DieTrigger.
                if (mIsFadeOut)
                    DieTrigger();
                else
                    ModelCtrl.Dead(DieTrigger);
            }
        }

        return mIsDie;
    }

    /// <summary>
    /// Callback passed to ModelCtrl.Dead so the model is released only when the death animation
    /// reports back.
    /// </summary>
    private void DieTrigger()
    {
        ClearModel();
    }

    /// <summary>
    /// Pushes the current ratio to the overhead bar, colours it grey or light red, and makes it
    /// visible.
    /// </summary>
    public void ShowHpBar(bool isGray)
    {
        if (mRole == null)
            return;
        mRole.hudController.ChangeHpAmount(HpRatio);
        if (isGray)
            mRole.hudController.progressBar_HP.color = GColor.Game_Color_91;
        else
            mRole.hudController.progressBar_HP.color = GColor.LightRed;

        mRole.hudController.ShowHP = true;
    }

    public void HideHpBar()
    {
        if (mRole == null)
            return;
        mRole.hudController.ShowHP = false;
    }

    /// <summary>
    /// 顯示血量
    /// </summary>
    private void ShowHpChange()
    {
        // Only mCID 0 units have a warrior panel bar; the info bar and the overhead HUD are
        // updated for every unit.
        if (mCID == 0)
            MonoSingleton<BattleSys>.Inst.BattleUI.SetWarriorHp(mDataID, HpRatio);

        MonoSingleton<BattleSys>.Inst.BattleUI.InfoHpBarShow(mDataID, Name, HpRatio);

        if (Role != null)
            Role.hudController.ChangeHpAmount(HpRatio);
    }

    public void ShowSPChange()
    {
        if (CID == 0)
        {
            MonoSingleton<BattleSys>.Inst.BattleUI.SetWarriorSp(mDataID, SpRatio);
        }
    }

    /// <summary>
    /// 顯示技能泡泡
    /// </summary>
    public void ShowSkillBubble(uint nameNo)
    {
        // Skills carrying COMON_SKILL_ID as their name number show no bubble; others show their
        // name for one ActFreezeTime.
        if (nameNo == COMON_SKILL_ID)
            return;
        mRole.BubbleTalk(GText.Get(nameNo), MonoSingleton<BattleActShow>.Inst.ActFreezeTime, EBubbleTalkKind.Skill);
    }

    /// <summary>
    /// 對Body上指定動作 移動
    /// </summary>
    /// <param name="target"></param>
    /// <param name="ani"></param>
    public void MoveToTarget(Vector3 target, EPlayAniType ani, System.Action endEvent = null)
    {
        // Tweens the model's world position over ActMoveTime. Without a model, endEvent never
        // runs, so callers that clean up in endEvent are skipped as well.
        if (ModelCtrl == null)
            return;

        if (ani != EPlayAniType.Invalid)
            ModelCtrl.PlayAnimator(ani);

        ModelCtrl.transform.DOMove(target, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.InOutCubic).OnComplete(
            () =>
            {
                mIsMoveShow = false;
                if (endEvent != null)
                    endEvent();
            });
    }

    /// <summary>
    /// Entrance move that sets mIsMoveShow. On arrival it starts WinShow, which clears the flag,
    /// and if catching is allowed and this unit's catch rate is non-zero it adds particle 4033 at
    /// bone 1.
    /// </summary>
    public void PreMove(Vector3 target, EPlayAniType type)
    {
        if (ModelCtrl == null)
            return;
        mIsMoveShow = true;
        ModelCtrl.PlayAnimator(type);
        ModelCtrl.transform.DOMove(target, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.OutSine).OnComplete(
             () =>
             {
                 ModelCtrl.WinShow(() =>
                 {
                     mIsMoveShow = false;
                 });
                 if (MonoSingleton<BattleSys>.Inst.CanCatch)
                 {
                     sBattleManInfo temp = MonoSingleton<BattleSys>.Inst.GetBattleManData(this.mDataID).WarriorTemp;
                     if (temp.BattleInfo.CatchRate != 0)
                     {
                         MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, 4033, ModelCtrl.transform, ModelCtrl.GetBone(1).transform.position, Vector3.zero, MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse, 2 * MonoSingleton<BattleActShow>.Inst.BattleSpeed, true, false, true);
                     }
                 }
             });
    }


    /// <summary>
    /// 攻擊後處理
    /// </summary>
    public void AfterHurtHandle()
    {
        // Defender cleanup after an attack. It resets the hit count, restores the default layer,
        // and overwrites HP and SP with BattleSys values. Then a caught unit is removed, a dead
        // unit runs its death, and a living one tweens back to its battle point over
        // ActFreezeTime.
        mHitCount = 0;
        GFunction.SetChildObjLayer(ModelCtrl.gameObject, EffectSys.DefaultLayer);
        BattleManData data = MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID);
        SetDataHp(data.NowHp);
        SetDataSp(data.NowSp);

        if (mIsCatch)
        {
            ClearModel();
            return;
        }

        if (CheckDefDie())
            return;

        // Unity's Vector3 equality is approximate, so a model already within a tiny distance of
        // its battle point is left where it is.
        if (ModelCtrl == null || ModelCtrl.transform.position == MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID))
            return;
        mNextPostion = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID);

        DOTween.To(()=> ModelCtrl.transform.position, x=> ModelCtrl.transform.position = x, mNextPostion, MonoSingleton<BattleActShow>.Inst.ActFreezeTime).SetEase(Ease.Linear);
    }

    /// <summary>
    /// 出現外框光
    /// </summary>
    public void ShowOutlineGlint()
    {
        if (ModelCtrl == null || ModelCtrl.renderer == null)
            return;
        ClearSeq(mOutlineSeq);
        // This changes the renderer's own material, so only this body shows the outline.
        Material mat = ModelCtrl.renderer.material;
        mat.SetColor("_OutlineColor", Color.yellow);
        mat.SetFloat("_Outline", 1);

        // Loops forever, widening the outline from 1 to 7 in 0.5 s and back in 0.5 s, until
        // ClearSeq or SetOutLine(false) kills it.
        mOutlineSeq = DOTween.Sequence().Pause().SetLoops(-1);
        mOutlineSeq.Append(mat.DOFloat(7, "_Outline", 0.5f));
        mOutlineSeq.Append(mat.DOFloat(1, "_Outline", 0.5f));

        mOutlineSeq.Play();
    }

    /// <summary>
    /// 強制改變外框
    /// </summary>
    public void SetOutLine(bool isShow)
    {
        if (ModelCtrl == null || ModelCtrl.renderer == null)
            return;
        Material mat = ModelCtrl.renderer.material;
        // Showing sets a fixed width of 5 without stopping a running pulse; hiding kills the pulse
        // and restores width 1 in black.
        if (isShow)
        {
            mat.SetFloat("_Outline", 5);
            mat.SetColor("_OutlineColor", Color.yellow);
        }
        else
        {
            ClearSeq(mOutlineSeq);
            mat.SetFloat("_Outline", 1);
            mat.SetColor("_OutlineColor", Color.black);
        }
    }

    /// <summary>
    /// 顯示基本顏色
    /// </summary>
    public void ShowBaseColor()
    {
        if (ModelCtrl == null || ModelCtrl.renderer == null)
            return;
        // Killing the previous sequence restarts the 0.3 s timer, so repeated hits keep the red
        // tint instead of ending at the first timer.
        ClearSeq(mColorSeq);
        Material mat = ModelCtrl.renderer.material;
        mat.SetColor("_Color", GColor.LightRed);

        mColorSeq = DOTween.Sequence().Pause();
        mColorSeq.AppendInterval(0.3f);
        mColorSeq.AppendCallback(ReSetBaseColor);

        mColorSeq.Play();
    }

    /// <summary>
    /// 恢復顏色
    /// </summary>
    public void ReSetBaseColor()
    {
        if (ModelCtrl == null || ModelCtrl.renderer == null)
            return;
        // Also used as the sequence callback, and called directly by ResetMaterial.
        ClearSeq(mColorSeq);
        Material mat = ModelCtrl.renderer.material;
        mat.SetColor("_Color", GColor.Game_Color_92);
    }

    /// <summary>
    /// 重設線跟色
    /// </summary>
    public void ResetMaterial()
    {
        SetOutLine(false);
        ReSetBaseColor();
    }

    /// <summary>
    /// 顯示目標特效
    /// </summary>
    public void ShowTargetEffect()
    {
        // Any existing marker is returned first, so a body carries at most one.
        ClearTargetEffect();

        if (ModelCtrl != null)
        {
            if (CID == 0)
                mTargetEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, 4044, true, ModelCtrl.transform);
            else
                mTargetEffect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, 4045, true, ModelCtrl.transform);
            // Reuses an existing BoxCollider when present, so repeated calls do not stack
            // colliders.
            TargetBox = CommonTool.AddMissingComponent<BoxCollider>(ModelCtrl.gameObject);
            TargetBox.size = new Vector3(2, 1, 2);
        }
    }

    public void ClearTargetEffect()
    {
        if (mTargetEffect != null)
        {
            MonoSingleton<EffectSys>.Inst.Return(mTargetEffect);
            mTargetEffect = null;
        }
    }

    /// <summary>
    /// 戰鬥顯示
    /// </summary>
    public void JoinBattleShow(byte kind)
    {
        // The role is first parked at ModelHidePos. Kind 1 runs in and goes idle on arrival, kind
        // 2 appears on the point, kind 3 drops from 10 units above, and any other kind jumps in.
        // Kinds 1 and the default tween the model's transform; kinds 2 and 3 move the role's
        // transform.
        Role.transform.localPosition = MonoSingleton<BattleSys>.Inst.ModelHidePos;
        switch (kind)
        {
            case 1: //走進場地
                MoveToTarget(MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID), EPlayAniType.Run, () =>
                {
                    CheckLiveState();
                });
                break;
            case 2: // 瞬間出現在場地
                Role.transform.position = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID);
                break;
            case 3: //空降進場地
                Role.transform.position = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID) + new Vector3(0, 10, 0);
                // The drop targets world y 0 over 1 s, not the battle point's height.
                Role.transform.DOMoveY(0, 1).SetEase(Ease.InCubic);
                break;
            default: //跳進場地
                
                MoveToTarget(MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID), EPlayAniType.Jump);
                break;
        }
    }

    public void LeaveBattleShow(byte kind)
    {
        // The ModelHidePos offset is applied forward for mCID 0 and mirrored for everyone else.
        int leaveDir = mCID == 0 ? 1 : -1;
        if (!Role)
        {
            // Without a role nothing can be shown, so the body is cleared immediately.
            Clear();
            return;
        }
        if (HasPrize)
            MonoSingleton<BattleSys>.Inst.BattleUI.ShowPrizeAppr(this);

        switch (kind)
        {
            case 1: //跑走
                MoveToTarget(Role.transform.position + MonoSingleton<BattleSys>.Inst.ModelHidePos * leaveDir, EPlayAniType.Run, () =>
                {
                    Clear();
                });
                break;
            case 2: //瞬間離開
                Role.transform.position = Role.transform.position + MonoSingleton<BattleSys>.Inst.ModelHidePos * leaveDir;
                Clear();
                break;
            default: //跳走
                MoveToTarget(Role.transform.position + MonoSingleton<BattleSys>.Inst.ModelHidePos * leaveDir, EPlayAniType.Jump, () =>
                {
                    Clear();
                });
                break;
        }
    }

    /// <summary>
    /// 行動事件 阻檔&退後
    /// </summary>
    /// <param name="info"></param>
    public void StepGuardCheck(sFightInfo info)
    {
        // For each defender, StepBack pushes that body's model 1 unit back on local z, and Guard
        // moves it onto the battle point of the first defender entry. Both run over ActFreezeTime
        // with animator speed 10 and end in that body's CheckLiveState.
        for (int i = 0; i < info.Atk.DefAy.Count; i++)
        {
            BatBody def = MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, (int)info.Atk.DefAy[i].WID).Body;
            switch (info.Atk.DefAy[i].DefType)
            {
                case EDefType.StepBack:
                    def.NextPostion = new Vector3(def.ModelCtrl.transform.localPosition.x, def.ModelCtrl.transform.localPosition.y, def.ModelCtrl.transform.localPosition.z - 1);
                    def.ModelCtrl.AnimatorSpeed = 10;
                    DOTween.To(() => def.ModelCtrl.transform.localPosition, x => def.ModelCtrl.transform.localPosition = x, def.NextPostion, MonoSingleton<BattleActShow>.Inst.ActFreezeTime).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        def.CheckLiveState();
                    });
                    break;
                case EDefType.Guard:
                    MonoSingleton<BattleSys>.Inst.BattleUI.ShowSkillMsgText(GText.Get(20983));
                    def.NextPostion = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID);
                    def.ModelCtrl.AnimatorSpeed = 10f;
                    DOTween.To(() => def.ModelCtrl.transform.position, x => def.ModelCtrl.transform.position = x, def.NextPostion, MonoSingleton<BattleActShow>.Inst.ActFreezeTime).SetEase(Ease.Linear).OnComplete(def.CheckLiveState);
                    break;
            }
        }
    }

    #region 設定動作階段

    /// <summary>
    /// Opening phase of a normal attack. A skill id of 0 means no action. For unite attacks it
    /// moves the attacker and its targets to the unit layer. It shows the opening message when
    /// MsgTime is 1, shows the bubble, and runs guard and step-back moves. Then it either stays put
    /// or moves toward the first target by MoveKind, returning ActMoveTime in that case.
    /// </summary>
    public float StepAttackStart(sFightInfo info)
    {
        if (info.Atk.Skill.ID == 0)
            return 0;
        byte moveType = 0;

        if (MonoSingleton<BattleActShow>.Inst.IsUnite)
        {
            // moveType is 2 when the unite skill's place differs from this skill's, and 0
            // otherwise.
            if (info.UniteAtk.Skill.Place != info.Atk.Skill.Place)
                moveType = 2;
            MonoSingleton<SceneSys>.Inst.CameraControl.SetCameraLayer(EffectSys.UnitLayer);
            GFunction.SetChildObjLayer(ModelCtrl.gameObject, EffectSys.UnitLayer);
            for (int i = 0; i < info.Atk.DefAy.Count; i++)
            {
                if (MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, (int)info.Atk.DefAy[i].WID).Body.ModelCtrl != null)
                    GFunction.SetChildObjLayer(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, (int)info.Atk.DefAy[i].WID).Body.ModelCtrl.gameObject, EffectSys.UnitLayer);
            }
        }

        if (info.Atk.MsgTime == 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.BattleTalk, GText.Get(info.Atk.MsgNo), MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).WarriorTemp.NpcID);
        }
        ShowSkillBubble(info.Atk.Skill.Name);

        StepGuardCheck(info);

        // A place of 0, or a first target that is this body, means attacking without moving.
        // Ultimates in that case snap to battle point 4 of this side.
        if (info.Atk.Skill.Place == 0 || (info.Atk.DefAy[0].CID == mCID && info.Atk.DefAy[0].WID == mWID))
        {
            if (GFunction.CheckIsUltSkill(info.Atk.Skill.Kind))
            {
                //靜止攻擊
                ModelCtrl.transform.position = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, 4);
            }
            return 0;
        }

        //移動中攻擊
        //移動模式    0:跑 1:跳 2:消失重生 3:瞬移
        switch (info.Atk.Skill.MoveKind)
        {
            case 0: //跑
                ModelCtrl.PlayAnimator(EPlayAniType.Run);

                // Every move kind aims at a position computed from the skill place, moveType, this
                // body and the first target's body.
                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.Atk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    CheckLiveState();
                    ModelCtrl.animator.SetFloat(GConst.Animator_Float_Speed, 0);
                    // Place 2 turns the attacker to face the first target after arriving;
                    // CheckLiveState has just cleared the rotation.
                    if (info.Atk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body.ModelCtrl.transform);
                });
                break;
            case 1:
                ModelCtrl.PlayAnimator(EPlayAniType.Jump);

                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.Atk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    CheckLiveState();
                    if (info.Atk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body.ModelCtrl.transform);
                });
                break;
            case 2:
                // Kinds 2 and 3 hide the model behind particle 1033 placed 2 units below it, move
                // it while hidden, and show it again on arrival. Kind 3 passes an extra -1 to
                // GetActionPos.
                MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, 1033, 0, false, ModelCtrl.transform.position + new Vector3(0, -2, 0), Vector3.zero, Vector3.one, MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
                ModelCtrl.gameObject.SetActive(false);
                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.Atk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    CheckLiveState();
                    if (info.Atk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body.ModelCtrl.transform);

                    ModelCtrl.gameObject.SetActive(true);

                });
                break;
            case 3:
                MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, 1033, 0, false, ModelCtrl.transform.position + new Vector3(0, -2, 0), Vector3.zero, Vector3.one, MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
                ModelCtrl.gameObject.SetActive(false);

                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.Atk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body, -1);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    CheckLiveState();
                    if (info.Atk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[0].CID, info.Atk.DefAy[0].WID).Body.ModelCtrl.transform);
                    ModelCtrl.gameObject.SetActive(true);
                });
                break;
        }



        //先給時間取消位置
        return MonoSingleton<BattleActShow>.Inst.ActMoveTime;
    }

    /// <summary>
    /// Animation phase. A skill id of 0 means no action. Ultimates add the voice, a camera focus,
    /// and the ult text with the UI hidden. With an animation controller and a non-zero AniID, the
    /// queued animations determine the time. Otherwise damage is applied to every defender at once
    /// as a single hit with the first skill light, which must exist.
    /// </summary>
    public float StepAttackAni(sFightInfo info)
    {
        if (info.Atk.Skill.ID == 0)
            return 0;

        ShowSPChange();
        if (GFunction.CheckIsUltSkill(info.Atk.Skill.Kind))
        {
            MonoSingleton<MultimediaSys>.Inst.PlayTalking(Singleton<GData>.Inst.GetSimpleAppearanceData((ushort)mApprID), 1);
            MonoSingleton<SceneSys>.Inst.CameraControl.SetCameraFocus(ModelCtrl.transform, EffectSys.UnitLayer, MonoSingleton<BattleActShow>.Inst.BattleSpeed);
            MonoSingleton<BattleSys>.Inst.BattleUI.HideSet();
            MonoSingleton<BattleSys>.Inst.BattleUI.ShowUltSkillText(info.Atk.Skill.Name);
        }

        float time = 0;
        if (ModelCtrl.AniCtrl && info.Atk.Skill.AniID != 0)
        {
            List<byte> aniList = GetAniList(info.Atk.Skill.AniID);
            ModelCtrl.AniCtrl.SetAtkAniInfo(info.Atk, aniList);

            time = MonoSingleton<BattleActShow>.Inst.GetAtkActionTime(ModelCtrl.AniCtrl, aniList);
        }
        else
        {
            for (int i = 0; i < info.Atk.DefAy.Count; i++)
            {
                BatBody defBody = MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, info.Atk.DefAy[i].WID).Body;
                if (defBody != null)
                    defBody.DefDmgHeal(!info.Atk.Skill.HitNull, 0, info.Atk.Skill.SkillLights[0], info.Atk.DefAy[i], 1, info.Atk.Skill.CamEffect);
            }
        }

        // With a unite skill present, the longer of this animation and UniteAtkTime is used.
        // Example: 1.2 and 1.5 at battle speed 0.8 give 1.2. UniteAtkTime is set by
        // StepUniteAttackAni1, so it is current only after that step has run.
        if (info.UniteAtk.Skill.ID == 0)
            return time * MonoSingleton<BattleActShow>.Inst.BattleSpeed;
        else
            return System.Math.Max(time, MonoSingleton<BattleActShow>.Inst.UniteAtkTime) * MonoSingleton<BattleActShow>.Inst.BattleSpeed;
    }

    /// <summary>
    /// Hurt phase. It starts the staggered effect display, lets each present defender play its
    /// reaction, refreshes their SP, and returns 0.
    /// </summary>
    public float StepAttackHurt(sFightInfo info)
    {
        float MaxTime = 0;
        float time = 0;

        CoroutineMgr.StartCoroutineEx(ShowAllHurtEffect(info.Atk.EffectAys));

        for (int i = 0; i < info.Atk.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, info.Atk.DefAy[i].WID).Body != null)
            {
                time = MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, info.Atk.DefAy[i].WID).Body.LeftDefHurt(info.Atk.DefAy[i]);
                if (time > MaxTime)
                    MaxTime = time;
                MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, info.Atk.DefAy[i].WID).Body.ShowSPChange();
            }
        }

        return 0;
    }

    /// <summary>
    /// Completion phase. It shows the closing message when MsgTime is 2 and resets the camera and
    /// battle UI. It then runs each defender's cleanup, reloads the attacker's own HP and SP, and
    /// checks the attacker's death before sending it back.
    /// </summary>
    public float StepAttackComplete(sFightInfo info)
    {
        if (info.Atk.MsgTime == 2)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.BattleTalk, GText.Get(info.Atk.MsgNo), MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).WarriorTemp.NpcID);
        }

        if (MonoSingleton<BattleActShow>.Inst.IsUlt || MonoSingleton<BattleActShow>.Inst.IsUnite)
        { //必殺技回到原點
            GFunction.SetChildObjLayer(ModelCtrl.gameObject, EffectSys.DefaultLayer);
        }
        MonoSingleton<BattleActShow>.Inst.ReSetCamera();
        MonoSingleton<BattleSys>.Inst.BattleUI.ReSet();
        MonoSingleton<BattleSys>.Inst.BattleUI.ReSetAllBattleTextPos();

        for (int i = 0; i < info.Atk.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, info.Atk.DefAy[i].WID).Body != null)
                MonoSingleton<BattleSys>.Inst.GetBattleManData(info.Atk.DefAy[i].CID, info.Atk.DefAy[i].WID).Body.AfterHurtHandle();
        }

        SetDataHp(MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowHp);
        SetDataSp(MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowSp);

        // A dead attacker has already ended the fight inside CheckAtkDie, so nothing more is
        // moved.
        if (CheckAtkDie())
            return 0;

        if (ModelCtrl.AniCtrl != null)
            ModelCtrl.AniCtrl.ClearBattleInfo();

        // Stationary skills, and skills with CameMove above 3, snap straight back to the battle
        // point with no tween.
        if (info.Atk.Skill.Place == 0 || info.Atk.Skill.CameMove > 3)
        {
            mNextPostion = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID);

            ModelCtrl.transform.position = mNextPostion;
            CheckLiveState();
            return 0;
        }
        // Otherwise a displaced attacker jumps back. ActMoveTime is returned even when no move was
        // needed.
        if (ModelCtrl.transform.position != MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID))
        {
            ModelCtrl.Jump();
            mNextPostion = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID);

            ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.InOutQuart).OnComplete(() =>
            {
                CheckLiveState();
            });
        }
        //先給時間取消位置
        return MonoSingleton<BattleActShow>.Inst.ActMoveTime;
    }

    /// <summary>
    /// Opening phase of the partner's unite attack. It has no skill id check, hides the UI, moves
    /// the models to the unit layer, and shows the message, bubble and unite text. It moves like
    /// StepAttackStart but always returns 0.
    /// </summary>
    public float StepUniteAttackStart(sFightInfo info)
    {
        MonoSingleton<BattleSys>.Inst.BattleUI.HideSet();
        MonoSingleton<SceneSys>.Inst.CameraControl.SetCameraLayer(EffectSys.UnitLayer);
        GFunction.SetChildObjLayer(ModelCtrl.gameObject, EffectSys.UnitLayer);
        for (int i = 0; i < info.UniteAtk.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[i].CID, info.UniteAtk.DefAy[i].WID).Body.ModelCtrl != null)
                GFunction.SetChildObjLayer(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[i].CID, info.UniteAtk.DefAy[i].WID).Body.ModelCtrl.gameObject, EffectSys.UnitLayer);
        }

        if (info.UniteAtk.MsgTime == 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.BattleTalk, GText.Get(info.UniteAtk.MsgNo), MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).WarriorTemp.NpcID);
        }
        ShowSkillBubble(info.UniteAtk.Skill.Name);

        MonoSingleton<BattleSys>.Inst.BattleUI.ShowSkillMsgText(GText.Get(20982));

        if (info.UniteAtk.Skill.Place == 0 || (info.UniteAtk.DefAy[0].CID == mCID && info.UniteAtk.DefAy[0].WID == mWID))
            return 0;

        // moveType starts at 1 here, not 0 as in StepAttackStart, and becomes 2 when the two
        // skills' places differ.
        byte moveType = 1;
        if (info.UniteAtk.Skill.Place != info.Atk.Skill.Place)
            moveType = 2;
        //移動模式    0:跑 1:跳 2:消失重生 3:瞬移
        switch (info.UniteAtk.Skill.MoveKind)
        {
            case 0: //跑
                ModelCtrl.PlayAnimator(EPlayAniType.Run);

                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.UniteAtk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    CheckLiveState();
                    ModelCtrl.animator.SetFloat(GConst.Animator_Float_Speed, 0);
                    if (info.UniteAtk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body.ModelCtrl.transform);
                });
                break;
            case 1:
                ModelCtrl.Jump();

                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.UniteAtk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    CheckLiveState();
                    ModelCtrl.animator.SetFloat(GConst.Animator_Float_Speed, 0);

                    if (info.UniteAtk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body.ModelCtrl.transform);
                });
                break;
            case 2:
                // Unlike StepAttackStart, particle 1034 is placed at the model's own position with
                // no downward offset.
                MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, 1034, 0, false, ModelCtrl.transform.position, Vector3.zero, Vector3.one, MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
                ModelCtrl.gameObject.SetActive(false);

                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.UniteAtk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    CheckLiveState();
                    if (info.UniteAtk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body.ModelCtrl.transform);
                    ModelCtrl.gameObject.SetActive(true);
                });
                break;
            case 3:
                MonoSingleton<EffectSys>.Inst.Play(EShowParticle.BaseParticle, 1034, 0, false, ModelCtrl.transform.position, Vector3.zero, Vector3.one, MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
                ModelCtrl.gameObject.SetActive(false);

                mNextPostion = MonoSingleton<BattleActShow>.Inst.GetActionPos(info.UniteAtk.Skill.Place, moveType, this, MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body, -1);

                ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.OutSine).OnComplete(() =>
                {
                    CheckLiveState();
                    if (info.UniteAtk.Skill.Place == 2)
                        ModelCtrl.transform.LookAt(MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[0].CID, info.UniteAtk.DefAy[0].WID).Body.ModelCtrl.transform);
                    ModelCtrl.gameObject.SetActive(true);
                });
                break;
        }
        return 0;
    }

    /// <summary>
    /// Animation phase of the unite attack. Its length is not returned; it is stored in
    /// UniteAtkTime, which is reset to 0 first so a unite attack with no animation controller adds
    /// no time. The fallback applies damage immediately, as StepAttackAni does.
    /// </summary>
    public float StepUniteAttackAni1(sFightInfo info)
    {

        ShowSPChange();
        if (GFunction.CheckIsUltSkill(info.UniteAtk.Skill.Kind))
        {
            MonoSingleton<MultimediaSys>.Inst.PlayTalking(Singleton<GData>.Inst.GetSimpleAppearanceData((ushort)mApprID), 1);
            MonoSingleton<SceneSys>.Inst.CameraControl.SetCameraFocus(ModelCtrl.transform, EffectSys.UnitLayer, MonoSingleton<BattleActShow>.Inst.BattleSpeed);
            MonoSingleton<BattleSys>.Inst.BattleUI.ShowUltSkillText(info.Atk.Skill.Name);
        }

        MonoSingleton<BattleActShow>.Inst.UniteAtkTime = 0;
        if (ModelCtrl.AniCtrl && info.UniteAtk.Skill.AniID != 0)
        {
            List<byte> aniList = GetAniList(info.UniteAtk.Skill.AniID);
            ModelCtrl.AniCtrl.SetAtkAniInfo(info.UniteAtk, aniList);

            MonoSingleton<BattleActShow>.Inst.UniteAtkTime = MonoSingleton<BattleActShow>.Inst.GetAtkActionTime(ModelCtrl.AniCtrl, aniList);
        }
        else
        {
            for (int i = 0; i < info.UniteAtk.DefAy.Count; i++)
            {
                BatBody defBody = MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[i].CID, info.UniteAtk.DefAy[i].WID).Body;
                if (defBody != null)
                    defBody.DefDmgHeal(!info.UniteAtk.Skill.HitNull, 0, info.UniteAtk.Skill.SkillLights[0], info.UniteAtk.DefAy[i], 1, info.UniteAtk.Skill.CamEffect);
            }
        }
        return 0;
    }

    /// <summary>
    /// Shows the unite attack's effect lists and each defender's reaction; the reaction times are
    /// ignored and 0 is returned.
    /// </summary>
    public float StepUniteAttackHurt(sFightInfo info)
    {
        CoroutineMgr.StartCoroutineEx(ShowAllHurtEffect(info.UniteAtk.EffectAys));
        for (int i = 0; i < info.UniteAtk.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[i].CID, info.UniteAtk.DefAy[i].WID).Body != null)
                MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[i].CID, info.UniteAtk.DefAy[i].WID).Body.LeftDefHurt(info.UniteAtk.DefAy[i]);
        }

        return 0;
    }

    /// <summary>
    /// Completion of the unite attack. The layer is always restored here, and there is no camera or
    /// UI reset. A place of 0 idles in place instead of snapping back, and a displaced partner
    /// jumps home without the returned time covering the move.
    /// </summary>
    public float StepUniteAttackComplete(sFightInfo info)
    {
        GFunction.SetChildObjLayer(ModelCtrl.gameObject, EffectSys.DefaultLayer);
        if (info.UniteAtk.MsgTime == 2)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.BattleTalk, GText.Get(info.UniteAtk.MsgNo), MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).WarriorTemp.NpcID);
        }

        for (int i = 0; i < info.UniteAtk.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[i].CID, info.UniteAtk.DefAy[i].WID).Body != null)
                MonoSingleton<BattleSys>.Inst.GetBattleManData(info.UniteAtk.DefAy[i].CID, info.UniteAtk.DefAy[i].WID).Body.AfterHurtHandle();
        }

        SetDataHp(MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowHp);
        SetDataSp(MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowSp);

        if (CheckAtkDie())
            return 0;

        if (ModelCtrl.AniCtrl != null)
            ModelCtrl.AniCtrl.ClearBattleInfo();

        if (info.UniteAtk.Skill.Place == 0)
        {
            CheckLiveState();
            return 0;
        }

        if (ModelCtrl.transform.position != MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID))
        {
            ModelCtrl.Jump();
            mNextPostion = MonoSingleton<BattleSys>.Inst.GetBattlePointPos(mCID, mWID);

            ModelCtrl.transform.DOMove(mNextPostion, MonoSingleton<BattleActShow>.Inst.ActMoveTime).SetEase(Ease.InOutQuart).OnComplete(() =>
            {
                CheckLiveState();
            });
        }
        return 0;
    }

    /// <summary>
    /// Idles the partner only while the battle lock is held, its model exists and it is alive.
    /// </summary>
    public float StepUniteEnd(sFightInfo info)
    {
        if (!MonoSingleton<BattleActShow>.Inst.IsLock || !ModelCtrl || IsDie)
            return 0;

        CheckLiveState();
        return 0;
    }

    /// <summary>
    /// Animation phase of AtkBack. It has the same animation-or-immediate-damage logic as
    /// StepAttackAni, but without ultimate handling or unite timing.
    /// </summary>
    public float StepAttackBackAni(sFightInfo info)
    {
        ShowSkillBubble(info.AtkBack.Skill.Name);
        ShowSPChange();

        if (info.AtkBack.MsgTime == 1)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.BattleTalk, GText.Get(info.AtkBack.MsgNo), MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).WarriorTemp.NpcID);
        }

        float time = 0;
        if (ModelCtrl.AniCtrl && info.AtkBack.Skill.AniID != 0)
        {
            List<byte> aniList = GetAniList(info.AtkBack.Skill.AniID);
            ModelCtrl.AniCtrl.SetAtkAniInfo(info.AtkBack, aniList);

            time = MonoSingleton<BattleActShow>.Inst.GetAtkActionTime(ModelCtrl.AniCtrl, aniList);
        }
        else
        {
            for (int i = 0; i < info.AtkBack.DefAy.Count; i++)
            {
                BatBody defBody = MonoSingleton<BattleSys>.Inst.GetBattleManData(info.AtkBack.DefAy[i].CID, info.AtkBack.DefAy[i].WID).Body;
                if (defBody != null)
                    defBody.DefDmgHeal(!info.AtkBack.Skill.HitNull, 0, info.AtkBack.Skill.SkillLights[0], info.AtkBack.DefAy[i], 1, info.AtkBack.Skill.CamEffect);
            }
        }

        return time * MonoSingleton<BattleActShow>.Inst.BattleSpeed;
    }

    public float StepAttackBackHurt(sFightInfo info)
    {
        CoroutineMgr.StartCoroutineEx(ShowAllHurtEffect(info.AtkBack.EffectAys));
        for (int i = 0; i < info.AtkBack.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(info.AtkBack.DefAy[i].CID, info.AtkBack.DefAy[i].WID).Body != null)
                MonoSingleton<BattleSys>.Inst.GetBattleManData(info.AtkBack.DefAy[i].CID, info.AtkBack.DefAy[i].WID).Body.LeftDefHurt(info.AtkBack.DefAy[i]);
        }

        if (ModelCtrl.AniCtrl == null)
            return 0;
        // Waits one third of a second per hit event, scaled by battle speed. Example: 3 hit events
        // at speed 1 give 0.999.
        return ModelCtrl.AniCtrl.HitEventNum * 0.333f * MonoSingleton<BattleActShow>.Inst.BattleSpeed;
    }

    /// <summary>
    /// Closes AtkBack by reloading HP and SP; a living unit clears its animation data and idles in
    /// place, with no return move.
    /// </summary>
    public float StepAttackBackComplete(sFightInfo info)
    {
        if (info.AtkBack.MsgTime == 2)
        {
            Singleton<GMessage>.Inst.ShowMessage(EMessageType.BattleTalk, GText.Get(info.AtkBack.MsgNo), MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).WarriorTemp.NpcID);
        }

        SetDataHp(MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowHp);
        SetDataSp(MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowSp);

        if (!CheckAtkDie())
        {
            if (ModelCtrl.AniCtrl != null)
                ModelCtrl.AniCtrl.ClearBattleInfo();
            CheckLiveState();
        }
        return 0;
    }

    /// <summary>
    /// Shows the attacker's own buff effects, reloads its HP, and ends the fight if that leaves it
    /// dead.
    /// </summary>
    public float StepSelfBuffShow(sFightInfo info)
    {
        CoroutineMgr.StartCoroutineEx(ShowHurtEffect(info.Atk.BuffEffectAy));
        SetDataHp(MonoSingleton<BattleSys>.Inst.GetBattleManData(mDataID).NowHp);
        CheckAtkDie();
        return 0;
    }

    public float StepEnd(sFightInfo info)
    {
        // Only a locked, living body with a model ends the fight here; a dead attacker already did
        // so in CheckAtkDie.
        if (!MonoSingleton<BattleActShow>.Inst.IsLock || !ModelCtrl || IsDie)
            return 0;
        MonoSingleton<BattleActShow>.Inst.FightEnd();
        return 0;
    }

    #endregion

    /// <summary>
    /// 切三位數
    /// </summary>
    /// <param name="ani"></param>
    /// <returns></returns>
    private List<byte> GetAniList(int ani)
    {
        // Splits the last three decimal digits of the animation id into an ordered list, skipping
        // zeros, and queues each digit on the animation controller. Examples: 125 gives [1,2,5],
        // 2304 gives [3,4], 100 gives [1].
        List<byte> aniList = new List<byte>();

        ani %= 1000;

        int first = ani / 100;
        if (first != 0)
        {
            if (ModelCtrl.AniCtrl)
                ModelCtrl.AniCtrl.AddAtkQueue(first);
            aniList.Add((byte)first);
        }

        ani %= 100;

        int scnd = ani / 10;
        if (scnd != 0)
        {
            if (ModelCtrl.AniCtrl)
                ModelCtrl.AniCtrl.AddAtkQueue(scnd);
            aniList.Add((byte)scnd);
        }

        int thrd = ani % 10;
        if (thrd != 0)
        {
            if (ModelCtrl.AniCtrl)
                ModelCtrl.AniCtrl.AddAtkQueue(thrd);
            aniList.Add((byte)thrd);
        }
        return aniList;
    }

    /// <summary>
    /// Death check for the acting unit. It uses local HP, which callers reload just before, and for
    /// an unsigned value &lt;= 0 means exactly 0. Unlike CheckDefDie it has no fade-out path and
    /// always ends the fight.
    /// </summary>
    private bool CheckAtkDie()
    {
        if (mCurrentHp <= 0)
        {
            if(HasPrize)
                MonoSingleton<BattleSys>.Inst.BattleUI.ShowPrizeAppr(this);
            mIsDie = true;
            if (ModelCtrl != null)
                ModelCtrl.Dead(DieTrigger);
            MonoSingleton<BattleActShow>.Inst.FightEnd();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Records the new appearance id and rebuilds the model under its current parent in a
    /// coroutine, keeping the role's player and battle flags.
    /// </summary>
    public void ChangeAppearance(Appearance appear)
    {
        mApprID = appear.showID;
        CoroutineMgr.StartCoroutineEx(ModelCtrl.UpdateBody(ModelCtrl.transform.parent, appear, mRole.isPlayer, mRole.isBattleRole));
    }

    /// <summary>
    /// Releases everything tied to the model: it destroys the collider, returns the target effect,
    /// marks the warrior button dead for mCID 0, and closes the info panel if it shows this unit.
    /// The outline is reset before the role goes back to the factory, and the role is dropped so
    /// ModelCtrl reads null from then on.
    /// </summary>
    private void ClearModel()
    {

        if (TargetBox != null)
        {
            GameObject.Destroy(ModelCtrl.GetComponent<BoxCollider>());
            TargetBox = null;
        }
        ClearTargetEffect();
        if (MonoSingleton<BattleSys>.Inst.BattleUI != null)
        {
            if (mCID == 0)
                MonoSingleton<BattleSys>.Inst.BattleUI.SetWarriorBtnDead(mDataID);
            if (mDataID == MonoSingleton<BattleSys>.Inst.BattleUI.InfoID)
                MonoSingleton<BattleSys>.Inst.BattleUI.CloseCharacterInfo();
        }
        mIsActive = false;

        if (ModelCtrl)
        {
            SetOutLine(false);
            mRole.isBattleRole = false;
            MonoSingleton<RoleFactory>.Inst.Return(mRole);
            mRole = null;
        }
    }

    /// <summary>
    /// Kills a sequence if one was given.
    /// </summary>
    private void ClearSeq(Sequence seq)
    {
        if (seq != null)
        {
            seq.Kill();
            seq = null;
        }
    }

    private void ClearAllSeq()
    {
        ClearSeq(mSeq);
        ClearSeq(mOutlineSeq);
        ClearSeq(mColorSeq);
    }

    /// <summary>
    /// 瞬間清除
    /// </summary>
    public void Clear()
    {
        ResetMaterial();
        ClearAllSeq();
        mIsActive = false;
        mIsDie = false;
        mIsFadeOut = false;
        HasPrize = false;
        mFullHp = 0;
        mCurrentHp = 0;

        ClearModel();
    }
}
