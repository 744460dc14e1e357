using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The joystick's logic. A drag on the joystick moves the local player in the dragged direction,
/// turned by the camera's heading so "up" walks away from the camera; a tap on it walks the player
/// to the tapped ground point. The info corner shows the team the player is in, and its button
/// opens the team page. UI049 reads ShowData when isDirty is raised.
/// </summary>
public class JoystickSys : Singleton<JoystickSys>
{
    private const string SPRITE_LEADER = "Team_Leader";
    private const string SPRITE_MEMBER = "Team_Member";

    private sJoystickShowData mShowData = new sJoystickShowData();
    private bool mDirty;
    private bool mStartDrag;

    public sJoystickShowData ShowData
    {
        get { return mShowData; }
    }

    public bool isDirty
    {
        get { return mDirty; }
    }

    /// <summary>
    /// True from the start of a drag until the pointer is released.
    /// </summary>
    public bool StartDrag
    {
        get { return mStartDrag; }
    }

    public void ResetDirtyFlag()
    {
        mDirty = false;
        mShowData.isInfoSpriteDirty = false;
    }

    /// <summary>
    /// Rebuilds what the joystick shows (when the page shows again).
    /// </summary>
    public void UIReload()
    {
        TeamMemberSys team = Singleton<TeamMemberSys>.Inst;
        bool haveTeam = team.HaveTeam;
        string sprite = team.isLeader ? SPRITE_LEADER : SPRITE_MEMBER;

        mShowData.isJoystickBGVisible = true;
        mShowData.isJoystickVisible = true;
        mShowData.isInviteBtnVisible = haveTeam;
        mShowData.isInfoBGVisible = haveTeam;
        mShowData.isInfoContentVisible = haveTeam;
        mShowData.infoColor = team.isLeader ? GColor.Yellow : GColor.Game_Color_0;
        mShowData.infoContent = haveTeam ? team.TeamMemberNum.ToString() : string.Empty;
        if (mShowData.infoSpriteName != sprite)
        {
            mShowData.infoSpriteName = sprite;
            mShowData.isInfoSpriteDirty = true;
        }
        mDirty = true;
    }

    public void BeginDrag(PointerEventData eventData)
    {
        if (!CanMove())
        {
            return;
        }
        mStartDrag = true;
        // Taking the stick ends any navigation.
        MonoSingleton<PlayerManager>.Inst.Self.StopNavigation();
    }

    /// <summary>
    /// Called every frame while the knob is off centre, with the knob's offset.
    /// </summary>
    public void Drag(Vector2 direction)
    {
        if (!mStartDrag || !CanMove() || direction == Vector2.zero)
        {
            return;
        }
        float yaw = Camera.main != null ? Camera.main.transform.eulerAngles.y : 0f;
        Vector3 world = Quaternion.Euler(0f, yaw, 0f) * new Vector3(direction.x, 0f, direction.y);
        MonoSingleton<PlayerManager>.Inst.Self.MoveToDirection(world);
    }

    public void StopDrag()
    {
        if (!mStartDrag)
        {
            return;
        }
        mStartDrag = false;
        if (MonoSingleton<PlayerManager>.Inst.Self.isAttachToRole && !MonoSingleton<PlayerManager>.Inst.Self.isNavigation)
        {
            MonoSingleton<PlayerManager>.Inst.Self.StopMove();
        }
    }

    /// <summary>
    /// A tap walks the player to the first solid ground under the pointer (the terrain layer: the
    /// floors' and blocks' triggers above it are not ground).
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!CanMove() || Camera.main == null)
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(eventData.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000f, GFunction.GetLayerMask(false, (int)GFunction.eLayer.Terrain)) && !hit.collider.isTrigger)
        {
            MonoSingleton<PlayerManager>.Inst.Self.Move(hit.point.x, hit.point.z, false, false);
        }
    }

    public void InfoClick()
    {
        if (!Singleton<TeamMemberSys>.Inst.HaveTeam)
        {
            return;
        }
        MonoSingleton<UGUIManager>.Inst.OpenUI(EUINum.TeamInformation);
    }

    private bool CanMove()
    {
        return MonoSingleton<SceneSys>.Inst.IsLoadingComplete
            && !MonoSingleton<BattleSys>.Inst.IsInBattle
            && !Singleton<TSM_EventManager>.Inst.InEvent
            && MonoSingleton<PlayerManager>.Inst.Self.isAttachToRole;
    }
}
