/*
 * Holds a single runtime animator controller as a ScriptableObject asset that other code can
 * reference.
 */
using System;
using UnityEngine;


[Serializable]
public class AnimatorSlot : ScriptableObject
{
	public RuntimeAnimatorController animator; 
}
