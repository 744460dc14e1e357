using UnityEngine;

/// <summary>
/// What the joystick page shows: the stick and its background, and the info corner (its
/// background, button, text, colour and sprite; isInfoSpriteDirty asks for the sprite to be
/// loaded again).
/// </summary>
public struct sJoystickShowData
{
	public bool isJoystickBGVisible;
	public bool isJoystickVisible;
	public bool isInviteBtnVisible;
	public bool isInfoBGVisible;
	public bool isInfoContentVisible;
	public Color infoColor;
	public string infoContent;
	public string infoSpriteName;
	public bool isInfoSpriteDirty;
}
