/*
 * Sizes the scroll content for max items and fills each recycled item for InfiniteScrollSys.
 * OnPostSetupItems registers OnUpdateItem and sets the content length along the scroll direction
 * to ItemScale times max. OnUpdateItem hides objects for indexes outside 0 to max-1 and passes
 * valid indexes to the item's IUnitSetup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using MyIails;

/// <summary>
/// 無限滾軸, 搭配 InfiniteScrollSys 使用。
/// </summary>
[RequireComponent(typeof(InfiniteScrollSys))]
public class InfiniteController : UIBehaviour, IInfiniteScrollSetup
{
	public GameObject Unit{ get{return this.gameObject;}}

	/// <summary>
	/// With max 96 and ItemScale 100, a vertical list is 9600 units long.
	/// </summary>
	[Range(1, 999), SerializeField]
	public int max = 96;
	public ScrollRect.MovementType MovemenType = ScrollRect.MovementType.Elastic;

	public void OnPostSetupItems() 
	{
		var scrollSys = GetComponent<InfiniteScrollSys>();
		scrollSys.onUpdateItem.RemoveAllListeners();
		scrollSys.onUpdateItem.AddListener(OnUpdateItem);

		ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
		if(scrollRect)	scrollRect.movementType = MovemenType;

		RectTransform rt = GetComponent<RectTransform>();
		Vector2 sizeDelta = rt.sizeDelta;

		if(scrollSys.mDirection == InfiniteScrollSys.Direction.Vertical)
			sizeDelta.y = scrollSys.ItemScale * max;
		else
			sizeDelta.x = scrollSys.ItemScale * max;
		rt.sizeDelta = sizeDelta;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// An out-of-range index restores the configured movement type; an in-range one switches
		// the list to Unrestricted.
		if ((itemCount < 0) || (itemCount >= max))
		{
			GetComponentInParent<ScrollRect>().movementType = MovemenType;
			obj.SetActive(false);
		}
		else
		{
			GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
			obj.SetActive(true);
			var unitSetup = obj.GetComponentInChildren<IUnitSetup>();
			unitSetup.UpdateUnit(itemCount);
		}
	}
}
