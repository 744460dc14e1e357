/*
 * Base component for a character object, whose data almost all lives in the Appearance reference.
 * Each property forwards to that reference or returns a fixed fallback when it is null. Subclasses
 * react to changes through OnSpeedChanged and OnAppearanceChanged and can extend status handling,
 * which here only keeps a set of status IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

//角色对象基类  
public class BaseRoleController : MonoBehaviourEx
{
    //运行信息
    public bool isPlayer;
    public EObject kind;
    public Appearance appearance; //模型数据结构
    public bool showApproach; //是否显示趋近标记
    public HashSet<ushort> status = new HashSet<ushort>(); //角色的状态集合

    //运行信息
    public uint roleId { get { return appearance != null ? appearance.Id : 0; } } //角色对象id
    public ushort npcId { get { return appearance != null ? appearance.npcId : (ushort)0; } } //NPC的表id
    public string name { get { return appearance != null ? appearance.name : string.Empty; } } //角色名
    /// <summary>
    /// With no appearance, gender reads as CG_Girl.
    /// </summary>
    public EGender gender { get { return appearance != null ? appearance.gender : EGender.CG_Girl; } } 
    public ECareer career { get { return appearance != null ? appearance.career : ECareer.None; } }  
    public byte force { get { return appearance != null ? appearance.force : (byte)0; } set { if (appearance != null) appearance.force = value; } }
    public ushort level { get { return appearance != null ? appearance.level : (ushort)0; } }

    //速度
    public float moveSpeed
    {
        // Falls back to 8 when there is no appearance, and the setter then does nothing. Otherwise
        // the setter stores the value before calling OnSpeedChanged.
        get { return appearance != null ? appearance.moveSpeed : 8f; }
        set { if (appearance != null) { appearance.moveSpeed = value; OnSpeedChanged(); } }
    }

    //装備強化等級
    public byte enhanceLevel { get { return appearance != null ? appearance.enhanceLevel : (byte)0; } set { if (appearance != null) { appearance.enhanceLevel = value; OnAppearanceChanged(); } } }

    public EWeapon weaponKind { get { return appearance != null ? appearance.weapon : EWeapon.None; } } //武器种类
    public float radius { get { return appearance != null ? appearance.radius : 0f; }  } //战斗半径，除以2得半径
    public float height { get { return appearance != null ? appearance.height : 0f; } } //战斗高
    protected virtual void OnSpeedChanged() { } //速度发生变化时被调用
    protected virtual void OnAppearanceChanged() { } //换模型时被调用

    /// <summary>
    /// The base ignores ownerRoleId and updateLook and only records the ID; adding an ID that is
    /// already present changes nothing.
    /// </summary>
    public virtual void AddStatus(ushort statusId, uint ownerRoleId = 0, bool updateLook = true) //添加状态
    {
        if (!status.Contains(statusId))
        {
            status.Add(statusId);
        }
    }

    /// <summary>
    /// Removing an absent ID is a no-op.
    /// </summary>
    public virtual void RemoveStatus(ushort statusId) //移除状态
    {
        if (status.Contains(statusId))
        {
            status.Remove(statusId);
        }
    }

    public virtual void RemoveAllStatus() //移除所有状态
    {
        status.Clear();
    }
}
