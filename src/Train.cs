using System.Collections.Generic;
using UnityEngine;
using MyIails;

/// <summary>
/// A role that other roles follow in a line: the first passenger follows the train role and
/// each later one follows the passenger ahead of it.
/// </summary>
public class Train : ITrain
{
    private RoleController mTrainRole;
    private float mTrainSize;
    private List<IPassenger> mPassengers = new List<IPassenger>();

    public Train(RoleController trainRole, float trainSize)
    {
        mTrainRole = trainRole;
        mTrainSize = trainSize;
    }

    public RoleController TrainRole { get { return mTrainRole; } }

    public Vector3 Position { get { return mTrainRole.position; } }

    public float TrainSize { get { return mTrainSize; } }

    /// <summary>
    /// Boards in index order, so follow warrior 1 walks ahead of follow warrior 2.
    /// </summary>
    public void Take(IPassenger passenger)
    {
        if (passenger == null || mPassengers.Contains(passenger))
            return;
        int at = mPassengers.FindIndex(x => x.Index > passenger.Index);
        if (at < 0)
            mPassengers.Add(passenger);
        else
            mPassengers.Insert(at, passenger);
        passenger.MainRoleCtrl = mTrainRole;
        Relink();
    }

    public void GetOff(IPassenger passenger)
    {
        if (passenger == null || !mPassengers.Remove(passenger))
            return;
        passenger.GetOffTrainToReset();
        Relink();
    }

    /// <summary>
    /// Unlinks every passenger; returning them is PassengerManager's job.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < mPassengers.Count; i++)
        {
            if (mPassengers[i] != null)
                mPassengers[i].GetOffTrainToReset();
        }
        mPassengers.Clear();
    }

    /// <summary>
    /// Index -1 takes the first passenger of that type.
    /// </summary>
    public IPassenger GetPassenger(EPassengerType type, int index = -1)
    {
        return mPassengers.Find(x => x != null && x.PassengerType == type && (index == -1 || x.Index == index));
    }

    public void PassengersActive(bool active)
    {
        for (int i = 0; i < mPassengers.Count; i++)
        {
            if (mPassengers[i] != null)
                mPassengers[i].Active = active;
        }
    }

    public void UpdatePassengerSpeed(float speed)
    {
        for (int i = 0; i < mPassengers.Count; i++)
        {
            if (mPassengers[i] != null && mPassengers[i].RoleController != null)
                mPassengers[i].RoleController.Speed = speed;
        }
    }

    void Relink()
    {
        RoleController ahead = mTrainRole;
        for (int i = 0; i < mPassengers.Count; i++)
        {
            mPassengers[i].TargetRoleCtrl = ahead;
            if (mPassengers[i].RoleController != null)
                ahead = mPassengers[i].RoleController;
        }
    }
}
