/*
 * Holds fixed settings for the tutorial battle scene and places the player and camera for it.
 * isNewHand stays true until the player's HUIHEB flag is set, and isEnterNewHandScene requires
 * both scene 999 and that state. EnterScene assumes the player and camera control exist. It
 * disables gravity and camera follow, puts both at fixed spots, plays the lie-down animation, and
 * registers the end-of-battle event before opening the tutorial desk UI.
 */
using UnityEngine;

/// <summary>
/// NewHandBattle
/// </summary>
public static class NewHandBattle
{
    public const int TrigEventID = 20026;
    public const ushort NewHandBattleSceneID = 999;
    public const bool isGravity = false;
    public static EPlayAniType defaultAction = EPlayAniType.LieDown;
    public static readonly Vector3 BornPosition = new Vector3(76.938f, 11.0f, 69.25f);
    public static readonly Vector3 BornRotation = new Vector3(0, 30, 0);
    public static readonly Vector3 CamPosition = new Vector3(74.09f, 0.93f, 68.69f);

    public static bool isNewHand
    {
        get
        {

            return !Singleton<GPlayerData>.Inst.CheckFlagAy((ushort)ENEWHAND.HUIHEB);
        }
    }


    /// <summary>
    /// isEnterNewHandScene:验证是否是新手训练场且未完成新手训练
    /// </summary>
    /// <returns>The enter new hand scene.</returns>
    /// <param name="SceneID">场景ID.</param>
    public static bool isEnterNewHandScene(ushort SceneID)
    {
        // Both checks must pass; any other scene ID returns false without reading the player's
        // flags.
        if (SceneID != NewHandBattleSceneID) { return false; }
        if (!isNewHand) { return false; }
        return true;
    }

    /// <summary>
    /// EnterScene:进入场景前设置初始化角色演员参数
    /// </summary>
    public static void EnterScene()
    {
        MonoSingleton<PlayerManager>.Inst.Self.isGravity = false;
        MonoSingleton<SceneSys>.Inst.CameraControl.AutoFollowTarget = false;
        MonoSingleton<SceneSys>.Inst.CameraControl.gameObject.transform.position = CamPosition;
        MonoSingleton<PlayerManager>.Inst.Self.gameObject.transform.position = BornPosition;
        // Rotation is given as Euler angles, here 30 degrees of yaw.
        MonoSingleton<PlayerManager>.Inst.Self.Rotation = BornRotation;
        MonoSingleton<PlayerManager>.Inst.Self.PlayAnimator(defaultAction);

        //初始化新手训练场结束战斗事件
        Singleton<TSM_EventManager>.Inst.EventIDTrigEvent(MonoSingleton<PlayerManager>.Inst.Self.gameObject, TrigEventID, (int)EventState.HasActDone, 0, 0);

        //打开新手桌面UI，执行其他事件前执行
        MonoSingleton<UGUIManager>.Inst.OpenUI((short)BaseUIGuide.UI_NEWHANDDESK);
    }
}
