/*
 * Contract that supplies a unit template object and refreshes a unit for a count value.
 */
using UnityEngine;

namespace MyIails
{
    public interface IUnitSetup
    {
        void UpdateUnit(int Count);
        GameObject Unit { get; }
    }
}
