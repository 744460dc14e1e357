/*
 * Serializable asset that holds a colour texture and a separate alpha texture.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TextureSlot : ScriptableObject
{
	public Texture rgb;
	public Texture alpha;
}
