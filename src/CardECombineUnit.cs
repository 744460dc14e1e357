using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One set slot of the card page's set panel (UI127): icon, title, effect text and the marks
/// shown on a locked slot.
/// </summary>
[System.Serializable]
public class CardECombineUnit
{
	public Image Icon;
	public GameObject IconMark;
	public Text Title;
	public GameObject TitleMark;
	public Text Text;
	public GameObject Mark;
}
