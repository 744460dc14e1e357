/*
 * Defines a delegate and an interface for moving toward a target point at a given speed, and for
 * stopping.
 */
using DG.Tweening;
using MyIails;
using UnityEngine;

namespace MyIails
{
    public delegate void FormationMove(Vector3 target, float speed);

    public interface IMover
    {
        void Move(Vector3 target, float speed);
        void Stop();
    }
}
