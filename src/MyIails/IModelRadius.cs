/*
 * Exposes a model radius as a read-only float.
 */
using UnityEngine;

namespace MyIails
{
    public interface IModelRadius
    {
        float ModelRadius { get; }
    }
}
