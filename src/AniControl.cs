/*
 * Drives one character's Animator through a queued attack combo and turns animation events into
 * battle effects. A caller binds an Animator with SetAnimator, queues attack IDs with AddAtkQueue,
 * then calls SetAtkAniInfo, which stores the attack data, totals the expected hit events and
 * starts the first queued attack. AniStateMachine then feeds the rest of the queue each time an
 * atk-tagged state is entered, and it advances the attack index. Animation events call
 * ShowHitEffect, ShowLight, ShowFlyLight, ShowSound, CamBack and AniPause, which read that shared
 * attack data and index. Update puts the Animator speed back when a pause runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 動畫的詳細控制
/// </summary>
public class AniControl : MonoBehaviourEx
{
    /// <summary>
    /// Boxed int attack IDs. ShowAtkQueue consumes the first one, and AniStateMachine consumes the
    /// rest, one per atk-tagged state entry. Callers must enqueue before SetAtkAniInfo, because
    /// that call dequeues at once.
    /// </summary>
    public Queue AtkQueue = new Queue();
    /// <summary>
    /// Parsed from the runtime controller's name; int.TryParse leaves it 0 when the name is not a
    /// number. SetAtkEventNum uses it as the key for animation timing data.
    /// </summary>
    public int AnimatorID;

    private sAtkInfo AtkInfo = new sAtkInfo();

    /// <summary>
    /// Which of up to three strikes is playing. It is set to -1 when a combo starts, raised by one
    /// on each atk state entry, and held in 0–2 by SetAtkIndex.
    /// </summary>
    private int mAtkIndex;
    /// <summary>
    /// Total hit events expected for the current combo. SetAtkEventNum sums it, and it is passed on
    /// with every hit effect.
    /// </summary>
    private int mHitEventNum;
    /// <summary>
    /// Counts ShowHitEffect calls since the last SetAtkAniInfo, so that the first hit can be
    /// flagged.
    /// </summary>
    private int mHitEffectTimes = 0;

    /// <summary>
    /// Seconds of freeze left. It is nonzero only while AniPause is in effect, and Update counts it
    /// down.
    /// </summary>
    private float mPauseTime;
    /// <summary>
    /// Animator speed saved by AniPause and restored by Update.
    /// </summary>
    private float mLastSpeed;

    private ModelController mModelController;
    private Animator mAnimator;
    private RuntimeAnimatorController mRunTimeAni;

    public int AtkIndex
    {
        get { return mAtkIndex; }
    }

    public int HitEventNum
    {
        get { return mHitEventNum; }
    }

    /// <summary>
    /// Binds the Animator and finds the owning ModelController by searching upward from the
    /// Animator's object.
    /// </summary>
    public void SetAnimator(Animator ani)
    {
        mAnimator = ani;
        mRunTimeAni = mAnimator.runtimeAnimatorController;
        mModelController = ani.GetComponentInParent<ModelController>();
        if (mRunTimeAni)
        {
            int.TryParse(mRunTimeAni.name, out AnimatorID);
        }
    }

    /// <summary>
    /// Same binding as above, but the ModelController is supplied instead of searched for.
    /// </summary>
    public void SetAnimator(Animator ani, ModelController model)
    {
        mAnimator = ani;
        mRunTimeAni = mAnimator.runtimeAnimatorController;
        mModelController = model;
        if (mRunTimeAni)
        {
            int.TryParse(mRunTimeAni.name, out AnimatorID);
        }
    }

    public void AddAtkQueue(int value)
    {
        AtkQueue.Enqueue(value);
    }

    /// <summary>
    /// 換動作，視為進入攻擊狀態
    /// </summary>
    public void ShowAtkQueue()
    {
        if (AtkQueue.Count == 0)
        {
            return;
        }
        // -1 so that entering the first atk-tagged state raises it to 0 through AniStateMachine.
        mAtkIndex = -1;
        // Setting atk starts the attack transition. Clearing atkend keeps the combo open until
        // AniStateMachine runs out of different next attacks.
        mAnimator.SetInteger("atk", (int)AtkQueue.Dequeue());
        mAnimator.SetBool("atkend", false);
    }

    /// <summary>
    /// 大招攻擊回原視角
    /// </summary>
    public void CamBack()
    {
        if (mModelController == null || !mModelController.isBattleRole)
        {
            return;
        }

        // Only ultimate attacks move the camera here.
        if (!MonoSingleton<BattleActShow>.Inst.IsUlt)
        {
            return;
        }

        MonoSingleton<SceneSys>.Inst.CameraControl.ResetSceneKind();
        MonoSingleton<SceneSys>.Inst.CameraControl.SetUltView();

        // Built paused and passed to SetCameraSequence at the end, rather than started here.
        Sequence cameraSequence = DOTween.Sequence().Pause();

        Vector3 pos = Vector3.zero;
        Vector3 eular = Vector3.zero;

        // Picks a camera offset and rotation, local to this character, from the skill's CameMove;
        // values other than 1–5 use the default framing.
        switch (AtkInfo.Skill.CameMove)
        {
            case 1://圓轉
                pos = new Vector3(-4.41f, -2.5f, -14.26f);
                eular = new Vector3(353.4f, 256.44f, 346.6f);
                break;
            case 2://側拉
                pos = new Vector3(-2.3f, -3.7f, -9.5f);
                eular = new Vector3(0, 250.93f, 0);
                break;
            case 3://側正
                pos = new Vector3(-2.39f, -3.7f, -5.29f);
                eular = new Vector3(0, 250.93f, 0);
                break;
            case 4://低俯
                pos = new Vector3(-4.5f, 0.7f, 6.6f);
                eular = new Vector3(336.6101f, 29f, 346.1101f);
                break;
            case 5://死神鎖鏈攻擊，不轉視角
                // Case 5 keeps the battle view with the camera placed at the battle position, and
                // it builds no camera sequence.
                MonoSingleton<SceneSys>.Inst.CameraControl.SetBattleView();
                MonoSingleton<SceneSys>.Inst.CameraControl.transform.position = MonoSingleton<BattleSys>.Inst.BattleCour.BattlePos.gameObject.transform.position;
                break;
            default://Default正對
                pos = new Vector3(-6.9f, 0.02f, -15.5f);
                eular = new Vector3(356.1301f, 271.5f, 335.5001f);
                break;
        }

        if (AtkInfo.Skill.CameMove != 5)
        {
            // Parenting happens inside the sequence, so the camera is attached only when the
            // sequence runs; the closure captures pos and eular.
            cameraSequence.AppendCallback(delegate ()
            {
                MonoSingleton<SceneSys>.Inst.CameraControl.transform.SetParent(transform);
                MonoSingleton<SceneSys>.Inst.CameraControl.transform.localPosition = pos;
                MonoSingleton<SceneSys>.Inst.CameraControl.transform.localEulerAngles = eular;
            });

            // Two dolly moves along local Z, with durations that scale inversely with animator
            // speed. At speed 1 the jump to pos.z + 2 takes 0.005 s and the move to pos.z + 6
            // takes 0.5 s; at speed 2 both halve. For the default framing, z goes from -15.5 to
            // -13.5 to -9.5.
            cameraSequence.Append(MonoSingleton<SceneSys>.Inst.CameraControl.transform.DOLocalMoveZ(pos.z + 2f, 0.5f / mAnimator.speed * 0.01f));

            cameraSequence.Append(MonoSingleton<SceneSys>.Inst.CameraControl.transform.DOLocalMoveZ(pos.z + 6f, 0.5f / mAnimator.speed * 1f));


            MonoSingleton<SceneSys>.Inst.CameraControl.SetCameraSequence(cameraSequence);
        }

        // Moves every defender that has a model onto layer 11, the same layer that ShowLight and
        // ShowFlyLight give their effects during an ult.
        for (int i = 0; i < AtkInfo.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(AtkInfo.DefAy[i].CID, AtkInfo.DefAy[i].WID).Body.ModelCtrl != null)
            {
                GFunction.SetChildObjLayer(MonoSingleton<BattleSys>.Inst.GetBattleManData(AtkInfo.DefAy[i].CID, AtkInfo.DefAy[i].WID).Body.ModelCtrl.gameObject, 11);
            }
        }
    }

    /// <summary>
    /// 顯示受傷特效
    /// </summary>
    public void ShowHitEffect()
    {
        if (mModelController == null || !mModelController.isBattleRole)
        {
            return;
        }

        if (AtkInfo.DefAy == null || AtkInfo.DefAy.Count == 0)
        {
            return;
        }
        // An out-of-range index, such as the -1 left by ShowAtkQueue when a hit event fires before
        // any atk state was entered, is treated as the first strike.
        if (mAtkIndex < 0 || mAtkIndex > 2)
        {
            mAtkIndex = 0;
        }
        // The last argument is true only for the first hit since SetAtkAniInfo.
        MonoSingleton<BattleActShow>.Inst.FightDmgHeal(AtkInfo.DefAy, AtkInfo.Skill, mAtkIndex, mHitEventNum, mHitEffectTimes == 0);

        ++mHitEffectTimes;
    }

    public void ShowHit(float percent)
    {
    }

    public void ShowLight(int id)
    {
        // The id is later cast to ushort, so values outside 1–65535 are rejected first.
        if (id < 1 || id > (int)ushort.MaxValue || mModelController == null)
        {
            return;
        }
        if (!mModelController.isBattleRole)
        {
            return;
        }

        // During an ult, effects spawn on layer 11 to match the defenders moved there by CamBack;
        // otherwise they spawn on layer 0.
        int layer = 0;
        if (MonoSingleton<BattleActShow>.Inst.IsUlt)
        {
            layer = 11;
        }

        // A lookup whose ID is 0 plays neither effect nor sound.
        sShowEffect data = Singleton<GData>.Inst.GetShowEffectData((ushort)id);
        if (data.ID != 0)
        {
            // The particle needs bone 0 for its position, but the sounds below are still queued
            // when that bone is missing.
            if (mModelController.GetBone(0))
            {
                MonoSingleton<EffectSys>.Inst.Play(EShowParticle.World,
                                                    data.ID,
                                                    layer,
                                                    false,
                                                    mModelController.GetBone(0).position,
                                                    mModelController.transform.eulerAngles,
                                                    Vector3.zero,
                                                    MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
            }
            for (int i = 0; i < data.SoundAy.Length; i++)
            {
                mModelController.AddSoundInfo(data.SoundAy[i], MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
            }
        }
    }

    //飛行特效
    public void ShowFlyLight()
    {
        if (AtkInfo.DefAy == null)
        {
            return;
        }
        if (mModelController == null || !mModelController.isBattleRole)
        {
            return;
        }

        float mBattleSpeed = MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse;

        int layer = 0;
        if (MonoSingleton<BattleActShow>.Inst.IsUlt)
        {
            layer = 11;
        }

        // Spawns one projectile per defender that has a body. Each starts at the attacker's bone
        // given by SkillLights[4].Space and flies to the defender's bone with the same index; an
        // empty defender list spawns nothing.
        for (int i = 0; i < AtkInfo.DefAy.Count; i++)
        {
            if (MonoSingleton<BattleSys>.Inst.GetBattleManData(AtkInfo.DefAy[i].CID, AtkInfo.DefAy[i].WID).Body != null)
            {
                BatBody battleRole = MonoSingleton<BattleSys>.Inst.GetBattleManData(AtkInfo.DefAy[i].CID, AtkInfo.DefAy[i].WID).Body;
                if (AtkInfo.Skill.SkillLights[4].ID != 0)
                {
                    EffectData effect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.World,
                                                    AtkInfo.Skill.SkillLights[4].ID,
                                                    layer,
                                                    true,
                                                    mModelController.GetBone(AtkInfo.Skill.SkillLights[4].Space).position,
                                                    mModelController.transform.eulerAngles,
                                                    Vector3.zero,
                                                    mBattleSpeed);

                    //移動特效
                    CoroutineMgr.StartCoroutineEx(FlyEffectMove(effect, battleRole.ModelCtrl.GetBone(AtkInfo.Skill.SkillLights[4].Space).position));
                }
            }
        }
    }

    /// <summary>
    /// Waits until the effect's object exists, then tweens it linearly to targetPos over
    /// BattleSpeed × 0.25 seconds (0.25 s at BattleSpeed 1). On arrival it hands the effect back to
    /// EffectSys.
    /// </summary>
    private IEnumerator FlyEffectMove(EffectData effect, Vector3 targetPos)
    {
        yield return CoroutineUtil.WaitBool(() => effect.gameObject != null);

        // Guards the tween in case the object is still missing after the wait.
        if (effect.gameObject == null)
        {
            yield break;
        }

        effect.gameObject.transform.DOMove(targetPos, MonoSingleton<BattleActShow>.Inst.BattleSpeed * 0.25f).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            MonoSingleton<EffectSys>.Inst.Return(effect);
        });
    }

    /// <summary>
    /// Counterpart of ShowLight for roles outside battle. It rejects battle roles, uses the model's
    /// own transform when bone 0 is missing, and queues sounds with 1 instead of
    /// BattleSpeedInverse.
    /// </summary>
    public void ShowComLight(int id)
    {
        if (id < 1 || id > (int)ushort.MaxValue || mModelController == null)
        {
            return;
        }
        if (mModelController.isBattleRole)
        {
            return;
        }

        sShowEffect data = Singleton<GData>.Inst.GetShowEffectData((ushort)id);
        if (data.ID == 0)
        {
            return;
        }

        Transform node = mModelController.GetBone(0);
        if (!node)
        {
            node = mModelController.transform;
        }

        EffectData effect = MonoSingleton<EffectSys>.Inst.Play(EShowParticle.World,
                                                                data.ID,
                                                                false,
                                                                node.position,
                                                                mModelController.transform.eulerAngles,
                                                                Vector3.zero);
        for (int i = 0; i < data.SoundAy.Length; i++)
        {
            mModelController.AddSoundInfo(data.SoundAy[i], 1);
        }
    }

    /// <summary>
    /// Waits for the effect's object, then gives it tr's layer and parents it to tr so that it
    /// follows that transform.
    /// </summary>
    private IEnumerator SetEffectParent(EffectData effect, Transform tr)
    {
        if (effect == null || tr == null)
        {
            yield break;
        }

        yield return CoroutineUtil.WaitBool(() => effect.gameObject != null);
        if (effect.gameObject == null)
        {
            yield break;
        }

        GFunction.SetChildObjLayer(effect.gameObject, tr.gameObject.layer);
        effect.gameObject.transform.SetParent(tr);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void ShowSound(int id)
    {
        if (mModelController == null)
        {
            return;
        }

        // Animation sounds are skipped in the PVP_Desert scene.
        if (MonoSingleton<SceneSys>.Inst.SceneKind == EScene.PVP_Desert)
        {
            return;
        }

        // The third argument is animator speed divided by 0.5: speed 0.5 gives 1, and speed 1
        // gives 2.
        MonoSingleton<MultimediaSys>.Inst.PlayAudio(id, MultimediaSys.PlayMode.PlayOneShot, mAnimator.speed / 0.5f);
    }

    /// <summary>
    /// 顯示語音
    /// </summary>
    public void ShowVoice(int idx)
    {
        if (mModelController == null)
        {
            return;
        }

        // Any index other than 1 or 2 is ignored.
        switch (idx)
        {
            case 1://登場
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(mModelController.Appear.slayVoiceId, MultimediaSys.PlayMode.PlayOneShot);
                break;
            case 2://Win
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(mModelController.Appear.voiceId, MultimediaSys.PlayMode.PlayOneShot);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Freezes the animator for time seconds, after which Update restores the saved speed. For
    /// battle roles, time is multiplied by BattleSpeed, so 0.2 s at BattleSpeed 0.5 becomes 0.1 s.
    /// A time of zero is ignored.
    /// </summary>
    public void AniPause(float time)
    {
        if (time == 0f)
        {
            return;
        }

        mLastSpeed = mAnimator.speed;
        mAnimator.speed = 0f;
        if (mModelController.isBattleRole)
        {
            time *= MonoSingleton<BattleActShow>.Inst.BattleSpeed;
        }
        mPauseTime = time;
    }

    /// <summary>
    /// 设置攻击信息
    /// </summary>
    public void SetAtkAniInfo(sAtkInfo info, List<byte> atkIDs)
    {
        // The order matters: the hit counter is reset and the attack data and hit-event total are
        // in place before ShowAtkQueue starts the first attack.
        mHitEffectTimes = 0;

        AtkInfo = info;
        SetAtkEventNum(atkIDs);
        ShowAtkQueue();
    }

    /// <summary>
    /// ＡＩ控制器中使用的计算　攻击伤害类型时间　及次数　的函数　
    /// </summary>
    private void SetAtkEventNum(List<byte> atkIDs)
    {
        // The total stays 0 when no runtime controller is bound.
        mHitEventNum = 0;
        List<string> names = new List<string>();
        if (!mRunTimeAni)
        {
            return;
        }

        // Sums Num for every attack ID present in this animator's HitNum table; unknown IDs add
        // nothing. With IDs {1, 2}, where 1 has Num 2 and 2 is absent, the total is 2.
        for (int i = 0; i < atkIDs.Count; i++)
        {
            if (Singleton<GData>.Inst.GetAniTimeInfo(AnimatorID).HitNum.ContainsKey(atkIDs[i]))
            {
                mHitEventNum += Singleton<GData>.Inst.GetAniTimeInfo(AnimatorID).HitNum[atkIDs[i]].Num;
            }
        }
    }

    //設定第幾次攻算
    public void SetAtkIndex(int idx)
    {
        // Values outside 0–2 leave the index unchanged, so a fourth atk state entry keeps it at 2.
        if (idx < 0 || idx > 2)
        {
            return;
        }
        mAtkIndex = idx;
    }

    public void ClearBattleInfo()
    {
        AtkInfo = new sAtkInfo();
    }

    public void Clear()
    {
        AnimatorID = 0;
        mHitEventNum = 0;
        // -1 matches the value a fresh combo starts with.
        mAtkIndex = -1;
        mPauseTime = 0f;
        mLastSpeed = 0f;
        mHitEffectTimes = 0;
        mModelController = null;
        mAnimator = null;
        mRunTimeAni = null;
        ClearBattleInfo();

        AtkQueue.Clear();
    }

    private void Update()
    {
        // Runs only while a pause is set. Frame time is subtracted until the counter reaches or
        // passes zero. The next frame then restores the saved speed and clears the pause, so a
        // negative time given to AniPause resumes on the first frame.
        if (mPauseTime != 0f)
        {
            if (mPauseTime <= 0)
            {
                mPauseTime = 0f;
                mAnimator.speed = mLastSpeed;
            }
            else
            {
                mPauseTime -= Time.deltaTime;
            }
        }
    }
}
