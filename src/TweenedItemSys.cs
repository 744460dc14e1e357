/*
 * Turns configured tween items into DOTween animations on scene objects, and can also set those
 * objects straight to the state such an animation would end in. Each item names an actor by kind
 * and index; GetIndexTransform resolves it to a Transform. SetTween first runs the item's custom
 * action, then its basic motion, onto a caller's Sequence; ShowTween and ShowTweens build a paused
 * sequence, fill it and play it. SetTweenedItemLastState resolves the item the same way but
 * applies end states directly, handling only the reinforce flags while in battle. Role-follow
 * loops are kept in infiniteTween and run until StopFollow kills them.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TweenedItemSys : Singleton<TweenedItemSys>
{
    /// <summary>
    /// Creates the list of endless follow tweens, so StopFollow and the RoleFollowTarget callback
    /// rely on Init having run first.
    /// </summary>
    protected override void Init()
    {
        infiniteTween = new List<Tween>();
    }

    #region  tween

    //获取对应索引的场景对象 通过transform 获取其位置
    private Transform GetIndexTransform(ETweenTargetKind kind, ushort index)
    {
        // Gives null for Invalid or any other unlisted kind, and for an Npc that is missing or has
        // no Rolecontrol. SelfPlayer, Camera and BattleSelf ignore the index. For Floor, the
        // battle kinds and Device, the manager's result is dereferenced at once.
        switch (kind)
        {
            case ETweenTargetKind.SelfPlayer:
                return PlayerManager.Inst.Self.transform;
            case ETweenTargetKind.Npc:
                NpcDataEx npc = NpcManager.Inst.GetNpc(index);
                if (npc == null || npc.Rolecontrol == null)
                {
                    return null;
                }
                return npc.Rolecontrol.transform;
            case ETweenTargetKind.Camera:
                return SceneSys.Inst.CameraControl.transform;
            case ETweenTargetKind.Floor:
                return FloorManager.Inst.GetFloor(index).gameObject.transform;
            case ETweenTargetKind.BattleSelf:
                return BattleSys.Inst.GetPlayerManData().Body.Role.gameObject.transform;
            case ETweenTargetKind.BattleTeam:
                return BattleSys.Inst.GetBattleManData(BattleMan.ForceKind.TEAM, index).Body.Role.gameObject.transform;
            case ETweenTargetKind.BattleEnemy:
                return BattleSys.Inst.GetBattleManData(BattleMan.ForceKind.ENEMY, index).Body.Role.gameObject.transform;
            case ETweenTargetKind.Device:
                return DeviceManager.Inst.GetDevice(index).roleControl.gameObject.transform;
            default:
                return null;
        }
    }

    //对所有动作处理的接口
    private Tween SetTween(Sequence seq, sTweenedItem item, SpecialTweenItem sitem = null)
    {
        //这里添加一个获取目标
        Transform t = GetIndexTransform(item.RoleKind, item.Sceneindex);
        // The second transform is used only by CameraFollowTarget, RoleFollowTarget and
        // DOLookAtMove; with TargetKind Invalid it stays null, and those cases then add nothing.
        Transform Target = null;
        if (item.TargetKind != ETweenTargetKind.Invalid)
        {
            Target = GetIndexTransform(item.TargetKind, item.targetindex);
        }

        float tempx1 = item.x1 ;
        float tempy1 = item.y1 ;
        float tempz1 = item.z1 ;
        float tempx2 = item.x2 ;
        float tempy2 = item.y2 ;
        float tempz2 = item.z2 ;
        // Item coordinates are integers in thousandths of a world unit, so x1 = 2500 becomes 2.5.
        // DOFade ignores these vectors and reads the raw x/y/z values as color bytes.
        Vector3 pos1 = new Vector3(tempx1 / 1000, tempy1 / 1000, tempz1 / 1000);
        Vector3 pos2 = new Vector3(tempx2 / 1000, tempy2 / 1000, tempz2 / 1000);

        Tween tween1 = null;
        RoleController rc = null;

        float duration = item.duration;
        // Duration is also stored in milliseconds: 1500 becomes 1.5 seconds.
        duration = duration / 1000;

        byte effectParentKind = 0;
        byte effectLevel = 0;
        // The custom action runs first. If the TweenActionKind switch below also matches, its
        // tween replaces tween1, so the returned tween is the basic motion's. Whatever the custom
        // action added to seq stays there.
        switch (item.TweenActionCustomKind)
        {
            case ETweenActionCustomKind.BubbleTalk:
                {
                    if (t != null)
                    {
                        rc = t.gameObject.GetComponent<RoleController>();
                        // param[0] is passed to the bubble talk as an unsigned id.
                        tween1 = TweenPack.BubbleTalk(seq, rc, duration, (uint)item.param[0]);
                    }
                    break;
                }
            case ETweenActionCustomKind.Effect:
                {
                    // Runs even when t is null. The effect kind comes from param[0], and
                    // targetindex is handed on as another argument to the effect.
                    tween1 = TweenPack.Effect(seq, t, pos1, (byte)item.param[0], item.targetindex, duration, pos2, true, PlayerManager.Inst.Self.ModelCtrl);
                    break;
                }
            case ETweenActionCustomKind.Animator:
                {

                    if (t != null)
                    {
                        rc = t.gameObject.GetComponent<RoleController>();
                        // For Animator, targetindex carries the animation index, not a scene
                        // index.
                        tween1 = TweenPack.Animation(seq, rc, item.targetindex);
                    }
                    break;
                }
            case ETweenActionCustomKind.CameraLockPlayer:
                {
                    tween1 = TweenPack.CameraFollow(seq, SceneSys.Inst.CameraControl, true);
                    break;
                }
            case ETweenActionCustomKind.CameraUnLock:
                {
                    tween1 = TweenPack.CameraFollow(seq, SceneSys.Inst.CameraControl, false);
                    break;
                }
            case ETweenActionCustomKind.CameraFollowTarget:
                {
                    if (null != t && null != Target)
                    {
                        tween1 = TweenPack.CameraFollow(seq, SceneSys.Inst.CameraControl, Target);
                    }
                    break;
                }
            case ETweenActionCustomKind.CamearLayerMask:
                {
                    tween1 = TweenPack.CameraLayer(seq, SceneSys.Inst.CameraControl, item.param[0]);
                    break;
                }
            case ETweenActionCustomKind.RoleFollowTarget:
                {
                    if (null != t && null != Target)
                    {
                        rc = t.GetComponent<RoleController>();
                        if (null != rc)
                        {
                            // Adds only a callback to seq. When the sequence reaches it, a
                            // separate sequence is started that repeats RoleControlFollow forever
                            // (SetLoops(-1)). That sequence is stored in infiniteTween so
                            // StopFollow can kill it; nothing else stops it.
                            tween1 = seq.AppendCallback(() =>
                                {
                                    Sequence q = DOTween.Sequence();
                                    infiniteTween.Add(q.AppendCallback(() =>
                                        {
                                            RoleControlFollow(rc, Target, duration);
                                        }).SetLoops(-1));
                                });
                        }
                    }
                    break;
                }
            case ETweenActionCustomKind.Invisible:
                {
                    //display
                    if (t != null)
                    {
                        rc = t.GetComponent<RoleController>();

                        // targetindex is read as a visibility flag: 0 hides the actor, any other
                        // value shows it.
                        bool visible = item.targetindex == 0 ? false : true;

                        if (null != rc)
                        {
                            // Npc visibility goes through the NpcDataEx looked up by the
                            // controller's appearance id, so the npc data keeps its own visible
                            // state. Other roles switch their controller, and a bare transform
                            // without a RoleController switches its GameObject.
                            if (item.RoleKind == ETweenTargetKind.Npc)
                            {
                                NpcDataEx npc = NpcManager.Inst.GetNpc((ushort)rc.appearance.Id);
                                if (npc != null)
                                {
                                    tween1 = TweenPack.NpcVisible(seq, npc, visible);
                                }
                            }
                            else
                            {
                                tween1 = TweenPack.RolecontrollerVisible(seq, rc, visible);
                            }

                            
                        }
                        else
                        {
                            tween1 = TweenPack.TransVisible(seq, t, visible);
                        }
                    }
                    break;
                }
            case ETweenActionCustomKind.StopEffect:
                {
                    if (t != null)
                    {
                        rc = t.GetComponent<RoleController>();
                        if (null != rc)
                        {
                            tween1 = TweenPack.StopEffect(seq, rc);
                        }
                    }
                    break;
                }
            case ETweenActionCustomKind.Bat_CallReinforce:
                {
                    tween1 = TweenPack.CallReinforce(seq);
                    break;
                }
            case ETweenActionCustomKind.Bat_ClearReinforce:
                {
                    tween1 = TweenPack.ClearReinforce(seq);
                    break;
                }
            case ETweenActionCustomKind.Bat_Dialog:
                {
                    // Needs the SpecialTweenItem and a nonzero UInum; calls through the
                    // sTweenedItem overloads pass null and add nothing here. When the callback
                    // fires it records the UI number, opens the UI and pauses the battle event
                    // manager.
                    if (null != sitem)
                    {
                        if (sitem.UInum != 0)
                        {
                            tween1 = seq.AppendCallback(() =>
                                {
                                    BattleEventManager.Inst.OpenUI = sitem.UInum;
                                    sitem.OpenUI();
                                    BattleEventManager.Inst.OnPause();
                                });
                        }
                    }
                    break;
                }
            case ETweenActionCustomKind.DOPath:
                {
                    if(t == null)
                    {
                        // Logs and leaves this switch. Because t is null, the method then returns
                        // the placeholder empty tween.
                        D.error(string.Format("No Actor kind: {0}, index: {1}", item.RoleKind.ToString(), item.Sceneindex.ToString()));
                        break;
                    }

                    rc = t.GetComponent<RoleController>();
                    // 如果设置-1，则不修改寻路速度;
                    if (rc != null)
                    {
                        float spd = -1;
                        // param[5] is a speed in thousandths: 2000 gives 2.0, and -1 passes -1
                        // through so the path speed is left as it is. param[0] == 1 selects
                        // running, any other value walking.
                        if (item.param[5] != -1)
                        {
                            spd = item.param[5] / 1000f;
                        }
                        bool isRun = item.param[0] == 1 ? true : false;
                        tween1 = TweenPack.PathMove(seq, rc, pos1, spd, isRun);
                    }
                    break;
                }
            case ETweenActionCustomKind.DOFade:
                {
                    // Start color is (x1, y1, z1, param[1]) and end color is (x2, y2, z2,
                    // param[2]). Each value is cast to a byte, so values above 255 wrap. param[0]
                    // selects the UI layer.
                    sFade fader = new sFade(new Color32(
                        (byte)item.x1,
                        (byte)item.y1,
                        (byte)item.z1,
                        (byte)item.param[1]),
                                            new Color32(
                        (byte)item.x2,
                        (byte)item.y2,
                        (byte)item.z2,
                        (byte)item.param[2]),
                                            duration, false);
                    tween1 = TweenPack.ScreenFade(seq, fader, (EUILayer)((byte)item.param[0]));

                    break;
                }
                case ETweenActionCustomKind.Bat_ChangeModel:
                    {
                        // param[0] and param[1] give the effect parent kind and level; param[2]
                        // and param[3] give the model ids to change from and to.
                        effectParentKind = (byte)item.param[0];
                        effectLevel = (byte)item.param[1];
                        ushort fromModel = (ushort)item.param[2];
                        ushort toModel = (ushort)item.param[3];
                        tween1 = TweenPack.BattleChangeModel(seq, effectParentKind, effectLevel, fromModel, toModel);
                        break;
                    }
                case ETweenActionCustomKind.Bat_CameraShake:
                    {
                        byte shakeLv = (byte)item.param[0];
                        tween1 = TweenPack.CameraShake(seq, shakeLv, duration);
                        break;
                    }
                case ETweenActionCustomKind.Bat_PosEffect:
                    {
                        effectParentKind = (byte)item.param[0];
                        effectLevel = (byte)item.param[1];
                        EShowParticle showType = EShowParticle.Model;
                        // param[2] == 1 shows the particle on the model; any other value shows it
                        // in the scene.
                        if (item.param[2] != 1)
                        {
                            showType = EShowParticle.Scene;
                        }
                        ushort effectResId = (ushort)item.param[3]; 
                        tween1 = TweenPack.BattlePosEffect(seq, effectParentKind, effectLevel, showType, effectResId, duration, pos1, pos2, PlayerManager.Inst.Self.ModelCtrl);
                        break;
                    }
                case ETweenActionCustomKind.Bat_ChangeLayer:
                    {
                        if (t != null)
                        {
                            // Sets the layer at once while the sequence is being built, not when
                            // the sequence plays. The end-state path reads param[1] for the layer
                            // instead.
                            t.gameObject.layer = item.param[0];
                        }
                        break;
                    }
        }

        // A missing actor yields a paused 0.1-second empty tween that is returned but not added to
        // seq. The basic motion is skipped, but anything the custom action already appended stays
        // in seq.
        if (t == null)
        {
            float v = 0;
            tween1 = GetEmptyTween(v, 0.1f);
            return tween1;
        }

        switch (item.TweenActionKind)
            {
                case ETweenActionKind.DOMove:
                    {
                        // Gravity on the own player is switched off for the move;
                        // SetTweenedItemLastState switches it back on for DOMove.
                        if (item.RoleKind == ETweenTargetKind.SelfPlayer)
                        {
                            PlayerManager.Inst.Self.isGravity = false;
                        }
                        // Battle actors move in local space, presumably relative to their parents;
                        // everything else moves in world space. param[7] selects the easing
                        // through GetEaseType.
                        if (item.RoleKind == ETweenTargetKind.BattleEnemy ||
                            item.RoleKind == ETweenTargetKind.BattleSelf ||
                            item.RoleKind == ETweenTargetKind.BattleTeam)
                        {
                            tween1 = TweenPack.DoLocalMove(seq, t, pos1, duration, GetEaseType(item.param[7]), item.AddKind);
                        }
                        else
                        {
                            tween1 = TweenPack.DoMove(seq, t, pos1, duration, GetEaseType(item.param[7]), item.AddKind);
                        }

                        break;
                    }
                case ETweenActionKind.DORotate:
                    {
                        tween1 = TweenPack.DoRotate(seq, t, pos1, duration, GetEaseType(item.param[7]), item.AddKind);
                        break;
                    }
                case ETweenActionKind.DOAddInterval:
                    {
						// Always appended, whatever item.AddKind says, so an interval never runs
						// alongside the previous step.
						tween1 = TweenPack.DoAddInternal(seq, duration, ETweenAddKind.Append);
                        break;
                    }
                case ETweenActionKind.DOLookAt:
                    {
                        tween1 = TweenPack.DoLookAt(seq, t, pos1, duration, item.AddKind);
                        break;
                    }
                case ETweenActionKind.DOShake:
                    {
                        // pos2 is passed as the shake strength vector, with param[0] and param[1]
                        // as the other two shake values.
                        tween1 = TweenPack.DoShake(seq, t, duration, pos2, item.param[0], item.param[1], GetEaseType(item.param[7]),
						                           item.AddKind);
                        break;
                    }
                case ETweenActionKind.DOLookAtMove:
                    {
                        tween1 = TweenPack.DoLookAtMove(seq, t, Target, pos1, duration, GetEaseType(item.param[7]), item.AddKind);
                        break;
                    }
                case ETweenActionKind.DOEmpty:
                    {
                        // The counting value is a fixed 5; only the duration comes from the item.
                        float value = 5.0f;
                        tween1 = TweenPack.DoCountingTime(seq, duration, value);
                        break;
                    }
            }
        return tween1;
    }

    //播放单个动作
    public void ShowTween(sTweenedItem item)
    {
        // Kept paused while steps are added so nothing starts early. Auto-kill and recycling let
        // DOTween reclaim the sequence after it finishes.
        Sequence seq = DOTween.Sequence().SetRecyclable(true).SetAutoKill(true).Pause();
        SetTween(seq, item, null);
        seq.Play();

    }

    //添加一组动作
    public void ShowTweens(sTweenedItem[] items)
    {
        Sequence seq = DOTween.Sequence().SetRecyclable(true).SetAutoKill(true).Pause();
        for (int i = 0; i < items.Length; ++i)
        {
            // Each item is added in array order; whether it appends or joins is decided inside
            // TweenPack from the item's AddKind.
            SetTween(seq, items[i]);
        }
        seq.Play();
    }
    #endregion

    /// <summary>
    /// This overload passes the SpecialTweenItem on, so Bat_Dialog can open its UI. The other two
    /// overloads pass null, so a Bat_Dialog item adds nothing through them.
    /// </summary>
    public Tween SetSequenceAction(Sequence seq, SpecialTweenItem sitem)
    {
        return SetTween(seq, sitem.TweenData, sitem);
    }

    public Tween SetSequenceAction(Sequence seq, sTweenedItem item)
    {
        return SetTween(seq, item, null);
    }

    public void SetSequenceAction(Sequence seq, sTweenedItem[] items)
    {
        for (int i = 0; i < items.Length; ++i)
        {
            SetTween(seq, items[i]);
        }
    }

    void AddToSequence(Sequence seq, Tween tween, ETweenAddKind addkind)
    {
        // Pauses the sequence before changing it. Any add kind other than Append or Join leaves
        // the tween out.
        seq.Pause();
        switch (addkind)
        {
            case ETweenAddKind.Append:
                seq.Append(tween);
                break;
            case ETweenAddKind.Join:
                seq.Join(tween);
                break;
        }
    }

    //播放动作
    private void OnPlayAct(RoleController rc,int actindex)
    {
        // Ignores a null controller and indices outside the 0 to 16 check; the index is cast to a
        // byte and then to EActNumber before being mapped to an animator state.
        if (rc != null && GFunction.CheckClamp(actindex, 0, 16))
        {
            rc.modelController.PlayAnimator(GFunction.TransActToPlayAni((EActNumber)((byte)actindex)));
        }
    }

    /// <summary>
    /// Time gathered by RoleControlFollow since its last move order; shared by every follow loop
    /// and reset by StopFollow.
    /// </summary>
    private float LastUpdate;

    //跟随算法
    void RoleControlFollow(RoleController chaser, Transform target, float duration)
    {
        if (null != chaser && null != target)
        {
            // The threshold is the duration but never less than 0.3: with duration 0.1 the chaser
            // is checked every 0.3 s, with 1.5 every 1.5 s. Each call that does not reach it adds
            // one fixed time step, whatever the real time between loop iterations.
            if (LastUpdate >= Mathf.Max(duration, 0.3f))//当时间大于最小的 0.3f以上的时间之后
            {
                LastUpdate = 0;
                // A new move order is issued only when the chaser is more than 2 units from the
                // target, so it stops near the target rather than on it.
                if (Vector3.Distance(chaser.transform.position,target.transform.position)>2)
                {
					chaser.MoveToPosition(target.position, true, false);
                }
            } 
            else
            {
                LastUpdate += Time.fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Owns the endless follow sequences started by RoleFollowTarget; only StopFollow empties it.
    /// </summary>
    List<Tween> infiniteTween;

    //摄像机 跟随玩家
    public void StopFollow()
    {
        // Hands the camera back to the own player, resets the follow timer, and kills every follow
        // loop without completing it (Kill(false)) before clearing the list.
        SceneSys.Inst.CameraControl.Target = PlayerManager.Inst.Self.transform;
        LastUpdate = 0;
        for (int index = 0; index < infiniteTween.Count; ++index)
        {
            infiniteTween[index].Kill(false);
            infiniteTween[index] = null;
        }
        infiniteTween.Clear();
    }

    //获取一个空的 tween 动作 用于 seq.Append(Tween)
    public Tween GetEmptyTween(float EmptyValue, float duration)
    {
        // Tweens a captured copy of EmptyValue to 0, so nothing in the scene changes. It serves
        // only as a paused tween of the given length.
        return 
            DOTween.To(()=>EmptyValue, (value) => EmptyValue = value, 0, duration).Pause();
    }


    //获取一个空的 Sequence 动作 empty.JoinCallback(...);
    public Sequence GetEmptySequence()
    {

        // A paused, auto-killed sequence holding one 0.1-second empty tween; callers can join
        // callbacks onto it, as the name says.
        Sequence empty = DOTween.Sequence().SetAutoKill(true).SetRecyclable(true).Pause();
        float v = 5;
        empty.Append(GetEmptyTween(v, 0.1f));
        return empty;
    }

    //设置战斗中标记，需要单独处理
    public void SetBattleLastState(sTweenedItem item)
    {
        // In battle, only the reinforce join and leave state is applied; every other custom kind
        // is ignored.
        switch (item.TweenActionCustomKind)
        {
            case ETweenActionCustomKind.Bat_CallReinforce:
                {
                    BattleActShow.Inst.JoinShowPlay();
                    break;
                }
            case ETweenActionCustomKind.Bat_ClearReinforce:
                {
                    BattleActShow.Inst.LeaveShowPlay();
                    break;
                }
        }
    }

    //设置DOTween中动作的结束状态
    public void SetTweenedItemLastState(sTweenedItem item)
    {
        //战斗状态特殊处理
        if (BattleSys.Inst.IsInBattle)
        {
            // During battle no scene actor is moved or shown; the method stops after the reinforce
            // flags.
            SetBattleLastState(item);
            return;
        }



        //计算目标锁交互式运动的目标
        Transform t = GetIndexTransform(item.RoleKind, item.Sceneindex);
        Transform Target = null;
        if (item.TargetKind != ETweenTargetKind.Invalid)
        {
            Target = GetIndexTransform(item.TargetKind, item.targetindex);
        }
        // Resolves actors and scales coordinates exactly as SetTween does, so the end state
        // matches the target values of the animated version.
        float tempx1 = item.x1;
        float tempy1 = item.y1;
        float tempz1 = item.z1;
        float tempx2 = item.x2;
        float tempy2 = item.y2;
        float tempz2 = item.z2;
        Vector3 pos1 = new Vector3(tempx1 / 1000, tempy1 / 1000, tempz1 / 1000);
        Vector3 pos2 = new Vector3(tempx2 / 1000, tempy2 / 1000, tempz2 / 1000);
        RoleController rc = null;

        switch (item.TweenActionCustomKind)
        {
            case ETweenActionCustomKind.BubbleTalk:
                {
                    if (t != null)
                    {
                        rc = t.gameObject.GetComponent<RoleController>();
                        if (null != rc)
                        {
                            if (rc.gameObject.activeSelf)
                            {
                                // Clears the bubble with null, and only on an active object.
                                rc.BubbleTalk(null);
                            }
                        }
                    }
                    break;
                }
            case ETweenActionCustomKind.Effect:
                {
                    break;
                }
            case ETweenActionCustomKind.Animator:
                {
                    if (t != null)
                    {
                        rc = t.gameObject.GetComponent<RoleController>();
                        if (null != rc)
                        {
                            if (rc.gameObject.activeSelf)
                            {
                                // param[6] == 1 returns the role to act 0 after the animation;
                                // otherwise its pose is left as is.
                                if(item.param[6] == 1)
                                    OnPlayAct(rc, 0);
                            }
                        }
                    }
                    break;
                }
            case ETweenActionCustomKind.CameraLockPlayer:
                {
                    break;
                }
            case ETweenActionCustomKind.CameraUnLock:
                {
                    break;
                }
            case ETweenActionCustomKind.CameraFollowTarget:
                {
                    break;
                }
            case ETweenActionCustomKind.CamearLayerMask:
                {
                    // Undoes CamearLayerMask by restoring the camera's default culling mask.
                    SceneSys.Inst.CameraControl.RestDefaultMask();
                    break;
                }
            case ETweenActionCustomKind.RoleFollowTarget:
                {
                    break;
                }
            case ETweenActionCustomKind.Invisible:
                {
                    //display
                    if (t != null)
                    {
                        // Same flag reading as in SetTween: targetindex 0 hides, any other value
                        // shows.
                        bool visible = item.targetindex == 0 ? false : true;
                        rc = t.GetComponent<RoleController>();
                        if (null != rc)
                        {
                            if (item.RoleKind == ETweenTargetKind.Npc)
                            {
                                NpcDataEx npc = NpcManager.Inst.GetNpc((ushort)rc.appearance.Id);
                                if (npc != null)
                                {
                                    npc.Visible = visible;
                                }
                            }
                            else
                            {
                                rc.SetActive(visible);
                            }
                        }
                        else
                        {
                            t.gameObject.SetActive(visible);
                        }
                    }
                    break;
                }
            case ETweenActionCustomKind.StopEffect:
                {
                    break;
                }
            case ETweenActionCustomKind.Bat_Dialog:
                {
                    break;
                }
            case ETweenActionCustomKind.DOPath:
                {
                    if (t == null)
                    {
                        D.error(string.Format("No Actor kind: {0}, index: {1}", item.RoleKind.ToString(), item.Sceneindex.ToString()));
                        // Unlike the other cases, a missing actor ends the whole method here, so
                        // the basic motion switch below is not reached.
                        return;
                    }

                    rc = t.GetComponent<RoleController>();
                    if (rc != null)
                    {
                        // param[6] == 1 restores walking speed: through ResetMoveSpeed when a
                        // model controller exists, otherwise by setting a fixed speed of 8. The
                        // role is then teleported straight to the path end pos1.
                        if (item.param[6] == 1)
                        {
                            if (rc.modelController != null)
                            {
                                rc.ResetMoveSpeed();
                            }
                            else
                            {
                                rc.moveSpeed = 8;
                            }
                        }
                        rc.TeleportToPosition(pos1, EObjectTeleport.None, uint.MaxValue);
                    }
                    break;
                }
            case ETweenActionCustomKind.Bat_ChangeLayer:
                {
                    if (t != null)
                    {
                        // Reads the layer from param[1], while the animated path used param[0].
                        t.gameObject.layer = item.param[1];
                    }
                    break;
                }
        }

        // A missing actor skips the basic motion end state.
        if (t == null)
        {
            return;
        }
        switch (item.TweenActionKind)
        {
            case ETweenActionKind.DOMove:
                {
                    if (item.RoleKind == ETweenTargetKind.SelfPlayer)
                    {
                        // Restores the gravity that SetTween's DOMove turned off for the own
                        // player.
                        PlayerManager.Inst.Self.isGravity = true;
                    }
                    t.position = pos1;
                    if (item.RoleKind == ETweenTargetKind.Camera)
                    {
                        CameraControl camera = t.GetComponent<CameraControl>();
                        if (null != camera)
                        {
                            //先恢复镜头
                            if (item.param[6] == 1)
                                camera.ResetControl();
                        }
                    }
                    break;
                }
            case ETweenActionKind.DORotate:
                {
                    // A zero-length DORotate with FastBeyond360 applies the final Euler angles in
                    // pos1 without a visible turn.
                    t.DORotate(pos1, 0, RotateMode.FastBeyond360).SetEase(Ease.Linear);
                    if (item.RoleKind == ETweenTargetKind.Camera)
                    {
                        CameraControl camera = t.GetComponent<CameraControl>();
                        if (null != camera)
                        {
                            //先恢复镜头
                            if (item.param[6] == 1)
                                camera.ResetControl();
                        }
                    }
                    break;
                }
            case ETweenActionKind.DOAddInterval:
                {
                    break;
                }
            case ETweenActionKind.DOLookAt:
                {
                    // A zero-length look-at turns the actor toward pos1 straight away.
                    t.DOLookAt(pos1, 0);
                    break;
                }
            case ETweenActionKind.DOShake:
                {
                    // Shake leaves no lasting offset here; the camera is only reset when param[6]
                    // == 1.
                    if (item.RoleKind == ETweenTargetKind.Camera)
                    {
                        CameraControl camera = t.GetComponent<CameraControl>();
                        if (null != camera)
                        {
                            //先恢复镜头
                            if (item.param[6] == 1)
                                camera.ResetControl();
                                
                        }
                    }
                    break;
                }
            case ETweenActionKind.DOLookAtMove:
                {
                    // Places the actor at the move's end point pos1; the look target is not
                    // reapplied.
                    t.position = pos1;
                    if (item.RoleKind == ETweenTargetKind.Camera)
                    {
                        CameraControl camera = t.GetComponent<CameraControl>();
                        if (null != camera)
                        {
                            //先恢复镜头
                            if (item.param[6] == 1)
                                camera.ResetControl();
                        }
                    }
                    break;
                }
            case ETweenActionKind.DOEmpty:
                {
                    break;
                }
        }
    }
    public Ease GetEaseType(int kind)
    {
        // Maps the item's param[7] code to an easing: 0 gives Linear, 1 OutQuad and 2 InCubic. Any
        // other value, such as 5, falls back to Linear.
        switch (kind)
        {
            case 0:
                return Ease.Linear;
            case 1:
                return Ease.OutQuad;
            case 2:
                return Ease.InCubic;
            default:
                return Ease.Linear;
        }
    }
}
