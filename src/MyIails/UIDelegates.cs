/*
 * Click and page callback delegates for UI. They differ by whether they take a button, an object,
 * a tag index, edit text or title values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyIails
{
	public delegate void OnClickEvent(Button aBtn);

	public delegate void OnClickEvent2(GameObject Obj);

	public delegate void OnClickEvent3(GameObject Obj, int tagIndex);

	public delegate void OnClickEvent4(GameObject Obj, int tagIndex, string EditCharacter);

	public delegate void PageKind();

	public delegate void UIFunction();

	public delegate void TitleClick(GameObject go, ushort value1, bool value2);

	public delegate void TrainClick();
}
