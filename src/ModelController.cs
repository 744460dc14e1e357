/*
 * Drives one character body that it gets from CombineBodySys. UpdateBody is a coroutine that loads
 * and attaches a body when the appearance's showID changes, binds its Animator and renderer,
 * caches named bones and applies equipment and model effects. Clear gives the body back to
 * CombineBodySys, returns its effects to EffectSys and resets state. WinShow and Dead can arm a
 * callback that Update fires once the named state has played for its length, and Update also plays
 * sounds queued by AddSoundInfo when they fall due. Model effects work as a stack: the live one
 * sits in mCurrentEffect, displaced ones wait in mModelEffectList, and SetEventEffect shares the
 * same mCurrentEffect slot.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MyIails;

public class ModelController : MonoBehaviourEx
{
    /// <summary>
    /// State names that WinShow and Dead store in mAniStateName for Update to wait on.
    /// </summary>
    private static readonly string ANI_DIE_STR = "die";
    private static readonly string ANI_WIN_STR = "win";

    /// <summary>
    /// Name of the layer-0 state Update polls for while animatorEvent is armed.
    /// </summary>
    private string mAniStateName;
    /// <summary>
    /// Seconds left before animatorEvent fires; 0 means the countdown has not started, so Update is
    /// still looking for mAniStateName.
    /// </summary>
    private float mLockTime = 0.0f;
   
    /// <summary>
    /// One-shot callback run after the awaited state has played its length; set by WinShow and
    /// Dead.
    /// </summary>
    public Action animatorEvent;

    /// <summary>
    /// Animator.speed saved by SetAnimatorSpeed; 0 means there is nothing to restore.
    /// </summary>
    public float mAniSpeedOri = 0.0f;

    public bool isBattleRole
    {
        get { return mIsBattleRole; }
    }

    public BodyController bodyController;
    public Animator animator;
    public SkinnedMeshRenderer renderer;
    public AniControl AniCtrl;

    private Appearance appearance = null;

    public Appearance Appear
    {
        get { return appearance; }
    }

    public Transform bone_Body;
    public Transform bone_Head;
    public Transform bone_Floor;
    public Transform bone_RightHand;
    public Transform bone_LeftHand;
    public Transform bone_TopHead;
    public Transform bone_Hands;

    public BodyController Model
    {
        get { return bodyController; }
    }

    /// <summary>
    /// While a callback is armed there are two phases: poll layer 0 until its state matches
    /// mAniStateName and start a countdown of that state's length, then subtract deltaTime each
    /// frame and fire. Example: a 1.2 s win state at 60 fps fires about 72 frames after it is
    /// entered.
    /// </summary>
    private void Update()
    {
        if (null != animatorEvent && animator)
        {
            if (0.0f != mLockTime)
            {
                if (mLockTime <= 0.0f)
                {
                    mLockTime = 0.0f;
                    if (null != animatorEvent)
                    {
                        Action aev = animatorEvent;
                        animatorEvent();
                        // The armed callback is cleared only if the callback did not set a new
                        // one, so a Dead called from inside a WinShow callback keeps its own
                        // callback.
                        if (aev == animatorEvent)
                        {
                            animatorEvent = null;
                        }
                        setLock = false;
                    }
                }
                else
                {
                    mLockTime -= Time.deltaTime;
                }
            }
            else
            {
                AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

                if (stateInfo.IsName(mAniStateName))
                {
                    // setLock marks that the countdown has started for the current callback; it is
                    // cleared when the callback fires and whenever WinShow or Dead arms a new one.
                    if( !setLock )
                    {
                        setLock = true;
                        mLockTime = stateInfo.length;
                    }
                }
            }
        }

        CheckSound();
       
    }

    /// <summary>
    /// Releases the body, animator links, bones, queued sounds and all effects so a later
    /// UpdateBody can reuse this controller; appearance becomes null, so the next UpdateBody builds
    /// a fresh Appearance.
    /// </summary>
    public void Clear()
    {
        if (null != appearance)
        {
            appearance.Clear();
            appearance = null;
        }
                
        if (AniCtrl)
        {
            AniCtrl.Clear();
            AniCtrl = null;
        }

        if (animator)
        {
            animator = null;
        }

        if (renderer)
        {
            renderer = null;
        }
        if ( bodyController != null)
        {
            Singleton<CombineBodySys>.Inst.ReturnBody(this.bodyController);
            bodyController = null;
        }

        ClearBone();

        mStatus = 0;
        animatorEvent = null;
        mLockTime = 0.0f;
        setLock = false;
        currentShowID = -1;
        isUpdateBodyEnd = false;
        mSoundQueue.Clear();
        ClearEquipEffect();
        ClearStatusEffect();
        ClearAllModerEffect();
    }

    /// <summary>
    /// Becomes true only when UpdateBody runs to the end; it stays false if no body could be
    /// created.
    /// </summary>
    public bool isUpdateBodyEnd = false;

    string currentName = string.Empty;
    /// <summary>
    /// -1 after Clear; set to the showID each time UpdateBody reloads the body.
    /// </summary>
    int currentShowID = -1;
    /// <summary>
    /// Sounds waiting for their start time, drained by CheckSound every frame.
    /// </summary>
    Queue<sPlayEffectSound> mSoundQueue = new Queue<sPlayEffectSound>();
    bool mIsBattleRole;

    /// <summary>
    /// Callers must let the coroutine finish, or poll isUpdateBodyEnd, before using bodyController,
    /// animator or bones. The body is reloaded only when the showID differs from the stored
    /// appearance; otherwise the existing body is kept and only animator, renderer and effects are
    /// refreshed, so scale and bones are not applied again.
    /// </summary>
    public IEnumerator UpdateBody(Transform parent, Appearance appr, bool isPlayer,bool isBattleRole = false,bool defaultVisible = true)
    {
        bool isSameAppearance = false;

        isUpdateBodyEnd = false;
        mIsBattleRole = isBattleRole;
        if (null == appearance)
        {
            appearance = new Appearance();
        }
        // Compared before Clone overwrites the stored appearance with appr.
        isSameAppearance = (appearance.showID == appr.showID);

        currentName = GFunction.GetModelPrefabName(appr.showID);
        
        appearance.Clone(appr);

        if (false == isSameAppearance)
        {
        	// The old body goes back before the new one is loaded; if CreateBody then returns
        	// null, bodyController ends up null.
        	Singleton<CombineBodySys>.Inst.ReturnBody(this.bodyController);
            currentShowID = appr.showID;
            // Waits for the combined model data to finish loading before CreateBody uses it.
            yield return CoroutineMgr.StartCoroutineEx(Singleton<CombineBodySys>.Inst.LoadCombineModel(appearance, false)).coroutine;
            bodyController = Singleton<CombineBodySys>.Inst.CreateBody(appearance, isPlayer);
            if (bodyController)
            {
                this.gameObject.SetActive(true);
                bodyController.name = currentName;
                bodyController.transform.SetParent(parent);
                bodyController.transform.localPosition = Vector3.zero;
                bodyController.transform.localRotation = Quaternion.identity;
                bodyController.transform.localScale = Vector3.one * appearance.scale;
                UpdateBone();
            }
            else
            {
                D.log("UpdateBody Error : " + appr.showID);
            }
        }

        if( null == bodyController )
        {
            // Ends early with isUpdateBodyEnd still false.
            yield break;
        }

        animator = bodyController.Animator;

        if (animator)
        {
            ReSetAnimator();
            
            AniCtrl = CommonTool.AddMissingComponent<AniControl>(animator.gameObject);
            AniCtrl.SetAnimator(animator, this);
            if(mIsBattleRole)
            {
                PlayAnimator(EPlayAniType.Ready);
            }
        }
        
        renderer = bodyController.SkinnedMeshRenderer;

        if (renderer)
        {
            renderer.enabled =  true;
        }

        SetEquipEffect();

        // iscreate is true here, so if the current model effect already has this ID it is replaced
        // without being pushed onto the stack.
        SetModelEffect(appearance.modelEffect, true, isBattleRole);

        isUpdateBodyEnd = true;

        // The object was activated when the body was created; its final visibility is applied only
        // after setup is done.
        this.gameObject.SetActive(defaultVisible);
    }

    /// <summary>
    /// bone_Floor is the body root. For each entry in boneName, the first Transform in the
    /// hierarchy (root included) with exactly that name is stored, and the array index picks the
    /// field, so the order of boneName must match the switch cases. Bones that are not found keep
    /// their earlier values, and bone_TopHead and bone_Hands are not set here.
    /// </summary>
    private void UpdateBone()
    {
        bone_Floor = bodyController.transform;

        string[] boneName = new string[] { "Bip001", "Bip001 Head", "Bip001 R Hand", "Bip001 L Hand" };
        Transform[] children;
        string currentName = string.Empty;

        children = bodyController.transform.GetComponentsInChildren<Transform>(); 

        for (int i = 0; i < boneName.Length; ++i)
        {
            currentName = boneName[i];

            for (int j = 0; j < children.Length; ++j)
            {
                if (currentName == children[j].name)
                {
                    switch (i)
                    {
                        case 0: bone_Body = children[j]; break;
                        case 1: bone_Head = children[j]; break;
                        case 2: bone_RightHand = children[j]; break;
                        case 3: bone_LeftHand = children[j]; break;
                        default: break;
                    }
                    // Stops at the first match for this name.
                    break;
                }
            }           
        }
    }

    private void ClearBone()
    {
        bone_Body = null;
        bone_Head = null;
        bone_Floor = null;
        bone_RightHand = null;
        bone_LeftHand = null;
        bone_TopHead = null;
        bone_Hands = null;
    }

    /// <summary>
    /// With toIdle, Break crossfades to Idle unless the animator is already in it.
    /// </summary>
    public void UpdateAnimationValue(bool toIdle = false)
    {
        this.Gender = (byte)appearance.gender;
        this.Weapon = (byte)appearance.weapon;
        if (toIdle) Break();
    }

    public void ReSetAnimator()
    {
        if (!animator)
        {
            return;
        }

        // Applied on every bind in UpdateBody; SetAnimatorSpeed and ResetAnimatorSpeed change this
        // same animator.speed.
        animator.speed = 0.5f;
    }

    /// <summary>
    /// Kinds 0–6 map to Body, Head, Floor, RightHand, LeftHand, TopHead and Hands; any other value
    /// falls back to bone_Body, so 9 returns bone_Body. The result is null after ClearBone or if
    /// the bone was never found.
    /// </summary>
    public Transform GetBone(byte boneKind)
    {                       
        switch(boneKind)
        {
            case 0:
                return bone_Body;

            case 1:
                return bone_Head;

            case 2:
                return bone_Floor;

            case 3:
                return bone_RightHand;

            case 4:
                return bone_LeftHand;

            case 5:
                return bone_TopHead;

            case 6:
                return bone_Hands;

            default:
                return bone_Body;          
        }
    }

    public float Gender
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;
        }
    }

    public float Weapon
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;
        }
    }

    // 에니메이션 출력배속
    float mSpeed;
    /// <summary>
    /// Mirrors the Speed float parameter, not animator.speed.
    /// </summary>
    public float AnimatorSpeed
    {
        get
        {
            return mSpeed;
        }
        set
        {
            // Equal values are skipped, and with no animator mSpeed is left unchanged, so a value
            // set before a body is bound is not remembered.
            if (animator == null || animator.runtimeAnimatorController == null || mSpeed == value)
                return;

            // 에니메이션에 따라 로컬좌표가 변하지 않는 버그가 있어서 로컬좌표를 초기화해줌
            animator.transform.localPosition = Vector3.zero;
            animator.transform.localRotation = Quaternion.identity;

            animator.SetFloat(GConst.Animator_Float_Speed, value);

            mSpeed = value;
        }
    }

    public bool Battle
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;

        }
    }

    public bool Dizzy
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;

        }
    }

    public bool Fall
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;
        }
    }

    public bool Grounded
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;
        }
    }

   
    public float IdleStatus
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;

            animator.SetFloat(GConst.Animator_Float_IdleStatus, value);
        }
    }

    public void Jump()
    {
        if (animator == null || animator.runtimeAnimatorController == null)
            return;

        animator.SetTrigger(GConst.Animator_Trigger_Jump);
    }

    /// <summary>
    /// With no usable animator the callback runs at once; otherwise Victory plays and Update fires
    /// endEvent after the "win" state has played its length. A null endEvent leaves any already
    /// armed callback in place.
    /// </summary>
    public void WinShow(Action endEvent = null)
    {
        if (animator == null || animator.runtimeAnimatorController == null)
        {
            if (null != endEvent) endEvent();
            return;
        }

        PlayAnimator(EPlayAniType.Victory);

        if (null != endEvent)
        {
            setLock = false;
            mAniStateName = ANI_WIN_STR;
            animatorEvent = endEvent;
        }
    }

    public void Break()
    {
        if (animator == null || animator.runtimeAnimatorController == null)
            return;

        // Already idle, so the crossfade is not restarted.
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            return;

        animator.CrossFade("Idle", 0.1f);
    }

    //히트 수준의 Ani
    public void KnockBack()
    {
        if (animator == null || animator.runtimeAnimatorController == null)
            return;
    }

    bool knockDowning = false;

    //넉다운 에니
    public void KnockDown()
    {
        if (animator == null || animator.runtimeAnimatorController == null)
            return;

        knockDowning = true;
        animator.SetBool(GConst.Animator_Boolean_Down, true);
    }

    public bool Down
    {
        set
        {
            if (animator == null || animator.runtimeAnimatorController == null)
                return;

            // A pending Hit trigger is reset when Down is lifted, so a Hit set earlier does not
            // fire afterwards.
            if (!value)
                animator.ResetTrigger(GConst.Animator_Trigger_Hit);

            animator.SetBool(GConst.Animator_Boolean_Down, value);
        }
    }

    /// <summary>
    /// Sets Down and fires the Dead trigger; like WinShow, endEvent runs at once if there is no
    /// animator, and otherwise after the "die" state's length.
    /// </summary>
    public void Dead(Action endEvent = null)
    {
        if (animator == null || animator.runtimeAnimatorController == null)
        {
            if (null != endEvent) endEvent();
            return;
        }

        animator.SetBool(GConst.Animator_Boolean_Down, true);

        animator.SetTrigger(GConst.Animator_Trigger_Dead);

        if (null != endEvent)
        {
            setLock = false;
            mAniStateName = ANI_DIE_STR;
            animatorEvent = endEvent;
        }
    }

    public void PlayAnimator(EPlayAniType type)
    {
        if (!animator)
        {
            return;
        }

        GFunction.PlayAnimator(animator, type);
    }

    public void DevicePlayAnimator(EDeviceState state)
    {
        if (!animator)
        {
            return;
        }

        GFunction.DevicePlayAnimator(animator, state);
    }

    /// <summary>
    /// DelayTime is divided by the playback speed, scaled by 0.001 to seconds and made absolute
    /// from Time.time. Example: DelayTime 500 at speed 2 gives 250 × 0.001 = 0.25 s after now.
    /// SoundID 0 is ignored.
    /// </summary>
    public void AddSoundInfo(sEffectSound info, float speed)
    {
        if (0 == info.SoundID) return;

        //1000을 곱한 int에 speed를 또 나누어서 100이하의 소숫점 값까지 표시
        float startTime = (float)(info.DelayTime / speed);
        startTime *= 0.001f;
        startTime += Time.time;

        mSoundQueue.Enqueue(new sPlayEffectSound(info.SoundID, startTime, speed));
    }

    /// <summary>
    /// Each pass dequeues one entry and plays it if due; otherwise it goes back to the tail for a
    /// later frame. The sound field is reused as the scratch slot.
    /// </summary>
    private void CheckSound()
    {
        for (int i = 0; i < mSoundQueue.Count; ++i)
        {
            sound = mSoundQueue.Dequeue();

            if (Time.time >= sound.StartTime)
            {
                MonoSingleton<MultimediaSys>.Inst.PlayAudio(sound.ID, MultimediaSys.PlayMode.PlayOneShot, sound.Speed);
            }
            else
            {
                mSoundQueue.Enqueue(sound);
            }
        }
    }

    /// <summary>
    /// Expects animator to be bound. Saves the current speed before overriding it; a second call
    /// before ResetAnimatorSpeed saves the overridden value instead.
    /// </summary>
    public void SetAnimatorSpeed( float speed )
    {
        mAniSpeedOri = animator.speed;
        animator.speed = speed;
    }

    public void ResetAnimatorSpeed()
    {
        // Restores only when a value was saved, then clears it, so a second call does nothing.
        if (mAniSpeedOri != 0.0f)
        {
            animator.speed = mAniSpeedOri;
            mAniSpeedOri = 0.0f;
        }
    }
    /// <summary>
    /// Last value passed to ChangeStatus; 0 after Clear.
    /// </summary>
    byte mStatus = 0;
    bool setLock = false;
    float attackEndTime;

    sPlayEffectSound sound;

    /// <summary>
    /// A repeated status is ignored. Any previous status effect is returned first; only Battle
    /// plays a new one, attached to this transform, and every other status leaves none.
    /// </summary>
    public void ChangeStatus(byte status)
    {
        if (this.mStatus == status)
            return;

        //현재 이펙트를 갖는 상태와 아닌 상태 검사
        ClearStatusEffect();

        this.mStatus = status;

        switch (EnumUtil.ToEnum<EModelEffectStatus>(this.mStatus))
        {
            case EModelEffectStatus.Normal:
                break;

            case EModelEffectStatus.Battle:
                mStatusEffectdata = MonoSingleton<EffectSys>.Inst.Play((EShowParticle)EffectInfo.BattleEffectType.eModelStatusEffect, (ushort)1043, true, transform);
                break;

        }
    }

    //Animator와 상관 없는 이펙트에 대한 처리
    EffectData mCurrentEffect;
    EffectData mEquipEffectdata;
    EffectData mStatusEffectdata;
    /// <summary>
    /// ID and bone of the model effect now playing; ID 0 means none.
    /// </summary>
    private sModelEffect mCurrentModelEffect = new sModelEffect();
    /// <summary>
    /// Displaced model effects, oldest first, waiting to be replayed.
    /// </summary>
    private List<sModelEffect> mModelEffectList = new List<sModelEffect>();
    //애니메이션의 특정 타이밍 이벤트에 의한 이펙트 변경
    public void SetEventEffect(EffectData eff)
    {
        // Whatever is in mCurrentEffect is returned, including a model effect. The stack keeps
        // that effect's ID, so a later ClearCurrentModelEffect returns this event effect instead.
        StopEffect();
        mCurrentEffect = eff;
    }

    public void StopEffect()
    {
        if (null != mCurrentEffect)
        {
            MonoSingleton<EffectSys>.Inst.Return(mCurrentEffect);
            mCurrentEffect = null;
        }
    }


    /// <summary>
    /// Model effects stack. A new effect pushes the current one's ID and bone onto mModelEffectList
    /// and returns its live effect; the body's effect set again (iscreate, same ID) is not pushed.
    /// ClearCurrentModelEffect later replays the oldest entry.
    /// </summary>
    public void SetModelEffect(sModelEffect effect, bool iscreate = false, bool isbattle = false)
    {
        ///새로 추가된 몬스터는 기존의 이펙트를 가지고 있지 않기 때문에 return
        if (effect.ID == 0) return;

        // Example: with 5 current and effect 7 arriving, {5} is pushed and 5's live effect
        // returned. UpdateBody applying 5 again with iscreate returns the live effect but pushes
        // nothing.
        if (mCurrentModelEffect.ID != 0)
        {
            // 이펙트를 다른 설정으로 바꾸는 경우 setenter에서 바로변경되어서 이전 정보를 담아두고 처리
            var tmpEffect = mCurrentEffect;
            sModelEffect tmpParticle = new sModelEffect();
            tmpParticle.ID = mCurrentModelEffect.ID;
            tmpParticle.Bone = mCurrentModelEffect.Bone;
            if (!iscreate || tmpParticle.ID != effect.ID) this.mModelEffectList.Add(tmpParticle);
            MonoSingleton<EffectSys>.Inst.Return(tmpEffect);
            mCurrentEffect = null;
        }

        this.mCurrentModelEffect.ID = effect.ID;
        this.mCurrentModelEffect.Bone = effect.Bone;

        // The bone kind goes through GetBone, so unknown kinds use bone_Body.
        var bone = GetBone((byte)effect.Bone);
        if (isbattle)
        {
            mCurrentEffect = MonoSingleton<EffectSys>.Inst.Play((EShowParticle)EffectInfo.BattleEffectType.eModelStatusEffect, effect.ID, true, this.transform, false, false, bone.position);
        }
        else if (iscreate)
        {
            mCurrentEffect = MonoSingleton<EffectSys>.Inst.Play((EShowParticle)EffectInfo.BattleEffectType.eModelStatusEffect, effect.ID, true, this.transform);
        }
        else
        {
            mCurrentEffect = MonoSingleton<EffectSys>.Inst.Play((EShowParticle)EffectInfo.BattleEffectType.eModelStatusEffect, effect.ID, true, this.transform, false, true, bone.position);
        }
    }
    /// <summary>
    /// Stops the current effect and, if any are waiting, replays mModelEffectList[0] with default
    /// flags. The current ID is already 0 at that point, so the replay pushes nothing, and the
    /// entry is then removed.
    /// </summary>
    public void ClearCurrentModelEffect()
    {
        if (this.mCurrentModelEffect.ID != 0)
        {
            this.mCurrentModelEffect.ID = 0;
            this.mCurrentModelEffect.Bone = EModelBone.Body;
        }

        StopEffect();

        if (0 != mModelEffectList.Count)
        {
            SetModelEffect(mModelEffectList[0]);
            mModelEffectList.RemoveAt(0);
        }
    }
    /// <summary>
    /// The list is emptied first so ClearCurrentModelEffect has nothing to replay.
    /// </summary>
    public void ClearAllModerEffect()
    {
        mModelEffectList.Clear();
        ClearCurrentModelEffect();
    }

    /// <summary>
    /// A waiting entry is removed without playing anything, and only the first entry with that ID.
    /// </summary>
    public void ClearModelEffect(ushort id)
    {
        if (id == mCurrentModelEffect.ID) ClearCurrentModelEffect();
        else
        {
            for (int i = 0; i < mModelEffectList.Count; ++i)
            {
                if (mModelEffectList[i].ID == id)
                {
                    mModelEffectList.RemoveAt(i);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 갑옷,무기에는 강화수치에 따라 이펙트 붙임
    /// </summary>
    private void SetEquipEffect()
    {
        // Levels map to effects: 30–59 gives 4038, 60–89 gives 4039, 90 and up gives 4040, so
        // equipLv 75 gives 4039. Layer 5 or a level below 30 removes any existing effect.
        if( appearance.layer != 5 && appearance.equipLv >= 30 )//무기갑옷 강화단계
        {
            int effectId = appearance.equipLv >= 60 ? (appearance.equipLv >= 90 ? 4040 : 4039) : 4038;
        
            // Replays only when the effect changes, so a refresh at the same level keeps the
            // running effect.
            if( null == mEquipEffectdata || mEquipEffectdata.useID != effectId )
            {
                MonoSingleton<EffectSys>.Inst.Return(mEquipEffectdata);
                mEquipEffectdata = MonoSingleton<EffectSys>.Inst.Play((EShowParticle)EffectInfo.BattleEffectType.eModelStatusEffect, (ushort)effectId, appearance.layer,true, bodyController.transform);
            }
        }
        else
        {
            if (null !=  mEquipEffectdata)
            {
                MonoSingleton<EffectSys>.Inst.Return(mEquipEffectdata);
                mEquipEffectdata = null;
            }
        }
    }

    /// <summary>
    /// Returns the effect to EffectSys if present and leaves the field null either way.
    /// </summary>
    void ClearEquipEffect()
    {
        if (null != mEquipEffectdata)
        {
            MonoSingleton<EffectSys>.Inst.Return(mEquipEffectdata);
        }
        mEquipEffectdata = null;
    }

    void ClearStatusEffect()
    {
        if (null != mStatusEffectdata)
        {
            MonoSingleton<EffectSys>.Inst.Return(mStatusEffectdata);
        }

        mStatusEffectdata = null;
    }
}
