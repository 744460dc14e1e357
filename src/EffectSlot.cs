using UnityEngine;

/// <summary>
/// Effect asset: the effect prefab, attached to the model bone whose name is the asset's name.
/// </summary>
public class EffectSlot : ScriptableObject
{
	public GameObject effect;
}
