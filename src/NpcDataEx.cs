/*
 * Holds one scene NPC's data together with an optional spawned RoleController. Name, HP, position
 * and visibility are forwarded to the controller when it exists and otherwise kept locally. State
 * changes pass through SetState, which records the previous state, may request a model from
 * NpcManager.CreateRole, and runs the matching DoUpdate handler. AttachToRole takes a created role
 * and configures its scale, trigger, HUD and animation. isLoadingModel blocks repeated model
 * requests until BuildRoleControlComplete or ClearModel resets it. CheckSeeFlag decides from
 * player flags whether and where the NPC shows, and Clear returns the model and resets runtime
 * values.
 */
using System;
using System.Collections;
using UnityEngine;
using MyIails;

public class NpcDataEx
{
	private string mName;

	/// <summary>
	/// Current scene HP shown on the HUD as a share of mSceneMaxHp.
	/// </summary>
	private uint mSceneHp;

	private uint mSceneMaxHp;

	private sSceneNpc mSceneData;

	private sClientGrow mGrowData;

	private sNpcBasic mBasicData;

	private ENpcState mState;

	/// <summary>
	/// Previous state, written only by SetState; DoIdleState uses it to announce a boss only on
	/// return from Reborn or Disappear.
	/// </summary>
	private ENpcState mLastState;

	/// <summary>
	/// Fallback position used while no controller exists; GetPosition prefers the controller's
	/// position.
	/// </summary>
	private Vector3 mPosition;

	private bool isUseCollider;

	/// <summary>
	/// Last mission HUD direction given to UpdateMission, kept so BuildRoleControlComplete can
	/// reapply it to a Mission_Npc once the model exists.
	/// </summary>
	private EMissionHUD mCurrenMissionState;

	/// <summary>
	/// True from a model request until BuildRoleControlComplete or ClearModel; stops
	/// BuildRoleControl from requesting twice.
	/// </summary>
	private bool isLoadingModel;

	private RoleController mRolecontrol;

	private TSMTrigger mEventTrigger;

	private GameObject mChaseTarget;

	/// <summary>
	/// Last target position sent to MoveToPosition; a new move is issued only when the target has
	/// moved, and it resets to zero on arrival.
	/// </summary>
	private Vector3 mLastTargetPosition;

	public string Name
	{
		get
		{
			return this.mName;
		}
		set
		{
			this.SetName(value);
		}
	}

	public uint SceneHp
	{
		get
		{
			return this.mSceneHp;
		}
		set
		{
			this.SetSceneHp(value);
		}
	}

	public uint SceneMaxHp
	{
		get
		{
			return this.mSceneMaxHp;
		}
		set
		{
			this.mSceneMaxHp = value;
		}
	}

	public sSceneNpc SceneData
	{
		get
		{
			return this.mSceneData;
		}
	}

	public sClientGrow GrowData
	{
		get
		{
			return this.mGrowData;
		}
	}

	public sNpcBasic BasicData
	{
		get
		{
			return this.mBasicData;
		}
	}

	public ENpcState State
	{
		get
		{
			return this.mState;
		}
		set
		{
			this.SetState(value);
		}
	}

	public bool Visible
	{
		get
		{
			return this.GetVisible();
		}
		set
		{
			this.SetVisible(value);
		}
	}

	public Vector3 Position
	{
		get
		{
			return this.GetPosition();
		}
		set
		{
			this.SetPosition(value);
		}
	}

	public EMissionHUD Direction
	{
		get
		{
			if (this.mRolecontrol == null)
			{
				return EMissionHUD.None;
			}
			return this.mRolecontrol.hudController.Direction;
		}
	}

	public GameObject gameObject
	{
		get
		{
			if (this.mRolecontrol == null)
			{
				return null;
			}
			return this.mRolecontrol.gameObject;
		}
	}

	public RoleController Rolecontrol
	{
		get
		{
			return this.mRolecontrol;
		}
	}

	/// <summary>
	/// Builds the NPC from grow data alone. InitPos is in thousandths, so InitPos.X 12500 becomes
	/// 12.5, and Y becomes the world Z. Grow data with NpcID 0 gets ScalePercent 100, so
	/// AttachToRole scales it by 1.0.
	/// </summary>
	public NpcDataEx(UInt16 index)
	{
		this.mSceneHp = 0u;
		this.mSceneMaxHp = 0u;
		this.mGrowData = Singleton<GData>.Inst.GetNpcGrowData(index);
		this.mBasicData = Singleton<GData>.Inst.GetNpcBasicData(this.mGrowData.NpcID);
		this.mName = GText.Get(this.mGrowData.NpcNameID, new string[0]);
		this.mSceneData = new sSceneNpc(false);
		this.mSceneData.Index = index;
		this.mSceneData.ID = this.mGrowData.NpcID;
		this.mSceneData.State = ENpcState.Idle;
		this.mSceneData.X = (float)this.mGrowData.InitPos.X / 1000f;
		this.mSceneData.Y = (float)this.mGrowData.InitPos.Y / 1000f;
		this.mPosition = new Vector3(this.mSceneData.X, 0f, this.mSceneData.Y);
		if (this.mGrowData.NpcID == 0)
		{
			this.mGrowData.ScalePercent = 100;
		}
		this.mCurrenMissionState = EMissionHUD.Empty;
		this.isLoadingModel = false;
	}

	/// <summary>
	/// Takes index, ID, position and state from received scene data; X and Y are used as world
	/// units without scaling.
	/// </summary>
	public NpcDataEx(ref sSceneNpc sceneData)
	{
		this.mSceneHp = 0u;
		this.mSceneMaxHp = 0u;
		this.mSceneData = sceneData;
		this.mGrowData = Singleton<GData>.Inst.GetNpcGrowData(sceneData.Index);
		this.mBasicData = Singleton<GData>.Inst.GetNpcBasicData(sceneData.ID);
		this.mName = GText.Get(this.mGrowData.NpcNameID, new string[0]);
		this.mPosition = new Vector3(sceneData.X, 0f, sceneData.Y);
		this.mState = sceneData.State;
		if (this.mGrowData.NpcID == 0)
		{
			this.mGrowData.ScalePercent = 100;
		}
		this.mCurrenMissionState = EMissionHUD.Empty;
		this.isLoadingModel = false;
	}

	private void SetName(string name)
	{
		this.mName = name;
		this.SetRolecontrolName(name);
	}

	private void SetRolecontrolName(string name)
	{
		if (this.mRolecontrol == null)
		{
			return;
		}
		this.mRolecontrol.Name = name;
	}

	private void SetSceneHp(uint hp)
	{
		this.mSceneHp = hp;
		this.SetRolecontrolSceneHp(hp);
	}

	/// <summary>
	/// Percent is hp / max, so 300 of 1200 gives 0.25; a max of 0 gives 0.
	/// </summary>
	private void SetRolecontrolSceneHp(uint hp)
	{
		if (this.mRolecontrol == null)
		{
			return;
		}
		float extraPercent = 0f;
		if (this.mSceneMaxHp != 0u)
		{
			extraPercent = (float)this.mSceneHp / (float)this.mSceneMaxHp;
		}
		this.mRolecontrol.hudController.ChangeSceneHp(extraPercent, true);
	}

	private void SetState(ENpcState state)
	{
		// The previous state is saved before the change so the handlers can see the transition. A
		// model is requested here only outside release mode; in release mode DoIdleState requests
		// it.
		this.mLastState = this.mState;
		this.mState = state;
		if (!MonoSingleton<NpcManager>.Inst.isReleaseModel && this.mRolecontrol == null)
		{
			this.BuildRoleControl();
		}
		this.DoUpdate();
	}

	/// <summary>
	/// With no controller, release mode requests a model and returns; the rest runs on a later call
	/// once a controller exists.
	/// </summary>
	private void DoIdleState()
	{
		if (this.mRolecontrol == null)
		{
			if (MonoSingleton<NpcManager>.Inst.isReleaseModel)
			{
				this.BuildRoleControl();
			}
			return;
		}
		this.mRolecontrol.SetActive(true);
		if (this.mLastState == ENpcState.Reborn || this.mLastState == ENpcState.Disappear)
		{
			if (this.mGrowData.NpcMode == ENpcMode.AreaBoss_Npc || this.mGrowData.NpcMode == ENpcMode.PhantomBoss_Npc)
			{
				string text = GText.Get(this.mGrowData.SpeakContentID, new string[0]);
				if (!string.IsNullOrEmpty(text))
				{
					if (GFunction.BroadcastBossAppear())
					{
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.Broadcast, text, 0);
					}
					sChatRoomInfo sChatRoomInfo = new sChatRoomInfo(true);
					sChatRoomInfo.channel = 6;
					sChatRoomInfo.chatMSG = text;
					sChatRoomInfo.kind = 1;
					Singleton<ChatRoomSys>.Inst.SetChatRoomData(sChatRoomInfo);
				}
			}
		}
		MonoSingleton<NpcManager>.Inst.SetMapNpcActive(this, true);
	}

	/// <summary>
	/// In release mode the model goes back to RoleFactory; otherwise it is only hidden and its map
	/// marker turned off.
	/// </summary>
	private void DoDisappearState()
	{
		if (this.mRolecontrol == null)
		{
			return;
		}
		if (MonoSingleton<NpcManager>.Inst.isReleaseModel)
		{
			this.ClearModel();
		}
		else
		{
			this.mRolecontrol.SetActive(false);
			MonoSingleton<NpcManager>.Inst.SetMapNpcActive(this, false);
		}
	}

	private void ClearModel()
	{
		// Cleared before the null check so a later BuildRoleControl can request a model even when
		// none was attached.
		this.isLoadingModel = false;
		if (this.mRolecontrol == null)
		{
			return;
		}
		this.mRolecontrol.StopMove();
		MonoSingleton<RoleFactory>.Inst.Return(this.mRolecontrol);
		this.mRolecontrol = null;
	}

	/// <summary>
	/// Sets mState directly, so no handler runs and mLastState is unchanged; with a controller,
	/// Battle immediately falls back to Idle.
	/// </summary>
	private void DoBattleState()
	{
		if (this.mRolecontrol == null)
		{
			this.mState = ENpcState.Disappear;
			return;
		}
		this.mState = ENpcState.Idle;
	}

	/// <summary>
	/// Within 1.5 units the chase ends. With a SimpleBattleID, a battle request is sent only when
	/// chasing the player's own object, then SetState(Battle) resolves to Idle through
	/// DoBattleState. Beyond 1.5, a move is issued only if the target moved. An active event ends
	/// the chase in Idle, and no controller means Disappear.
	/// </summary>
	private void DoChaseState()
	{
		if (this.mRolecontrol == null)
		{
			this.SetState(ENpcState.Disappear);
			return;
		}
		if (Singleton<TSM_EventManager>.Inst.InEvent)
		{
			this.SetState(ENpcState.Idle);
			return;
		}
		if (this.mChaseTarget == null)
		{
			return;
		}
		if ((double)Vector3.Distance(this.Position, this.mChaseTarget.transform.position) > 1.5)
		{
			if (this.mLastTargetPosition != this.mChaseTarget.transform.position)
			{
				this.mLastTargetPosition = this.mChaseTarget.transform.position;
				this.mRolecontrol.MoveToPosition(this.mLastTargetPosition, true, false);
			}
		}
		else
		{
			this.mLastTargetPosition = Vector3.zero;
			if (this.mGrowData.SimpleBattleID > 0)
			{
				if (this.mChaseTarget == MonoSingleton<PlayerManager>.Inst.Self.gameObject)
				{
					this.EnterSimpleBattle();
				}
				this.SetState(ENpcState.Battle);
			}
			else
			{
				this.SetState(ENpcState.Idle);
			}
		}
	}

	private void DoRebornState()
	{
		if (this.mRolecontrol == null)
		{
			return;
		}
		this.mRolecontrol.SetActive(false);
		MonoSingleton<NpcManager>.Inst.SetMapNpcActive(this, false);
	}

	/// <summary>
	/// Only Reborn and Disappear count as hidden; Chase and Battle count as visible.
	/// </summary>
	public bool GetVisible()
	{
		return this.mState != ENpcState.Reborn && this.mState != ENpcState.Disappear;
	}

	public void SetVisible(bool active)
	{
		this.SetRoleControlVisible(active);
	}

	/// <summary>
	/// Always goes through SetState, so setting true while already Idle reruns DoIdleState with
	/// mLastState Idle, which skips the boss announcement.
	/// </summary>
	private void SetRoleControlVisible(bool active)
	{
		if (active)
		{
			this.SetState(ENpcState.Idle);
		}
		else
		{
			this.SetState(ENpcState.Disappear);
		}
	}

	private Vector3 GetPosition()
	{
		if (this.mRolecontrol != null)
		{
			return this.mRolecontrol.position;
		}
		return this.mPosition;
	}

	private void SetPosition(Vector3 pos)
	{
		this.mPosition = pos;
		this.SetRolecontrolPosition(pos);
	}

	private void SetRolecontrolPosition(Vector3 pos)
	{
		if (this.mRolecontrol == null)
		{
			return;
		}
		// The Position setter teleports, whereas Move walks.
		this.mRolecontrol.TeleportToPosition(pos, EObjectTeleport.None, uint.MaxValue);
	}

	/// <summary>
	/// Scales by ScalePercent / 100, so 150 becomes 1.5. A WorldBoss_Npc always gets a trigger for
	/// event 0 with this NPC attached; other NPCs keep a trigger only when AddTrigger returns true.
	/// mRolecontrol must be set before BuildRoleControlComplete runs, and a Statue_Npc then asks
	/// the server for its appearance.
	/// </summary>
	public void AttachToRole(NpcGetter getter)
	{
		this.mRolecontrol = getter.Role;
		float num = (float)this.GrowData.ScalePercent / 100f;
		this.mRolecontrol.transform.localScale = new Vector3(num, num, num);
		this.mRolecontrol.gameObject.name = this.mName;
		this.mRolecontrol.gameObject.layer = 9;
		this.mRolecontrol.UpdateVisibleNotify();
		this.mEventTrigger = null;
		if (this.GrowData.NpcMode == ENpcMode.WorldBoss_Npc)
		{
			TSMTrigger.AddTrigger(this.mRolecontrol.gameObject, 0, out this.mEventTrigger, this, TSMTriggerType.tr_None);
			this.mEventTrigger.triggerKind = 1;
			this.mEventTrigger.index = this.SceneData.Index;
		}
		else if (TSMTrigger.AddTrigger(this.mRolecontrol.gameObject, (int)this.GrowData.EventID, out this.mEventTrigger, null, TSMTriggerType.tr_None))
		{
			this.mEventTrigger.triggerKind = 1;
			this.mEventTrigger.index = this.SceneData.Index;
		}
		this.BuildRoleControlComplete();
		this.PlayAnimator((int)this.GrowData.IdlePlay);
		if (this.GrowData.NpcMode == ENpcMode.Statue_Npc)
		{
			this.AskForAppearance();
		}
	}

	private void AskForAppearance()
	{
		// The index must be pushed before SendMsg so it travels with that message.
		TPacket.PushWord(this.mSceneData.Index);
		GSocket.SendMsg(2, 33, true, null);
	}

	/// <summary>
	/// Returns while a request is pending. A WorldBoss_Npc resets its position from SceneData
	/// first, and the facing is FaceDirection degrees around Y.
	/// </summary>
	private void BuildRoleControl()
	{
		if (this.isLoadingModel)
		{
			return;
		}
		this.isLoadingModel = true;
		if (this.GrowData.NpcMode == ENpcMode.WorldBoss_Npc)
		{
			this.mPosition = new Vector3(this.SceneData.X, 0f, this.SceneData.Y);
		}
		Quaternion idleRot = Quaternion.Euler(new Vector3(0f, (float)this.GrowData.FaceDirection, 0f));
		Appearance appearance = new Appearance((uint)this.mSceneData.Index, this.mBasicData);
		appearance.name = this.mName;
		MonoSingleton<NpcManager>.Inst.CreateRole(appearance, this.mPosition, idleRot, true, this);
	}

	private void BuildRoleControlComplete()
	{
		// Full HUD and collider setup runs only for basic data with NpcID above 0. A collider on
		// the animator object is tagged and linked back to the controller, and height then stops
		// sharing the main collider. A Mission_Npc gets the stored mission state instead of a mode
		// texture.
		if (this.mBasicData.NpcID > 0)
		{
			Collider collider = null;
			bool shareMainCollider = true;
			if (this.mRolecontrol.modelController.animator != null)
			{
				collider = this.mRolecontrol.modelController.animator.gameObject.GetComponent<Collider>();
				shareMainCollider = (collider == null);
				if (collider != null)
				{
					collider.tag = "TR_COLLIDER";
					RefOfRolecontroller refOfRolecontroller = CommonTool.AddMissingComponent<RefOfRolecontroller>(collider.gameObject);
					refOfRolecontroller.SetHolder(this.mRolecontrol, this.mRolecontrol.GetComponent<ColliderEventTrigger>());
				}
			}
			this.mRolecontrol.SetHeight(this.mRolecontrol.appearance.height, shareMainCollider);
			this.mRolecontrol.SetRadius(this.mRolecontrol.appearance.radius);
			if (this.mGrowData.NpcMode == ENpcMode.WorldBoss_Npc)
			{
				this.mRolecontrol.hudController.ShowHP = true;
				this.SetSceneHp(this.mSceneHp);
			}
			if (this.mGrowData.NpcTitleID > 0u)
			{
				this.mRolecontrol.hudController.UpdateTitleSprite("Appe_001");
				this.mRolecontrol.hudController.UpdateTitleText(GText.Get(this.mGrowData.NpcTitleID, new string[0]), true);
			}
			if (this.mGrowData.NpcMode != ENpcMode.Mission_Npc)
			{
				this.mRolecontrol.hudController.UpdateNpcModeTexture(this.mGrowData.NpcMode, true, false);
			}
			else
			{
				this.UpdateMission(true, false, this.mCurrenMissionState);
			}
			Color npcModeNameColor = GFunction.GetNpcModeNameColor(this.mGrowData.NpcMode);
			this.mRolecontrol.hudController.UpdateNameColor(npcModeNameColor);
			this.mRolecontrol.SetActive(this.Visible);
		}
		this.isUseCollider = false;
		// This collider check runs for every NPC, including those with NpcID 0.
		if (this.mRolecontrol.modelController.animator != null)
		{
			Collider component = this.mRolecontrol.modelController.animator.gameObject.GetComponent<Collider>();
			if (component != null)
			{
				this.isUseCollider = true;
				this.mRolecontrol.ResetUseCollider(this.isUseCollider);
			}
		}
		if (this.mGrowData.NpcMode == ENpcMode.AreaBoss_Npc || this.mGrowData.NpcMode == ENpcMode.PhantomBoss_Npc)
		{
			if (this.Visible)
			{
				string text = GText.Get(this.mGrowData.SpeakContentID, new string[0]);
				if (!string.IsNullOrEmpty(text))
				{
					if (GFunction.BroadcastBossAppear())
					{
						Singleton<GMessage>.Inst.ShowMessage(EMessageType.Broadcast, text, 0);
					}
					sChatRoomInfo sChatRoomInfo = new sChatRoomInfo(true);
					sChatRoomInfo.channel = 6;
					sChatRoomInfo.chatMSG = text;
					sChatRoomInfo.kind = 1;
					Singleton<ChatRoomSys>.Inst.SetChatRoomData(sChatRoomInfo);
				}
			}
		}
		// Ends the pending model request begun in BuildRoleControl.
		this.isLoadingModel = false;
	}

	private void EnterSimpleBattle()
	{
		// While BattleSys already has a request out, this one is only logged and dropped.
		if (MonoSingleton<BattleSys>.Inst.isSendSimpleBattle)
		{
			D.log("isSendSimpleBattle", new object[0]);
			return;
		}
		TPacket.PushWord(this.mSceneData.Index);
		GSocket.SendMsg(2, 21, true, null);
		Singleton<NotifyManager>.Inst.Notify(ESimpleBattleNotify.Npc);
	}

	/// <summary>
	/// The first see-flag entry (one with any flag set) whose flags all hold decides: with a
	/// position (in thousandths, like InitPos) the NPC is shown there (Enable), without one
	/// (Int32.MaxValue) it is hidden (Disable). None when no entry holds.
	/// </summary>
	public ESeeFlagStatus CheckSeeFlag(out Vector2 pos)
	{
		// pos starts as the fallback x and z, so callers get a position even on None or Disable.
		pos = new Vector2(this.mPosition.x, this.mPosition.z);
		if (this.mGrowData.SeeFlagAy == null)
		{
			return ESeeFlagStatus.None;
		}
		sDynamicFlag[] dynAy = Singleton<GPlayerData>.Inst.GetDynFlagAy();
		for (int i = 0; i < this.mGrowData.SeeFlagAy.Length; i++)
		{
			sSeeFlag seeflag = this.mGrowData.SeeFlagAy[i];
			// An entry with all four IDs zero is skipped instead of matching trivially.
			if (seeflag.FlagID == 0 && seeflag.NoFlagID == 0 && seeflag.DynFlagID == 0 && seeflag.NoDynFlagID == 0)
			{
				continue;
			}
			// All four checks must pass: FlagID set, NoFlagID unset, DynFlagID present within
			// range, and NoDynFlagID absent.
			if (!this.CompareFlag(ref seeflag, true) || !this.CompareFlag(ref seeflag, false) ||
				!this.CompareDynFlag(ref seeflag, dynAy, true) || !this.CompareDynFlag(ref seeflag, dynAy, false))
			{
				continue;
			}
			if (seeflag.SeePos.X == Int32.MaxValue || seeflag.SeePos.Y == Int32.MaxValue)
			{
				return ESeeFlagStatus.Disable;
			}
			pos = new Vector2((float)seeflag.SeePos.X / 1000f, (float)seeflag.SeePos.Y / 1000f);
			return ESeeFlagStatus.Enable;
		}
		return ESeeFlagStatus.None;
	}

	private bool CompareFlag(ref sSeeFlag seeflag, bool isExists)
	{
		if (isExists)
		{
			if (seeflag.FlagID == 0)
			{
				return true;
			}
			return Singleton<GPlayerData>.Inst.CheckFlagAy(seeflag.FlagID) == isExists;
		}
		else
		{
			if (seeflag.NoFlagID == 0)
			{
				return true;
			}
			return Singleton<GPlayerData>.Inst.CheckFlagAy(seeflag.NoFlagID) == isExists;
		}
	}

	/// <summary>
	/// With isExists true, the flag must be present with DynRangeA &lt;= Status &lt;= DynRangeB:
	/// range 2..4 passes Status 3 and fails 5 or absence. With isExists false, any occurrence
	/// fails, in range or not, and only absence passes. An ID of 0 always passes.
	/// </summary>
	private bool CompareDynFlag(ref sSeeFlag seeflag, sDynamicFlag[] dynAy, bool isExists)
	{
		bool flag = true;
		UInt16 num = 0;
		if (isExists)
		{
			if (seeflag.DynFlagID == 0)
			{
				return true;
			}
			num = seeflag.DynFlagID;
		}
		else
		{
			if (seeflag.NoDynFlagID == 0)
			{
				return true;
			}
			num = seeflag.NoDynFlagID;
		}
		for (int i = 0; i < dynAy.Length; i++)
		{
			if (num == dynAy[i].ID)
			{
				if ((int)seeflag.DynRangeA > (int)dynAy[i].Status || (int)seeflag.DynRangeB < (int)dynAy[i].Status)
				{
					return false;
				}
				return isExists == flag;
			}
		}
		return !isExists;
	}

	/// <summary>
	/// Updates the fallback position and walks the controller there, unlike the Position setter,
	/// which teleports.
	/// </summary>
	public void Move(Vector3 pos)
	{
		this.mPosition = pos;
		if (this.mRolecontrol != null)
		{
			this.mRolecontrol.MoveToPosition(pos, true, false);
		}
	}

	public void FaceTo(int angle)
	{
		if (this.mRolecontrol != null)
		{
			this.mRolecontrol.FaceTo((UInt16)angle);
		}
	}

	public void BubbleTalk(string text, int seconds)
	{
		if (this.mRolecontrol != null)
		{
			this.mRolecontrol.BubbleTalk(text, (float)seconds, EBubbleTalkKind.Basic);
		}
	}

	/// <summary>
	/// Values that GFunction.CheckClamp rejects against 0 and 16 are ignored, as is a call with no
	/// controller.
	/// </summary>
	public void PlayAnimator(int value)
	{
		if (this.mRolecontrol == null)
		{
			return;
		}
		if (!GFunction.CheckClamp(value, 0, 16))
		{
			return;
		}
		this.mRolecontrol.modelController.PlayAnimator(GFunction.TransActToPlayAni((EActNumber)value));
	}

	/// <summary>
	/// Returns true whenever the NPC owns the input, even when out of range, and false with no
	/// controller or nothing to trigger. The simple-battle range is the larger of 2.5 and 0.5 plus
	/// the model radius, so radius 3 gives 3.5.
	/// </summary>
	public bool TrigInput()
	{
		if (this.mRolecontrol == null)
		{
			return false;
		}
		if (this.mGrowData.SimpleBattleID > 0)
		{
			if (Singleton<TSM_EventManager>.Inst.isTrigDistance(this.Position, Mathf.Max(2.5f, 0.5f + this.mRolecontrol.ModelRadius)))
			{
				this.EnterSimpleBattle();
			}
			return true;
		}
		if (this.mGrowData.NpcMode == ENpcMode.WorldBoss_Npc)
		{
			WorldBossTrigger worldBossTrigger = this.mEventTrigger as WorldBossTrigger;
			if (worldBossTrigger != null)
			{
				worldBossTrigger.OnEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject);
			}
			return true;
		}
		if (this.mGrowData.EventID > 0)
		{
			if (Singleton<TSM_EventManager>.Inst.isTrigDistance(this.Position, this.mRolecontrol.ModelRadius))
			{
				return Singleton<TSM_EventManager>.Inst.TrigInputEvent(this.mRolecontrol.gameObject);
			}
			return true;
		}
		return false;
	}

	public void UpdateMission(bool updatePosition, bool inTweenShow, EMissionHUD direction)
	{
		// Stored before the controller check so a model built later still gets this state.
		this.mCurrenMissionState = direction;
		if (this.mRolecontrol == null)
		{
			return;
		}
		if (this.mRolecontrol.hudController != null)
		{
			this.mRolecontrol.hudController.UpdateMission(updatePosition, inTweenShow, direction);
		}
		this.UpdateSprite();
	}

	/// <summary>
	/// A mode texture is shown only for non-mission NPCs whose HUD has no mission direction above
	/// None.
	/// </summary>
	private void UpdateSprite()
	{
		if (this.mRolecontrol == null)
		{
			return;
		}
		if (this.mGrowData.NpcMode == ENpcMode.Mission_Npc)
		{
			return;
		}
		if (this.mRolecontrol.hudController == null)
		{
			return;
		}
		if (this.mRolecontrol.hudController.Direction > EMissionHUD.None)
		{
			return;
		}
		this.mRolecontrol.hudController.UpdateNpcModeTexture(this.mGrowData.NpcMode, true, false);
	}

	public void ChaseTaget(GameObject Target)
	{
		// Only states ordered at or before Idle can start a chase.
		if (this.mState > ENpcState.Idle)
		{
			return;
		}
		this.mChaseTarget = Target;
		this.SetState(ENpcState.Chase);
	}

	public void DoUpdate()
	{
		switch (this.mState)
		{
		case ENpcState.Idle:
			this.DoIdleState();
			break;
		case ENpcState.Battle:
			this.DoBattleState();
			break;
		case ENpcState.Chase:
			this.DoChaseState();
			break;
		case ENpcState.Disappear:
			this.DoDisappearState();
			break;
		case ENpcState.Reborn:
			this.DoRebornState();
			break;
		// Any other state does nothing.
		default:
			return;
		}
	}

	public IEnumerator ChangeAppearance(UInt16 warriorID, byte evoLv, string name)
	{
		if (this.mRolecontrol == null)
		{
			yield break;
		}
		sWarriorType war = Singleton<GData>.Inst.GetWarriorData(warriorID);
		// evoLv 1 selects index 0 of the warrior data.
		Appearance appr = new Appearance((uint)this.mSceneData.Index, war, (int)(evoLv - 1));
		appr.name = name;
		appr.guildName = string.Empty;
		appr.guildKind = 0;
		appr.moveSpeed = 8f;
		appr.titleID = (ushort)this.GrowData.NpcTitleID;
		appr.equipLv = 0;
		this.mRolecontrol.UpdateAppearance(appr);
		// Also stops waiting when the controller is cleared mid-update, so the null check below is
		// needed.
		yield return CoroutineUtil.WaitBool(() => this.mRolecontrol == null || this.mRolecontrol.modelController.isUpdateBodyEnd);
		if (this.mRolecontrol == null)
		{
			yield break;
		}
		this.Visible = true;
		this.PlayAnimator((int)this.GrowData.IdlePlay);
		// Shows the NPC, then freezes its idle pose at animator speed 0.
		this.mRolecontrol.modelController.animator.speed = 0f;
		yield break;
	}

	/// <summary>
	/// Returns the model and resets runtime values; static grow and basic data stay.
	/// </summary>
	public void Clear()
	{
		this.mCurrenMissionState = EMissionHUD.Empty;
		this.mEventTrigger = null;
		this.ClearModel();
		this.mName = string.Empty;
		this.mSceneHp = 0u;
		this.mSceneMaxHp = 0u;
		this.mChaseTarget = null;
	}
}
