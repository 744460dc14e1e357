using UnityEngine;

/// <summary>
/// Put on an effect prefab to fix how long the effect plays, in seconds, instead of working it out
/// from its particles.
/// </summary>
public class EffectLifeTime : MonoBehaviour
{
    public float LifeTime = 0f;
}
