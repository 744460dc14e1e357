/*
 * Passenger is a component added to a role model that makes it follow another role each frame. It
 * copies the target's speed, teleports when more than 8 units away, walks toward the target beyond
 * 2 units, and otherwise steps partway toward it while the target moves. PassengerManager either
 * builds passenger models asynchronously through its getter or wraps an existing RoleController.
 * In both cases it adds the Passenger component, lists it, copies the train's speed and lets the
 * train take it. The list backs bulk hide, show and clear, and ReturnPassengers clears a passenger
 * whether or not it is listed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MyIails;
using ResourceManagement;public class Passenger : MonoBehaviourEx, IPassenger
{
    /// <summary>
    /// Index of the passenger's source. It is -1 when none was given, which makes
    /// GetCheckEnemyRoleController answer with this passenger's own role.
    /// </summary>
    private int mIndex;
    private Vector3 mTargetPosition;
    private EPassengerType mType;
    private RoleController mRolecontrol;
    private RoleController mTargetRolecontrol;
    private RoleController mMainRolecontrol;
    public float Size
    {
        // Reads the role's radius, so a role must have been set through SetPassenger.
        get { return mRolecontrol.radius; }
    }

    public RoleController RoleController
    {
        get
        {
            return mRolecontrol;
        }
    }

    public RoleController TargetRoleCtrl
    {
        get
        {
            return mTargetRolecontrol;
        }
        set
        {
            mTargetRolecontrol = value;
        }
    }

    public RoleController MainRoleCtrl
    {
        get
        {
            return mMainRolecontrol;
        }
        set
        {
            // Setting the main role refreshes the name on this passenger's HUD; a missing role or
            // HUD is only logged.
            mMainRolecontrol = value;
            if (mRolecontrol == null)
            {
                D.log("Passenger.mRolecontrol = null");
                return;
            }
            if (mRolecontrol.hudController == null)
            {
                D.log(mRolecontrol.Name + "_Hud = null");
                return;
            }
            mRolecontrol.hudController.UpdateName(false);
        }
    }

    public bool Hide
    {
        get
        {
            return mHide;
        }
        set
        {
            mHide = value;
        }
    }

    public void SetPassenger(EPassengerType type, RoleController roleControl, int index = -1)
    {
        mRolecontrol = roleControl;
        mIndex = index;
        mType = type;
    }

    public void UpdatePassenger(Appearance appr)
    {
        mRolecontrol.UpdateAppearance(appr);
    }

    public Vector3 Position
    {
        get { return mRolecontrol.position; }
    }

    public bool Active
    {
        get
        {
            // Without a role the passenger reports inactive and ignores being set.
            if (mRolecontrol != null)
            {
                return mRolecontrol.gameObject.activeSelf;
            }
            return false;
        }
        set
        {
            if (mRolecontrol != null)
            {
                mRolecontrol.SetActive(value);
            }
        }
    }
    public void Update()
    {
        PassengerMove();
    }

    public void PassengerMove()
    {
        if (mTargetRolecontrol == null || mRolecontrol == null)
        {
            return;
        }
        // Speed is matched every frame so the follower keeps pace when the target speeds up or
        // slows down.
        if (mRolecontrol.Speed != mTargetRolecontrol.Speed)
        {
            mRolecontrol.Speed = mTargetRolecontrol.Speed;
        }
        float distance = Vector3.Distance(Position, mTargetRolecontrol.position);
        // Beyond 8 units the passenger jumps to the target instead of walking.
        if (distance > 8)
        {
            mRolecontrol.TeleportToPosition(mTargetRolecontrol.position);
            return;
        }
        if (distance > 2)
        {
            // Between 2 and 8 units it walks straight toward the target.
            mRolecontrol.MoveToDirection(mTargetRolecontrol.position - Position);
        }
        else if (mTargetRolecontrol.isMoving == true)
        {
            // Within 2 units it moves only while the target moves, aiming 60% of the way to the
            // target. Example: 1.5 units away gives a point 0.9 units ahead.
            mTargetPosition = Vector3.Lerp(Position, mTargetRolecontrol.position, 0.6f);
            mRolecontrol.MoveToDirection(mTargetPosition - Position);
        }
    }

    public int Index
    {
        get
        {
            return mIndex;
        }
        set
        {
            mIndex = value;
        }
    }

    public EPassengerType PassengerType
    {
        get
        {
            return mType;
        }
    }

    public void GetOffTrainToReset()
    {
        TargetRoleCtrl = null;
        // Sets Index to 0 rather than -1, so GetCheckEnemyRoleController then returns the main
        // role.
        Index = default(int);
    }

    public void Clear()
    {
        // A Player-type passenger keeps its role; other types hand the role back to the factory
        // and drop the reference before the component destroys itself.
        if (mType != EPassengerType.Player && mRolecontrol != null)
        {
            MonoSingleton<RoleFactory>.Inst.Return(mRolecontrol);
            mRolecontrol = null;
        }
        Destroy(this);
    }

    public RoleController GetRoleController()
    {
        return mRolecontrol;
    }
    public RoleController GetCheckEnemyRoleController()
    {
        if (mIndex == -1)
        {
            return mRolecontrol;
        }
        return mMainRolecontrol;
    }

    /// <summary>
    /// Starts true, so HideAllPassenger deactivates a passenger unless its Hide flag has been
    /// turned off.
    /// </summary>
    bool mHide = true;
}
public class PassengerManager : MonoSingleton<PassengerManager>
{
    /// <summary>
    /// Passengers made by this manager plus any added through Register.
    /// </summary>
    private List<IPassenger> mPassengers;
    private void Awake()
    {
        mPassengers = new List<IPassenger>();
        mRoleGetter = new PassengerGetterManager(GetPassengerCallBack);
    }
    PassengerGetterManager mRoleGetter;
    public void GetPassengerCallBack(PassengerGetter getter)
    {
        RoleController roleControl = getter.Role;
        // Moves the body mesh to the NPC layer before the role becomes a passenger.
        roleControl.modelController.bodyController.SkinnedMeshRenderer.gameObject.layer = (int)GFunction.eLayer.NPC;
        Passenger passenger = SetPassenger(getter.Train, roleControl, getter.PassengerType, getter.Index, getter.InsertIndex);
        roleControl.UnHideHUD();
        if (getter.CallBack != null)
        {
            getter.CallBack(getter.Train, passenger);
        }
    }

    public void HideAllPassenger()
    {
        for (int i = 0; i < mPassengers.Count; i++)
        {
            if (mPassengers[i] != null)
            {
                // Only passengers with Hide set are deactivated, while ShowAllPassenger
                // reactivates every listed passenger.
                if (mPassengers[i].Hide == true)
                {
                    mPassengers[i].Active = false;
                }
            }

        }
    }

    public void ShowAllPassenger()
    {
        for (int i = 0; i < mPassengers.Count; i++)
        {
            if (mPassengers[i] != null)
            {
                mPassengers[i].Active = true;
            }
        }
    }

    public void Register(IPassenger passenger)
    {
        // Register ignores duplicates; SetPassenger adds without checking.
        if (!mPassengers.Contains(passenger))
        {
            mPassengers.Add(passenger);
        }
    }

    public void UnRegister(IPassenger passenger)
    {
        if (mPassengers.Contains(passenger))
        {
            mPassengers.Remove(passenger);
        }
    }

    public void AddPassenger(ITrain train, Appearance appr, EPassengerType type, int index = -1, Action<ITrain, Passenger> EndCallBack = null, int insertIndex = -1)
    {
        // The new role is created at the train's position with no rotation, and
        // GetPassengerCallBack completes it.
        CreatePassenger(appr, train.Position, Vector3.zero, type, index, train, EndCallBack, insertIndex);
    }

    public void AddPassenger(ITrain train, RoleController Rc, EPassengerType type, int index = -1, Action<ITrain, Passenger> EndCallBack = null, int insertIndex = -1)
    {
        Passenger passenger = SetPassenger(train, Rc, type, index, insertIndex);
        Rc.UnHideHUD();
        if (EndCallBack != null)
        {
            EndCallBack(train, passenger);
        }
    }

    private void CreatePassenger(Appearance appr, Vector3 pos, Vector3 rot, EPassengerType type, int index = -1, ITrain train = null, Action<ITrain, Passenger> EndCallBack = null, int insertIndex = -1)
    {
        mRoleGetter.CreateRole(eCreateType.Passenger, appr, pos, Quaternion.Euler(rot), true, gameObject, type, index, insertIndex, train, EndCallBack);
    }

    private Passenger SetPassenger(ITrain train, RoleController rc, EPassengerType type, int index, int insertIndex)
    {
        // Adds the component, links it and the role to each other, matches the train role's speed,
        // and hands the passenger to the train.
        Passenger passenger = rc.gameObject.AddComponent<Passenger>();
        passenger.SetPassenger(type, rc, index);
        mPassengers.Add(passenger);
        rc.passenger = passenger;
        rc.Speed = train.TrainRole.Speed;
        train.Take(passenger);
        return passenger;
    }

    public void ClearAllPassengers()
    {
        mRoleGetter.Clear();
        // Pending builds are cleared first. The list is then walked backwards, each slot is nulled
        // after clearing, and the list is emptied.
        for (int i = mPassengers.Count - 1; i >= 0; i--)
        {
            if (mPassengers[i] != null)
            {
                mPassengers[i].Clear();
            }
            mPassengers[i] = null;
        }
        mPassengers.Clear();
    }

    public void ReturnPassengers(IPassenger passenger)
    {
        if (passenger == null)
        {
            return;
        }
        // A passenger missing from the list is still cleared, with a warning.
        if (mPassengers.Contains(passenger))
        {
            mPassengers.Remove(passenger);
            passenger.Clear();
            passenger = null;
        }
        else
        {
            D.warn("Passenger Not in List");
            passenger.Clear();
            passenger = null;
        }
    }
}
