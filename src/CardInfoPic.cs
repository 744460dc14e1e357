using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Warrior portrait of a card set's info panel (UI127).
/// </summary>
[System.Serializable]
public class CardInfoPic
{
	public GameObject Self;
	public Image Icon;
	public Image ColorLv;
	public Text Name;
}
