/*
 * Exposes a read-write array index so an object can hold its slot number.
 */
using UnityEngine;

namespace MyIails
{
    public interface ICanIndex
    {
        int AryIndex { get; set; }
    }
}
