/*
 * Builds scripted show steps with DOTween by adding entries to a Sequence the caller supplies and
 * returning the result of that Sequence call. Most helpers add a callback that runs when playback
 * reaches it and then drives roles, the camera, effects, UI or battle singletons. The rest add
 * real tweens on a Transform, or plain waits. The order of calls sets the playback order: Append
 * queues a step after everything added so far, Join runs a step alongside the last appended one,
 * and Prepend puts a step at the start. Captured objects are used only when the callback fires,
 * not when the sequence is built.
 */
using UnityEngine;
using DG.Tweening;

public static class TweenPack
    {
        /// <summary>
        /// Only Prepend is treated specially, so Join or any other kind appends the callback. The
        /// null check runs at playback, so a role destroyed before then is skipped.
        /// </summary>
        public static Tween BubbleTalk(Sequence seq, RoleController rc, float duration, uint content, ETweenAddKind addKind = ETweenAddKind.Append)
        {
            // A prepended callback fires at time zero, before steps that were appended earlier.
            if (addKind == ETweenAddKind.Prepend) {
                return seq.PrependCallback(() => {
                    if (rc != null) {
                        rc.BubbleTalk(content, duration, EBubbleTalkKind.Basic);
                    } ;
                });
            } else {
                return seq.AppendCallback(() => {
                    if (rc != null) {
                        rc.BubbleTalk(content, duration, EBubbleTalkKind.Basic);
                    } ;
                });
            }
        }

        /// <summary>
        /// kind 1 plays a model effect at target, and kind 2 plays a scene effect with no parent.
        /// Any other kind plays nothing, though the effect's sounds are still queued when
        /// modelControl is given.
        /// </summary>
        public static Tween Effect(Sequence seq, Transform target, Vector3 pos, byte kind, ushort effectid, float duration, Vector3 eulerAngle, bool isLoop, ModelController modelControl = null)
        {
            return seq.AppendCallback(() => {
                if (kind == 1) {
                    EShowParticle effectokind = EShowParticle.Model;
                    // If target is set but has no RoleController, no effect plays at all. The
                    // unattached play below runs only when target is null.
                    if (target != null) {
                        RoleController rc = target.GetComponent<RoleController>();
                        if (rc != null) {
                            // The handle returned by Play is passed to the role's model controller
                            // instead of being dropped.
                            rc.modelController.SetEventEffect(MonoSingleton<EffectSys>.Inst.Play(effectokind, effectid, target, pos, eulerAngle, 1, duration, isLoop, false, false));
                        }
                    } else {
                        MonoSingleton<EffectSys>.Inst.Play(effectokind, effectid, target, pos, eulerAngle, 1, duration, isLoop, false, false);
                    }
                } else if (kind == 2) {
                    EShowParticle effectokind = EShowParticle.Scene;
                    MonoSingleton<EffectSys>.Inst.Play(effectokind, effectid, null, pos, eulerAngle, 1, duration, isLoop, false, false);
                }

                // This runs for every kind. Each sound listed in the effect data is queued on
                // modelControl with the current battle speed inverse.
                if (modelControl != null) {
                    sShowEffect effect = Singleton<GData>.Inst.GetShowEffectData(effectid);
                    for (int i = 0; i < effect.SoundAy.Length; i++) {
                        modelControl.AddSoundInfo(effect.SoundAy[i], MonoSingleton<BattleActShow>.Inst.BattleSpeedInverse);
                    }
                }
            });
        }

        /// <summary>
        /// There is no null check here, so rc and its modelController must still exist when the
        /// callback fires.
        /// </summary>
        public static Tween StopEffect(Sequence seq, RoleController rc)
        {
            return seq.AppendCallback(() => {
                rc.modelController.StopEffect();
            });
        }

        public static Tween Animation(Sequence seq, RoleController rc, int actindex)
        {
            return seq.AppendCallback(() => {
                // Indices that fail CheckClamp against 0 and 16, or a missing role, are skipped
                // without any error.
                if (rc != null && GFunction.CheckClamp(actindex, 0, 16)) {
                    rc.modelController.PlayAnimator(GFunction.TransActToPlayAni((EActNumber)actindex));
                }
            });
        }

        public static Tween CameraFollow(Sequence seq, CameraControl camControl, bool isLock)
        {
            return seq.AppendCallback(() => {
                camControl.AutoFollowTarget = isLock;
            });
        }

        /// <summary>
        /// Passing a target also switches auto follow on, so one step both locks the camera and
        /// retargets it.
        /// </summary>
        public static Tween CameraFollow(Sequence seq, CameraControl camControl, Transform target)
        {
            return seq.AppendCallback(() => {
                camControl.AutoFollowTarget = true;
                camControl.Target = target;
            });
        }

        public static Tween CameraLayer(Sequence seq, CameraControl camControl, int layer)
        {
            return seq.AppendCallback(() => {
                camControl.SetCameraLayer(layer);
            });
        }

        /// <summary>
        /// The third argument to CameraEffect is always null from this helper.
        /// </summary>
        public static Tween CameraShake(Sequence seq, byte kind, float duration)
        {
            return seq.AppendCallback(() => {
                MonoSingleton<BattleActShow>.Inst.CameraEffect(kind, duration, null);
            });
        }
        
        public static Tween RolecontrollerVisible(Sequence seq, RoleController rc,bool Visible)
        {
            return seq.AppendCallback(() => {
                rc.SetActive(Visible);
            });
        }

        public static Tween NpcVisible(Sequence seq, NpcDataEx npc, bool Visible)
        {
            return seq.AppendCallback(() => {
                npc.Visible = Visible;
            });
        }

        public static Tween TransVisible(Sequence seq, Transform trans, bool Visible)
        {
            return seq.AppendCallback(() => {
                trans.gameObject.SetActive(Visible);
            });
        }
        
        public static Tween CallReinforce(Sequence seq)
        {
            return seq.AppendCallback(() => {
                MonoSingleton<BattleActShow>.Inst.JoinShowPlay();
            });
        }

        public static Tween ClearReinforce(Sequence seq)
        {
            return seq.AppendCallback(() => {
                MonoSingleton<BattleActShow>.Inst.LeaveShowPlay();
            });
        }

        /// <summary>
        /// OpenUI is recorded before the page opens, and the event manager is paused only after
        /// NextPage has been called with the forwarded params.
        /// </summary>
        public static Tween BattleOpenUI(Sequence seq, int openUI, params int[] param)
        {
            return seq.AppendCallback(() => {
                Singleton<BattleEventManager>.Inst.OpenUI = openUI;
                MonoSingleton<UGUIManager>.Inst.NextPage(openUI, param);
                Singleton<BattleEventManager>.Inst.OnPause();
            });
        }

        public static Tween BattleChangeModel(Sequence seq, byte cid, byte wid, ushort npcID, ushort warID)
        {
            return seq.AppendCallback(() => {
                MonoSingleton<BattleSys>.Inst.ChangeModel(cid, wid, npcID, warID);
            });
        }
        
        public static Tween BattlePosEffect(Sequence seq, byte cid, byte wid, EShowParticle particlekind, ushort effectid, float duration, Vector3 pos, Vector3 eulerAngle, ModelController modelController = null)
        {
            return seq.AppendCallback(() => {
                MonoSingleton<BattleSys>.Inst.SetEventLightEffect(cid, wid, particlekind, effectid, duration, pos, eulerAngle, modelController);
            });
        }

        /// <summary>
        /// A speed of -1 keeps the role's current speed. With isPauseTweenShow set, the show is
        /// paused before the move starts.
        /// </summary>
        public static Tween PathMove(Sequence seq, RoleController rc, Vector3 pos, float speed,bool isPauseTweenShow)
        {
            return seq.AppendCallback(() => {
                if (isPauseTweenShow)
                {
                    Singleton<TSM_EventManager>.Inst.PauseTweenShow();
                }
                if (speed != -1) 
                {
                    rc.Speed = speed;
                }
                // The completion handler resumes the show whether or not isEnd reports arrival, so
                // a paused show is always resumed once this callback runs.
                rc.MoveToTarget(MonoSingleton<SceneSys>.Inst.SceneID, pos, 0.05f, (bool isEnd) => {
                    if (isPauseTweenShow)
                    {
                        Singleton<TSM_EventManager>.Inst.ResunmTweenShow();
                    }
                });
            });
        }

        /// <summary>
        /// UI 65 is opened with no params and put on the requested layer before the fade
        /// notification is sent.
        /// </summary>
        public static Tween ScreenFade(Sequence seq, sFade fade, EUILayer layer = EUILayer.Layer_10)
        {
            return seq.AppendCallback(() => {
                MonoSingleton<UGUIManager>.Inst.OpenUI(65, new int[] { });
                MonoSingleton<UGUIManager>.Inst.SetUILayer(65, layer);
				Singleton<NotifyManager>.Inst.Notify(fade);
            });
        }

        /// <summary>
        /// Any kind other than Append, including Prepend, joins the move with the previous step
        /// instead of prepending it.
        /// </summary>
        public static Tween DoLocalMove(Sequence seq, Transform trans, Vector3 pos, float duration, Ease easeType, ETweenAddKind kind = ETweenAddKind.Append)
        {
            if (kind == ETweenAddKind.Append) {
                return seq.Append(trans.DOLocalMove(pos, duration).SetEase(easeType));
            } else {
                return seq.Join(trans.DOLocalMove(pos, duration).SetEase(easeType));
            }
        }

        public static Tween DoMove(Sequence seq, Transform trans, Vector3 pos, float duration, Ease easeType, ETweenAddKind kind = ETweenAddKind.Append)
        {
            if (kind == ETweenAddKind.Append) {
                return seq.Append(trans.DOMove(pos, duration).SetEase(easeType));
            } else {
                return seq.Join(trans.DOMove(pos, duration).SetEase(easeType));
            }
        }

        /// <summary>
        /// This has the same Append or Join split as DoLocalMove. The rotation is given in world
        /// euler angles.
        /// </summary>
        public static Tween DoRotate(Sequence seq, Transform trans, Vector3 eulerAngle, float duration, Ease easeType = Ease.Linear, ETweenAddKind kind = ETweenAddKind.Append)
        {
            if (kind == ETweenAddKind.Append) {
                return seq.Append(trans.DORotate(eulerAngle, duration).SetEase(easeType));
            } else {
                return seq.Join(trans.DORotate(eulerAngle, duration).SetEase(easeType));
            }
        }

        /// <summary>
        /// Here only Prepend is special, and every other kind appends. For example, appending 0.5
        /// after a 1 second step makes the next appended step start at 1.5 seconds.
        /// </summary>
        public static Tween DoAddInternal(Sequence seq, float duration, ETweenAddKind addKind = ETweenAddKind.Append)
        {
            if (addKind == ETweenAddKind.Prepend) {
                return seq.PrependInterval(duration);
            } else {
                return seq.AppendInterval(duration);
            }
        }

        /// <summary>
        /// No up vector is given (null). Any kind other than Append joins.
        /// </summary>
        public static Tween DoLookAt(Sequence seq, Transform trans, Vector3 pos, float duration, ETweenAddKind kind = ETweenAddKind.Append)
        {
            if (kind == ETweenAddKind.Append) {
                return seq.Append(trans.DOLookAt(pos, duration, AxisConstraint.None, null));
            } else {
                return seq.Join(trans.DOLookAt(pos, duration, AxisConstraint.None, null));
            }
        }

        public static Tween DoShake(Sequence seq, Transform trans, float duration, Vector3 strength, int vibrato, int randomness, Ease easeType = Ease.Linear, ETweenAddKind kind = ETweenAddKind.Append)
        {
            if (kind == ETweenAddKind.Append) {
                // The int randomness is passed to DOShakePosition's float parameter. Snapping is
                // off.
                return seq.Append(trans.DOShakePosition(duration, strength, vibrato, randomness, false).SetEase(easeType));
            } else {
                return seq.Join(trans.DOShakePosition(duration, strength, vibrato, randomness, false).SetEase(easeType));
            }
        }

        /// <summary>
        /// The move uses the given ease, and during it the transform keeps turning toward target.
        /// </summary>
        public static Tween DoLookAtMove(Sequence seq, Transform trans, Transform target, Vector3 pos, float duration, Ease easeType = Ease.Linear, ETweenAddKind kind = ETweenAddKind.Append)
        {
            if (kind == ETweenAddKind.Append) {
                // On every update of the move, a zero-duration DOLookAt aims the transform at
                // target's current position, so it tracks a moving target. If target is destroyed,
                // the move goes on without turning.
                return seq.Append(trans.DOMove(pos, duration).SetEase(easeType).OnUpdate(() => {
                    if (target) {
                        trans.DOLookAt(target.position, 0f, AxisConstraint.None, null);
                    };
                }));
            } else {
                return seq.Join(trans.DOMove(pos, duration).SetEase(easeType).OnUpdate(() => {
                    if (target) {
                        trans.DOLookAt(target.position, 0f, AxisConstraint.None, null);
                    };
                }));
            }
        }
        /// <summary>
        /// Tweens a captured local copy of EmptyValue down to 0. Nothing reads the value outside
        /// this method, so the net effect is an appended wait of duration seconds.
        /// </summary>
        public static Tween DoCountingTime(Sequence seq, float duration, float EmptyValue) {
            return  seq.Append(DG.Tweening.DOTween.To(() => EmptyValue, x => EmptyValue = x, 0, duration));   //从EmptyValue->0，用时duration的计时器
        }
    }
